/*
 * Distinguishes requesting a shell item's icon from requesting its thumbnail image.
 */
using System.Security;

namespace Microsoft.Win32
{
    public enum ShellImageType
    {
        Icon,
        Thumbnail
    }
}
