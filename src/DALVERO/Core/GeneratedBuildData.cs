using System;
using UnityEngine;
using DALVERO.SharedCore.Attributes;
using DALVERO.SharedCore;

namespace DALVERO.Core
{
    [Serializable]
    public class GeneratedBuildData : ScriptableObject
    {
        /// <summary>
        /// Resolved through CoreData under "BuildManager/" on every access. Nothing is cached in
        /// this class.
        /// </summary>
        public static GeneratedBuildData instance
        {
            get
            {
                return CoreData<GeneratedBuildData>.Resolve("BuildManager/", null);
            }
        }

        /// <summary>
        /// The date when the manifest was generated.
        /// </summary>
        public SerializedDateTime date;
        /// <summary>
        /// The source revision of the build.
        /// </summary>
        public string sourceRevision = string.Empty;
        /// <summary>
        /// The build mode specified by this build.
        /// </summary>
        public BuildMode buildMode = BuildMode.Release;
        /// <summary>
        /// The version of the build.
        /// </summary>
        public string buildVersion = string.Empty;
        /// <summary>
        /// The build settings associated with the generated application.
        /// </summary>
        public BuildSetting build;
        public NetworkingBuildMode networkingMode;
        public AndroidData androidData;

        public override string ToString()
        {
            return ToString(string.Empty);
        }

        /// <summary>
        /// build must be non-null because its ToString is called directly. The nested BuildSetting
        /// always gets a fixed four-space prefix, not tabPrefix plus four. The date is printed in
        /// UTC using the sortable "s" pattern.
        /// </summary>
        public string ToString(string tabPrefix)
        {
            return tabPrefix + "GeneratedBuildData:\n"
                + tabPrefix + "    date: " + this.date.Value.ToUniversalTime().ToString("s") + "\n"
                + tabPrefix + "    build: " + this.build.ToString("    ") + "\n"
                + tabPrefix + "    buildMode:" + this.buildMode.ToString() + "\n"
                + tabPrefix + "    networkingMode: " + this.networkingMode.ToString() + "\n"
                + tabPrefix + "    buildVersion: " + this.buildVersion + "\n"
                + tabPrefix + "    Android.isSplitToObb: " + this.androidData.isSplitToObb;
        }

        /// <summary>
        /// A struct, so androidData is never null and isSplitToObb defaults to false.
        /// </summary>
        [Serializable]
        public struct AndroidData
        {
            public bool isSplitToObb;
        }
    }
}
