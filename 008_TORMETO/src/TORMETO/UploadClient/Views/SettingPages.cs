/*
 * Identifies the settings pages: folder, general, and network.
 */
using ModernWpf.Controls;
using TORMETO.Hub;
using TORMETO.UploadClient.Models;

namespace TORMETO.UploadClient.Views
{
    public enum SettingPages { Folder, General, Network, }
}
