/*
 * Describes one build configuration as a serializable ManagedEntry: the target platform, the
 * autobuild name, a reference to a localized app name, optional bundle identifier and version
 * overrides, and Android-only options. The InspectorReadOnly attributes pass strings that match
 * the OverrideBundleSettings field and the private IsAndroid predicate further down, tying those
 * fields' inspector state to the chosen flag or platform. Two ToString overloads render every
 * field as indented text, the parameterless one with no prefix.
 */
using System;
using DALVERO.SharedCore;
using DALVERO.SharedCore.Attributes;
using UnityEngine;
using UnityEngine.Serialization;

namespace DALVERO.Core
{
    [Serializable]
    [GenerateUnityWrapper(false)]
    public class BuildSetting : ManagedEntry
    {
        /// <summary>
        /// The platform that this build is targetting.
        /// </summary>
        [FormerlySerializedAs("platform")]
        public BuildPlatform Platform;
        /// <summary>
        /// FormerlySerializedAs lets values saved under the older lower-case field names keep
        /// loading into these renamed fields.
        /// </summary>
        [Tooltip("Make sure this is the same as the name in autobuild.")]
        [FormerlySerializedAs("autobuildName")]
        public string AutobuildName;
        /// <summary>
        /// RequireType restricts this reference to LocalizedStringEntry entries.
        /// </summary>
        [FormerlySerializedAs("localizedAppName")]
        [RequireType(typeof(LocalizedStringEntry))]
        [Tooltip("Used to generate localized application names, currently just on iOS and Android. No longer overrides the \"Product Name\" player setting.")]
        public ManagedEntryRef LocalizedAppName;
        /// <summary>
        /// This flag is the name given to the InspectorReadOnly attributes on BundleIdentifier and
        /// BundleVersion below.
        /// </summary>
        [Tooltip("Enable to overwrite the bundle identifier and version when using this build mode.")]
        [Space]
        public bool OverrideBundleSettings;
        /// <summary>
        /// The inspector read-only state of this field is keyed to OverrideBundleSettings.
        /// </summary>
        [Tooltip("Used to specify the \"Bundle Identifier\" player setting per-platform. The setting is normally shared among all platforms.")]
        [FormerlySerializedAs("bundleIdentifier")]
        [InspectorReadOnly("OverrideBundleSettings")]
        public string BundleIdentifier;
        [Tooltip("Used to specify the \"Version\" player setting per-platform. The setting is normally shared among all platforms.")]
        [FormerlySerializedAs("bundleVersion")]
        [InspectorReadOnly("OverrideBundleSettings")]
        public string BundleVersion;
        /// <summary>
        /// The InspectorReadOnly("IsAndroid") attributes here and below match the name of the
        /// private IsAndroid predicate.
        /// </summary>
        [Tooltip("Computes the android build number based upon the bundle version number and autobuild build number (or manually entered android build number).")]
        [InspectorReadOnly("IsAndroid")]
        [Header("Android-Specific Settings")]
        public bool ComputeAndroidBuildNumber;
        /// <summary>
        /// Only has an effect on Android final builds; when false it leaves the split flag
        /// untouched.
        /// </summary>
        [FormerlySerializedAs("splitObbOnFinalBuilds")]
        [InspectorReadOnly("IsAndroid")]
        [Tooltip("Does nothing when disabled. Will force the \"Split Application Binary\" flag on for Android, if and only if this is a final build.")]
        public bool SplitFinalBuildsOnly;
        [InspectorReadOnly("IsAndroid")]
        [Tooltip("The public key from the Google Play app. The public key is used for a few purposes, often with split APKs.")]
        [FormerlySerializedAs("androidPublicKey")]
        public string AndroidPublicKey;

        
        /// <summary>
        /// True only when Platform is BuildPlatform.Android; its name is the string passed to the
        /// Android-specific InspectorReadOnly attributes.
        /// </summary>
        private bool IsAndroid() { return Platform == BuildPlatform.Android; }
        private bool IsWebPlayer() { return Platform == BuildPlatform.WebPlayer; }
        /// <summary>
        /// Treats both iOS and StandaloneOSX as Apple platforms.
        /// </summary>
        private bool IsApple() { return Platform == BuildPlatform.iOS || Platform == BuildPlatform.StandaloneOSX; }

        public override string ToString()
        {
            // Same output as the prefixed overload with an empty prefix, so the header starts at
            // column zero.
            return ToString(string.Empty);
        }

        /// <summary>
        /// Every output line starts with tabPrefix, and field lines add four more spaces;
        /// GeneratedBuildData passes "    ", giving "    BuildSetting:" followed by fields indented
        /// eight spaces. The last line has no trailing newline, so the caller adds its own
        /// separator.
        /// </summary>
        public string ToString(string tabPrefix)
        {
            // Null string fields simply concatenate as empty text.
            return tabPrefix + "BuildSetting:\n"
                + tabPrefix + "    internalName: " + this.internalName + "\n"
                + tabPrefix + "    Platform: " + this.Platform.ToString() + "\n"
                + tabPrefix + "    AutobuildName: " + this.AutobuildName + "\n"
                + tabPrefix + "    LocalizedAppName: " + this.LocalizedAppName.ToString() + "\n"
                + tabPrefix + "    OverrideBundleSettings: " + this.OverrideBundleSettings.ToString() + "\n"
                + tabPrefix + "    BundleIdentifier: " + this.BundleIdentifier + "\n"
                + tabPrefix + "    BundleVersion: " + this.BundleVersion + "\n"
                + tabPrefix + "    [Android] ComputeAndroidBuildNumber: " + this.ComputeAndroidBuildNumber.ToString() + "\n"
                + tabPrefix + "    [Android] SplitFinalBuildsOnly: " + this.SplitFinalBuildsOnly.ToString() + "\n"
                + tabPrefix + "    [Android] AndroidPublicKey: " + this.AndroidPublicKey;
        }
    }
}
