/*
 * Snapshot of one file system item's attributes, times, size, path, name and identifier. Times are
 * stored as file-time ticks and exposed as UTC and local DateTime views, and whether the item is a
 * directory comes from the Directory attribute flag.
 */
using System.Diagnostics;

namespace System.IO;

[DebuggerDisplay("FullPath = {FullPath}, IsDirectory = {IsDirectory}, FileId = {FileId}")]
public class FileSystemData
{
    public FileAttributes Attributes { get; init; }

    public bool IsFile => !Attributes.HasFlag(FileAttributes.Directory);

    public bool IsDirectory => Attributes.HasFlag(FileAttributes.Directory);

    public long CreationFileTimeUtc { get; set; }

    private long lastWriteFileTimeUtc;

    public long LastWriteFileTimeUtc
    {
        // For a directory the last write time reports the creation time and ignores any stored
        // value.
        get => (IsDirectory) ? CreationFileTimeUtc : lastWriteFileTimeUtc;
        set => lastWriteFileTimeUtc = value;
    }

    /// <summary>
    /// DateTime.FromFileTimeUtc throws for negative or out-of-range ticks, so these views need
    /// valid stored file times.
    /// </summary>
    public DateTime CreationTimeUtc => DateTime.FromFileTimeUtc(CreationFileTimeUtc);
    public DateTime CreationTime => CreationTimeUtc.ToLocalTime();
    public DateTime LastWriteTimeUtc => DateTime.FromFileTimeUtc(LastWriteFileTimeUtc);
    public DateTime LastWriteTime => LastWriteTimeUtc.ToLocalTime();

    public long Length { get; init; }

    public string FullPath { get; init; } = string.Empty;

    public string Name { get; init; } = string.Empty;

    public string FileId { get; init; } = string.Empty;
}
