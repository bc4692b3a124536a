// Stand-in for Clowd.Squirrel 2.x, which no registry here serves: the interfaces the upload tool's
// TormetoUpdateFileDownloader implements (Squirrel.Sources.IFileDownloader, the logger marker
// Squirrel.SimpleSplat.IEnableLogger) and the EasyModeMixin that App.cs imports with using static.
using System;
using System.Threading.Tasks;

namespace Squirrel.Sources
{
    /// <summary>Downloads release files for <see cref="UpdateManager"/>.</summary>
    public interface IFileDownloader
    {
        /// <summary>Downloads <paramref name="url"/> into <paramref name="targetFile"/>, reporting percent.</summary>
        Task DownloadFile(string url, string targetFile, Action<int> progress, string authorization = null, string accept = null);

        /// <summary>Downloads <paramref name="url"/> as bytes.</summary>
        Task<byte[]> DownloadBytes(string url, string authorization = null, string accept = null);

        /// <summary>Downloads <paramref name="url"/> as text.</summary>
        Task<string> DownloadString(string url, string authorization = null, string accept = null);
    }
}

namespace Squirrel.SimpleSplat
{
    /// <summary>Marker for classes that log through Squirrel's logger.</summary>
    public interface IEnableLogger
    {
    }
}

namespace Squirrel
{
    /// <summary>Squirrel's extension methods on <see cref="UpdateManager"/> (none are used).</summary>
    public static class EasyModeMixin
    {
    }
}
