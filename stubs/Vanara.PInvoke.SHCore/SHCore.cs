// Stand-in for the Vanara.PInvoke.SHCore package, which no registry here serves.
// The upload tool only imports it (UploadTaskManager.cs: using static Vanara.PInvoke.SHCore;) and
// calls none of its members.
namespace Vanara.PInvoke
{
    /// <summary>Items from shcore.dll (none are called).</summary>
    public static class SHCore
    {
    }
}
