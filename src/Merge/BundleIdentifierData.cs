/*
 * Pairs a bundle identifier string with an integer status.
 */
namespace Merge {
    public struct BundleIdentifierData {
        public string bundleIdentifier;
        public int status;
    }
}
