/*
 * Internal one-argument callback with no result; `in T` lets an IRemotableAction<object> stand in
 * for an IRemotableAction<string>.
 */
namespace Brarovo.Front.Api.RemotingHelpers
{
	internal interface IRemotableAction<in T>
	{
		void Invoke([Brarovo.Front.Api.Attributes.JetBrains.NotNull] T arg);
	}
}
