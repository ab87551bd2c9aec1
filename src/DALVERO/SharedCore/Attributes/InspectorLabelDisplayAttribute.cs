using System;

namespace DALVERO.SharedCore.Attributes
{
    /// <summary>
    /// How the inspector labels a field: whether it shows the field's own label and its children's, and how far the
    /// children are indented.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class InspectorLabelDisplayAttribute : Attribute
    {
        public readonly bool showLabel;
        public readonly bool showChildLabels;

        public InspectorLabelDisplayAttribute(bool showLabel, bool showChildLabels)
        {
            this.showLabel = showLabel;
            this.showChildLabels = showChildLabels;
        }

        public int ChildIndent { get; set; }
    }
}
