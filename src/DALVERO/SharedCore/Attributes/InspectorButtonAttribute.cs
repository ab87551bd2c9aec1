using System;

namespace DALVERO.SharedCore.Attributes
{
    /// <summary>
    /// Puts a button above a field in the inspector that calls the named method of the object, and marks the object
    /// changed afterwards when DirtyObject is set.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class InspectorButtonAttribute : Attribute
    {
        public readonly string methodName;
        public readonly string label;

        public InspectorButtonAttribute(string methodName, string label, bool dirtyObject = false)
        {
            this.methodName = methodName;
            this.label = label;
            DirtyObject = dirtyObject;
        }

        public bool DirtyObject { get; set; }
    }
}
