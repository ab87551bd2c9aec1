using System;

namespace DALVERO.SharedCore.Attributes
{
    /// <summary>
    /// Makes the inspector show a field read-only unless the named member of the same object is true.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class InspectorReadOnlyAttribute : Attribute
    {
        public readonly string memberName;

        public InspectorReadOnlyAttribute(string memberName)
        {
            this.memberName = memberName;
        }
    }
}
