/*
 * Wraps delegates taking zero, one or two arguments in value types that can be invoked with typed
 * or boxed arguments, converted to wrappers of other arities, and combined with + into multicast
 * delegates. An empty wrapper falls back to a static Default delegate that does nothing or returns
 * default(RET). Invocations with a set function run under one shared lock. Before the callback
 * runs, they either pass their arguments to FillArgs or write them into the shared tempArgs slots.
 * Wrappers built by Convert cast values with DynamicCast and drop parameters they do not forward.
 * When they lack a parameter, they read it from those shared slots, so their input depends on the
 * latest Invoke.
 */
using System.Text;
using System;

using UnityEngine;
using UnityEngine.UI;


namespace System {
    /// <summary>
    /// Wrapper for a parameterless Action. Invoke always returns 0, which lets it serve as
    /// IFunc&lt;int&gt;. A default(FuncRef) holds a null function and relies on Default when
    /// called.
    /// </summary>
    public struct FuncRef : IFunc<int> {
        /// <summary>
        /// Assigned a do-nothing delegate by the static constructor. It is a plain writable static,
        /// so reassigning it changes what every empty FuncRef runs and what its Convert wrappers
        /// capture.
        /// </summary>
        public static FuncRef Default;



        public readonly Action function;


        public FuncRef( Action func_ ){ function = func_; }


        static FuncRef(){
            Default = new FuncRef( delegate { } );
        }




        public int Invoke() {
            // The null literal binds to the params overload as a null array, not as an array
            // holding one null element.
            return Invoke( null );
        }

        public int Invoke( params object[] args_ ) {
            lock( _FuncRef.Internal._FuncRefStaticArgs.mtx ){
                // The arguments reach FillArgs before the callback, under the lock shared by all
                // four struct types, so wrappers running inside the callback see them. The lock is
                // a Monitor, so a nested Invoke on the same thread re-enters it instead of
                // blocking.
                _FuncRef.Internal._FuncRefStaticArgs.FillArgs(args_);
                if( function != null ) {
                    function();
                } else {
                    // An empty wrapper runs the default do-nothing action instead of calling
                    // through a null delegate.
                    Default.function();
                }
                return  0;
            }
        }






        public FuncRef <RET_> Convert <RET_> () {

            // The delegate is chosen once, here, so later changes to this struct's field or to
            // Default do not alter the wrapper being built.
            var func = function == null ? Default.function : function;
            // The wrapper ignores its parameters, runs the action and returns default(RET_). For
            // example, Convert<string>() yields a function that returns null.
            return new FuncRef<RET_>(delegate ()    { func(); return default(RET_); });
        }

        public FuncRef <ARG0_, RET_> Convert <ARG0_, RET_> () {

            var func = function == null ? Default.function : function;
            return new FuncRef<ARG0_, RET_>(delegate ( ARG0_ a0 )    { func(); return default(RET_); });
        }

        public FuncRef <ARG0_, ARG1_, RET_> Convert <ARG0_, ARG1_, RET_> () {

            var func = function == null ? Default.function : function;
            return new FuncRef<ARG0_, ARG1_, RET_>(delegate ( ARG0_ a0, ARG1_ a1 )    { func(); return default(RET_); });
        }






        /// <summary>
        /// Returns the raw field, so an empty wrapper converts to a null Action, with no fallback
        /// to Default.
        /// </summary>
        public static implicit operator Action( FuncRef this_ )    { return this_.function; }
        public static implicit operator FuncRef( Action this_ )    { return new FuncRef( this_ ); }



        public static FuncRef operator +( FuncRef this_, Action that_ ) {
            // Delegate + builds a multicast delegate that runs this_ first and then that_. If
            // this_ is empty, the result is just that_.
            return new FuncRef( this_.function + that_ );
        }




    }







    /// <summary>
    /// Wrapper for Func&lt;RET&gt;. An empty one yields default(RET) instead of throwing.
    /// </summary>
    public struct FuncRef <RET>    : IFunc<RET> { // generic return


        public static FuncRef<RET> Default;


        public readonly Func<RET> function;


        public FuncRef( Func<RET> func_ ){ function = func_; }


        static FuncRef() {
            FuncRef<RET>.Default = new FuncRef<RET>( delegate ()    { return default(RET); } );
        }




