/*
 * Watches a directory tree, collects bursts of raw file-system events into a pending map keyed by
 * path, and raises Changed for each entry once it has been quiet for two seconds. The main
 * FileSystemWatcher feeds MergeReserved, which merges each event into the pending map and mirrors
 * the item's current state into the FileSystems database table. A second watcher on the parent
 * directory switches the main watcher on or off as the target directory appears, disappears or is
 * renamed. Setting EnableRaisingEvents to true rebuilds the table rows for the tree and fires an
 * event for every entry found before live events start. A one-second timer runs OnTimer, which
 * flushes old-enough entries in Modified order.
 */
using Microsoft.EntityFrameworkCore;
using Reactive.Bindings.Extensions;
using Serilog;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace TORMETO.FileWatcherLib
{
    [DebuggerDisplay("TargetPath = {TargetPath}, EnableRaisingEvents = {EnableRaisingEvents}")]
    public sealed class FileWatcher : IDisposable
    {
        /// <summary>
        /// Matches names that begin with '$'. It is tested against the watcher's relative Name and
        /// is also passed as both filters when the tree is enumerated.
        /// </summary>
        public static readonly Regex RxIgnoreName = new Regex(@"(^\$)", RegexOptions.IgnoreCase);
        /// <summary>
        /// Matches Office lock-file names ("~$" followed by an Office extension), names ending in
        /// ".tmp", and names made of exactly eight letters or digits with no extension, such as
        /// "ABCD1234". FireChanged uses this to drop or rewrite events.
        /// </summary>
        private static readonly Regex rxOfficeTemporary = new Regex(@"((^~\$.*\.(xls.?|xlt.?|doc.?|dot.?|ppt.?|pot.?|pps.?)$)|(\.tmp$)|(^[0-9A-Z]{8}$))", RegexOptions.IgnoreCase);
        /// <summary>
        /// Only the file-name part is tested. Null or blank input returns false, so FireChanged can
        /// pass a null OldFullPath.
        /// </summary>
        private static bool IsOfficeTemporaryFileName(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                return false;
            string fileName = Path.GetFileName(path);
            return rxOfficeTemporary.IsMatch(fileName);
        }

        /// <summary>
        /// Holds the state that callers asked for. It can differ from watcher.EnableRaisingEvents,
        /// for example while the target directory is missing, and the parent-watcher handler
        /// combines the two.
        /// </summary>
        private bool enableRaisingEvents;
        private readonly object enableRaisingEventsLock = new object();
        private readonly FileSystemWatcher watcher;
        /// <summary>
        /// Null when the target has no parent directory. Otherwise it watches only the target's own
        /// name inside its parent.
        /// </summary>
        private readonly FileSystemWatcher watcherParent;
        private readonly CompositeDisposable disposable = new CompositeDisposable();
        private readonly StopableTimer timer;
        /// <summary>
        /// Holds pending, not-yet-fired events keyed by full path, with case ignored. MergeReserved
        /// and OnTimer both work on it under lock(reserved).
        /// </summary>
        private readonly Dictionary<string, FileChangedEventArgs> reserved = new Dictionary<string, FileChangedEventArgs>(StringComparer.OrdinalIgnoreCase);

        public FileWatcher(string path)
        {
            if (path == null)
                throw new ArgumentNullException(nameof(path));
            // The full path is resolved and its trailing separator removed, so "C:\data\" becomes
            // "C:\data". Path.GetFileName then yields "data" for the parent filter and for the
            // rename comparison.
            TargetPath = path = Path.TrimEndingDirectorySeparator(Path.GetFullPath(path));
            // The watcher is created disabled. Only the EnableRaisingEvents setter or the
            // parent-watcher handler turns it on.
            watcher = new FileSystemWatcher(path) { IncludeSubdirectories = true };
            Observable.Merge(
                Observable.FromEvent<FileSystemEventHandler, FileSystemEventArgs>(h => (_, e) => h(e), h => watcher.Created += h, h => watcher.Created -= h),
                Observable.FromEvent<FileSystemEventHandler, FileSystemEventArgs>(h => (_, e) => h(e), h => watcher.Changed += h, h => watcher.Changed -= h),
                Observable.FromEvent<FileSystemEventHandler, FileSystemEventArgs>(h => (_, e) => h(e), h => watcher.Deleted += h, h => watcher.Deleted -= h),
                Observable.FromEvent<RenamedEventHandler, RenamedEventArgs>(h => (_, e) => h(e), h => watcher.Renamed += h, h => watcher.Renamed -= h)
            )
            .Subscribe(e =>
            {
                // With subdirectories included, e.Name is relative to the target, so this drops
                // items whose relative path starts with '$'.
                if (RxIgnoreName.IsMatch(e.Name))
                    return;
                // Takes a snapshot of the item's current state. If the item is already gone for
                // anything but a delete, the event is discarded; deletes go on with null data.
                FileSystemData? fsNow = FileSystemUtils.GetFileSystemData(e.FullPath);
                if (fsNow == null && e.ChangeType != WatcherChangeTypes.Deleted)
                    return;
                FileWatcherChangeTypes changeType = e.ChangeType switch
                {
                    WatcherChangeTypes.Created => FileWatcherChangeTypes.Created,
                    WatcherChangeTypes.Changed => FileWatcherChangeTypes.Changed,
                    WatcherChangeTypes.Deleted => FileWatcherChangeTypes.Deleted,
                    WatcherChangeTypes.Renamed => FileWatcherChangeTypes.Renamed,
                    _ => throw new ArgumentException($"e.ChangeType '{e.ChangeType}' is unknown.")
                };
                var renamed = e as RenamedEventArgs;
                var fe = renamed != null
                    ? new FileChangedEventArgs(changeType, renamed.FullPath, renamed.OldFullPath, DateTime.Now, fsNow)
                    : new FileChangedEventArgs(changeType, e.FullPath, null, DateTime.Now, fsNow);
                // Modified is the arrival time, and OnTimer measures the two-second quiet window
                // from it.
                MergeReserved(fe);
            })
            .AddTo(disposable);

            Observable.FromEvent<ErrorEventHandler, ErrorEventArgs>(h => (_, e) => h(e), h => watcher.Error += h, h => watcher.Error -= h)
                .Subscribe(e => FireError(e))
                .AddTo(disposable);

            var directoryInfo = new DirectoryInfo(path);
            // A root such as "C:\" has no parent, so there is no parent watcher, and only the
            // setter controls the main watcher.
            if (directoryInfo.Parent != null)
            {
                // Because Filter is the target's name, the parent watcher reports only events
                // about the target directory itself.
                watcherParent = new FileSystemWatcher(Path.GetDirectoryName(path)!)
                {
                    NotifyFilter = NotifyFilters.DirectoryName | NotifyFilters.LastWrite | NotifyFilters.CreationTime,
                    Filter = Path.GetFileName(path)!,
                    IncludeSubdirectories = false,
                    EnableRaisingEvents = true,
                };
                Observable.Merge(
                    Observable.FromEvent<FileSystemEventHandler, FileSystemEventArgs>(h => (_, e) => h(e), h => watcherParent.Created += h, h => watcherParent.Created -= h),
                    Observable.FromEvent<FileSystemEventHandler, FileSystemEventArgs>(h => (_, e) => h(e), h => watcherParent.Deleted += h, h => watcherParent.Deleted -= h),
                    Observable.FromEvent<RenamedEventHandler, RenamedEventArgs>(h => (_, e) => h(e), h => watcherParent.Renamed += h, h => watcherParent.Renamed -= h)
                )
                .Subscribe(e =>
                {
                    // Decides whether the main watcher should run afterward. Created gives true
                    // and Deleted gives false. Renamed gives true only when the new path equals
                    // the target, meaning something was renamed into place, and false otherwise.
                    bool flag = false;
                    switch (e.ChangeType)
                    {
                        case WatcherChangeTypes.Created:
                            Log.Information("ローカルディレクトリ '" + path + "' が作成されました。監視を開始します。");
                            flag = true;
                            break;
                        case WatcherChangeTypes.Deleted:
                            Log.Information("ローカルディレクトリ '" + path + "' が削除されました。監視を停止します。");
                            flag = false;
                            break;
                        case WatcherChangeTypes.Renamed:
                            if (e is RenamedEventArgs renamed)
                            {
                                // Example: with target "C:\data", renaming "C:\old" to "C:\data"
                                // compares equal and starts watching; renaming to "C:\data2" does
                                // not, and watching stops.
                                if (string.Equals(Path.GetFullPath(e.FullPath), Path.GetFullPath(path), StringComparison.OrdinalIgnoreCase))
                                {
                                    Log.Information($"ローカルディレクトリ '{renamed.OldFullPath}' が '{Path.GetFileName(renamed.FullPath)}' にリネームされました。監視を開始します。");
                                    flag = true;
                                }
                                else
                                {
                                    Log.Information($"ローカルディレクトリ '{renamed.OldFullPath}' が '{Path.GetFileName(renamed.FullPath)}' にリネームされました。監視を停止します。");
                                    flag = false;
                                }
                            }
                            break;
                    }
                    try
                    {
                        // Restarts the flush timer when watching resumes. Unlike the setter, this
                        // path neither clears the pending map nor rebuilds the table.
                        if (flag && EnableRaisingEvents && !watcher.EnableRaisingEvents)
                            timer.Start();
                        // Watching resumes only if callers still want events, and a Deleted event
                        // always turns it off.
                        watcher.EnableRaisingEvents = flag && EnableRaisingEvents;
                    }
                    catch (Exception exception)
                    {
                        Log.Error(exception, "ローカルディレクトリの監視状態を変更できませんでした。");
                    }
                })
                .AddTo(disposable);

                Observable.FromEvent<ErrorEventHandler, ErrorEventArgs>(h => (_, e) => h(e), h => watcherParent.Error += h, h => watcherParent.Error -= h)
                    .Subscribe(e => FireError(e))
                    .AddTo(disposable);
            }

            // The timer is created last, after all subscriptions, with a one-second period.
            timer = new StopableTimer(OnTimer, TimeSpan.FromSeconds(1))
                .AddTo(disposable);
        }

        public string TargetPath { get; }

        /// <summary>
        /// The setter is serialized by its own lock. The getter returns the requested state, not
        /// whether the watcher is actually running.
        /// </summary>
        public bool EnableRaisingEvents
        {
            get
            {
                return enableRaisingEvents;
            }
            set
            {
                lock (enableRaisingEventsLock)
                {
                    // The requested value is stored before any check, so a true value survives a
                    // missing directory. A later Created event on the parent watcher can then
                    // start watching.
                    enableRaisingEvents = value;
                    try
                    {
                        if (value && !watcher.EnableRaisingEvents)
                        {
                            Log.Information("ローカルディレクトリ '" + TargetPath + "' の監視を開始します。");
                            // When the directory is missing, the method returns with the watcher,
                            // the timer and the table left untouched.
                            if (!Directory.Exists(TargetPath))
                            {
                                Log.Error("ローカルディレクトリ '" + TargetPath + "' が存在しません。監視を開始できません。");
                                return;
                            }
                            // Order matters here. Pending events are cleared, the table is rebuilt
                            // and initial events fired, and the timer is started before the
                            // watcher is enabled, so live events merge into fresh rows. If the
                            // rebuild throws, the catch below logs the error and watching stays
                            // off.
                            reserved.Clear();
                            InitializeFileSystemsCache();
                            timer.Start();
                            watcher.EnableRaisingEvents = true;
                        }
                        else if (!value && watcher.EnableRaisingEvents)
                        {
                            Log.Information("ローカルディレクトリ '" + TargetPath + "' の監視を停止します。");
                            // The timer stops before the map is cleared, and pending events are
                            // discarded without being fired.
                            timer.Stop();
                            reserved.Clear();
                            watcher.EnableRaisingEvents = false;
                        }
                    }
                    catch (Exception exception)
                    {
                        Log.Error(exception, "ローカルディレクトリの監視状態を変更できませんでした。");
                    }
                }
            }
        }

        /// <summary>
        /// Synchronized locks on this instance, which OnTimer also does, so a rebuild and a flush
        /// never overlap.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void InitializeFileSystemsCache()
        {
            string targetPath = TargetPath.PathNormalize(true);
            using (var db = new FileSystemDbContext())
            {
                var fse = db.FileSystems;
                var sw = Stopwatch.StartNew();
                int borns = 0;
                // Initial events are fired immediately rather than queued. Their timestamps start
                // one year back and increase by 1 ms per event, keeping them ordered and older
                // than any live event.
                DateTime datetime = DateTime.Now.AddYears(-1);
                try
                {
                    // The delete and the re-insert commit together. On error the transaction is
                    // rolled back and the exception is rethrown to the setter.
                    db.Database.BeginTransaction();
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    try
                    {
                        // Maps each previous FileId under the tree to its stored path. A duplicate
                        // FileId makes ToDictionary throw ArgumentException; the map then stays
                        // empty and every entry is reported as Changed.
                        dic = fse.AsNoTracking().Where(e => e.FullPath.StartsWith(targetPath)).ToDictionary(e => e.FileId, e => e.FullPath);
                    }
                    catch (ArgumentException ex)
                    {
                        Log.Error(ex, $"{targetPath} の fileSystems キャッシュに一意でない FileId が見つかりました。キャッシュを破棄します。");
                    }
                    // Removes the target's own row and every row whose path starts with the target
                    // prefix.
                    db.Database.ExecuteSql($"DELETE FROM FileSystems WHERE FullPath = {Path.TrimEndingDirectorySeparator(targetPath)} OR FullPath LIKE {targetPath.PathNormalize(true) + "%"};");
                    db.SaveChanges();
                    foreach (var fs in FileSystemUtils.EnumerateFileSystemEntries(targetPath, "*", SearchOption.AllDirectories, RxIgnoreName, RxIgnoreName))
                    {
                        // A FileId found at a different path means the item moved, was renamed, or
                        // both. Both events can fire. Example: old "C:\t\a\x.txt" and new
                        // "C:\t\b\y.txt" give Moved to "C:\t\b\x.txt", then Renamed from
                        // "C:\t\a\x.txt" to "C:\t\b\y.txt".
                        if (dic.TryGetValue(fs.FileId, out string? oldPath) && !fs.FullPath.IsPathEquals(oldPath, false))
                        {
                            if (!Path.GetDirectoryName(fs.FullPath)!.IsPathEquals(Path.GetDirectoryName(oldPath), false))
                            {
                                string old = Path.Combine(Path.GetDirectoryName(fs.FullPath)!, Path.GetFileName(oldPath));
                                FireChanged(new FileChangedEventArgs(FileWatcherChangeTypes.Moved, old, oldPath, datetime, fs));
                                datetime = datetime.AddMilliseconds(1);
                            }
                            if (Path.GetFileName(fs.FullPath) != Path.GetFileName(oldPath))
                            {
                                FireChanged(new FileChangedEventArgs(FileWatcherChangeTypes.Renamed, fs.FullPath, oldPath, datetime, fs));
                                datetime = datetime.AddMilliseconds(1);
                            }
                        }
                        else
                        {
                            // Every other entry, including ones that did not change, is reported
                            // as Changed.
                            FireChanged(new FileChangedEventArgs(FileWatcherChangeTypes.Changed, fs.FullPath, null, datetime, fs));
                            datetime = datetime.AddMilliseconds(1);
                        }
                        // Every enumerated entry is re-added, whether or not an event named it as
                        // moved.
                        fse.Add(new FileSystemEntry(fs));
                        borns++;
                    }
                    db.SaveChanges();
                    db.Database.CommitTransaction();
                }
                catch (Exception ex)
                {
                    Log.Error(ex, $"{TargetPath} の開始開始時にエラーが発生しました。");
                    db.Database.RollbackTransaction();
                    throw;
                }
                finally
                {
                    sw.Stop();
                }
            }
        }

        /// <summary>
        /// Validates the event, then merges it into the pending map under lock(reserved) and
        /// updates the table through its own short-lived context. Errors are logged and swallowed,
        /// so the Rx subscription keeps running.
        /// </summary>
        private void MergeReserved(FileChangedEventArgs args)
        {
            if (args == null)
                throw new ArgumentNullException(nameof(args));
            else if (args.FullPath == null)
                throw new ArgumentException(nameof(FileSystemEntry.FullPath));
            else if (args.ChangeType.HasFlagOr(FileWatcherChangeTypes.Renamed, FileWatcherChangeTypes.Moved) && args.OldFullPath == null)
                throw new ArgumentException(nameof(FileChangedEventArgs.OldFullPath));

            using (var db = new FileSystemDbContext())
            {
                var fse = db.FileSystems;
                try
                {
                    lock (reserved)
                    {
                        FileSystemData? newData = args.FileSystemData;
                        switch (args.ChangeType)
                        {
                            case FileWatcherChangeTypes.Created:
                            case FileWatcherChangeTypes.Changed:
                                // A fresh creation discards any pending entry and row for the
                                // path. The lookup below can therefore only find something for
                                // Changed events.
                                if (args.ChangeType == FileWatcherChangeTypes.Created)
                                {
                                    reserved.Remove(args.FullPath);
                                    fse.RemoveByKey(args.FullPath);
                                }

                                if (reserved.TryGetValue(args.FullPath, out FileChangedEventArgs? fcea))
                                {
                                    // A pending entry of another kind (such as Deleted or Renamed)
                                    // is fired at once and a new entry is started. Otherwise the
                                    // new kind is added to its flags.
                                    if (fcea.ChangeType.HasFlagOther(FileWatcherChangeTypes.Created, FileWatcherChangeTypes.Changed))
                                    {
                                        FireChanged(fcea);
                                        reserved.Remove(args.FullPath);
                                        fse.RemoveByKey(args.FullPath);
                                        fcea = null;
                                    }
                                    else
                                    {
                                        fcea.ChangeType = fcea.ChangeType.FlagOn(args.ChangeType);
                                    }
                                }
                                if (fcea == null)
                                    fcea = new FileChangedEventArgs(args.ChangeType, args.FullPath, null, args.Modified, newData);
                                // A creation whose file name matches a pending deletion at another
                                // path is turned into a single Moved event. Example: delete
                                // "C:\t\a\x.txt" and then create "C:\t\b\x.txt" within the window,
                                // and one Moved event from a\x.txt to b\x.txt results. If the
                                // deleted entry came from a rename, its earlier OldFullPath is
                                // used.
                                if (args.ChangeType == FileWatcherChangeTypes.Created)
                                {
                                    FileChangedEventArgs? deleteFcea = reserved.Values
                                        .Where(e => e.ChangeType.HasFlag(FileWatcherChangeTypes.Deleted))
                                        .Where(e => !e.FullPath.IsPathEquals(args.FullPath, false))
                                        .Where(e => Path.GetFileName(e.FullPath) == Path.GetFileName(args.FullPath))
                                        .FirstOrDefault();
                                    if (deleteFcea != null)
                                    {
                                        fcea.ChangeType = FileWatcherChangeTypes.Moved;
                                        fcea.OldFullPath = deleteFcea.OldFullPath ?? deleteFcea.FullPath;
                                        reserved.Remove(deleteFcea.FullPath);
                                    }
                                }
                                // Refreshing Modified restarts the two-second quiet window.
                                fcea.Modified = args.Modified;
                                reserved[fcea.FullPath] = fcea;
                                // The table is updated only when the item still exists; AddOrSet
                                // upserts by FullPath.
                                if (newData != null)
                                {
                                    fse.RemoveByKey(args.OldFullPath);
                                    fse.AddOrSet(new FileSystemEntry(newData), e => e.FullPath, (fromValue, toValue) => fromValue.CopyTo(toValue, false));
                                    db.SaveChanges();
                                    // For a moved directory, the rows under both the old and the
                                    // new path are deleted and rebuilt from disk.
                                    if (fcea.ChangeType == FileWatcherChangeTypes.Moved && newData.IsDirectory)
                                    {
                                        foreach (var fp in new[] { fcea.OldFullPath!, fcea.FullPath! })
                                        {
                                            db.Database.ExecuteSql($"DELETE FROM FileSystems WHERE FullPath = {fp} OR  FullPath LIKE {fp.PathNormalize(true) + "%"};");
                                            db.SaveChanges();
                                            foreach (var fs in FileSystemUtils.EnumerateFileSystemEntries(fp, "*", SearchOption.AllDirectories, RxIgnoreName, RxIgnoreName))
                                            {
                                                fse.Add(new FileSystemEntry(fs));
                                            }
                                        }
                                    }
                                }
                                break;

                            // A deletion replaces whatever kinds were pending with Deleted alone,
                            // but keeps OldFullPath, which lets a later Created event report the
                            // original path as a move.
                            case FileWatcherChangeTypes.Deleted:
                                if (reserved.TryGetValue(args.FullPath, out FileChangedEventArgs? fced))
                                {
                                    fced.ChangeType = args.ChangeType;
                                }
                                else
                                {
                                    fced = new FileChangedEventArgs(args.ChangeType, args.FullPath, null, args.Modified, newData);
                                }
                                reserved[fced.FullPath] = fced;
                                fse.RemoveByKey(fced.FullPath);
                                break;
                            case FileWatcherChangeTypes.Renamed:                                
                                // Looks up the pending entry by the old path. An entry of a kind
                                // other than Renamed is fired first and a new Renamed entry is
                                // started. Otherwise the entry is re-keyed to the new path and
                                // keeps its original OldFullPath. Example: a→b followed by b→c
                                // inside the window collapses into one Renamed event from a to c.
                                if (reserved.TryGetValue(args.OldFullPath, out FileChangedEventArgs? fcer))
                                {                                    
                                    if (fcer.ChangeType.HasFlagOther(FileWatcherChangeTypes.Renamed))
                                    {
                                        FireChanged(fcer);
                                        reserved.Remove(args.OldFullPath);
                                        fse.RemoveByKey(args.FullPath);
                                        fcer = null;
                                    }
                                    else
                                    {
                                        reserved.Remove(fcer.FullPath);
                                        fcer.ChangeType = fcer.ChangeType.FlagOn(args.ChangeType);
                                        fcer.FullPath = args.FullPath;
                                        fcer.Modified = args.Modified;
                                    }
                                }
                                if (fcer == null)
                                    fcer = new FileChangedEventArgs(args.ChangeType, args.FullPath, args.OldFullPath, args.Modified, newData);
                                reserved[fcer.FullPath] = fcer;
                                if (newData != null)
                                {
                                    fse.RemoveByKey(args.OldFullPath);
                                    fse.AddOrSet(new FileSystemEntry(newData), e => e.FullPath, (fromValue, toValue) => fromValue.CopyTo(toValue, false));
                                    db.SaveChanges();
                                    // A directory rename that changes more than letter case
                                    // rebuilds the rows under both the old and the new path.
                                    if (newData.IsDirectory && !string.Equals(fcer.OldFullPath, fcer.FullPath, StringComparison.OrdinalIgnoreCase))
                                    {
                                        foreach (var fp in new[] { fcer.OldFullPath!, fcer.FullPath! })
                                        {
                                            db.Database.ExecuteSql($"DELETE FROM FileSystems WHERE FullPath = {Path.TrimEndingDirectorySeparator(fp)} OR FullPath LIKE {fp.PathNormalize(true) + "%"};");
                                            db.SaveChanges();
                                            foreach (var fs in FileSystemUtils.EnumerateFileSystemEntries(fp, "*", SearchOption.AllDirectories, RxIgnoreName, RxIgnoreName))
                                            {
                                                fse.Add(new FileSystemEntry(fs));
                                            }
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }
                catch (Exception exception)
                {
                    Log.Error(exception, $"FileWatcher.MergeReserved error");
                }
                finally
                {
                    try
                    {
                        // Runs even after a failure, so queued row removals and additions are
                        // saved, and save errors are only logged.
                        db.SaveChanges();
                    }
                    catch (Exception exception)
                    {
                        Log.Error(exception, $"FileWatcher.MergeReserved error");
                    }
                }
            }
        }

        /// <summary>
        /// Called from OnTimer, MergeReserved and InitializeFileSystemsCache, so handlers run
        /// synchronously on the calling thread, inside lock(reserved) for the first two. A
        /// temporary-looking target path drops the event and its pending entry. A temporary-looking
        /// old path reports the event as Changed.
        /// </summary>
        private void FireChanged(FileChangedEventArgs e)
        {
            if (e == null)
                throw new ArgumentNullException(nameof(e));
            if (IsOfficeTemporaryFileName(e.FullPath))
            {
                reserved.Remove(e.FullPath);
                return;
            }
            else if (IsOfficeTemporaryFileName(e.OldFullPath))
            {
                e.ChangeType = FileWatcherChangeTypes.Changed;
            }
            Changed?.Invoke(this, e);
        }
        private void FireError(ErrorEventArgs e)
        {
            if (e == null)
                throw new ArgumentNullException(nameof(e));
            Error?.Invoke(this, e);
        }
        public event FileChangedEventHandler? Changed;
        public event ErrorEventHandler? Error;

        /// <summary>
        /// Stops the timer while flushing, and finally restarts it even on the early return for an
        /// empty map. Entries whose Modified is at least two seconds old fire in time order;
        /// ToArray takes a snapshot, so removing entries inside the loop is allowed. Example: an
        /// entry modified at 10:00:00.5 fires on the first tick at or after 10:00:02.5.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnTimer()
        {
            try
            {
                timer.Stop();
                lock (reserved)
                {
                    if (!reserved.Any()) return;
                    var limit = DateTime.Now.AddSeconds(-2);
                    foreach (var fcea in reserved.Values.Where(e => e.Modified <= limit).OrderBy(e => e.Modified).ToArray())
                    {
                        FireChanged(fcea);
                        reserved.Remove(fcea.FullPath);
                    }
                }
            }
            finally
            {
                timer.Start();
            }
        }

        /// <summary>
        /// Turning events off first stops the timer and clears the pending map before the
        /// subscriptions and watchers are released.
        /// </summary>
        public void Dispose()
        {
            EnableRaisingEvents = false;
            disposable.Dispose();
            watcher.Dispose();
            watcherParent?.Dispose();
        }
    }
}
