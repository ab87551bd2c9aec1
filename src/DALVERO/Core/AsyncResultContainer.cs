using System;
using System.Collections.Generic;
using DALVERO.SharedCore;

namespace DALVERO.Core {
    /// <summary>
    /// AsyncResultContainer is a generic class useful for both sync and async operations that wish to simplify the common
    /// use pattern of calling many methods that return results (like AsynchronousResult) or using coroutines on every single request.
    /// AsyncResultContainer allows you to not call the callbacks until the results are done.
    ///     Use Case:
    ///         You want to make many calls that return an AsynchronousResult and you are in a high-performance or multi-threaded
    ///         env. and can't block on calling result until all calls are finished.
    /// Improper use cases:
    ///     You need to do multiple calls in a specific order that obey the rule of all or none succeed.
    /// </summary>
    public class AsyncResultContainer {

        /// <summary>
        /// Used internally, contains the items in a single chained result (i.e. multiple results though this chain/container).
        /// </summary>
        private List<KeyTuple<IAsynchronousResult, Action, Action>> _results = new List<KeyTuple<IAsynchronousResult, System.Action, System.Action>>();

        /// <summary>
        /// Add a single result to the chain with just success and failure callbacks, with 1 extra parameter.
        /// </summary>
        public virtual void Add<T>(IAsynchronousResult<T> result_, Action<T> successCallback_ = null, Action failureCallback_ = null) {
            // The success callback reads Value1 only when invoked, after the result is done, so it
            // never reads a pending value.
            _results.Add(new KeyTuple<IAsynchronousResult, System.Action, System.Action>(result_, () => { if (successCallback_ != null) successCallback_(result_.Value1); }, failureCallback_));
        }

        /// <summary>
        /// Add a single result to the chain with just success and failure callbacks with 2 extra parameters.
        /// </summary>
        public virtual void Add<T1, T2>(IAsynchronousResult<T1, T2> result_, Action<T1, T2> successCallback_ = null, Action failureCallback_ = null) {
            _results.Add(new KeyTuple<IAsynchronousResult, System.Action, System.Action>(result_, () => { if (successCallback_ != null) successCallback_(result_.Value1, result_.Value2); }, failureCallback_));
        }

        /// <summary>
        /// Add a single result to the chain with just success and failure callbacks with 3 extra parameters.
        /// </summary>
        public virtual void Add<T1, T2, T3>(IAsynchronousResult<T1, T2, T3> result_, Action<T1, T2, T3> successCallback_ = null, Action failureCallback_ = null) {
            _results.Add(new KeyTuple<IAsynchronousResult, System.Action, System.Action>(result_, () => { if (successCallback_ != null) successCallback_(result_.Value1, result_.Value2, result_.Value3); }, failureCallback_));
        }

        /// <summary>
        /// Add a single result to the chain with just success and failure callbacks with 4 extra parameters.
        /// </summary>
        public virtual void Add<T1, T2, T3, T4>(IAsynchronousResult<T1, T2, T3, T4> result_, Action<T1, T2, T3, T4> successCallback_ = null, Action failureCallback_ = null) {
            _results.Add(new KeyTuple<IAsynchronousResult, System.Action, System.Action>(result_, () => { if (successCallback_ != null) successCallback_(result_.Value1, result_.Value2, result_.Value3, result_.Value4); }, failureCallback_));
        }

        /// <summary>
        /// Add a single result to the chain with just success and failure callbacks with 5 extra parameters.
        /// </summary>
        public virtual void Add<T1, T2, T3, T4, T5>(IAsynchronousResult<T1, T2, T3, T4, T5> result_, Action<T1, T2, T3, T4, T5> successCallback_ = null, Action failureCallback_ = null) {
            _results.Add(new KeyTuple<IAsynchronousResult, System.Action, System.Action>(result_, () => { if (successCallback_ != null) successCallback_(result_.Value1, result_.Value2, result_.Value3, result_.Value4, result_.Value5); }, failureCallback_));
        }

        /// <summary>
        /// Clear the added results, optionally calling their failure callbacks; success callbacks are never called.
        /// </summary>
        public virtual void Clear(bool callFailures_ = false) {

            // Walks backward so RemoveAt does not shift the entries still to be visited. Failure
            // callbacks run for every entry, even ones that already succeeded.
            if (callFailures_) {
                for (int i = _results.Count - 1; i >= 0; --i) {
                    KeyTuple<IAsynchronousResult, Action, Action> entry = _results[i];
                    if (entry.Item3 != null) { _results[i].Item3(); }
                    _results.RemoveAt(i);
                }
            } else {
                _results.Clear();
            }
        }

        /// <summary>
        /// Checks all the added results, last added first, and invokes the success or failure callback for each result that is done.
        /// </summary>
        public virtual void Update() {

            // Walks backward so removing finished entries keeps the remaining indexes valid. A
            // callback that adds to this container during Update adds past i, so the new entry
            // waits for the next Update.
            for(int i = _results.Count - 1; i >= 0; --i) {
                KeyTuple<IAsynchronousResult, Action, Action> entry = _results[i];

                // Each finished entry runs exactly one callback and is removed, so it is never
                // handled twice. An exception from a callback stops the loop and leaves that entry
                // in the list.
                if(entry.Item1.IsDone) {
                    if(_results[i].Item1.IsSuccess) {
                        if (_results[i].Item2 != null) { _results[i].Item2(); }
                    } else {
                        if (_results[i].Item3 != null) { _results[i].Item3(); }
                    }
                    
                    _results.RemoveAt(i);
                }
            }
        }

    }
}