        public RET Invoke() {
            // Checking emptiness first means an empty wrapper returns default(RET) without taking
            // the lock or touching the shared arguments.
            return function == null ? default(RET) : Invoke( null );
        }

        public RET Invoke( params object[] args_ ) {
            lock( _FuncRef.Internal._FuncRefStaticArgs.mtx ){
                _FuncRef.Internal._FuncRefStaticArgs.FillArgs(args_);
                return function == null ? default(RET) : function();
            }
        }






        /// <summary>
        /// Every Convert overload captures the delegate now, ignores all of its own parameters, and
        /// passes the call's result through DynamicCast into RET_. An empty wrapper converts
        /// Default, which returns default(RET) before the cast.
        /// </summary>
        public FuncRef <RET_> Convert <RET_> () {

            var func = function == null ? FuncRef<RET>.Default.function : function;
            return new FuncRef <RET_> (delegate ()    { return _FuncUtil.DynamicCast <RET_> (func()); });
        }

        public FuncRef <ARG0_, RET_> Convert <ARG0_, RET_> () {

            var func = function == null ? FuncRef<RET>.Default.function : function;
            return new FuncRef <ARG0_, RET_> (delegate ( ARG0_ a0 )    { return _FuncUtil.DynamicCast <RET_> (func()); });
        }

        public FuncRef <ARG0_, ARG1_, RET_> Convert <ARG0_, ARG1_, RET_> () {

            var func = function == null ? FuncRef<RET>.Default.function : function;
            return new FuncRef <ARG0_, ARG1_, RET_> (delegate ( ARG0_ a0, ARG1_ a1 )    { return _FuncUtil.DynamicCast <RET_> (func()); });
        }

        public FuncRef <ARG0_, ARG1_, ARG2_, RET_> Convert <ARG0_, ARG1_, ARG2_, RET_> () {

            var func = function == null ? FuncRef<RET>.Default.function : function;
            return new FuncRef <ARG0_, ARG1_, ARG2_, RET_> (delegate ( ARG0_ a0, ARG1_ a1, ARG2_ a2 )    { return _FuncUtil.DynamicCast <RET_> (func()); });
        }

        public FuncRef <ARG0_, ARG1_, ARG2_, ARG3_, RET_> Convert <ARG0_, ARG1_, ARG2_, ARG3_, RET_> () {

            var func = function == null ? FuncRef<RET>.Default.function : function;
            return new FuncRef <ARG0_, ARG1_, ARG2_, ARG3_, RET_> (delegate ( ARG0_ a0, ARG1_ a1, ARG2_ a2, ARG3_ a3 )    { return _FuncUtil.DynamicCast <RET_> (func()); });
        }

        public FuncRef <ARG0_, ARG1_, ARG2_, ARG3_, ARG4_, RET_> Convert <ARG0_, ARG1_, ARG2_, ARG3_, ARG4_, RET_> () {

            var func = function == null ? FuncRef<RET>.Default.function : function;
            return new FuncRef <ARG0_, ARG1_, ARG2_, ARG3_, ARG4_, RET_> (delegate ( ARG0_ a0, ARG1_ a1, ARG2_ a2, ARG3_ a3, ARG4_ a4 )    { return _FuncUtil.DynamicCast <RET_> (func()); });
        }






        /// <summary>
        /// An empty wrapper converts to Default.function, so callers receive a callable delegate
        /// rather than null.
        /// </summary>
        public static implicit operator Func<RET>( FuncRef <RET> this_ )    { return this_.function ?? Default.function; }
        public static implicit operator FuncRef <RET>( Func<RET> this_ )    { return new FuncRef <RET> ( this_ ); }

        /// <summary>
        /// The struct is copied into the closure, so the Action keeps the function held at
        /// conversion time and discards its result.
        /// </summary>
        public static explicit operator Action( FuncRef <RET> this_ )      { return delegate ()    { this_.function(); }; }



        public static FuncRef<RET> operator +( FuncRef <RET> this_, Func<RET> that_ ) {
            // A multicast Func returns the value of its last delegate. For example, if this_
            // returns 1 and that_ returns 2, the combined call runs both and returns 2.
            return new FuncRef <RET> ( this_.function + that_ );
        }

