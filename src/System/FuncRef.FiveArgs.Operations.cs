/*
 * Gives the five-argument function wrapper its calls, conversions and combining operators. Both
 * Invoke overloads take the lock of _FuncRefStaticArgs and hand the call's arguments to its static
 * slots: the typed overload writes them directly, and the params overload passes its array to
 * FillArgs. They then call the wrapped delegate, or yield default(RET) when it is null. The
 * Convert methods build wrappers of another arity whose missing parameters are read from those
 * slots when the wrapper runs, with every value passed through _FuncUtil.DynamicCast. The explicit
 * operators narrow through Convert, and the + operators fold a delegate into a multicast delegate.
 */
namespace System {
    using System._FuncRef.Internal;

    public partial struct FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, RET> {
        /// <summary>
        /// Passes null as the params array itself, so the params overload calls the delegate with
        /// default values for all five arguments.
        /// </summary>
        public RET Invoke() {
            return this.Invoke(null);
        }

        public RET Invoke(ARG0 arg0_, ARG1 arg1_, ARG2 arg2_, ARG3 arg3_, ARG4 arg4_) {
            // The arguments are stored in the shared static slots before the call so that wrappers
            // made by Convert can read the parameters they do not receive. The write and the call
            // hold the lock that the params overload takes.
            lock (_FuncRefStaticArgs.mtx) {
                _FuncRefStaticArgs.tempArgs[0] = arg0_;
                _FuncRefStaticArgs.tempArgs[1] = arg1_;
                _FuncRefStaticArgs.tempArgs[2] = arg2_;
                _FuncRefStaticArgs.tempArgs[3] = arg3_;
                _FuncRefStaticArgs.tempArgs[4] = arg4_;
                return function == null ? default(RET) : function(arg0_, arg1_, arg2_, arg3_, arg4_);
            }
        }

        /// <summary>
        /// Missing trailing entries become defaults and entries past the fifth are ignored; for
        /// example, args_ of { 1, "x" } calls the delegate with DynamicCast&lt;ARG0&gt;(1),
        /// DynamicCast&lt;ARG1&gt;("x") and default values for the other three.
        /// </summary>
        public RET Invoke(params object[] args_) {
            lock (_FuncRefStaticArgs.mtx) {
                _FuncRefStaticArgs.FillArgs(args_);
                return function == null ? default(RET) : args_ == null ? function(default(ARG0), default(ARG1), default(ARG2), default(ARG3), default(ARG4)) : function(args_.Length > 0 ? _FuncUtil.DynamicCast<ARG0>(args_[0]) : default(ARG0), args_.Length > 1 ? _FuncUtil.DynamicCast<ARG1>(args_[1]) : default(ARG1), args_.Length > 2 ? _FuncUtil.DynamicCast<ARG2>(args_[2]) : default(ARG2), args_.Length > 3 ? _FuncUtil.DynamicCast<ARG3>(args_[3]) : default(ARG3), args_.Length > 4 ? _FuncUtil.DynamicCast<ARG4>(args_[4]) : default(ARG4));
            }
        }

        public FuncRef<RET_> Convert<RET_>() {
            // The delegate is captured once here, so the wrapper keeps what was held at conversion
            // time, with Default's delegate standing in for a null one.
            var f = (this.function == null ? Default.function : this.function);
            // The wrapper takes no arguments of its own: all five are read from the shared slots
            // as they stand when it runs, so after a typed Invoke with 1, 2, 3, 4, 5 it would pass
            // those values, each cast to this struct's parameter types.
            return new FuncRef<RET_>(delegate () { return _FuncUtil.DynamicCast<RET_>(f(_FuncUtil.DynamicCast<ARG0>(_FuncRefStaticArgs.tempArgs[0]), _FuncUtil.DynamicCast<ARG1>(_FuncRefStaticArgs.tempArgs[1]), _FuncUtil.DynamicCast<ARG2>(_FuncRefStaticArgs.tempArgs[2]), _FuncUtil.DynamicCast<ARG3>(_FuncRefStaticArgs.tempArgs[3]), _FuncUtil.DynamicCast<ARG4>(_FuncRefStaticArgs.tempArgs[4]))); });
        }

