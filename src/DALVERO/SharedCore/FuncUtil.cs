using System;
using System.Collections.Generic;

namespace DALVERO.SharedCore
{
    public static class FuncUtil
    {
        /// <summary>
        /// Compares through the given function, so a lambda can sort a list.
        /// </summary>
        public class FunctionalComparer<T> : IComparer<T>
        {
            private readonly Func<T, T, int> _compare;

            public FunctionalComparer(Func<T, T, int> compare_)
            {
                _compare = compare_;
            }

            public int Compare(T x, T y)
            {
                return _compare(x, y);
            }
        }
    }
}
