/*
 * Wraps a four-argument Func in a value type that tolerates a null delegate, can be called with
 * typed or loosely typed arguments, and can be reshaped into FuncRef types of other arity. Both
 * argument-taking Invoke overloads record their arguments in the shared
 * _FuncRefStaticArgs.tempArgs under its mtx lock before calling. The delegates built by Convert
 * read any parameter they lack from those slots when they run, so their results depend on the most
 * recent invocation. The + operators build multicast delegates on top of function.
 */
namespace System
{
    public struct FuncRef<ARG0, ARG1, ARG2, ARG3, RET> : IFunc<ARG0, ARG1, ARG2, ARG3, RET>, IFunc<RET>
    {
        /// <summary>
        /// Null in default(FuncRef&lt;...&gt;) or when a null Func is wrapped; Invoke then returns
        /// default(RET), while Convert and the Func conversion fall back to Default.function.
        /// </summary>
        public readonly Func<ARG0, ARG1, ARG2, ARG3, RET> function;

        /// <summary>
        /// Assigned once per closed generic type by the static constructor and used as the fallback
        /// delegate wherever function is null.
        /// </summary>
        public static FuncRef<ARG0, ARG1, ARG2, ARG3, RET> Default;

        public FuncRef(Func<ARG0, ARG1, ARG2, ARG3, RET> func_)
        {
            function = func_;
        }

        static FuncRef()
        {
            // Ignores its arguments, so a converted empty FuncRef returns default(RET) instead of
            // invoking a null delegate, which would throw NullReferenceException.
            Default = new FuncRef<ARG0, ARG1, ARG2, ARG3, RET>((a, b, c, d) => default(RET));
        }

        public RET Invoke()
        {
            // The null literal binds to the params overload as the array itself, so args_ is null
            // there and every parameter receives its type's default.
            return Invoke(null);
        }

    	public RET Invoke(ARG0 arg0_, ARG1 arg1_, ARG2 arg2_, ARG3 arg3_)
        {
            // Stores all four typed arguments in the shared tempArgs under the lock, so a later
            // zero-, one-, two- or three-argument conversion reads these values.
            lock (_FuncRef.Internal._FuncRefStaticArgs.mtx)
            {
                _FuncRef.Internal._FuncRefStaticArgs.tempArgs[0] = arg0_;
                _FuncRef.Internal._FuncRefStaticArgs.tempArgs[1] = arg1_;
                _FuncRef.Internal._FuncRefStaticArgs.tempArgs[2] = arg2_;
                _FuncRef.Internal._FuncRefStaticArgs.tempArgs[3] = arg3_;

                // A null function skips the call, but the arguments above are still recorded.
                return function == null ? default(RET) : function(arg0_, arg1_, arg2_, arg3_);
            }
        }

        public RET Invoke(params object[] args_)
        {
            lock (_FuncRef.Internal._FuncRefStaticArgs.mtx)
            {
            	_FuncRef.Internal._FuncRefStaticArgs.FillArgs(args_);
            	// Missing positions get defaults and entries past the fourth are not passed, so
            	// Invoke(x, y) calls function(cast x, cast y, default(ARG2), default(ARG3)).
            	return function == null ? default(RET) : args_ == null ? function.
            	    Invoke(default(ARG0), default(ARG1), default(ARG2), default(ARG3)) : function(
            	    args_.Length > 0 ? _FuncUtil.DynamicCast<ARG0>(args_[0]) : default(ARG0), 
            	    args_.Length > 1 ? _FuncUtil.DynamicCast<ARG1>(args_[1]) : default(ARG1) 
            	    , 
            	    args_.Length > 2 ? _FuncUtil.DynamicCast<ARG2>(args_[2]) : default(ARG2) 
            	    , 
            	    args_.Length > 3 ? _FuncUtil.DynamicCast<ARG3>(args_[3]) : default(ARG3) 
            	    );
            }
        }

