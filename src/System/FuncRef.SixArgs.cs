/*
 * Wraps a six-argument Func in a struct that can be invoked with typed arguments or with a loosely
 * typed object array, narrowed to fewer parameters, and chained with other Funcs. Both Invoke
 * overloads hold one static lock for the whole call. The typed overload boxes its six values into
 * the shared tempArgs array, and the params overload hands its array to FillArgs. Delegates built
 * by Convert fill each parameter they no longer take from tempArgs at the moment they run, so they
 * see whatever was stored there last. A null function is treated as one that returns default(RET),
 * either directly or through Default.
 */
namespace System
{
	public struct FuncRef<ARG0,ARG1,ARG2,ARG3,ARG4,ARG5,RET>
		: IFunc<ARG0,ARG1,ARG2,ARG3,ARG4,ARG5,RET>
		, IFunc<       RET        >
	{
		/// <summary>
		/// May be null, as in default(FuncRef&lt;...&gt;); Invoke, Convert and the conversion to
		/// Func check for that before calling it.
		/// </summary>
		public readonly Func<ARG0,ARG1,ARG2,ARG3,ARG4,ARG5,RET> function;

		/// <summary>
		/// Each closed generic type has its own Default. The static constructor builds it once,
		/// around a function that ignores its arguments and returns default(RET).
		/// </summary>
		public static FuncRef<ARG0,ARG1,ARG2,ARG3,ARG4,ARG5,RET> Default;

		static Func<ARG0,ARG1,ARG2,ARG3,ARG4,ARG5,RET> defaultFunction;

		public FuncRef(Func<ARG0,ARG1,ARG2,ARG3,ARG4,ARG5,RET> func_)
		{	function = func_;
		}

		/// <summary>
		/// Runs once per closed generic type, before the first use of Default or the first instance
		/// is created.
		/// </summary>
		static FuncRef()
		{	if (defaultFunction == null)
			{	defaultFunction = (a,b,c,d,e,f) => default(RET);
			}

			Default = new FuncRef<ARG0,ARG1,ARG2,ARG3,ARG4,ARG5,RET>(defaultFunction);
		}

		/// <summary>
		/// Passes a null array rather than an empty one, so the params overload takes its args_ ==
		/// null branch. For a FuncRef&lt;int,int,int,int,int,int,int&gt; wrapping a sum, this calls
		/// sum(0,0,0,0,0,0) and returns 0.
		/// </summary>
		public RET Invoke()
		{	return Invoke(args_:null);
		}

		/// <summary>
		/// The lock also covers the call to function, so Invoke calls that share the lock run one
		/// at a time. Because lock is reentrant on one thread, function may itself call Invoke.
		/// </summary>
		public RET Invoke(ARG0 arg0_,ARG1 arg1_,ARG2 arg2_,ARG3 arg3_,ARG4 arg4_,ARG5 arg5_)
		{	lock (_FuncRef.Internal._FuncRefStaticArgs.mtx)
			{	_FuncRef.Internal._FuncRefStaticArgs.tempArgs[0] = arg0_;
				_FuncRef.Internal._FuncRefStaticArgs.tempArgs[1] = arg1_;
				_FuncRef.Internal._FuncRefStaticArgs.tempArgs[2] = arg2_;
				_FuncRef.Internal._FuncRefStaticArgs.tempArgs[3] = arg3_;
				_FuncRef.Internal._FuncRefStaticArgs.tempArgs[4] = arg4_;
				_FuncRef.Internal._FuncRefStaticArgs.tempArgs[5] = arg5_;

				// With no function, default(RET) is returned without calling anything, but
				// tempArgs still holds the new values.
				return (function != null)
					?  function(arg0_,arg1_,arg2_,arg3_,arg4_,arg5_)
					:  default(RET)
					;
			}
		}

		public RET Invoke(params object[] args_)
		{	lock (_FuncRef.Internal._FuncRefStaticArgs.mtx)
			{	_FuncRef.Internal._FuncRefStaticArgs.FillArgs(args_);

				return
					function == null
						?  default(RET)
						:  (
							args_ == null
							? function(default(ARG0),default(ARG1),default(ARG2),default(ARG3),default(ARG4),default(ARG5))
							: function(args_.Length >0 ? _FuncUtil.DynamicCast<ARG0>(args_[0]) : default(ARG0)
							     ,args_.Length >1 ? _FuncUtil.DynamicCast<ARG1>(args_[1]) : default(ARG1)
							     ,args_.Length >2 ? _FuncUtil.DynamicCast<ARG2>(args_[2]) : default(ARG2)
							     ,args_.Length >3 ? _FuncUtil.DynamicCast<ARG3>(args_[3]) : default(ARG3)
							     ,args_.Length >4 ? _FuncUtil.DynamicCast<ARG4>(args_[4]) : default(ARG4)
							     ,args_.Length >5 ? _FuncUtil.DynamicCast<ARG5>(args_[5]) : default(ARG5)
							     )
							)
							;
				}
		}

		/// <summary>
		/// The function, or Default.function when it is null, is captured now, so later changes to
		/// this struct or to Default do not affect the result. The new delegate takes no arguments:
		/// all six are read from tempArgs when it is called, each passes through DynamicCast, and
		/// so does the result on its way to RET_.
		/// </summary>
		public FuncRef<RET_> Convert<RET_>()
		{	Func<ARG0,ARG1,ARG2,ARG3,ARG4,ARG5,RET>	function_ = function == null ? Default.function : function;
			return new FuncRef<RET_>(delegate {
					return _FuncUtil.DynamicCast<RET_>(
						function_(
							_FuncUtil.DynamicCast<ARG0>(_FuncRef.Internal._FuncRefStaticArgs.tempArgs[0])
						 ,	_FuncUtil.DynamicCast<ARG1>(_FuncRef.Internal._FuncRefStaticArgs.tempArgs[1])
						 ,	_FuncUtil.DynamicCast<ARG2>(_FuncRef.Internal._FuncRefStaticArgs.tempArgs[2])
						 ,	_FuncUtil.DynamicCast<ARG3>(_FuncRef.Internal._FuncRefStaticArgs.tempArgs[3])
						 ,	_FuncUtil.DynamicCast<ARG4>(_FuncRef.Internal._FuncRefStaticArgs.tempArgs[4])
						 ,	_FuncUtil.DynamicCast<ARG5>(_FuncRef.Internal._FuncRefStaticArgs.tempArgs[5])
						));
				});
		}

		/// <summary>
		/// The new delegate's one parameter feeds ARG0, and ARG1 to ARG5 come from tempArgs slots 1
		/// to 5 at call time.
		/// </summary>
		public FuncRef<ARG0_, RET_> Convert<ARG0_, RET_>() {
			Func<ARG0,ARG1,ARG2,ARG3,ARG4,ARG5,RET>	function_ = function == null ? Default.function : function;
			return new FuncRef<ARG0_, RET_>(delegate(ARG0_ a0) {
					return _FuncUtil.DynamicCast<RET_>(
						function_(
							_FuncUtil.DynamicCast<ARG0>(a0)
						 ,	_FuncUtil.DynamicCast<ARG1>(_FuncRef.Internal._FuncRefStaticArgs.tempArgs[1])
						 ,	_FuncUtil.DynamicCast<ARG2>(_FuncRef.Internal._FuncRefStaticArgs.tempArgs[2])
						 ,	_FuncUtil.DynamicCast<ARG3>(_FuncRef.Internal._FuncRefStaticArgs.tempArgs[3])
						 ,	_FuncUtil.DynamicCast<ARG4>(_FuncRef.Internal._FuncRefStaticArgs.tempArgs[4])
						 ,	_FuncUtil.DynamicCast<ARG5>(_FuncRef.Internal._FuncRefStaticArgs.tempArgs[5])
						));
				});
		}

		/// <summary>
		/// Two parameters are taken from the caller; slots 2 to 5 of tempArgs supply the rest.
		/// </summary>
		public FuncRef<ARG0_,ARG1_, RET_> Convert<ARG0_,ARG1_, RET_>() {
			Func<ARG0,ARG1,ARG2,ARG3,ARG4,ARG5,RET>	function_ = function == null ? Default.function : function;
			return new FuncRef<ARG0_,ARG1_, RET_>(delegate(ARG0_ a0,ARG1_ a1) {
					return _FuncUtil.DynamicCast<RET_>(
						function_(
							_FuncUtil.DynamicCast<ARG0>(a0)
						 ,	_FuncUtil.DynamicCast<ARG1>(a1)
						 ,	_FuncUtil.DynamicCast<ARG2>(_FuncRef.Internal._FuncRefStaticArgs.tempArgs[2])
						 ,	_FuncUtil.DynamicCast<ARG3>(_FuncRef.Internal._FuncRefStaticArgs.tempArgs[3])
						 ,	_FuncUtil.DynamicCast<ARG4>(_FuncRef.Internal._FuncRefStaticArgs.tempArgs[4])
						 ,	_FuncUtil.DynamicCast<ARG5>(_FuncRef.Internal._FuncRefStaticArgs.tempArgs[5])
						));
				});
		}

		/// <summary>
		/// Three parameters are taken from the caller; slots 3 to 5 of tempArgs supply the rest.
		/// </summary>
		public FuncRef<ARG0_,ARG1_,ARG2_, RET_> Convert<ARG0_,ARG1_,ARG2_, RET_>() {
			Func<ARG0,ARG1,ARG2,ARG3,ARG4,ARG5,RET>	function_ = function == null ? Default.function : function;
			return new FuncRef<ARG0_,ARG1_,ARG2_, RET_>(delegate(ARG0_ a0,ARG1_ a1,ARG2_ a2) {
					return _FuncUtil.DynamicCast<RET_>(
						function_(
							_FuncUtil.DynamicCast<ARG0>(a0)
						 ,	_FuncUtil.DynamicCast<ARG1>(a1)
						 ,	_FuncUtil.DynamicCast<ARG2>(a2)
						 ,	_FuncUtil.DynamicCast<ARG3>(_FuncRef.Internal._FuncRefStaticArgs.tempArgs[3])
						 ,	_FuncUtil.DynamicCast<ARG4>(_FuncRef.Internal._FuncRefStaticArgs.tempArgs[4])
						 ,	_FuncUtil.DynamicCast<ARG5>(_FuncRef.Internal._FuncRefStaticArgs.tempArgs[5])
						));
				});
		}

		/// <summary>
		/// Four parameters are taken from the caller; slots 4 and 5 of tempArgs supply the rest.
		/// </summary>
		public FuncRef<ARG0_,ARG1_,ARG2_,ARG3_, RET_> Convert<ARG0_,ARG1_,ARG2_,ARG3_, RET_>() {
			Func<ARG0,ARG1,ARG2,ARG3,ARG4,ARG5,RET>	function_ = function == null ? Default.function : function;
			return new FuncRef<ARG0_,ARG1_,ARG2_,ARG3_, RET_>(delegate(ARG0_ a0,ARG1_ a1,ARG2_ a2,ARG3_ a3) {
					return _FuncUtil.DynamicCast<RET_>(
						function_(
							_FuncUtil.DynamicCast<ARG0>(a0)
						 ,	_FuncUtil.DynamicCast<ARG1>(a1)
						 ,	_FuncUtil.DynamicCast<ARG2>(a2)
						 ,	_FuncUtil.DynamicCast<ARG3>(a3)
						 ,	_FuncUtil.DynamicCast<ARG4>(_FuncRef.Internal._FuncRefStaticArgs.tempArgs[4])
						 ,	_FuncUtil.DynamicCast<ARG5>(_FuncRef.Internal._FuncRefStaticArgs.tempArgs[5])
						));
				});
		}

		/// <summary>
		/// Only the last parameter, from slot 5, is read from tempArgs.
		/// </summary>
		public FuncRef<ARG0_,ARG1_,ARG2_,ARG3_,ARG4_, RET_> Convert<ARG0_,ARG1_,ARG2_,ARG3_,ARG4_, RET_>() {
			Func<ARG0,ARG1,ARG2,ARG3,ARG4,ARG5,RET>	function_ = function == null ? Default.function : function;
			return new FuncRef<ARG0_,ARG1_,ARG2_,ARG3_,ARG4_, RET_>(delegate(ARG0_ a0,ARG1_ a1,ARG2_ a2,ARG3_ a3,ARG4_ a4) {
					return _FuncUtil.DynamicCast<RET_>(
						function_(
							_FuncUtil.DynamicCast<ARG0>(a0)
						 ,	_FuncUtil.DynamicCast<ARG1>(a1)
						 ,	_FuncUtil.DynamicCast<ARG2>(a2)
						 ,	_FuncUtil.DynamicCast<ARG3>(a3)
						 ,	_FuncUtil.DynamicCast<ARG4>(a4)
						 ,	_FuncUtil.DynamicCast<ARG5>(_FuncRef.Internal._FuncRefStaticArgs.tempArgs[5])
						));
				});
		}

		/// <summary>
		/// All six parameters come from the caller, so tempArgs is never read and only the types
		/// change, through DynamicCast.
		/// </summary>
		public FuncRef<ARG0_,ARG1_,ARG2_,ARG3_,ARG4_,ARG5_, RET_> Convert<ARG0_,ARG1_,ARG2_,ARG3_,ARG4_,ARG5_, RET_>() {
			Func<ARG0,ARG1,ARG2,ARG3,ARG4,ARG5,RET>	function_ = function == null ? Default.function : function;
			return new FuncRef<ARG0_,ARG1_,ARG2_,ARG3_,ARG4_,ARG5_, RET_>(delegate(ARG0_ a0,ARG1_ a1,ARG2_ a2,ARG3_ a3,ARG4_ a4,ARG5_ a5) {
					return _FuncUtil.DynamicCast<RET_>(
						function_(
							_FuncUtil.DynamicCast<ARG0>(a0)
						 ,	_FuncUtil.DynamicCast<ARG1>(a1)
						 ,	_FuncUtil.DynamicCast<ARG2>(a2)
						 ,	_FuncUtil.DynamicCast<ARG3>(a3)
						 ,	_FuncUtil.DynamicCast<ARG4>(a4)
						 ,	_FuncUtil.DynamicCast<ARG5>(a5)
						));
				});
		}

		/// <summary>
		/// Never yields null: a FuncRef with no function gives Default.function.
		/// </summary>
		public static implicit operator Func<ARG0, ARG1, ARG2, ARG3, ARG4, ARG5, RET>(FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, ARG5, RET> this_) {
			return (this_.function != null) ? this_.function : Default.function;
		}

		/// <summary>
		/// A null Func is wrapped as it is, and the resulting FuncRef behaves as one with no
		/// function.
		/// </summary>
		public static implicit operator FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, ARG5, RET>(Func<ARG0, ARG1, ARG2, ARG3, ARG4, ARG5, RET> this_) {
			return new FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, ARG5, RET>(this_);
		}

		/// <summary>
		/// Each narrowing conversion keeps the leading parameter types and RET and defers to the
		/// matching Convert, so the parameters it drops are read from tempArgs whenever the result
		/// is called.
		/// </summary>
		public static explicit operator FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, RET>(FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, ARG5, RET> this_) {
			return this_.Convert<ARG0, ARG1, ARG2, ARG3, ARG4, RET>();
		}

		public static explicit operator FuncRef<ARG0, ARG1, ARG2, ARG3, RET>(FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, ARG5, RET> this_) {
			return this_.Convert<ARG0, ARG1, ARG2, ARG3, RET>();
		}

		public static explicit operator FuncRef<ARG0, ARG1, ARG2, RET>(FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, ARG5, RET> this_) {
			return this_.Convert<ARG0, ARG1, ARG2, RET>();
		}

		public static explicit operator FuncRef<ARG0, ARG1, RET>(FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, ARG5, RET> this_) {
			return this_.Convert<ARG0, ARG1, RET>();
		}

		public static explicit operator FuncRef<ARG0, RET>(FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, ARG5, RET> this_) {
			return this_.Convert<ARG0, RET>();
		}

		public static explicit operator FuncRef<RET>(FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, ARG5, RET> this_) {
			return this_.Convert<RET>();
		}

		// '+' operator overloads

		public static FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, ARG5, RET> operator +(FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, ARG5, RET> this_, System.Func<RET> that_) {
			// Delegate + builds a multicast delegate that runs this_.function and then the
			// adapter, and returns the adapter's result, since the last delegate's value wins. If
			// this_.function is null, the sum is just the adapter.
			return new FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, ARG5, RET>(
				this_.function
				+ delegate { return that_(); }
			);
		}

		public static FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, ARG5, RET> operator +(FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, ARG5, RET> this_, System.Func<ARG0, RET> that_) {
			// The adapter takes all six parameters so that it matches the invocation list, and
			// forwards only a0 to that_.
			return new FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, ARG5, RET>(
				this_.function
				+ delegate(ARG0 a0,ARG1 a1,ARG2 a2,ARG3 a3,ARG4 a4,ARG5 a5) { return that_(a0); }
			);
		}

		public static FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, ARG5, RET> operator +(FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, ARG5, RET> this_, System.Func<ARG0, ARG1, RET> that_) {
			return new FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, ARG5, RET>(
				this_.function
				+ delegate(ARG0 a0,ARG1 a1,ARG2 a2,ARG3 a3,ARG4 a4,ARG5 a5) { return that_(a0,a1); }
			);
		}

		public static FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, ARG5, RET> operator +(FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, ARG5, RET> this_, System.Func<ARG0, ARG1, ARG2, RET> that_) {
			return new FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, ARG5, RET>(
				this_.function
				+ delegate(ARG0 a0,ARG1 a1,ARG2 a2,ARG3 a3,ARG4 a4,ARG5 a5) { return that_(a0,a1,a2); }
			);
		}

		public static FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, ARG5, RET> operator +(FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, ARG5, RET> this_, System.Func<ARG0, ARG1, ARG2, ARG3, RET> that_) {
			return new FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, ARG5, RET>(
				this_.function
				+ delegate(ARG0 a0,ARG1 a1,ARG2 a2,ARG3 a3,ARG4 a4,ARG5 a5) { return that_(a0,a1,a2,a3); }
			);
		}

		public static FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, ARG5, RET> operator +(FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, ARG5, RET> this_, Func<ARG0, ARG1, ARG2, ARG3, ARG4, RET> that_) {
			return new FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, ARG5, RET>(
				this_.function
				+ delegate(ARG0 a0,ARG1 a1,ARG2 a2,ARG3 a3,ARG4 a4,ARG5 a5) { return that_(a0,a1,a2,a3,a4); }
			);
		}

		public static FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, ARG5, RET> operator +(FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, ARG5, RET> this_, Func<ARG0, ARG1, ARG2, ARG3, ARG4, ARG5, RET> that_) {
			// The types already match, so that_ is combined directly without an adapter.
			return new FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, ARG5, RET>(
				this_.function
				+ that_
			);
		}
	}
}
