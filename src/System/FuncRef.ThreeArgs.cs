/*
 * Wraps a three-argument Func in a value type with the same null handling, shared argument slots
 * and conversions as the four-argument FuncRef. Invoke writes arguments into
 * _FuncRefStaticArgs.tempArgs under mtx, Convert produces delegates of other arity that read
 * omitted parameters from those slots at call time, and the + operators append shorter or equal
 * Funcs as multicast entries.
 */
namespace System
{
    public struct FuncRef<ARG0, ARG1, ARG2, RET> : IFunc<ARG0, ARG1, ARG2, RET>, IFunc<RET>
    {
        /// <summary>
        /// May be null; Invoke then returns default(RET) without calling anything.
        /// </summary>
        public readonly Func<ARG0, ARG1, ARG2, RET> function;

        /// <summary>
        /// Filled by the static constructor with a delegate returning default(RET), used as the
        /// fallback for a null function.
        /// </summary>
        public static FuncRef<ARG0, ARG1, ARG2, RET> Default;

        public FuncRef(Func<ARG0, ARG1, ARG2, RET> func_)
        {
            function = func_;
        }

        static FuncRef()
        {
            Default = new FuncRef<ARG0, ARG1, ARG2, RET>((a, b, c) => default(RET));
        }

        public RET Invoke()
        {
            // Passing null selects the params overload with a null array, so the function gets
            // default(ARG0), default(ARG1) and default(ARG2).
            return Invoke(null);
        }

        public RET Invoke(ARG0 arg0_, ARG1 arg1_, ARG2 arg2_)
        {
            // Records the typed arguments in the shared tempArgs so Convert results with fewer
            // parameters can reuse them later; the lock covers the write and the call.
            lock (_FuncRef.Internal._FuncRefStaticArgs.mtx)
            {
                _FuncRef.Internal._FuncRefStaticArgs.tempArgs[0] = arg0_;
                _FuncRef.Internal._FuncRefStaticArgs.tempArgs[1] = arg1_;
                _FuncRef.Internal._FuncRefStaticArgs.tempArgs[2] = arg2_;

                // The slots are written even if function is null, so later Convert results see
                // these values.
                return function == null ? default(RET) : function(arg0_, arg1_, arg2_);
            }
        }

        public RET Invoke(params object[] args_)
        {
            // The lock serializes FillArgs and the call with other Invoke calls that use the same
            // shared slots.
            lock (_FuncRef.Internal._FuncRefStaticArgs.mtx)
            {
            	_FuncRef.Internal._FuncRefStaticArgs.FillArgs(args_);
            	// Missing positions default and extra ones are ignored: Invoke(x) calls
            	// function(cast x, default(ARG1), default(ARG2)).
            	return function == null ? default(RET) : args_ == null ? function.
            	    Invoke(default(ARG0), default(ARG1), default(ARG2)) : function(
            	    args_.Length > 0 ? _FuncUtil.DynamicCast<ARG0>(args_[0]) : default(ARG0), 
            	    args_.Length > 1 ? _FuncUtil.DynamicCast<ARG1>(args_[1]) : default(ARG1) 
            	    , 
            	    args_.Length > 2 ? _FuncUtil.DynamicCast<ARG2>(args_[2]) : default(ARG2) 
            	    );
            }
        }

        /// <summary>
        /// All three arguments come from tempArgs at the moment the returned FuncRef is called, and
        /// the result is passed through DynamicCast to RET_.
        /// </summary>
        public FuncRef<RET_> Convert<RET_>()
        {
            // Capturing the delegate once means the lambda uses Default.function when function was
            // null.
            var func = (function ?? Default.function);
            return new FuncRef<RET_>(() => _FuncUtil.DynamicCast<RET_>(func(
                _FuncUtil.DynamicCast<ARG0>(_FuncRef.Internal._FuncRefStaticArgs.tempArgs[0]), 
            	_FuncUtil.DynamicCast<ARG1>(_FuncRef.Internal._FuncRefStaticArgs.tempArgs[1]) 
                , 
            	_FuncUtil.DynamicCast<ARG2>(_FuncRef.Internal._FuncRefStaticArgs.tempArgs[2]) 
            	)));
        }

        /// <summary>
        /// After Invoke(a, b, c), calling the result with v computes function(v, b, c).
        /// </summary>
        public FuncRef<ARG0_, RET_> Convert<ARG0_, RET_>()
        {
            var func = (function ?? Default.function);
            return new FuncRef<ARG0_, RET_>((a0) => _FuncUtil.DynamicCast<RET_>(func(
                _FuncUtil.DynamicCast<ARG0>(a0), 
            	_FuncUtil.DynamicCast<ARG1>(_FuncRef.Internal._FuncRefStaticArgs.tempArgs[1]) 
                , 
            	_FuncUtil.DynamicCast<ARG2>(_FuncRef.Internal._FuncRefStaticArgs.tempArgs[2]) 
            	)));
        }

        /// <summary>
        /// The third argument still comes from tempArgs[2]; the first two come from the caller.
        /// </summary>
        public FuncRef<ARG0_, ARG1_, RET_> Convert<ARG0_, ARG1_, RET_>()
        {
            var func = (function ?? Default.function);
            return new FuncRef<ARG0_, ARG1_, RET_>((a0, a1) => _FuncUtil.DynamicCast<RET_>(func(
                _FuncUtil.DynamicCast<ARG0>(a0), 
            	_FuncUtil.DynamicCast<ARG1>(a1) 
                , 
            	_FuncUtil.DynamicCast<ARG2>(_FuncRef.Internal._FuncRefStaticArgs.tempArgs[2]) 
            	)));
        }