        public FuncRef<ARG0_, RET_> Convert<ARG0_, RET_>() {
            var f = (this.function == null ? Default.function : this.function);
            // Only the first argument comes from the caller; slots 1 to 4 supply the rest at call
            // time.
            return new FuncRef<ARG0_, RET_>(delegate (ARG0_ a0) { return _FuncUtil.DynamicCast<RET_>(f(_FuncUtil.DynamicCast<ARG0>(a0), _FuncUtil.DynamicCast<ARG1>(_FuncRefStaticArgs.tempArgs[1]), _FuncUtil.DynamicCast<ARG2>(_FuncRefStaticArgs.tempArgs[2]), _FuncUtil.DynamicCast<ARG3>(_FuncRefStaticArgs.tempArgs[3]), _FuncUtil.DynamicCast<ARG4>(_FuncRefStaticArgs.tempArgs[4]))); });
        }

        public FuncRef<ARG0_, ARG1_, RET_> Convert<ARG0_, ARG1_, RET_>() {
            var f = (this.function == null ? Default.function : this.function);
            // The caller supplies two arguments; slots 2 to 4 supply the rest.
            return new FuncRef<ARG0_, ARG1_, RET_>(delegate (ARG0_ a0, ARG1_ a1) { return _FuncUtil.DynamicCast<RET_>(f(_FuncUtil.DynamicCast<ARG0>(a0), _FuncUtil.DynamicCast<ARG1>(a1), _FuncUtil.DynamicCast<ARG2>(_FuncRefStaticArgs.tempArgs[2]), _FuncUtil.DynamicCast<ARG3>(_FuncRefStaticArgs.tempArgs[3]), _FuncUtil.DynamicCast<ARG4>(_FuncRefStaticArgs.tempArgs[4]))); });
        }

        public FuncRef<ARG0_, ARG1_, ARG2_, RET_> Convert<ARG0_, ARG1_, ARG2_, RET_>() {
            var f = (this.function == null ? Default.function : this.function);
            // The caller supplies three arguments; slots 3 and 4 supply the rest.
            return new FuncRef<ARG0_, ARG1_, ARG2_, RET_>(delegate (ARG0_ a0, ARG1_ a1, ARG2_ a2) { return _FuncUtil.DynamicCast<RET_>(f(_FuncUtil.DynamicCast<ARG0>(a0), _FuncUtil.DynamicCast<ARG1>(a1), _FuncUtil.DynamicCast<ARG2>(a2), _FuncUtil.DynamicCast<ARG3>(_FuncRefStaticArgs.tempArgs[3]), _FuncUtil.DynamicCast<ARG4>(_FuncRefStaticArgs.tempArgs[4]))); });
        }

        public FuncRef<ARG0_, ARG1_, ARG2_, ARG3_, RET_> Convert<ARG0_, ARG1_, ARG2_, ARG3_, RET_>() {
            var f = (this.function == null ? Default.function : this.function);
            // Only the last argument is read from slot 4.
            return new FuncRef<ARG0_, ARG1_, ARG2_, ARG3_, RET_>(delegate (ARG0_ a0, ARG1_ a1, ARG2_ a2, ARG3_ a3) { return _FuncUtil.DynamicCast<RET_>(f(_FuncUtil.DynamicCast<ARG0>(a0), _FuncUtil.DynamicCast<ARG1>(a1), _FuncUtil.DynamicCast<ARG2>(a2), _FuncUtil.DynamicCast<ARG3>(a3), _FuncUtil.DynamicCast<ARG4>(_FuncRefStaticArgs.tempArgs[4]))); });
        }

        public FuncRef<ARG0_, ARG1_, ARG2_, ARG3_, ARG4_, RET_> Convert<ARG0_, ARG1_, ARG2_, ARG3_, ARG4_, RET_>() {
            var f = (this.function == null ? Default.function : this.function);
            // All five arguments come from the caller, so no slot is read and only the casts
            // change the types.
            return new FuncRef<ARG0_, ARG1_, ARG2_, ARG3_, ARG4_, RET_>(delegate (ARG0_ a0, ARG1_ a1, ARG2_ a2, ARG3_ a3, ARG4_ a4) { return _FuncUtil.DynamicCast<RET_>(f(_FuncUtil.DynamicCast<ARG0>(a0), _FuncUtil.DynamicCast<ARG1>(a1), _FuncUtil.DynamicCast<ARG2>(a2), _FuncUtil.DynamicCast<ARG3>(a3), _FuncUtil.DynamicCast<ARG4>(a4))); });
        }

        /// <summary>
        /// Falls back to Default's delegate when none is wrapped, so a default-constructed FuncRef
        /// still converts to a callable Func.
        /// </summary>
        public static implicit operator Func<ARG0, ARG1, ARG2, ARG3, ARG4, RET>(FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, RET> this_) {
            return this_.function ?? Default.function;
        }

