/*
 * Invokable function contracts for zero to seven typed arguments. Every typed form extends
 * IFunc<RET>, so implementers must also provide the no-argument Invoke and the params object[]
 * Invoke.
 */
namespace System
{
	public interface IFunc<out RET>
	{
		// no out parameterr
		RET Invoke();

		/// <summary>
		/// Lets callers pass arguments as an object array without knowing the typed arity.
		/// </summary>
		RET Invoke(params object[] args_);
	}

	/// <summary>
	/// The in and out variance lets an IFunc&lt;object, string&gt; be used as an IFunc&lt;string,
	/// object&gt;.
	/// </summary>
	public interface IFunc<in ARG0, out RET> : IFunc<RET>
	{
		RET Invoke(ARG0 arg0_);
	}

	public interface IFunc<in ARG0, in ARG1, out RET> : IFunc<RET>
	{
		RET Invoke(ARG0 arg0_, ARG1 arg1_);
	}

	public interface IFunc<in ARG0, in ARG1, in ARG2, out RET> : IFunc<RET>
	{
		RET Invoke(ARG0 arg0_, ARG1 arg1_, ARG2 arg2);
	}

	public interface IFunc<in ARG0, in ARG1, in ARG2, in ARG3, out RET> : IFunc<RET>
	{
		RET Invoke(ARG0 arg0_, ARG1 arg1_, ARG2 arg2_, ARG3 arg3_);
	}

	public interface IFunc<in ARG0, in ARG1, in ARG2, in ARG3, in ARG4, out RET> : IFunc<RET>
	{
		RET Invoke(ARG0 arg0_, ARG1 arg1_, ARG2 arg2_, ARG3 arg3_, ARG4 arg4_);
	}

	public interface IFunc<in ARG0, in ARG1, in ARG2, in ARG3, in ARG4, in ARG5, out RET> : IFunc<RET>
	{
		RET Invoke(ARG0 arg0_, ARG1 arg1_, ARG2 arg2_, ARG3 arg3_, ARG4 arg4_, ARG5 arg5_);
	}

	public interface IFunc<in ARG0, in ARG1, in ARG2, in ARG3, in ARG4, in ARG5, in ARG6, out RET> : IFunc<RET>
	{
		RET Invoke(ARG0 arg0_, ARG1 arg1_, ARG2 arg2_, ARG3 arg3_, ARG4 arg4_, ARG5 arg5_, ARG6 arg6_);
	}
}
