/*
 * Holds project-wide references to the prefabs for status, one-button and two-button dialogs, the
 * preloader, the debug menu and its info and one-button elements, and the profile screen, each
 * tagged RequireType(typeof(GameObject)). The static instance property returns whatever
 * CoreData<GlobalCommonOptions>.Resolve gives for "System/" with a null second argument, and it
 * calls Resolve again on every access.
 */
using UnityEngine;
using DALVERO.SharedCore.Attributes;

namespace DALVERO.Core
{
    [System.Serializable]
    public class GlobalCommonOptions : ScriptableObject 
    {
        // singleton accessor property
        public static GlobalCommonOptions instance {get{ return CoreData<GlobalCommonOptions>.Resolve("System/", null); }}

        [RequireType(typeof(GameObject))]
        public SharedCore.AssetManagerRef defaultStatusDialog;
        [RequireType(typeof(GameObject))]
        public SharedCore.AssetManagerRef defaultOneButtonDialog;
        [RequireType(typeof(GameObject))]
        public SharedCore.AssetManagerRef defaultTwoButtonDialog;
        [RequireType(typeof(GameObject))]
        public SharedCore.AssetManagerRef preloaderPrefabRef;
        [RequireType(typeof(GameObject))]
        public SharedCore.AssetManagerRef defaultDebugMenu;
        [RequireType(typeof(GameObject))]
        public SharedCore.AssetManagerRef profileScreenRef;
        [RequireType(typeof(GameObject))]
        public SharedCore.AssetManagerRef defaultDebugMenuInfoElement;
        [RequireType(typeof(GameObject))]
        public SharedCore.AssetManagerRef defaultDebugMenuOneButtonElement;


    }
}
