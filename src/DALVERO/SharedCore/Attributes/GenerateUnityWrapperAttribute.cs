using System;

namespace DALVERO.SharedCore.Attributes
{
    /// <summary>
    /// Marks a managed entry type for which the code generator writes the single and collection UnityWrappers
    /// (the files under Generated).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class GenerateUnityWrapperAttribute : Attribute
    {
        public readonly bool generate;

        public GenerateUnityWrapperAttribute(bool generate)
        {
            this.generate = generate;
        }
    }
}
