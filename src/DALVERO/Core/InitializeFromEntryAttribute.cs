using System;

namespace DALVERO.Core 
{

    /// <summary>
    /// Indicates that a <see cref="TransientPoolBase"/> should retrieve this field or property's value from a <see cref="ManagedEntry"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field|AttributeTargets.Property)]
    public class InitializeFromEntryAttribute : Attribute
    {

        /// <summary>
        /// FieldName stays null here, so the member's own name is used as the default described on
        /// FieldName.
        /// </summary>
        public InitializeFromEntryAttribute()
        {

        }

        /// <summary>
        /// Gets or sets the identifier of the <see cref="ManagedEntry"/> field. 
        /// Defaults to the name of the field or property this attribute is attached to.
        /// </summary>
        public string FieldName { get; set; }
    } 
}
