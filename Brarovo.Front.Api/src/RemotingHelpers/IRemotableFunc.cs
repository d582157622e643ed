/*
 * Callbacks that return a result; `out TResult` lets an IRemotableFunc<string> serve as an
 * IRemotableFunc<object>.
 */
namespace Brarovo.Front.Api.RemotingHelpers
{
	internal interface IRemotableFunc<out TResult>
	{
		TResult Invoke();
	}

	internal interface IRemotableFunc<in T, out TResult>
	{
		TResult Invoke([Brarovo.Front.Api.Attributes.JetBrains.NotNull] T arg);
	}
}
