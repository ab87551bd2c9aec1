using System;

namespace DALVERO.SharedCore.Attributes
{
    /// <summary>
    /// The label the inspector shows for a field or an enum value in place of its name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class InspectorNameAttribute : Attribute
    {
        public readonly string displayName;

        public InspectorNameAttribute(string displayName)
        {
            this.displayName = displayName;
        }
    }
}
