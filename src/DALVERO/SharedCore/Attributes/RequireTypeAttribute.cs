using System;

namespace DALVERO.SharedCore.Attributes
{
    /// <summary>
    /// Names the type of the entry or asset that a ref field must point at. Editor metadata: the inspector offers only
    /// that type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class RequireTypeAttribute : Attribute
    {
        public readonly Type type;

        public RequireTypeAttribute(Type type)
        {
            this.type = type;
        }
    }
}
