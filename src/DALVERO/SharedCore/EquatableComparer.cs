using System;
using System.Collections.Generic;

namespace DALVERO.SharedCore
{
    /// <summary>
    /// Compares through IEquatable, so value-type keys are compared without boxing.
    /// </summary>
    public class EquatableComparer<T> : IEqualityComparer<T> where T : IEquatable<T>
    {
        public static readonly EquatableComparer<T> Default = new EquatableComparer<T>();

        public bool Equals(T x, T y)
        {
            return x == null ? y == null : x.Equals(y);
        }

        public int GetHashCode(T obj)
        {
            return obj == null ? 0 : obj.GetHashCode();
        }
    }
}
