using System;

namespace DALVERO.SharedCore.Attributes
{
    /// <summary>
    /// Makes the inspector hide a field unless the named member of the same object is true.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class InspectorHideAttribute : Attribute
    {
        public readonly string memberName;

        public InspectorHideAttribute(string memberName)
        {
            this.memberName = memberName;
        }
    }
}
