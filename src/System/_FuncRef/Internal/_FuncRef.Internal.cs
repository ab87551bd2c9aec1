namespace System._FuncRef.Internal {
  // This purpose of this is so that in cases when a FuncRef is relayed via events
  //   we avoid unnecessary allocations.
  // The idea is that the array of paramters managed by the FuncRef can be destroyed 
  //   or reused at any time, and this variable serves as a temporary solution to 
  //   holding parameters while they are relayed, prior to any work being done on them
  // This also means that in the event that all parameters overflow some number 
  //   (e.g. specific event listeners can be subscribed, enormous amounts of thread work (not in unity land))
  //   this will not only lead to indeterminism in the end result, but data loss as well
  // As long as you are not a FuncRef mixin, this is completely safe and you will never
  //   have a problem. By and large you do not want to access this directly unless you are
  //   a FuncRef mixin (See also: FuncRef.Base, FuncRef)
  internal static class _FuncRefStaticArgs {
    /// <summary>
    /// Fixed at six slots. FillArgs(a, b) leaves [a, b, null, null, null, null], and arguments
    /// beyond the sixth are dropped.
    /// </summary>
    static internal object[] tempArgs = new object[6];
    /// <summary>
    /// FillArgs does not take this lock; callers sharing tempArgs across threads must hold it
    /// around both filling and reading.
    /// </summary>
    static internal object mtx = new object();
    
    static internal void FillArgs(params object[] args_) {
      for (var i = 0; i < tempArgs.Length; ++i) {
        // A null args array clears every slot.
        tempArgs[i] = (args_ == null || i >= args_.Length) ? null : args_[i];
      }
    }
  }
}
