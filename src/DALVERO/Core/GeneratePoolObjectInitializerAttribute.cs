using System;
using UnityEngine;

namespace DALVERO.Core
{
    /// <summary>
    /// Causes a TransientPoolStartup method to be generated for the type the attribute is applied to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class GeneratePoolObjectInitializerAttribute : Attribute
    {
        /// <summary>
        /// Leaves EntryType null, so no specific entry type is requested.
        /// </summary>
        public GeneratePoolObjectInitializerAttribute()
        {
            
        }

        /// <summary>
        /// Passing null here gives the same result as the parameterless constructor.
        /// </summary>
        public GeneratePoolObjectInitializerAttribute(Type entryType)
        {
            this.EntryType = entryType;
        }

        /// <summary>
        /// Gets or sets the type of the data-backing Unity wrapper <see cref="ManagedEntry"/>, if a specific type is desired.
        /// </summary>
        public Type EntryType { get; set; }
    }
}