        /// <summary>
        /// All three parameters are supplied by the caller, so tempArgs is not read.
        /// </summary>
        public FuncRef<ARG0_, ARG1_, ARG2_, RET_> Convert<ARG0_, ARG1_, ARG2_, RET_>()
        {
            var func = (function ?? Default.function);
            return new FuncRef<ARG0_, ARG1_, ARG2_, RET_>((a0, a1, a2) => _FuncUtil.DynamicCast<RET_>(func(
                _FuncUtil.DynamicCast<ARG0>(a0), 
            	_FuncUtil.DynamicCast<ARG1>(a1) 
                , 
            	_FuncUtil.DynamicCast<ARG2>(a2) 
            	)));
        }

        public FuncRef<ARG0_, ARG1_, ARG2_, ARG3_, RET_> Convert<ARG0_, ARG1_, ARG2_, ARG3_, RET_>()
        {
            var func = (function ?? Default.function);
            return new FuncRef<ARG0_, ARG1_, ARG2_, ARG3_, RET_>((a0, a1, a2, a3) => _FuncUtil.DynamicCast<RET_>(func(
                _FuncUtil.DynamicCast<ARG0>(a0), 
            	_FuncUtil.DynamicCast<ARG1>(a1) 
                , 
            	_FuncUtil.DynamicCast<ARG2>(a2) 
            	)));
        }

        public FuncRef<ARG0_, ARG1_, ARG2_, ARG3_, ARG4_, RET_> Convert<ARG0_, ARG1_, ARG2_, ARG3_, ARG4_, RET_>()
        {
            var func = (function ?? Default.function);
            return new FuncRef<ARG0_, ARG1_, ARG2_, ARG3_, ARG4_, RET_>((a0, a1, a2, a3, a4) => _FuncUtil.DynamicCast<RET_>(func(
                _FuncUtil.DynamicCast<ARG0>(a0), 
            	_FuncUtil.DynamicCast<ARG1>(a1) 
                , 
            	_FuncUtil.DynamicCast<ARG2>(a2) 
            	)));
        }

        /// <summary>
        /// Returns Default.function for an empty FuncRef, so the resulting Func is never null.
        /// </summary>
        public static implicit operator Func<ARG0, ARG1, ARG2, RET>(FuncRef<ARG0, ARG1, ARG2, RET> this_)
        {
            return this_.function ?? Default.function;
        }

        /// <summary>
        /// Wraps a null Func as is; Invoke on the result returns default(RET).
        /// </summary>
        public static implicit operator FuncRef<ARG0, ARG1, ARG2, RET>(Func<ARG0, ARG1, ARG2, RET> this_)
        {
            return new FuncRef<ARG0, ARG1, ARG2, RET>(this_);
        }

        /// <summary>
        /// The narrowing conversions delegate to Convert, so their missing arguments are taken from
        /// tempArgs when the result is called.
        /// </summary>
        public static explicit operator FuncRef<ARG0, ARG1, RET>(FuncRef<ARG0, ARG1, ARG2, RET> this_)
        {
            return this_.Convert<ARG0, ARG1, RET>();
        }

        public static explicit operator FuncRef<ARG0, RET>(FuncRef<ARG0, ARG1, ARG2, RET> this_)
        {
            return this_.Convert<ARG0, RET>();
        }

        public static explicit operator FuncRef<RET>(FuncRef<ARG0, ARG1, ARG2, RET> this_)
        {
            return this_.Convert<RET>();
        }

        /// <summary>
        /// The adapter ignores the extra arguments; when function is null, Delegate.Combine returns
        /// just the adapter, otherwise calling the combined Func runs both and returns the last
        /// result.
        /// </summary>
        public static FuncRef<ARG0, ARG1, ARG2, RET> operator +(FuncRef<ARG0, ARG1, ARG2, RET> this_, Func<RET> that_)
        {
            return new FuncRef<ARG0, ARG1, ARG2, RET>((Func<ARG0, ARG1, ARG2, RET>)Delegate.Combine(this_.function, new Func<ARG0, ARG1, ARG2, RET>((a0, a1, a2) => { return that_(); })));
        }

        public static FuncRef<ARG0, ARG1, ARG2, RET> operator +(FuncRef<ARG0, ARG1, ARG2, RET> this_, Func<ARG0, RET> that_)
        {
            return new FuncRef<ARG0, ARG1, ARG2, RET>((Func<ARG0, ARG1, ARG2, RET>)Delegate.Combine(this_.function, new Func<ARG0, ARG1, ARG2, RET>((a0, a1, a2) => { return that_(a0); })));
        }

        public static FuncRef<ARG0, ARG1, ARG2, RET> operator +(FuncRef<ARG0, ARG1, ARG2, RET> this_, Func<ARG0, ARG1, RET> that_)
        {
            return new FuncRef<ARG0, ARG1, ARG2, RET>((Func<ARG0, ARG1, ARG2, RET>)Delegate.Combine(this_.function, new Func<ARG0, ARG1, ARG2, RET>((a0, a1, a2) => { return that_(a0, a1); })));
        }

        public static FuncRef<ARG0, ARG1, ARG2, RET> operator +(FuncRef<ARG0, ARG1, ARG2, RET> this_, Func<ARG0, ARG1, ARG2, RET> that_)
        {
            // Matching signatures combine directly, and a null that_ returns function unchanged.
            return new FuncRef<ARG0, ARG1, ARG2, RET>((Func<ARG0, ARG1, ARG2, RET>)Delegate.Combine(this_.function,   that_ )); 
        }
    }
}
