using System;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Provides programmatic access to properties of the build.
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.10.91.57434")]
[ExcludeFromCodeCoverage]
internal static class ThisAssembly {
    #region GitInfo

    /// <summary>
    /// The version of the git commit used when building this assembly.
    /// </summary>
    internal const string GitCommitId = "191bd05832a04cfeb001fb5b8e70e46ee55ccae2";

    /// <summary>
    /// The commit date of the git commit used when building this assembly.
    /// </summary>
    internal static readonly DateTime GitCommitDate = new DateTime(639253091100000000L, DateTimeKind.Utc);

    /// <summary>
    /// The author date of the git commit used when building this assembly.
    /// </summary>
    internal static readonly DateTime GitCommitAuthorDate = new DateTime(639253091100000000L, DateTimeKind.Utc);

    #endregion

    /// <summary>The assembly configuration of the current build.</summary>
    internal const string AssemblyConfiguration = "Release";

    /// <summary>The assembly file version resulting from the current build.</summary>
    internal const string AssemblyFileVersion = "1.0.169.6427";

    /// <summary>The assembly informational version resulting from the current build.</summary>
    internal const string AssemblyInformationalVersion = "1.0.169+191bd05832";

    /// <summary>The assembly name from MSBuild.</summary>
    internal const string AssemblyName = "Brarovo.Front.Api.PosnetFiscalRegister";

    /// <summary>The assembly title from MSBuild.</summary>
    internal const string AssemblyTitle = "Brarovo.Front.Api.PosnetFiscalRegister";

    /// <summary>The assembly version resulting from the current build.</summary>
    internal const string AssemblyVersion = "1.0.169.6427";

    /// <summary>Whether this build is a prerelease.</summary>
    internal const bool IsPrerelease = false;

    /// <summary>Whether this build is a public release.</summary>
    internal const bool IsPublicRelease = true;

    /// <summary>The root namespace set by MSBuild.</summary>
    internal const string RootNamespace = "Brarovo.Front.Api.PosnetFiscalRegister";
}
