using System.Collections.Generic;

namespace DALVERO.SharedCore
{
    public static class ArrayUtil
    {
        /// <summary>
        /// True when both lists hold equal items in the same order; two nulls are equal, a null and a list are not.
        /// </summary>
        public static bool CompareLists<T>(IList<T> a_, IList<T> b_)
        {
            return CompareLists(EqualityComparer<T>.Default, a_, b_);
        }

        public static bool CompareLists<T>(IEqualityComparer<T> comparer_, IList<T> a_, IList<T> b_)
        {
            if (a_ == null || b_ == null)
                return a_ == null && b_ == null;
            if (a_.Count != b_.Count)
                return false;
            for (int i = 0; i < a_.Count; ++i)
            {
                if (!comparer_.Equals(a_[i], b_[i]))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// A new array with the list's items; null for null.
        /// </summary>
        public static T[] CopyArray<T>(IList<T> list_)
        {
            if (list_ == null)
                return null;
            T[] copy = new T[list_.Count];
            list_.CopyTo(copy, 0);
            return copy;
        }
    }
}
