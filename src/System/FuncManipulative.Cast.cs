/*
 * Converts a value to another runtime type when a plain cast does not apply. The entry points
 * (generic, array, enumerator and Type-argument forms) handle null and already-assignable values
 * themselves and pass the rest to _ReflectiveDynamicCast. That method looks up a converter in the
 * static _castMap, keyed first by the value's runtime type and then by the target type. On a miss
 * it builds a converter from a user-defined conversion operator or from Convert.ChangeType and
 * stores it for later calls. The map and the one-element argument buffer are static and shared by
 * every call.
 */
using System.Collections.Generic;

namespace System
{    
    /// <summary>
    /// Extension methods on object, object[] and IEnumerator, visible only inside this assembly.
    /// </summary>
    internal static class _FuncUtil
    {
        private static Type[] _singleTypeArr = new Type[1];
        private static object[] _singleObjectArr = new object[1];
        /// <summary>
        /// Seed converters between the six numeric types. Each lambda first unboxes to the exact
        /// source type, because a boxed int cannot be unboxed straight to uint, and the second cast
        /// then narrows or widens it. So a boxed 3.7f becomes 3 as int, and a boxed -1 becomes
        /// 4294967295 as uint in an unchecked context.
        /// </summary>
        private static Dictionary<Type, Dictionary<Type, Func<object, object>>> _castMap = new Dictionary<Type, Dictionary<Type, Func<object, object>>>(){
                                                                                                {   typeof(int), new Dictionary<Type, Func<object, object>>{
                                                                                                    {  typeof(uint), ob => (uint)(int)ob  },  
                                                                                                    {  typeof(float), ob => (float)(int)ob  },  
                                                                                                    {  typeof(double), ob => (double)(int)ob },  
                                                                                                    {  typeof(short), ob => (short)(int)ob },  
                                                                                                    {  typeof(ushort), ob => (ushort)(int)ob }
                                                                                                }},
                                                                                                {   typeof(uint), new Dictionary<Type, Func<object, object>>{
                                                                                                    {  typeof(int), ob => (int)(uint)ob },  
                                                                                                    {  typeof(float), ob => (float)(uint)ob },  
                                                                                                    {  typeof(double), ob => (double)(uint)ob },  
                                                                                                    {  typeof(short), ob => (short)(uint)ob },  
                                                                                                    {  typeof(ushort), ob => (ushort)(uint)ob }
                                                                                                }},
                                                                                                {   typeof(short), new Dictionary<Type, Func<object, object>>{
                                                                                                    {  typeof(int), ob => (int)(short)ob },  
                                                                                                    {  typeof(uint), ob => (uint)(short)ob },  
                                                                                                    {  typeof(float), ob => (float)(short)ob },  
                                                                                                    {  typeof(double), ob => (double)(short)ob },  
                                                                                                    {  typeof(ushort), ob => (ushort)(short)ob },
                                                                                                }},
                                                                                                {   typeof(ushort), new Dictionary<Type, Func<object, object>>{
                                                                                                    {  typeof(int), ob => (int)(ushort)ob },  
                                                                                                    {  typeof(uint), ob => (uint)(ushort)ob },  
                                                                                                    {  typeof(float), ob => (float)(ushort)ob },  
                                                                                                    {  typeof(double), ob => (double)(ushort)ob },  
                                                                                                    {  typeof(short), ob => (short)(ushort)ob }
                                                                                                }},
                                                                                                {   typeof(float), new Dictionary<Type, Func<object, object>>{
                                                                                                    {  typeof(int), ob => (int)(float)ob },  
                                                                                                    {  typeof(uint), ob => (uint)(float)ob },  
                                                                                                    {  typeof(double), ob => (double)(float)ob },  
                                                                                                    {  typeof(short), ob => (short)(float)ob },  
                                                                                                    {  typeof(ushort), ob => (ushort)(float)ob }
                                                                                                }},
                                                                                                {   typeof(double), new Dictionary<Type, Func<object, object>>{
                                                                                                    {  typeof(int), ob => (int)(double)ob },  
                                                                                                    {  typeof(uint), ob => (uint)(double)ob },  
                                                                                                    {  typeof(float), ob => (float)(double)ob },  
                                                                                                    {  typeof(short), ob => (short)(double)ob },  
                                                                                                    {  typeof(ushort), ob => (ushort)(double)ob }
                                                                                                }}
                                                                                            };

        /// <summary>
        /// Returns default(T) for null, e.g. 0 for int, and the same object when its runtime type
        /// is already a T, such as a string asked for as object; only other values reach the
        /// reflective path.
        /// </summary>
        internal static T DynamicCast<T>( this object ob_ )  // public version preferred for direct use...
        {
            if(ob_ == null) return default(T);
            // IsAssignableFrom covers base classes, interfaces and boxing to object, so no
            // converter is built or cached for these.
            if(typeof(T).IsAssignableFrom(ob_.GetType())) return (T)ob_;
            return _ReflectiveDynamicCast<T>(ob_);
        }

        /// <summary>
        /// Converts element by element into a new array of the same length; arr_ must not be null,
        /// and null elements become default(T).
        /// </summary>
        internal static T[] DynamicCast_Array<T>( this object[] arr_ )  // public version preferred for direct use...
        {
            T[] res = new T[arr_.Length];
            for(int i = 0; i < arr_.Length; ++i) res[i] = DynamicCast<T>(arr_[i]);
            return res;
        }

