/*
 * Unity asset listing loose and folder bundles as name/version pairs, resolved through CoreData
 * under the BuildManager/ path.
 */
using System;
using UnityEngine;

namespace DALVERO.Core
{
    [Serializable]
    public class BundleList : ScriptableObject
    {
        public static BundleList instance
        {
            get
            {
                return CoreData<BundleList>.Resolve("BuildManager/", null);
            }
        }

        public BundleItem[] looseBundles;
        public BundleItem[] folderBundles;
    }
}
