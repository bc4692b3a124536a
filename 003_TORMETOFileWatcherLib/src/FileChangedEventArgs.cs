/*
 * Carries one file system change to event handlers: the kind of change, the current and previous
 * paths, a modification time and optional scanned item data, with the directory flag taken from
 * that data once, when the object is built.
 */
using System.Diagnostics;

namespace TORMETO.FileWatcherLib;

#region Declaration

#region Event FileChangedEventArgs

[DebuggerDisplay("ChangeType = {ChangeType}, FullPath = {FullPath}, OldFullPath = {OldFullPath}, Modified = {Modified}, IsDirectory = {IsDirectory}")]
public class FileChangedEventArgs : EventArgs
{
    public FileWatcherChangeTypes ChangeType { get; set; }
    public string FullPath { set; get; }
    public string OldFullPath { set; get; }
    public DateTime Modified { get; set; }
    public bool IsDirectory { get; set; }
    public FileSystemData? FileSystemData { get; set; }

    public FileChangedEventArgs(
        FileWatcherChangeTypes changeType,
        string fullPath,
        string oldFullPath,
        DateTime modified,
        FileSystemData? fdata
    )
    {
        ChangeType = changeType;
        FullPath = fullPath;
        OldFullPath = oldFullPath;
        Modified = modified;
        // IsDirectory is set only here and falls back to false when no data is passed, so
        // assigning FileSystemData later does not change it.
        IsDirectory = fdata?.IsDirectory ?? false;
        FileSystemData = fdata;
    }
}

#endregion Event FileChangedEventArgs

#endregion Declaration