        public static FuncRef <RET> operator +( FuncRef <RET> this_, FuncRef that_ ) {
            // The untyped action is first wrapped by Convert<RET>, which returns default(RET).
            // Because it runs last, the combined delegate returns default(RET) after both have
            // run, for example 0 when RET is int.
            return new FuncRef <RET> ( this_.function + that_.Convert<RET>().function );
        }




    }





    /// <summary>
    /// Wrapper for Func&lt;ARG0, RET&gt;. It also implements IFunc&lt;RET&gt;, so it can be called
    /// with no argument, in which case it receives default(ARG0).
    /// </summary>
    public struct FuncRef <ARG0, RET> : IFunc<ARG0,RET>, IFunc<RET> {

        public readonly Func<ARG0, RET> function;

        public static FuncRef <ARG0, RET> Default;




        public FuncRef( Func<ARG0, RET> func_ ){ function = func_; }


        static FuncRef(){

            FuncRef <ARG0, RET>.Default = new FuncRef <ARG0, RET> ( delegate ( ARG0 a )    { return default(RET); } );
        }







        public RET Invoke() {
            // Inside the generic code, null cannot convert to an unconstrained ARG0, so this binds
            // to the params overload. That overload then passes default(ARG0).
            return Invoke( null );
        }

        public RET Invoke( ARG0 arg0_ ) {
            // Storing the argument in shared slot zero lets converted wrappers called inside this
            // callback read it. The lock keeps another thread's call from overwriting it meanwhile.
            lock( _FuncRef.Internal._FuncRefStaticArgs.mtx ){
                _FuncRef.Internal._FuncRefStaticArgs.tempArgs[0] = arg0_;
                return function == null ? default(RET) : function( arg0_ );
            }
        }

        /// <summary>
        /// Boxed-argument entry point. A null or empty array yields default(ARG0); otherwise only
        /// the first element is cast to ARG0. For example, Invoke(5, "x") on FuncRef&lt;int,
        /// string&gt; calls function with the cast of 5 and ignores "x".
        /// </summary>
        public RET Invoke( params object[] args_ ) {
            
            lock( _FuncRef.Internal._FuncRefStaticArgs.mtx ){
                
                _FuncRef.Internal._FuncRefStaticArgs.FillArgs(args_);

                // Emptiness is checked first, so an empty wrapper never casts its arguments.
                if( function == null ) {                                                      return default(RET);
                } else if( args_ == null ) {                                                  return function( default(ARG0) );
                } else { var arg0_ = args_.Length > 0 ? _FuncUtil.DynamicCast<ARG0>( args_[ 0 ] ) : default(ARG0);     return function( arg0_ );
                }
            }
        }






        /// <summary>
        /// The argument is read from shared slot 0 when the wrapper runs, not when it is built. It
        /// therefore receives whatever value the most recent Invoke or FillArgs left there.
        /// </summary>
        public FuncRef Convert () {

            var func = function == null ? FuncRef <ARG0, RET>.Default.function : function;
            return new FuncRef ( delegate ()    { func(        _FuncUtil.DynamicCast <ARG0> ( _FuncRef.Internal._FuncRefStaticArgs.tempArgs [ 0 ] ) ); });
        }

        public FuncRef <RET_> Convert <RET_> () {

            var func = function == null ? FuncRef <ARG0, RET>.Default.function : function;
            return new FuncRef <RET_> (delegate ()    { return _FuncUtil.DynamicCast <RET_> (func(        _FuncUtil.DynamicCast <ARG0> ( _FuncRef.Internal._FuncRefStaticArgs.tempArgs [ 0 ] ) )); });
        }

        /// <summary>
        /// The wrapper's first parameter is cast to ARG0 and forwarded; any further parameters are
        /// dropped. For example, a Convert&lt;object, object, int&gt; wrapper called with ("a", 3)
        /// passes only "a".
        /// </summary>
        public FuncRef <ARG0_, RET_> Convert <ARG0_, RET_> () {

            var func = function == null ? FuncRef <ARG0, RET>.Default.function : function;
            return new FuncRef <ARG0_, RET_> (delegate ( ARG0_ a0 )    { return _FuncUtil.DynamicCast <RET_> (func(        _FuncUtil.DynamicCast <ARG0> ( a0 ) )); });
        }