        /// <summary>
        /// Lazy: each element is converted only when the caller advances the returned enumerator,
        /// and the source enumerator is consumed as it goes and never reset.
        /// </summary>
        internal static IEnumerator<T> DynamicCast_Enumerator<T>( this System.Collections.IEnumerator itor_ )  // public version preferred for direct use...
        {
            while(itor_.MoveNext()) yield return DynamicCast<T>(itor_.Current);
        }

        /// <summary>
        /// Non-generic twin of DynamicCast&lt;T&gt;; here null stays null even when type_ is a
        /// value type, since nothing is unboxed.
        /// </summary>
        internal static object DynamicCast( this object ob_, Type type_ )  // public version preferred for direct use...
        {
            if(ob_ == null) return null;
            if(type_.IsAssignableFrom(ob_.GetType())) return ob_;
            return _ReflectiveDynamicCast(ob_, type_);
        } 

        private static T _ReflectiveDynamicCast<T>(object ob_)
        {
            // The object result is cast to T, so a value handed back unconverted, or a null for a
            // value-type T, makes this cast throw.
            return (T)_ReflectiveDynamicCast(ob_, typeof(T));
        }

        private static object _ReflectiveDynamicCast(object ob_, Type type_)
        {
            // The cache is keyed on the runtime type of the value, so a boxed short uses the short
            // row even when it was passed as object.
            Type tmpTyp = ob_.GetType();
            // A source type seen for the first time gets an empty row so the converter built below
            // can be stored; otherwise a cached converter for this exact target is used at once.
            if(!_castMap.ContainsKey(tmpTyp)) _castMap[tmpTyp] = new Dictionary<Type, Func<object, object>>();
            else if(_castMap[tmpTyp].ContainsKey(type_)) return _castMap[tmpTyp][type_](ob_);
            _singleTypeArr[0] = tmpTyp;

            System.Reflection.MethodInfo conversion = null;

            _singleTypeArr[0] = type_;
            // First search the target type's static methods, public and non-public, for a
            // conversion operator.
            System.Reflection.MethodInfo[] minfos = type_.GetMethods(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            for(int i = 0; i < minfos.Length; ++i){
                if(!(String.Equals(minfos[i].Name, "op_Implicit", StringComparison.InvariantCultureIgnoreCase) || String.Equals(minfos[i].Name, "op_Explicit", StringComparison.InvariantCultureIgnoreCase))) continue;
                // Only an operator whose return type is exactly type_ and whose single parameter
                // is exactly the source type matches; one taking a base class or interface of the
                // source is not picked.
                if(minfos[i].ReturnParameter != null && minfos[i].ReturnParameter.ParameterType == type_){
                    System.Reflection.ParameterInfo[] pinfos = minfos[i].GetParameters();
                    if(pinfos != null && pinfos.Length == 1 && pinfos[0].ParameterType == tmpTyp){
                        conversion = minfos[i];
                        break;
                    }
                }
            }

            // If the target declares no such operator, the same search runs over the source type's
            // own operators.
            if(conversion == null){
                _singleTypeArr[0] = type_;
                minfos = tmpTyp.GetMethods(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                for(int i = 0; i < minfos.Length; ++i){
                    if(!(String.Equals(minfos[i].Name, "op_Implicit", StringComparison.InvariantCultureIgnoreCase) || String.Equals(minfos[i].Name, "op_Explicit", StringComparison.InvariantCultureIgnoreCase))) continue;
                    if(minfos[i].ReturnParameter != null && minfos[i].ReturnParameter.ParameterType == type_){
                        System.Reflection.ParameterInfo[] pinfos = minfos[i].GetParameters();
                        if(pinfos != null && pinfos.Length == 1 && pinfos[0].ParameterType == tmpTyp){
                            conversion = minfos[i];
                            break;
                        }
                    }
                }
            }

            Func<object, object> castFunc;

            // Invokes the found operator through reflection, reusing the shared one-element
            // argument array on each call.
            if(conversion != null) castFunc = (ob) => {
                _singleObjectArr[0] = ob;
                return conversion.Invoke(null, _singleObjectArr);
            };
            else if(typeof(IConvertible).IsAssignableFrom(type_) && typeof(IConvertible).IsAssignableFrom(tmpTyp))
            {
                try
                {
                    // A trial conversion on the first value decides whether the converter gets
                    // cached. If it throws, this value gives null and nothing is cached.
                    Convert.ChangeType(ob_, type_);
                    // For example, a string "42" asked for as int passes the trial and caches
                    // ChangeType for the string-to-int pair, while "abc" throws FormatException
                    // and ends at the catch.
                    castFunc = ob => Convert.ChangeType(ob, type_);
                }
                catch
                {
                    return null;
                }
            }
            else return ob_;

            // Only a chosen converter reaches here. A pair with no operator and no IConvertible
            // route has already returned the value unchanged above and stays uncached, so its
            // search repeats on every call.
            _castMap[tmpTyp][type_] = castFunc;
            // The first value goes through the freshly cached converter and later values reuse it
            // through the lookup above. So a later failing value, say "abc" after "42", throws
            // from ChangeType instead of giving null.
            return castFunc(ob_);
        } 
    }
}
