using System;

namespace DALVERO.SharedCore.Attributes
{
    /// <summary>
    /// Makes the inspector show an array one element at a time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class InspectorOneByOneAttribute : Attribute
    {
    }
}