        public FuncRef <ARG0_, ARG1_, RET_> Convert <ARG0_, ARG1_, RET_> () {

            var func = function == null ? FuncRef <ARG0, RET>.Default.function : function;
            return new FuncRef <ARG0_, ARG1_, RET_> (delegate ( ARG0_ a0, ARG1_ a1 )    { return _FuncUtil.DynamicCast <RET_> (func(        _FuncUtil.DynamicCast <ARG0> ( a0 ) )); });
        }

        public FuncRef <ARG0_, ARG1_, ARG2_, RET_> Convert <ARG0_, ARG1_, ARG2_, RET_> () {

            var func = function == null ? FuncRef <ARG0, RET>.Default.function : function;
            return new FuncRef <ARG0_, ARG1_, ARG2_, RET_> (delegate ( ARG0_ a0, ARG1_ a1, ARG2_ a2 )    { return _FuncUtil.DynamicCast <RET_> (func(        _FuncUtil.DynamicCast <ARG0> ( a0 ) )); });
        }

        public FuncRef <ARG0_, ARG1_, ARG2_, ARG3_, RET_> Convert <ARG0_, ARG1_, ARG2_, ARG3_, RET_> () {

            var func = function == null ? FuncRef <ARG0, RET>.Default.function : function;
            return new FuncRef <ARG0_, ARG1_, ARG2_, ARG3_, RET_> (delegate ( ARG0_ a0, ARG1_ a1, ARG2_ a2, ARG3_ a3 )    { return _FuncUtil.DynamicCast <RET_> (func(        _FuncUtil.DynamicCast <ARG0> ( a0 ) )); });
        }

        public FuncRef <ARG0_, ARG1_, ARG2_, ARG3_, ARG4_, RET_> Convert <ARG0_, ARG1_, ARG2_, ARG3_, ARG4_, RET_> () {

            var func = function == null ? FuncRef <ARG0, RET>.Default.function : function;
            return new FuncRef <ARG0_, ARG1_, ARG2_, ARG3_, ARG4_, RET_> (delegate ( ARG0_ a0, ARG1_ a1, ARG2_ a2, ARG3_ a3, ARG4_ a4 )    { return _FuncUtil.DynamicCast <RET_> (func(        _FuncUtil.DynamicCast <ARG0> ( a0 ) )); });
        }









        /// <summary>
        /// An empty wrapper converts to Default.function, which maps any argument to default(RET).
        /// </summary>
        public static implicit operator Func<ARG0, RET>( FuncRef <ARG0, RET> this_ )    { return this_.function ?? Default.function; }
        public static implicit operator FuncRef <ARG0, RET>(Func<ARG0, RET> this_ )     { return new FuncRef <ARG0, RET> ( this_ ); }

        public static explicit operator Action( FuncRef <ARG0, RET> this_ ) {
            // The Action passes default(ARG0) and discards the result. The struct copy taken here
            // fixes which function runs.
            return delegate ()         {                  this_.function( default ( ARG0 ) ); };
        }

        public static explicit operator Action<ARG0>( FuncRef <ARG0, RET> this_ ) {
            return delegate ( ARG0 a0 )          {       this_.function( a0 );  };
        }

        public static explicit operator FuncRef <RET>( FuncRef <ARG0, RET> this_ ) {
            // This goes through Convert<RET>, so the resulting wrapper takes its argument from
            // shared slot 0 at call time.
            return this_.Convert <RET> ();
        }




        public static FuncRef <ARG0, RET> operator +( FuncRef <ARG0, RET> this_, Func<RET> that_ ) {
            // that_ is adapted to ignore the argument. Because it runs last in the multicast
            // delegate, its value becomes the combined result.
            return new FuncRef <ARG0, RET> ( this_.function + new Func<ARG0, RET>( delegate( ARG0 a )    {                                                         return that_ (); } ) );
        }

        public static FuncRef <ARG0, RET> operator +( FuncRef <ARG0, RET> this_, Func<ARG0, RET> that_ ) {
            return new FuncRef <ARG0, RET> ( this_.function + that_ );
        }




    }






    /// <summary>
    /// Wrapper for Func&lt;ARG0, ARG1, RET&gt;. It also implements IFunc&lt;RET&gt; for
    /// argument-free calls that pass default values.
    /// </summary>
    public struct FuncRef <ARG0, ARG1, RET>    : IFunc<ARG0, ARG1, RET>, IFunc<RET> {