        /// <summary>
        /// Wraps the delegate as given; a null Func yields a FuncRef that Invoke treats as
        /// returning default(RET).
        /// </summary>
        public static implicit operator FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, RET>(Func<ARG0, ARG1, ARG2, ARG3, ARG4, RET> this_) {
            return new FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, RET>(this_);
        }

        /// <summary>
        /// Each explicit narrowing keeps the same types and drops trailing parameters, which the
        /// result then reads from the shared slots through Convert.
        /// </summary>
        public static explicit operator FuncRef<ARG0, ARG1, ARG2, ARG3, RET>(FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, RET> this_) {
            return this_.Convert<ARG0, ARG1, ARG2, ARG3, RET>();
        }

        public static explicit operator FuncRef<ARG0, ARG1, ARG2, RET>(FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, RET> this_) {
            return this_.Convert<ARG0, ARG1, ARG2, RET>();
        }

        public static explicit operator FuncRef<ARG0, ARG1, RET>(FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, RET> this_) {
            return this_.Convert<ARG0, ARG1, RET>();
        }

        public static explicit operator FuncRef<ARG0, RET>(FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, RET> this_) {
            return this_.Convert<ARG0, RET>();
        }

        public static explicit operator FuncRef<RET>(FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, RET> this_) {
            return this_.Convert<RET>();
        }

        /// <summary>
        /// Delegate.Combine appends an adapter that ignores all five arguments; invoking the result
        /// runs this_ first, then that_, and returns that_'s value, since a multicast Func yields
        /// the last call's result. When this_.function is null, Combine returns the adapter alone.
        /// </summary>
        public static FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, RET> operator +
            (FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, RET> this_, System.Func<RET> that_) {
            return new FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, RET>((Func<ARG0, ARG1, ARG2, ARG3, ARG4, RET>)Delegate.Combine(this_.function, new Func<ARG0, ARG1, ARG2, ARG3, ARG4, RET>((a0, a1, a2, a3, a4) => that_())));
        }

        public static FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, RET> operator +
            (FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, RET> this_, System.Func<ARG0, RET> that_) {
            // The adapter forwards only a0; calling the result with (1, 2, 3, 4, 5) ends with
            // that_(1).
            return new FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, RET>((Func<ARG0, ARG1, ARG2, ARG3, ARG4, RET>)Delegate.Combine(this_.function, new Func<ARG0, ARG1, ARG2, ARG3, ARG4, RET>((a0, a1, a2, a3, a4) => that_(a0))));
        }

        public static FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, RET> operator +
            (FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, RET> this_, System.Func<ARG0, ARG1, RET> that_) {
            // The adapter forwards a0 and a1, so (1, 2, 3, 4, 5) ends with that_(1, 2).
            return new FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, RET>((Func<ARG0, ARG1, ARG2, ARG3, ARG4, RET>)Delegate.Combine(this_.function, new Func<ARG0, ARG1, ARG2, ARG3, ARG4, RET>((a0, a1, a2, a3, a4) => that_(a0, a1))));
        }

        public static FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, RET> operator +
            (FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, RET> this_, System.Func<ARG0, ARG1, ARG2, RET> that_) {
            // The adapter forwards the first three arguments and drops a3 and a4.
            return new FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, RET>((Func<ARG0, ARG1, ARG2, ARG3, ARG4, RET>)Delegate.Combine(this_.function, new Func<ARG0, ARG1, ARG2, ARG3, ARG4, RET>((a0, a1, a2, a3, a4) => that_(a0, a1, a2))));
        }

        public static FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, RET> operator +
            (FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, RET> this_, System.Func<ARG0, ARG1, ARG2, ARG3, RET> that_) {
            // The adapter forwards the first four arguments and drops a4.
            return new FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, RET>((Func<ARG0, ARG1, ARG2, ARG3, ARG4, RET>)Delegate.Combine(this_.function, new Func<ARG0, ARG1, ARG2, ARG3, ARG4, RET>((a0, a1, a2, a3, a4) => that_(a0, a1, a2, a3))));
        }

        public static FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, RET> operator +
            (FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, RET> this_, Func<ARG0, ARG1, ARG2, ARG3, ARG4, RET> that_) {
            // The delegate has the same shape and is combined without an adapter; a null that_
            // leaves this_.function as the result.
            return new FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, RET>((Func<ARG0, ARG1, ARG2, ARG3, ARG4, RET>)Delegate.Combine(this_.function, that_));
        }
    }
}
