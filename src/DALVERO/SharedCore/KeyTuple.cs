/*
 * Groups three values in one object whose readonly fields only the constructor sets; two tuples
 * are equal only when they are the same object, since Equals is not overridden.
 */
namespace DALVERO.SharedCore
{
    /// <summary>
    /// Three values kept together.
    /// </summary>
    public class KeyTuple<T1, T2, T3>
    {
        public readonly T1 Item1;
        public readonly T2 Item2;
        public readonly T3 Item3;

        public KeyTuple(T1 item1, T2 item2, T3 item3)
        {
            Item1 = item1;
            Item2 = item2;
            Item3 = item3;
        }
    }
}
