using System;
using System.Collections;
using UnityEngine;

namespace DALVERO.Core {
  // An IEnumerator implemented asynchronous work
  // This is used in cases where a promise, task, or similar
  //   mechanic is being used (as opposed to values being
  //   provided via an IEnumerator) e.g. web requests
  public class AsyncCoroutine : IEnumerator, IAsynchronousResult {
    protected readonly MonoBehaviour target;
    protected internal readonly IEnumerator routine;
    protected readonly float? expirationTimestamp;
    private AsynchronousResult _result;
    private bool isCoroutineActive;
    private bool isCoroutinePausing;

    protected AsyncCoroutine(MonoBehaviour target_,
        AsynchronousResult result_,
        IEnumerator routine_,
        float? expirationTimestamp_) {
      if (target_ == null) {
        throw new ArgumentNullException("target_");
      }
      if (routine_ == null) {
        throw new ArgumentNullException("routine_");
      }

      this.target = target_;
      this.routine = routine_;
      this.expirationTimestamp = expirationTimestamp_;
      // From here on, _result is never null.
      this._result = result_ ?? new AsynchronousResult();
    }

    #region "IEnumerator implementation"

    // A coroutine shouldn't naturally end, but rather
    //   end because it met whatever is wanted
    object IEnumerator.Current {
      get { return null; }
    }

    bool IEnumerator.MoveNext() {
      return !this.IsDone;
    }

    void IEnumerator.Reset() {
      throw new System.NotSupportedException();
    }

    #endregion

    #region "IAsynchronousResult implementation"

    public IAsynchronousResult result {
      get {
        return this._result;
      }
    }

    public virtual bool IsDone {
      get {
        return this.result.IsDone;
      }
    }
    public virtual bool IsSuccess {
      get {
        return this.result.IsSuccess;
      }
    }

    public virtual bool HasStarted {
      get {
        // Also true once the result is done, so a queue never starts a routine that has already
        // finished.
        return this.isCoroutineActive || this._result.IsDone;
      }
    }

    #endregion

    #region "Static initializers"

    public static AsyncCoroutine Create(MonoBehaviour obj_,
        IEnumerator routine_,
        bool startImmediately_ = false) {
      return Create(obj_, routine_, null, null, startImmediately_);
    }

    public static AsyncCoroutine Create(MonoBehaviour obj_,
        IEnumerator routine_,
        AsynchronousResult result_,
        bool startImmediately_ = false) {
      return Create(obj_, routine_, null, result_, startImmediately_);
    }

    public static AsyncCoroutine Create(MonoBehaviour obj_,
        IEnumerator routine_,
        TimeSpan failureTimeout_,
        bool startImmediately_ = false) {
      return Create(obj_, routine_, failureTimeout_, null, startImmediately_);
    }

    public static AsyncCoroutine Create(MonoBehaviour obj_,
        IEnumerator routine_,
        TimeSpan? failureTimeout_,
        AsynchronousResult result_,
        bool startImmediately_ = false) {
      if (obj_ != null) {
        // Uses real time, so it keeps counting while timeScale is 0; e.g. a 5 s timeout created at
        // 12.0 gives 17.0.
        var expirationTimestamp = failureTimeout_.HasValue
          ? Time.realtimeSinceStartup + (float)failureTimeout_.Value.TotalSeconds
          : (float?)null;
        var routine = new AsyncCoroutine(obj_, result_, routine_, expirationTimestamp);

        if (startImmediately_) {
          routine.Start();
        }

        return routine;
      }
      else {
        // A null target gives null rather than throwing; AsyncCoroutineQueue.Update discards null
        // entries.
        return null;
      }
    }

    #endregion

    /// <summary>
    /// Runs the first step synchronously. A routine that ends at once succeeds, unless it completed
    /// the result itself, and finishes without a Unity coroutine being started. If MoveNext throws,
    /// the result is finished without success and the exception propagates out of Start.
    /// </summary>
    private bool PrimeRoutine() {
      var shouldYield = false;
      try {
        if (this.routine.MoveNext()) {
          shouldYield = true;
        }
        else if (this._result != null && !this._result.IsDone) {
          this._result.Succeed();
        }
      }
      finally {
        // This is an early out
        if (!shouldYield) {
          this._result.Finish();
        }
      }
      return shouldYield;
    }

    /// <summary>
    /// Continues the same enumerator, so the step already taken by PrimeRoutine is not run again;
    /// what that step yielded is waited for first. Stop or Finish end it at its next step.
    /// </summary>
    protected IEnumerator _WrappedCoroutine() {
      try {
        do {
          yield return this.routine.Current;
          // A routine still running past its timeout stops, and its result fails.
          if (this.expirationTimestamp.HasValue && Time.realtimeSinceStartup >= this.expirationTimestamp.Value) {
            yield break;
          }
        } while(!this.isCoroutinePausing && this.routine.MoveNext());

        // A routine that completed the result itself (e.g. with its values) keeps that outcome.
        if (!this.isCoroutinePausing && this._result != null && !this._result.IsDone) {
          this._result.Succeed();
        }
      }
      finally {
        // When Stop or Finish set the flag, the result is left as it is and the flag is cleared.
        // Otherwise the result is finished, whether the routine ended or threw.
        if (!this.isCoroutinePausing) {
          this._result.Finish();
        }
        else {
          this.isCoroutinePausing = false;
        }

        this.isCoroutineActive = false;
      }
    }

    public virtual void Start() {
      // Cleared first, so a Stop requested while idle does not carry over into this run.
      this.isCoroutinePausing = false;

      if (!this.isCoroutineActive && !this._result.IsDone) {
        this.isCoroutineActive = true;
        if (this.PrimeRoutine()) {
          this.target.StartCoroutine(this._WrappedCoroutine());
        }
      }
    }

    /// <summary>
    /// Only sets a flag: the wrapped coroutine ends at its next step and leaves the result as it is.
    /// </summary>
    public virtual void Stop() {
      if (this.isCoroutineActive) {
        this.isCoroutinePausing = true;
      }
    }

    /// <summary>
    /// Finishes the result immediately, so MoveNext turns false and anyone waiting on it resumes.
    /// </summary>
    public virtual void Finish() {
      if (this.isCoroutineActive) {
        this.isCoroutinePausing = true;
      }

      this._result.Finish();
    }
  }
}
