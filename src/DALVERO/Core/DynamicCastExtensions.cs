namespace DALVERO.Core
{
    public static class DynamicCastExtensions
    {
        /// <summary>
        /// The object as T: itself when it already is one, else converted (numbers between their types); default(T)
        /// for null.
        /// </summary>
        public static T DynamicCast<T>(this object ob_)
        {
            return System._FuncUtil.DynamicCast<T>(ob_);
        }
    }
}
