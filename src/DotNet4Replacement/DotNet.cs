/*
 * Declares generic and non-generic delegate types with the same shapes and in/out variance as the
 * System Action, Func, Comparison and Converter delegates, placed in this namespace.
 */
namespace DotNet4Replacement
{
	public delegate void Action();
	public delegate void Action<in T>(T obj);
	public delegate void Action<in T1, in T2>(T1 arg1, T2 arg2);
	public delegate void Action<in T1, in T2, in T3>(T1 arg1, T2 arg2, T3 arg3);

	public delegate int Comparison<in T>(T x, T y);

	public delegate TOutput Converter<in TInput, out TOutput>(TInput input);

	public delegate TResult Func<out TResult>();
	public delegate TResult Func<in T, out TResult>(T arg);
	public delegate TResult Func<in T1, in T2, out TResult>(T1 arg1, T2 arg2);
}
