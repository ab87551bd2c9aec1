/*
 * Declares the five-argument wrapper around a readonly delegate, plus a static Default whose
 * delegate ignores its arguments and returns default(RET).
 */
namespace System {
    public partial struct FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, RET> : IFunc<ARG0, ARG1, ARG2, ARG3, ARG4, RET>, IFunc<RET> {
        public readonly Func<ARG0, ARG1, ARG2, ARG3, ARG4, RET> function;
        static Func<ARG0, ARG1, ARG2, ARG3, ARG4, RET> defaultFunction;

        public FuncRef(Func<ARG0, ARG1, ARG2, ARG3, ARG4, RET> func_) {
            this.function = func_;
        }

        public static FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, RET> Default;
        /// <summary>
        /// Runs before Default is first read, so Convert and the Func conversion can fall back to
        /// it.
        /// </summary>
        static FuncRef() {
            if (defaultFunction == null)
                defaultFunction = (a, b, c, d, e) => default(RET);

            Default = new FuncRef<ARG0, ARG1, ARG2, ARG3, ARG4, RET>(defaultFunction);
        }

    }
}
