/*
 * Whether a folder item editor is creating a new item or editing one.
 */
using Microsoft.Win32;
using TORMETO.UploadClient.Models;
using TORMETO.UploadClient.Properties;

namespace TORMETO.UploadClient.ViewModels
{
    public enum FolderItemEditMode { New, Edit };
}
