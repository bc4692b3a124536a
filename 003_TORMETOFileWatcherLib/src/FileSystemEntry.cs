/*
 * Database row that maps a full path, which is the primary key and compared case-insensitively by
 * SQLite, to a file identifier that is indexed for lookups by id.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics;
using Microsoft.EntityFrameworkCore;

namespace TORMETO.FileWatcherLib;

[Index(nameof(FileId))]
[DebuggerDisplay("FullPath = {FullPath}, FileId = {FileId}")]
public record FileSystemEntry
{
    private string fullPath = string.Empty;

    private string _FileId = string.Empty;

    [Key]
    [Column(TypeName = "TEXT COLLATE NOCASE")]
    public string FullPath
    {
        // Alternate separators become the platform separator, so the same path written with either
        // separator maps to one key.
        set => fullPath = value.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
        get => fullPath;
    }

    public string FileId
    {
        set => _FileId = value;
        get => _FileId;
    }

    public FileSystemEntry() { }

    internal FileSystemEntry(FileSystemData fdata)
    {
        FullPath = fdata.FullPath;
        FileId = fdata.FileId;
    }

    /// <summary>
    /// By default only FileId is copied, so the target row keeps its existing key; passing false
    /// also overwrites FullPath.
    /// </summary>
    public void CopyTo(in FileSystemEntry entry, bool withoutKey = true)
    {
        if (!withoutKey) entry.FullPath = FullPath;

        entry.FileId = FileId;
    }
}