        /// <summary>
        /// Reads all four arguments from tempArgs when the returned FuncRef is called, not when
        /// Convert runs, and casts the result to RET_.
        /// </summary>
        public FuncRef<RET_> Convert<RET_>()
        {
            // The delegate is captured here, with a null function replaced by Default.function, so
            // the lambda below never calls null.
            var func = (function ?? Default.function);
            return new FuncRef<RET_>(() => _FuncUtil.DynamicCast<RET_>(func(
                _FuncUtil.DynamicCast<ARG0>(_FuncRef.Internal._FuncRefStaticArgs.tempArgs[0]), 
            	_FuncUtil.DynamicCast<ARG1>(_FuncRef.Internal._FuncRefStaticArgs.tempArgs[1]) 
                , 
            	_FuncUtil.DynamicCast<ARG2>(_FuncRef.Internal._FuncRefStaticArgs.tempArgs[2]) 
            	, 
            	_FuncUtil.DynamicCast<ARG3>(_FuncRef.Internal._FuncRefStaticArgs.tempArgs[3]) 
            	)));
        }

        /// <summary>
        /// After Invoke(a, b, c, d), calling the result with v computes function(v, b, c, d): the
        /// new parameter replaces slot 0 and slots 1 to 3 come from tempArgs.
        /// </summary>
        public FuncRef<ARG0_, RET_> Convert<ARG0_, RET_>()
        {
            var func = (function ?? Default.function);
            return new FuncRef<ARG0_, RET_>((a0) => _FuncUtil.DynamicCast<RET_>(func(
                _FuncUtil.DynamicCast<ARG0>(a0), 
            	_FuncUtil.DynamicCast<ARG1>(_FuncRef.Internal._FuncRefStaticArgs.tempArgs[1]) 
                , 
            	_FuncUtil.DynamicCast<ARG2>(_FuncRef.Internal._FuncRefStaticArgs.tempArgs[2]) 
            	, 
            	_FuncUtil.DynamicCast<ARG3>(_FuncRef.Internal._FuncRefStaticArgs.tempArgs[3]) 
            	)));
        }

        /// <summary>
        /// Same pattern with two supplied parameters; ARG2 and ARG3 still come from tempArgs[2] and
        /// tempArgs[3].
        /// </summary>
        public FuncRef<ARG0_, ARG1_, RET_> Convert<ARG0_, ARG1_, RET_>()
        {
            var func = (function ?? Default.function);
            return new FuncRef<ARG0_, ARG1_, RET_>((a0, a1) => _FuncUtil.DynamicCast<RET_>(func(
                _FuncUtil.DynamicCast<ARG0>(a0), 
            	_FuncUtil.DynamicCast<ARG1>(a1) 
                , 
            	_FuncUtil.DynamicCast<ARG2>(_FuncRef.Internal._FuncRefStaticArgs.tempArgs[2]) 
            	, 
            	_FuncUtil.DynamicCast<ARG3>(_FuncRef.Internal._FuncRefStaticArgs.tempArgs[3]) 
            	)));
        }

        public FuncRef<ARG0_, ARG1_, ARG2_, RET_> Convert<ARG0_, ARG1_, ARG2_, RET_>()
        {
            var func = (function ?? Default.function);
            return new FuncRef<ARG0_, ARG1_, ARG2_, RET_>((a0, a1, a2) => _FuncUtil.DynamicCast<RET_>(func(
                _FuncUtil.DynamicCast<ARG0>(a0), 
            	_FuncUtil.DynamicCast<ARG1>(a1) 
                , 
            	_FuncUtil.DynamicCast<ARG2>(a2) 
            	, 
            	_FuncUtil.DynamicCast<ARG3>(_FuncRef.Internal._FuncRefStaticArgs.tempArgs[3]) 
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
            	, 
            	_FuncUtil.DynamicCast<ARG3>(a3) 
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
            	, 
            	_FuncUtil.DynamicCast<ARG3>(a3) 
            	)));
        }

        /// <summary>
        /// Never yields null: an empty FuncRef converts to Default.function.
        /// </summary>
        public static implicit operator Func<ARG0, ARG1, ARG2, ARG3, RET>(FuncRef<ARG0, ARG1, ARG2, ARG3, RET> this_)
        {
            return this_.function ?? Default.function;
        }

        public static implicit operator FuncRef<ARG0, ARG1, ARG2, ARG3, RET>(Func<ARG0, ARG1, ARG2, ARG3, RET> this_)
        {
            return new FuncRef<ARG0, ARG1, ARG2, ARG3, RET>(this_);
        }