        public readonly Func<ARG0, ARG1, RET> function;




        public static FuncRef <ARG0, ARG1, RET> Default;




        public FuncRef( Func<ARG0, ARG1, RET> func_ ){ function = func_; }




        static FuncRef(){
            FuncRef<ARG0, ARG1, RET>.Default = new FuncRef<ARG0, ARG1, RET>( delegate ( ARG0 a, ARG1 b )    { return default(RET); } );
        }








        public RET Invoke() {
            // An empty wrapper returns default(RET) without taking the lock. Otherwise the null
            // literal binds to the params overload, giving both arguments their defaults.
            return function == null ? default(RET) : Invoke( null );
        }

        public RET Invoke( ARG0 arg0_, ARG1 arg1_ ) {
            // Both arguments are stored in the shared slots before the call, under the lock, for
            // converted wrappers that read them.
            lock( _FuncRef.Internal._FuncRefStaticArgs.mtx ){
                _FuncRef.Internal._FuncRefStaticArgs.tempArgs[0] = arg0_;
                _FuncRef.Internal._FuncRefStaticArgs.tempArgs[1] = arg1_;
                return function == null ? default(RET) : function( arg0_ , arg1_ );
            }
        }

        public RET Invoke( params object[] args_ ) {
            lock( _FuncRef.Internal._FuncRefStaticArgs.mtx ){
                _FuncRef.Internal._FuncRefStaticArgs.FillArgs( args_ );
                // Each argument is taken from its position only if the array reaches it. For
                // example, Invoke(new object[]{ 7 }) passes the cast of 7 and default(ARG1); extra
                // elements are ignored.
                return function == null ? default(RET) : function( args_ == null ? default(ARG0) : ( args_.Length > 0 ? _FuncUtil.DynamicCast<ARG0>( args_[ 0 ] ) : default(ARG0) ), args_ == null ? default(ARG1) : ( args_.Length > 1 ? _FuncUtil.DynamicCast<ARG1>( args_[ 1 ] ) : default(ARG1) ) );
            }
        }


        public FuncRef <RET_> Convert <RET_> () {

            var func = function == null ? FuncRef <ARG0, ARG1, RET>.Default.function : function;
            // Both arguments come from shared slots 0 and 1 as they stand when the wrapper runs.
            return new FuncRef <RET_> ( delegate ()    { return _FuncUtil.DynamicCast <RET_> ( func(        _FuncUtil.DynamicCast <ARG0> ( _FuncRef.Internal._FuncRefStaticArgs.tempArgs [ 0 ] ) ,        _FuncUtil.DynamicCast <ARG1> ( _FuncRef.Internal._FuncRefStaticArgs.tempArgs [ 1 ] ) ) ); });
        }

        public FuncRef <ARG0_, RET_> Convert <ARG0_, RET_> () {

            var func = function == null ? FuncRef <ARG0, ARG1, RET>.Default.function : function;
            // The wrapper's own parameter supplies ARG0, while ARG1 is read from shared slot 1 at
            // call time.
            return new FuncRef <ARG0_, RET_> ( delegate ( ARG0_ a0 )    { return _FuncUtil.DynamicCast <RET_> ( func(        _FuncUtil.DynamicCast <ARG0> ( a0 ) ,        _FuncUtil.DynamicCast <ARG1> ( _FuncRef.Internal._FuncRefStaticArgs.tempArgs [ 1 ] ) ) ); });
        }

        public FuncRef <ARG0_, ARG1_, RET_> Convert <ARG0_, ARG1_, RET_> () {

            var func = function == null ? FuncRef <ARG0, ARG1, RET>.Default.function : function;
            return new FuncRef <ARG0_, ARG1_, RET_> ( delegate ( ARG0_ a0, ARG1_ a1 )    { return _FuncUtil.DynamicCast <RET_> ( func(        _FuncUtil.DynamicCast <ARG0> ( a0 ) ,        _FuncUtil.DynamicCast <ARG1> ( a1 ) ) ); });
        }

