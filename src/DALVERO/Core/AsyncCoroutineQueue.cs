/*
 * Runs AsyncCoroutines one at a time in the order they were added. Nothing happens unless Update
 * is called repeatedly, for example each frame or through WaitUntilDone. Each Update drops
 * finished or null entries from the head and starts the new head if it is not running. Clear
 * empties the queue and, by default, finishes every routine still in it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DALVERO.Core {
  // This provides a mechanism to execute AsyncCoroutines one-after-another
  // When the previous AsyncCoroutine has finished, the next one will Execute
  public class AsyncCoroutineQueue {
    private Queue<AsyncCoroutine> _queue = new Queue<AsyncCoroutine>();

    public void Add(AsyncCoroutine coroutine_) {
      this._queue.Enqueue(coroutine_);
    }

    /// <summary>
    /// AsyncCoroutine.Create returns null when target_ is null, so a null entry is queued; Update
    /// later discards it.
    /// </summary>
    public void Add(MonoBehaviour target_, IEnumerator routine_) {
      this._queue.Enqueue(AsyncCoroutine.Create(target_, routine_));
    }

    /// <summary>
    /// HasStarted is false for a head that was stopped but not finished, so that head is started
    /// again here and continues from where it stopped.
    /// </summary>
    public void Update() {
      while (this._queue.Count > 0 &&
          (this._queue.Peek() == null || this._queue.Peek().IsDone)) {
        this._queue.Dequeue();
      }

      if (this._queue.Count > 0 && !this._queue.Peek().HasStarted) {
        this._queue.Peek().Start();
      }
    }

    public void Clear(bool finishAllRoutines_ = true, int? moveNextBeforeFinishing_ = null) {
      while (this._queue.Count > 0) {
        if (finishAllRoutines_) {
          var routine = this._queue.Dequeue();
          if (routine != null) {
            // The inner routine is stepped up to the given count, stopping early once it reports
            // its end, before its result is finished.
            if (moveNextBeforeFinishing_.HasValue && routine is IEnumerator) {
              for (var i = 0; i < moveNextBeforeFinishing_.Value; ++i) {
                if (!routine.routine.MoveNext()) {
                  break;
                }
              }
            }
            
            routine.Finish();
          }
        }
        else {
          this._queue.Dequeue();
        }
      }
    }

    /// <summary>
    /// With no queued routines this ends at once. Otherwise it updates once per frame until the
    /// queue drains or the timeout passes on the UTC clock. It then finishes whatever is still
    /// queued.
    /// </summary>
    public IEnumerator WaitUntilDone(TimeSpan? timeout_) {
      if (this._queue == null || this._queue.Count == 0) {
        yield break;
      }

      if (timeout_.HasValue) {
        var start = DateTime.UtcNow;
        var finish = start + timeout_.Value;
        
        do {
          this.Update();
          yield return null;
        } while (this._queue.Count > 0 && DateTime.UtcNow < finish);

        this.Clear();
      }
      else {
        do {
          this.Update();
          yield return null;
        } while (this._queue.Count > 0);

        this.Clear();
      }
    }
  }
}