        /// <summary>
        /// Each narrowing conversion keeps the leading type arguments and calls Convert, so the
        /// dropped trailing arguments are read from tempArgs when the result is called.
        /// </summary>
        public static explicit operator FuncRef<ARG0, ARG1, ARG2, RET>(FuncRef<ARG0, ARG1, ARG2, ARG3, RET> this_)
        {
            return this_.Convert<ARG0, ARG1, ARG2, RET>();
        }

        public static explicit operator FuncRef<ARG0, ARG1, RET>(FuncRef<ARG0, ARG1, ARG2, ARG3, RET> this_)
        {
            return this_.Convert<ARG0, ARG1, RET>();
        }

        public static explicit operator FuncRef<ARG0, RET>(FuncRef<ARG0, ARG1, ARG2, ARG3, RET> this_)
        {
            return this_.Convert<ARG0, RET>();
        }

        public static explicit operator FuncRef<RET>(FuncRef<ARG0, ARG1, ARG2, ARG3, RET> this_)
        {
            return this_.Convert<RET>();
        }

        /// <summary>
        /// Adapts the shorter Func by ignoring the extra arguments and combines it after function.
        /// Delegate.Combine returns the second delegate alone when function is null, and a
        /// multicast Func runs both in order and returns the last result.
        /// </summary>
        public static FuncRef<ARG0, ARG1, ARG2, ARG3, RET> operator +(FuncRef<ARG0, ARG1, ARG2, ARG3, RET> this_, Func<RET> that_)
        {
            return new FuncRef<ARG0, ARG1, ARG2, ARG3, RET>((Func<ARG0, ARG1, ARG2, ARG3, RET>)Delegate.Combine(this_.function, new Func<ARG0, ARG1, ARG2, ARG3, RET>((a0, a1, a2, a3) => { return that_(); })));
        }

        public static FuncRef<ARG0, ARG1, ARG2, ARG3, RET> operator +(FuncRef<ARG0, ARG1, ARG2, ARG3, RET> this_, Func<ARG0, RET> that_)
        {
            return new FuncRef<ARG0, ARG1, ARG2, ARG3, RET>((Func<ARG0, ARG1, ARG2, ARG3, RET>)Delegate.Combine(this_.function, new Func<ARG0, ARG1, ARG2, ARG3, RET>((a0, a1, a2, a3) => { return that_(a0); })));
        }

        public static FuncRef<ARG0, ARG1, ARG2, ARG3, RET> operator +(FuncRef<ARG0, ARG1, ARG2, ARG3, RET> this_, Func<ARG0, ARG1, RET> that_)
        {
            return new FuncRef<ARG0, ARG1, ARG2, ARG3, RET>((Func<ARG0, ARG1, ARG2, ARG3, RET>)Delegate.Combine(this_.function, new Func<ARG0, ARG1, ARG2, ARG3, RET>((a0, a1, a2, a3) => { return that_(a0, a1); })));
        }

        public static FuncRef<ARG0, ARG1, ARG2, ARG3, RET> operator +(FuncRef<ARG0, ARG1, ARG2, ARG3, RET> this_, Func<ARG0, ARG1, ARG2, RET> that_)
        {
            return new FuncRef<ARG0, ARG1, ARG2, ARG3, RET>((Func<ARG0, ARG1, ARG2, ARG3, RET>)Delegate.Combine(this_.function, new Func<ARG0, ARG1, ARG2, ARG3, RET>((a0, a1, a2, a3) => { return that_(a0, a1, a2); })));
        }

        public static FuncRef<ARG0, ARG1, ARG2, ARG3, RET> operator +(FuncRef<ARG0, ARG1, ARG2, ARG3, RET> this_, Func<ARG0, ARG1, ARG2, ARG3, RET> that_)
        {
            // The signatures already match, so no adapter is needed; a null that_ leaves function
            // unchanged.
            return new FuncRef<ARG0, ARG1, ARG2, ARG3, RET>((Func<ARG0, ARG1, ARG2, ARG3, RET>)Delegate.Combine(this_.function,   that_ )); 
        }
    }
}
