/*
 * Internal plugin management contract that returns the plugins path and plugin list, starts or
 * stops plugins by name, and rescans; the name collections must contain no null items.
 */
using System.Collections.Generic;
using Brarovo.Front.Api.Attributes.JetBrains;

namespace Brarovo.Front.Api.Management
{
	[PublicAPI]
	internal interface IManagementService
	{
		[NotNull]
		string GetPluginsPath();

		[NotNull]
		IReadOnlyList<PluginInfo> GetPlugins();

		void StartPlugins([NotNull, ItemNotNull] IReadOnlyCollection<string> pluginNames);

		void StopPlugins([NotNull, ItemNotNull] IReadOnlyCollection<string> pluginNames);

		void RescanPlugins();
	}
}
