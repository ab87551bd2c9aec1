/*
 * Represents the outcome of a deferred operation as a one-way state. It stays pending until
 * Succeed or Fail marks it done, and after that any further Succeed or Fail throws. The base class
 * carries no payload, while the generic subclasses store one to five typed values. Those values
 * can be read only once the result has succeeded, either through the ValueN properties or by index
 * through reflection in GetValue. Because MoveNext reports true until IsDone, an instance can be
 * yielded from a coroutine to wait for completion. Shared failed instances, plus a shared
 * successful one on the base, are created lazily, and static helpers test whole lists for
 * all-done, any-done and all-successful.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DALVERO.Core {
    /// <summary>
    /// AsynchronousResult is used as a wrapper for asynchronous requests/callbacks. When empty, it represets a request in progress.
    /// Once filled/completed with success/failure, it represents a callback that was results in either a success or
    /// failure, and optionally the results of the success. Completed AsynchronousResults can also be used as completed Enumerators.
    /// 
    /// Internally, completing an AsynchronousResult can be done by either calling Succeed or Fail.
    /// Externally, listen for completion by:
    ///     1) calling either or both sucess/failure callbacks via AsyncResultContainer.Add, or
    ///     2) use AsynchronousResult as an IEnumerator and listen via coroutines/update.
    ///     
    /// There are two main reasons why AsynchronousResult is useful rather than just returning the result from a request:
    ///     1) requests that take a long or indeterminate amount of time to process
    ///     2) you want to make multiple serial/parallel requests into a queue and have a uniform return type and/or a container with functionality
    /// </summary>
    public class AsynchronousResult : IEnumerator, IAsynchronousResult {

        #region Statics

        /// <summary>
        /// Shared, lazily created instance that is already marked successful. Because it is done,
        /// calling Succeed or Fail on it throws.
        /// </summary>
        private static AsynchronousResult _success;
        /// <summary>
        /// Shared, lazily created instance that is already marked failed. Like _success, it rejects
        /// any later Succeed or Fail.
        /// </summary>
        private static AsynchronousResult _failure;

        #endregion

        #region Property: IsDone

        /// <summary>
        /// In this class it is set only by Succeed, Fail and Finish, and once true it is never
        /// cleared. That is what makes every later Succeed or Fail throw.
        /// </summary>
        public bool IsDone { get; protected set; }

        #endregion

        #region Property: IsSuccess

        /// <summary>
        /// Defaults to false and is set true only by a successful Succeed, so a pending result and
        /// a failed result both read false. Check IsDone to tell them apart.
        /// </summary>
        public bool IsSuccess { get; protected set; }

        #endregion

        #region Method: Succeeds

        /// <summary>
        /// Set the result as success without sending any specific values.
        /// Used for operations that either succeed or failure (i.e. no count).
        /// </summary>
        public virtual void Succeed() {

            // Completion is one-shot: a second Succeed, or a Succeed after Fail, throws instead of
            // overwriting the outcome.
            if (IsDone) {
                throw new InvalidOperationException("Cannot report success to an AsynchronousResult that is already done.");
            }

            // IsSuccess is written before IsDone, so code that checks IsDone and then reads
            // IsSuccess, as AsyncResultContainer.Update does, finds the outcome already in place.
            IsSuccess = true;
            IsDone = true;
        }

        #endregion

        #region Method: Succeed(...)

        /// <summary>
        /// Will validate parameter types and call Succeed, if arguments valid.
        /// </summary>
        public virtual bool Succeed(params object[] parameters) {

            // The base class has nothing to store, so the arguments are ignored and any array is
            // accepted, including null or a non-empty one. The call still throws if the result is
            // already done.
            this.Succeed();
            return true;
        }

        #endregion

        #region Method: Fail

        /// <summary>
        /// Report an error and end/invalidate the result.
        /// </summary>
        public virtual void Fail() {

            // Same one-shot rule as Succeed: failing a result that already succeeded or failed
            // throws.
            if (IsDone) {
                throw new InvalidOperationException("Cannot report failure to an AsynchronousResult that is already done.");
            }

            // Only IsDone is set. IsSuccess keeps its false default, and that is how the failure
            // is recorded.
            IsDone = true;
        }

        #endregion

        #region Method: Finish

        /// <summary>
        /// Call once an AsynchronousResult has been fully processed. Will report failure if the result has not been
        /// told to succeed/fail yet. Useful when combined with an update mechanism that inherits an AsynchronousResult.
        /// </summary>
        public virtual void Finish() {

            // If Succeed or Fail already ran, nothing changes. Otherwise the result is marked done
            // while IsSuccess is still false, which leaves it a failure. Unlike Fail, repeating
            // this call never throws.
            if (!IsDone) {
                IsDone = true;
            }
        }

        #endregion

        #region Properties: IEnumerator

        /// <summary>
        /// A coroutine runner gets no value from the result; MoveNext is the only completion
        /// signal.
        /// </summary>
        object IEnumerator.Current {
            get {
                return null;
            }
        }

        /// <summary>
        /// Returns true while the result is pending, so a coroutine that yields this object keeps
        /// waiting. Once the result is done, MoveNext returns false and the wait ends. An already
        /// finished result, such as Success or Failure, ends the wait on the first check.
        /// </summary>
        bool IEnumerator.MoveNext() {
            return !IsDone;
        }

        /// <summary>
        /// Completion cannot be undone, so the enumerator cannot be rewound.
        /// </summary>
        void IEnumerator.Reset() {
            throw new NotSupportedException();
        }

        #endregion

        #region Property (static): Success

        /// <summary>
        /// Created on first access and then shared by every caller, which lets code hand back an
        /// already finished success without allocating. The generic subclasses do not redeclare
        /// this property, so Success reached through one of them is still this untyped instance.
        /// </summary>
        public static IAsynchronousResult Success {
            get {

                if (_success == null) {
                    _success = new AsynchronousResult();
                    _success.Succeed();
                }

                return _success;

            }
        }

        #endregion

        #region Property (static): Failure

        /// <summary>
        /// Same lazy shared pattern as Success, but finished through Fail, so IsSuccess stays
        /// false.
        /// </summary>
        public static IAsynchronousResult Failure {
            get {

                if (_failure == null) {
                    _failure = new AsynchronousResult();
                    _failure.Fail();
                }

                return _failure;

            }
        }

        #endregion

        #region Helper: ThrowIfNotSuccess

        /// <summary>
        /// Throw an exception if the AsynchronousResult is not done or not a success.
        /// </summary>
        protected void ThrowIfNotSuccess() {

            // The done check comes first, so a pending result reports "not done processing" rather
            // than "failed".
            if (!IsDone) {
                throw new InvalidOperationException("Attempted to read a value from an " + GetType().FullName + " that was not done processing.");
            }

            if (!IsSuccess) {
                throw new InvalidOperationException("Attempted to read a value from an " + GetType().FullName + " that failed.");
            }

        }

        #endregion

        #region Helper Method: ParameterTypes

        /// <summary>
        /// Reads the generic arguments of the runtime type. The base class gives an empty array,
        /// and AsynchronousResult&lt;int, string&gt; gives [int, string]. The array length equals
        /// the number of values the instance carries, and GetValue uses it as its index bound.
        /// </summary>
        public Type[] ParameterTypes { get { return GetType().GetGenericArguments(); } }

        #endregion

        #region Helper Methods: Value(s)

        /// <summary>
        /// Get The specified parameter object if it exists and succeeded. Will throw an exception in error cases.
        /// </summary>
        public virtual object GetValue(int index) {
            // Index 0 reads Value1, and so on. The base type carries no values, so every index is
            // out of range.
            var valueProperty = index >= 0 && index < ParameterTypes.Length ? GetType().GetProperty("Value" + (index + 1)) : null;
            // An out-of-range index leaves valueProperty null, so this throws before the success
            // check. For AsynchronousResult<int, string>, index 1 finds Value2, while index 2 or
            // -1 lands here.
            if (valueProperty == null) {
                throw new ArgumentOutOfRangeException("Attempted to return an asynchronous value from a parameterless AsynchronousResult");
            }
            // The success check runs after the index check, so a valid index on a pending or
            // failed result throws InvalidOperationException.
            ThrowIfNotSuccess();
            // Reading the ValueN property through reflection runs its getter, which repeats the
            // success check before returning the stored value.
            return valueProperty.GetValue(this, null);
        }

        /// <summary>
        /// If GetValue(index) is valid, cast the return from an object to the specified type. Throws an InvalidCastException on cast fail.
        /// </summary>
        public virtual TYPE GetValue<TYPE>(int index) {

            // Every exception raised inside, including the range and not-success exceptions from
            // GetValue, is rethrown as InvalidCastException with the inner message appended.
            // Callers therefore see a single exception type for a bad index, a bad state or a bad
            // cast.
            try {
                object o = GetValue(index);
                return _FuncUtil.DynamicCast<TYPE>(o);
            } catch(Exception ex) {
                throw new InvalidCastException("Failed to cast asynchronous value to type " + typeof(TYPE).Name +
                    ". Exception: " + (ex.Message == null ? "NULL" : ex.Message));
            }
        }

        #endregion

        #region Helper Methods: Parameter Validation

        /// <summary>
        /// Decides whether a boxed argument may be cast to T in Succeed. Types that can hold null
        /// (classes, interfaces, Nullable&lt;&gt;) accept null, while other value types require a
        /// non-null argument of an assignable type. For T = int, a boxed 5 passes, while null and a
        /// boxed 5L both fail, so the unboxing cast in Succeed is never attempted with them.
        /// </summary>
        protected bool ValidateParameter<T>(object parameter) {

            // if generic type T could reference null, allow parameter == null
            if(typeof(T).IsClass || typeof(T).IsInterface || (typeof(T).IsGenericType && typeof(T).GetGenericTypeDefinition() == typeof(Nullable<>))) {
                return parameter == null || typeof(T).IsAssignableFrom(parameter.GetType());
            }
            else {
                return parameter != null && typeof(T).IsAssignableFrom(parameter.GetType());
            }
        }

        protected bool ValidateParameters<T1>(params object[] parameters) {

            // A null array or a wrong count fails before any type check and returns false rather
            // than throwing.
            if (parameters == null || parameters.Length != 1) {
                return false;
            }

            // Position 0 is checked against T1. Any mismatch returns false, so Succeed(params)
            // leaves the result pending.
            if (!ValidateParameter<T1>(parameters[0])) { return false; }

            return true;
        }

        /// <summary>
        /// Same rule as the one-value form: the count must be exactly two, and each position is
        /// checked against its own type in order.
        /// </summary>
        protected bool ValidateParameters<T1, T2>(params object[] parameters) {

            if (parameters == null || parameters.Length != 2) {
                return false;
            }

            // Checking stops at the first mismatch, so later positions are not examined.
            if (!ValidateParameter<T1>(parameters[0])) { return false; }
            if (!ValidateParameter<T2>(parameters[1])) { return false; }

            return true;
        }

        /// <summary>
        /// Three-value form of the same exact-count, per-position check.
        /// </summary>
        protected bool ValidateParameters<T1, T2, T3>(params object[] parameters) {

            if (parameters == null || parameters.Length != 3) {
                return false;
            }

            if (!ValidateParameter<T1>(parameters[0])) { return false; }
            if (!ValidateParameter<T2>(parameters[1])) { return false; }
            if (!ValidateParameter<T3>(parameters[2])) { return false; }

            return true;
        }

        /// <summary>
        /// Four-value form of the same exact-count, per-position check.
        /// </summary>
        protected bool ValidateParameters<T1, T2, T3, T4>(params object[] parameters) {

            if (parameters == null || parameters.Length != 4) {
                return false;
            }

            if (!ValidateParameter<T1>(parameters[0])) { return false; }
            if (!ValidateParameter<T2>(parameters[1])) { return false; }
            if (!ValidateParameter<T3>(parameters[2])) { return false; }
            if (!ValidateParameter<T4>(parameters[3])) { return false; }

            return true;
        }

        /// <summary>
        /// Five-value form of the same exact-count, per-position check.
        /// </summary>
        protected bool ValidateParameters<T1, T2, T3, T4, T5>(params object[] parameters) {

            if (parameters == null || parameters.Length != 5) {
                return false;
            }

            if (!ValidateParameter<T1>(parameters[0])) { return false; }
            if (!ValidateParameter<T2>(parameters[1])) { return false; }
            if (!ValidateParameter<T3>(parameters[2])) { return false; }
            if (!ValidateParameter<T4>(parameters[3])) { return false; }
            if (!ValidateParameter<T5>(parameters[4])) { return false; }

            return true;
        }

        #endregion

        #region Helper Methods (static): List

        /// <summary>
        /// An empty list counts as all done, and a null list throws on Count. IList&lt;T&gt; is
        /// invariant, so a list of a typed result interface cannot be passed here; that is why each
        /// typed overload below repeats this loop.
        /// </summary>
        public static bool AreAllDone(IList<IAsynchronousResult> results) {
            for (int i = 0; i < results.Count; ++i) {
                if (!results[i].IsDone) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Typed-list version of the all-done scan, with the same empty-list result of true.
        /// </summary>
        public static bool AreAllDone<T1>(IList<IAsynchronousResult<T1>> results) {
            for (int i = 0; i < results.Count; ++i) {
                if (!results[i].IsDone) {
                    return false;
                }
            }
            return true;
        }

        public static bool AreAllDone<T1, T2>(IList<IAsynchronousResult<T1, T2>> results) {
            for (int i = 0; i < results.Count; ++i) {
                if (!results[i].IsDone) {
                    return false;
                }
            }
            return true;
        }

        public static bool AreAllDone<T1, T2, T3>(IList<IAsynchronousResult<T1, T2, T3>> results) {
            for (int i = 0; i < results.Count; ++i) {
                if (!results[i].IsDone) {
                    return false;
                }
            }
            return true;
        }

        public static bool AreAllDone<T1, T2, T3, T4>(IList<IAsynchronousResult<T1, T2, T3, T4>> results) {
            for (int i = 0; i < results.Count; ++i) {
                if (!results[i].IsDone) {
                    return false;
                }
            }
            return true;
        }

        public static bool AreAllDone<T1, T2, T3, T4, T5>(IList<IAsynchronousResult<T1, T2, T3, T4, T5>> results) {
            for (int i = 0; i < results.Count; ++i) {
                if (!results[i].IsDone) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Delegates to the overload with an out index and discards the position.
        /// </summary>
        public static bool IsAnyDone(IList<IAsynchronousResult> results) {
            int index;
            return IsAnyDone(results, out index);
        }

        /// <summary>
        /// Typed forwarding overload. Overload resolution picks the matching typed IsAnyDone with
        /// the out index.
        /// </summary>
        public static bool IsAnyDone<T1>(IList<IAsynchronousResult<T1>> results) {
            int index;
            return IsAnyDone(results, out index);
        }

        public static bool IsAnyDone<T1, T2>(IList<IAsynchronousResult<T1, T2>> results) {
            int index;
            return IsAnyDone(results, out index);
        }

        public static bool IsAnyDone<T1, T2, T3>(IList<IAsynchronousResult<T1, T2, T3>> results) {
            int index;
            return IsAnyDone(results, out index);
        }

        public static bool IsAnyDone<T1, T2, T3, T4>(IList<IAsynchronousResult<T1, T2, T3, T4>> results) {
            int index;
            return IsAnyDone(results, out index);
        }

        public static bool IsAnyDone<T1, T2, T3, T4, T5>(IList<IAsynchronousResult<T1, T2, T3, T4, T5>> results) {
            int index;
            return IsAnyDone(results, out index);
        }

        /// <summary>
        /// Scans from the front and stops at the first done result, so index is the lowest done
        /// position. It returns false with index -1 when nothing is done, including for an empty
        /// list.
        /// </summary>
        public static bool IsAnyDone(IList<IAsynchronousResult> results, out int index) {
            for (int i = 0; i < results.Count; ++i) {
                if (results[i].IsDone) {
                    index = i;
                    return true;
                }
            }
            index = -1;
            return false;
        }

        /// <summary>
        /// Typed version of the first-done scan, with the same -1 result when nothing is done.
        /// </summary>
        public static bool IsAnyDone<T1>(IList<IAsynchronousResult<T1>> results, out int index) {
            for (int i = 0; i < results.Count; ++i) {
                if (results[i].IsDone) {
                    index = i;
                    return true;
                }
            }
            index = -1;
            return false;
        }

        public static bool IsAnyDone<T1, T2>(IList<IAsynchronousResult<T1, T2>> results, out int index) {
            for (int i = 0; i < results.Count; ++i) {
                if (results[i].IsDone) {
                    index = i;
                    return true;
                }
            }
            index = -1;
            return false;
        }

        public static bool IsAnyDone<T1, T2, T3>(IList<IAsynchronousResult<T1, T2, T3>> results, out int index) {
            for (int i = 0; i < results.Count; ++i) {
                if (results[i].IsDone) {
                    index = i;
                    return true;
                }
            }
            index = -1;
            return false;
        }

        public static bool IsAnyDone<T1, T2, T3, T4>(IList<IAsynchronousResult<T1, T2, T3, T4>> results, out int index) {
            for (int i = 0; i < results.Count; ++i) {
                if (results[i].IsDone) {
                    index = i;
                    return true;
                }
            }
            index = -1;
            return false;
        }

        public static bool IsAnyDone<T1, T2, T3, T4, T5>(IList<IAsynchronousResult<T1, T2, T3, T4, T5>> results, out int index) {
            for (int i = 0; i < results.Count; ++i) {
                if (results[i].IsDone) {
                    index = i;
                    return true;
                }
            }
            index = -1;
            return false;
        }


        /// <summary>
        /// Looks only at IsSuccess. With the classes shown here a pending result reads false, so a
        /// list with any unfinished entry returns false, while an empty list returns true.
        /// </summary>
        public static bool AreAllSuccessful(IList<IAsynchronousResult> results) {
            for (int i = 0; i < results.Count; ++i) {
                if (!results[i].IsSuccess) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Typed version of the all-successful scan, with the same empty-list result of true.
        /// </summary>
        public static bool AreAllSuccessful<T1>(IList<IAsynchronousResult<T1>> results) {
            for (int i = 0; i < results.Count; ++i) {
                if (!results[i].IsSuccess) {
                    return false;
                }
            }
            return true;
        }

        public static bool AreAllSuccessful<T1, T2>(IList<IAsynchronousResult<T1, T2>> results) {
            for (int i = 0; i < results.Count; ++i) {
                if (!results[i].IsSuccess) {
                    return false;
                }
            }
            return true;
        }

        public static bool AreAllSuccessful<T1, T2, T3>(IList<IAsynchronousResult<T1, T2, T3>> results) {
            for (int i = 0; i < results.Count; ++i) {
                if (!results[i].IsSuccess) {
                    return false;
                }
            }
            return true;
        }

        public static bool AreAllSuccessful<T1, T2, T3, T4>(IList<IAsynchronousResult<T1, T2, T3, T4>> results) {
            for (int i = 0; i < results.Count; ++i) {
                if (!results[i].IsSuccess) {
                    return false;
                }
            }
            return true;
        }

        public static bool AreAllSuccessful<T1, T2, T3, T4, T5>(IList<IAsynchronousResult<T1, T2, T3, T4, T5>> results) {
            for (int i = 0; i < results.Count; ++i) {
                if (!results[i].IsSuccess) {
                    return false;
                }
            }
            return true;
        }

        #endregion

    }

    /// <summary>
    /// Adds one typed value, written only by Succeed(T1) and readable only after success. The
    /// parameterless Succeed is disabled, so a success on this type always comes with its value.
    /// </summary>
    public class AsynchronousResult<T1> : AsynchronousResult, IAsynchronousResult<T1>, IEnumerator {

        #region Statics

        /// <summary>
        /// A static field of a generic class exists once per closed type, so
        /// AsynchronousResult&lt;int&gt;.Failure and AsynchronousResult&lt;string&gt;.Failure are
        /// separate instances.
        /// </summary>
        private static AsynchronousResult<T1> _failure;

        #endregion

        #region Generic Value1 Params

        private T1 _value1;

        #endregion

        #region Property (static): Failure

        /// <summary>
        /// Hides the base Failure with a typed one, so code returning IAsynchronousResult&lt;T1&gt;
        /// can hand back a matching failed result.
        /// </summary>
        public static new IAsynchronousResult<T1> Failure {
            get {

                if (_failure == null) {
                    _failure = new AsynchronousResult<T1>();
                    _failure.Fail();
                }

                return _failure;

            }
        }

        #endregion

        #region Property: Value1

        /// <summary>
        /// Throws unless the result is done and successful, so the default held in _value1 before
        /// Succeed is never exposed.
        /// </summary>
        public T1 Value1 {
            get {
                ThrowIfNotSuccess();
                return _value1;
            }
        }

        #endregion

        #region Property: Value

        // returns the same value as Value1, used when only a single value is received
        public T1 Value {
            // Runs the same check as Value1, so it throws in exactly the same cases.
            get { return Value1; }
        }

        #endregion

        #region Method: Succeed

        /// <summary>
        /// Set the result as success and store the extra information recieved about the result.
        /// </summary>
        public override void Succeed() {
            // Overriding with a throw blocks finishing without a value, even when the caller holds
            // this object as the base type.
            throw new InvalidOperationException("Cannot succeed without parameters on an AsynchronousResult that has parameters.");
        }

        public virtual void Succeed(T1 value1) {

            if (IsDone) {
                throw new InvalidOperationException("Cannot report success to an AsynchronousResult that is already done.");
            }

            // The value is stored before the flags, so once IsDone reads true the value is already
            // present.
            _value1 = value1;
            IsSuccess = true;
            IsDone = true;
        }

        #endregion

        #region Method: Succeed(...)

        /// <summary>
        /// Will validate parameter types and call Succeed, if arguments valid.
        /// </summary>
        public override bool Succeed(params object[] parameters) {

            // On a count or type mismatch this returns false and leaves the result pending. If the
            // arguments pass but the result is already done, Succeed(T1) still throws. For
            // example, parameters {"a"} with T1 = int fail validation and return false.
            if (ValidateParameters<T1>(parameters)) {
                Succeed((T1)parameters[0]);
                return true;
            }

            return false;
        }

        #endregion

    }

    /// <summary>
    /// Same contract as the one-value form, with two values. Its Succeed(T1, T2) is not virtual,
    /// unlike the one-value Succeed(T1).
    /// </summary>
    public class AsynchronousResult<T1, T2> : AsynchronousResult, IAsynchronousResult<T1, T2>, IEnumerator {

        #region Statics

        /// <summary>
        /// One shared failed instance exists per closed pair of type arguments.
        /// </summary>
        private static AsynchronousResult<T1, T2> _failure;

        #endregion

        #region Generic Value Params

        private T1 _value1;
        private T2 _value2;

        #endregion

        #region Property (static): Failure

        public static new IAsynchronousResult<T1, T2> Failure {
            get {

                if (_failure == null) {
                    _failure = new AsynchronousResult<T1, T2>();
                    _failure.Fail();
                }

                return _failure;

            }
        }

        #endregion

        #region Properties: Value

        /// <summary>
        /// Each value getter throws unless the result is done and successful.
        /// </summary>
        public T1 Value1 {
            get {
                ThrowIfNotSuccess();
                return _value1;
            }
        }

        public T2 Value2 {
            get {
                ThrowIfNotSuccess();
                return _value2;
            }
        }

        #endregion

        #region Method: Succeed

        /// <summary>
        /// Set the result as success and store the extra information recieved about the result.
        /// </summary>
        public override void Succeed() {
            // Disabled for the same reason as in the one-value form: a success must carry both
            // values.
            throw new InvalidOperationException("Cannot succeed without parameters on an AsynchronousResult that has parameters.");
        }

        public void Succeed(T1 value1, T2 value2) {

            if (IsDone) {
                throw new InvalidOperationException("Cannot report success to an AsynchronousResult that is already done.");
            }

            // Both values are stored before the flags, so they are in place once IsDone reads
            // true.
            _value1 = value1;
            _value2 = value2;

            IsSuccess = true;
            IsDone = true;
        }

        #endregion

        #region Method: Succeed(...)

        /// <summary>
        /// Will validate parameter types and call Succeed, if arguments valid.
        /// </summary>
        public override bool Succeed(params object[] parameters) {

            // Needs exactly two arguments that match T1 and T2 in order. Otherwise it returns
            // false and the result stays pending.
            if (ValidateParameters<T1, T2>(parameters)) {
                Succeed((T1)parameters[0], (T2)parameters[1]);
                return true;
            }

            return false;
        }

        #endregion

    }

    /// <summary>
    /// Three-value variant with the same pending, one-shot completion and read-after-success rules.
    /// </summary>
    public class AsynchronousResult<T1, T2, T3> : AsynchronousResult, IAsynchronousResult<T1, T2, T3>, IEnumerator {

        #region Statics

        /// <summary>
        /// One shared failed instance exists per closed triple of type arguments.
        /// </summary>
        private static AsynchronousResult<T1, T2, T3> _failure;

        #endregion

        #region Generic Value Params

        private T1 _value1;
        private T2 _value2;
        private T3 _value3;

        #endregion

        #region Property (static): Failure

        public static new IAsynchronousResult<T1, T2, T3> Failure {
            get {

                if (_failure == null) {
                    _failure = new AsynchronousResult<T1, T2, T3>();
                    _failure.Fail();
                }

                return _failure;

            }
        }

        #endregion

        #region Properties: Value

        /// <summary>
        /// Each value getter throws unless the result is done and successful.
        /// </summary>
        public T1 Value1 {
            get {
                ThrowIfNotSuccess();
                return _value1;
            }
        }

        public T2 Value2 {
            get {
                ThrowIfNotSuccess();
                return _value2;
            }
        }

        public T3 Value3 {
            get {
                ThrowIfNotSuccess();
                return _value3;
            }
        }

        #endregion

        #region Method: Succeed

        /// <summary>
        /// Set the result as success and store the extra information recieved about the result.
        /// </summary>
        public override void Succeed() {
            // Blocks a success that would leave the three values unset.
            throw new InvalidOperationException("Cannot succeed without parameters on an AsynchronousResult that has parameters.");
        }

        public void Succeed(T1 value1, T2 value2, T3 value3) {

            if (IsDone) {
                throw new InvalidOperationException("Cannot report success to an AsynchronousResult that is already done.");
            }

            // All three values are stored before IsSuccess and IsDone are set.
            _value1 = value1;
            _value2 = value2;
            _value3 = value3;

            IsSuccess = true;
            IsDone = true;
        }

        #endregion

        #region Method: Succeed(...)

        /// <summary>
        /// Will validate parameter types and call Succeed, if arguments valid.
        /// </summary>
        public override bool Succeed(params object[] parameters) {

            // Needs exactly three arguments that match T1, T2 and T3 in order. Otherwise it
            // returns false and the result stays pending.
            if (ValidateParameters<T1, T2, T3>(parameters)) {
                Succeed((T1)parameters[0], (T2)parameters[1], (T3)parameters[2]);
                return true;
            }

            return false;
        }

        #endregion

    }

    /// <summary>
    /// Four-value variant with the same pending, one-shot completion and read-after-success rules.
    /// </summary>
    public class AsynchronousResult<T1, T2, T3, T4> : AsynchronousResult, IAsynchronousResult<T1, T2, T3, T4>, IEnumerator {

        #region Statics

        /// <summary>
        /// One shared failed instance exists per closed set of four type arguments.
        /// </summary>
        private static AsynchronousResult<T1, T2, T3, T4> _failure;

        #endregion

        #region Generic Value Params

        private T1 _value1;
        private T2 _value2;
        private T3 _value3;
        private T4 _value4;

        #endregion

        #region Property (static): Failure

        public static new IAsynchronousResult<T1, T2, T3, T4> Failure {
            get {

                if (_failure == null) {
                    _failure = new AsynchronousResult<T1, T2, T3, T4>();
                    _failure.Fail();
                }

                return _failure;

            }
        }

        #endregion

        #region Properties: Value

        /// <summary>
        /// Each value getter throws unless the result is done and successful.
        /// </summary>
        public T1 Value1 {
            get {
                ThrowIfNotSuccess();
                return _value1;
            }
        }

        public T2 Value2 {
            get {
                ThrowIfNotSuccess();
                return _value2;
            }
        }

        public T3 Value3 {
            get {
                ThrowIfNotSuccess();
                return _value3;
            }
        }

        public T4 Value4 {
            get {
                ThrowIfNotSuccess();
                return _value4;
            }
        }

        #endregion

        #region Method: Succeed

        /// <summary>
        /// Set the result as success and store the extra information recieved about the result.
        /// </summary>
        public override void Succeed() {
            // Blocks a success that would leave the four values unset.
            throw new InvalidOperationException("Cannot succeed without parameters on an AsynchronousResult that has parameters.");
        }

        public void Succeed(T1 value1, T2 value2, T3 value3, T4 value4) {

            if (IsDone) {
                throw new InvalidOperationException("Cannot report success to an AsynchronousResult that is already done.");
            }

            // All four values are stored before IsSuccess and IsDone are set.
            _value1 = value1;
            _value2 = value2;
            _value3 = value3;
            _value4 = value4;

            IsSuccess = true;
            IsDone = true;
        }

        #endregion

        #region Method: Succeed(...)

        /// <summary>
        /// Will validate parameter types and call Succeed, if arguments valid.
        /// </summary>
        public override bool Succeed(params object[] parameters) {

            // Needs exactly four arguments that match T1 to T4 in order. Otherwise it returns
            // false and the result stays pending.
            if (ValidateParameters<T1, T2, T3, T4>(parameters)) {
                Succeed((T1)parameters[0], (T2)parameters[1], (T3)parameters[2], (T4)parameters[3]);
                return true;
            }

            return false;
        }

        #endregion

    }

    /// <summary>
    /// Five-value variant, the widest form, which pairs with the five-value overloads of the list
    /// helpers and of AsyncResultContainer.Add.
    /// </summary>
    public class AsynchronousResult<T1, T2, T3, T4, T5> : AsynchronousResult, IAsynchronousResult<T1, T2, T3, T4, T5>, IEnumerator {

        #region Statics

        /// <summary>
        /// One shared failed instance exists per closed set of five type arguments.
        /// </summary>
        private static AsynchronousResult<T1, T2, T3, T4, T5> _failure;

        #endregion

        #region Generic Value Params

        private T1 _value1;
        private T2 _value2;
        private T3 _value3;
        private T4 _value4;
        private T5 _value5;

        #endregion

        #region Property (static): Failure

        public static new IAsynchronousResult<T1, T2, T3, T4, T5> Failure {
            get {

                if (_failure == null) {
                    _failure = new AsynchronousResult<T1, T2, T3, T4, T5>();
                    _failure.Fail();
                }

                return _failure;

            }
        }

        #endregion

        #region Properties: Value

        /// <summary>
        /// Each value getter throws unless the result is done and successful.
        /// </summary>
        public T1 Value1 {
            get {
                ThrowIfNotSuccess();
                return _value1;
            }
        }

        public T2 Value2 {
            get {
                ThrowIfNotSuccess();
                return _value2;
            }
        }

        public T3 Value3 {
            get {
                ThrowIfNotSuccess();
                return _value3;
            }
        }

        public T4 Value4 {
            get {
                ThrowIfNotSuccess();
                return _value4;
            }
        }

        public T5 Value5 {
            get {
                ThrowIfNotSuccess();
                return _value5;
            }
        }

        #endregion

        #region Method: Succeed

        /// <summary>
        /// Set the result as success and store the extra information recieved about the result.
        /// </summary>
        public override void Succeed() {
            // Blocks a success that would leave the five values unset.
            throw new InvalidOperationException("Cannot succeed without parameters on an AsynchronousResult that has parameters.");
        }

        public void Succeed(T1 value1, T2 value2, T3 value3, T4 value4, T5 value5) {

            if (IsDone) {
                throw new InvalidOperationException("Cannot report success to an AsynchronousResult that is already done.");
            }

            // All five values are stored before IsSuccess and IsDone are set.
            _value1 = value1;
            _value2 = value2;
            _value3 = value3;
            _value4 = value4;
            _value5 = value5;

            IsSuccess = true;
            IsDone = true;
        }

        #endregion

        #region Method: Succeed(...)

        /// <summary>
        /// Will validate parameter types and call Succeed, if arguments valid.
        /// </summary>
        public override bool Succeed(params object[] parameters) {

            // Needs exactly five arguments that match T1 to T5 in order. Otherwise it returns
            // false and the result stays pending.
            if (ValidateParameters<T1, T2, T3, T4, T5>(parameters)) {
                Succeed((T1)parameters[0], (T2)parameters[1], (T3)parameters[2], (T4)parameters[3], (T5)parameters[4]);
                return true;
            }

            return false;
        }

        #endregion

    }

}