        public FuncRef <ARG0_, ARG1_, ARG2_, RET_> Convert <ARG0_, ARG1_, ARG2_, RET_> () {

            var func = function == null ? FuncRef <ARG0, ARG1, RET>.Default.function : function;
            // Only the first two parameters are forwarded; the third and later are ignored.
            return new FuncRef <ARG0_, ARG1_, ARG2_, RET_> ( delegate ( ARG0_ a0, ARG1_ a1, ARG2_ a2 )    { return _FuncUtil.DynamicCast <RET_> ( func(        _FuncUtil.DynamicCast <ARG0> ( a0 ) ,        _FuncUtil.DynamicCast <ARG1> ( a1 ) ) ); });
        }

        public FuncRef <ARG0_, ARG1_, ARG2_, ARG3_, RET_> Convert <ARG0_, ARG1_, ARG2_, ARG3_, RET_> () {

            var func = function == null ? FuncRef <ARG0, ARG1, RET>.Default.function : function;
            return new FuncRef <ARG0_, ARG1_, ARG2_, ARG3_, RET_> ( delegate ( ARG0_ a0, ARG1_ a1, ARG2_ a2, ARG3_ a3 )    { return _FuncUtil.DynamicCast <RET_> ( func(        _FuncUtil.DynamicCast <ARG0> ( a0 ) ,        _FuncUtil.DynamicCast <ARG1> ( a1 ) ) ); });
        }

        public FuncRef <ARG0_, ARG1_, ARG2_, ARG3_, ARG4_, RET_> Convert <ARG0_, ARG1_, ARG2_, ARG3_, ARG4_, RET_> () {

            var func = function == null ? FuncRef <ARG0, ARG1, RET>.Default.function : function;
            return new FuncRef <ARG0_, ARG1_, ARG2_, ARG3_, ARG4_, RET_> ( delegate ( ARG0_ a0, ARG1_ a1, ARG2_ a2, ARG3_ a3, ARG4_ a4 )    { return _FuncUtil.DynamicCast <RET_> ( func(        _FuncUtil.DynamicCast <ARG0> ( a0 ) ,        _FuncUtil.DynamicCast <ARG1> ( a1 ) ) ); });
        }





        public static implicit operator Func<ARG0, ARG1, RET>( FuncRef <ARG0, ARG1, RET> this_ )    { return this_.function ?? Default.function; }
        public static implicit operator FuncRef <ARG0, ARG1, RET> ( Func<ARG0, ARG1, RET> this_ ) { return new FuncRef <ARG0, ARG1, RET> ( this_ ); }



        /// <summary>
        /// The resulting one-argument wrapper forwards its own argument as ARG0 and reads ARG1 from
        /// shared slot 1.
        /// </summary>
        public static explicit operator FuncRef <ARG0, RET>( FuncRef <ARG0, ARG1, RET> this_ ) { return this_.Convert <ARG0, RET> (); }
        public static explicit operator FuncRef <RET>( FuncRef <ARG0, ARG1, RET> this_ ) { return this_.Convert <RET> (); }




        public static FuncRef <ARG0, ARG1, RET> operator +( FuncRef <ARG0, ARG1, RET> this_, Func<RET> that_ ) {
            // that_ is adapted to ignore both arguments, and its result wins because it runs last.
            return new FuncRef <ARG0, ARG1, RET> ( this_.function + new Func<ARG0, ARG1, RET>( delegate( ARG0 a0, ARG1 a1 )    { return that_ (); } ) );
        }

        public static FuncRef <ARG0, ARG1, RET> operator +( FuncRef <ARG0, ARG1, RET> this_, Func<ARG0, RET> that_ ) {
            // that_ receives only the first argument; the second is dropped by the adapter.
            return new FuncRef <ARG0, ARG1, RET> ( this_.function + new Func<ARG0, ARG1, RET>( delegate( ARG0 a0, ARG1 a1 )    { return that_ ( a0 ); } ) );
        }

        public static FuncRef <ARG0, ARG1, RET> operator +( FuncRef <ARG0, ARG1, RET> this_, Func<ARG0, ARG1, RET> that_ ) {
            // If this_ is empty, Delegate + returns that_ alone, so the sum of an empty wrapper
            // and a delegate simply wraps that delegate.
            return new FuncRef <ARG0, ARG1, RET> ( this_.function + that_ );
        }





    } // struct


} // NS
