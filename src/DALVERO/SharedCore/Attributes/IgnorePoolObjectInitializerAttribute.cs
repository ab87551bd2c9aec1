using System;
using UnityEngine;

namespace DALVERO.SharedCore.Attributes
{
    /// <summary>
    /// Prevents a <see cref="TransientPoolBase"/> from generating a pooled object initializer.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class IgnorePoolObjectInitializerAttribute : Attribute
    {

    } 
}
