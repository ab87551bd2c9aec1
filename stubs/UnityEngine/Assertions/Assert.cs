// Stand-in for the Unity engine's UnityEngine.Assertions.Assert: a failed check is logged as an error, as Unity
// does by default, and the code goes on.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
        /// <summary>Fails on null, and on an engine object that has been destroyed.</summary>
        public static void IsNotNull<T>(T value) where T : class
        {
            if (value == null || value is Object && !(Object)(object)value)
                Debug.LogError("Assertion failed. Value was Null");
        }
    }
}
