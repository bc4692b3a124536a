/*
 * Watches the configured local folders and turns file-system change events into reservation rows
 * in a local database. A one-second timer drains those rows into concurrent remote upload, move,
 * rename or user-property operations. OnFileWatcherChanged sorts each event into an operation,
 * skips work already recorded in TaskHistories and merges repeats into waiting reservations.
 * FillTasksAsync starts the matching async method for reservations older than the sync cycle, up
 * to the configured limit. Each operation writes its outcome to TaskHistories and removes its
 * reservation in its finally block. A single-slot semaphore keeps event handling and filling
 * apart, and ResumeAsync and SuspendAsync turn watching and filling on and off.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Win32;

using TORMETO.FileWatcherLib;
using TORMETO.Hub;
using TORMETO.Hub.EDoc;
using TORMETO.Hub.EDoc.Models;
using TORMETO.HubCore;
using TORMETO.HubCore.Extensions;
using TORMETO.UploadClient.Models;

using Serilog;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Markup;

using static Vanara.PInvoke.SHCore;

namespace TORMETO.UploadClient
{
	/// <summary>
	/// アップロード タスクを管理します。
	/// </summary>
	internal class UploadTaskManager : IDisposable
	{
		/// <summary>
		/// Starts as Suspend, so watchers created by AddFolderItem raise no events and the fill
		/// timer stays stopped until ResumeAsync runs. FillTasksAsync stops starting tasks once
		/// this becomes Suspending or Suspend.
		/// </summary>
		public UploadTaskManagerStatus Status { get; private set; } = UploadTaskManagerStatus.Suspend;

		/// <summary>
		/// Subfolder under each root that receives files after a successful upload and property
		/// files after they are applied. Its name begins with '$', so IsIgnorePath excludes
		/// anything beneath it and moved files are never queued again.
		/// </summary>
		public const string CompletedFolderName = "$アップロード済み";

		/// <summary>
		/// Registered roots, changed only inside the [Synchronized] methods. TryGetFolderItem
		/// searches it in registration order to map any path to its root.
		/// </summary>
		private readonly List<FolderItem> folderItems = new List<FolderItem>();

		/// <summary>
		/// One EDocFolderDictionary per remote root node id, compared case-insensitively. Each
		/// operation method creates it lazily on first use and reuses it for later tasks instead of
		/// rebuilding it.
		/// </summary>
		private readonly Dictionary<string, EDocFolderDictionary> edocFolderDics = new Dictionary<string, EDocFolderDictionary>(StringComparer.OrdinalIgnoreCase);

		private readonly List<string> ignorePatterns = new List<string>();

		/// <summary>
		/// Holds one watcher per local root, keyed by the exact path string that AddFolderItem
		/// stored, so RemoveFolderItem and Dispose must look it up with that same string.
		/// </summary>
		private readonly ConcurrentDictionary<string, FileWatcher> fileWatchers = new ConcurrentDictionary<string, FileWatcher>(StringComparer.InvariantCulture);

		/// <summary>
		/// Running operations keyed by their reservation's FullPath. Its Count caps how many more
		/// FillTasksAsync may start, and each operation method removes its own entry in its finally
		/// block.
		/// </summary>
		private readonly ConcurrentDictionary<string, UploadTaskNotifier> uploadTasks = new ConcurrentDictionary<string, UploadTaskNotifier>(StringComparer.InvariantCulture);

		/// <summary>
		/// Single-slot lock shared by OnFileWatcherChanged, which waits for it, and FillTasksAsync,
		/// which tries it without waiting and skips that tick when it is taken. Reservations are
		/// therefore never edited by both at once.
		/// </summary>
		private readonly SemaphoreSlim semaphore = new SemaphoreSlim(1, 1);

		/// <summary>
		/// Copies of Upload reservations whose file was missing at fill time, each kept for 10
		/// seconds. A rename or move from that path during the window becomes an upload, and
		/// ReplaceTaskPath re-queues such entries when their parent directory moves.
		/// </summary>
		private readonly ExpireList<TaskReserved> uploadNotFoundTaskReserveds = new ExpireList<TaskReserved>();

		private readonly StopableTimer timerFillTask;

		private readonly StopableTimer timerReconnectFileWatchers;

		public UploadTaskManager()
		{
			// Created but not started here. ResumeAsync starts it, and FillTasksAsync stops it for
			// the length of each pass and restarts it afterwards, so passes never overlap.
			this.timerFillTask = new StopableTimer(async () => await this.FillTasksAsync().ConfigureAwait(false), TimeSpan.FromSeconds(1));
			// Runs every five minutes from construction onward. ReconnectFileWatchersIfNeedAsync
			// does nothing unless the status is Running, and otherwise re-enables every watcher,
			// including one that an error has halted.
			this.timerReconnectFileWatchers = new StopableTimer(async () => await this.ReconnectFileWatchersIfNeedAsync().ConfigureAwait(false), TimeSpan.FromMinutes(5));
			this.timerReconnectFileWatchers.Start();
		}

		/// <summary>
		/// Returns a snapshot list, so callers can enumerate it while tasks add and remove entries.
		/// </summary>
		public IReadOnlyCollection<UploadTaskNotifier> Notifiers { get => new ReadOnlyCollection<UploadTaskNotifier>(this.uploadTasks.Select(t => t.Value).ToList()); }

		public event EventHandler<UploadTaskManagerStatusChangedArgs> StatusChanged;

		public event EventHandler<UploadTaskStartedEventArgs> TaskStarted;

		/// <summary>
		/// Returns false, and never throws except on null, when the path is blank, when
		/// IsPathRelative holds against an existing root, when the remote node id is empty, or when
		/// the directory does not exist. Otherwise it creates a watcher whose events are enabled
		/// only while Running, so adding during suspension does not start monitoring.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		private bool AddFolderItem(FolderItem item)
		{
			if (item is null) throw new ArgumentNullException(nameof(item));
			if (string.IsNullOrWhiteSpace(item.LocalFolderPath)) return false;
			if (this.folderItems.Any(i => i.LocalFolderPath.IsPathRelative(item.LocalFolderPath))) return false;
			if (string.IsNullOrEmpty(item.RemoteFolderNodeId)) return false;
			if (!Directory.Exists(item.LocalFolderPath))
			{
				Log.Information($"ローカルディレクトリ '{item.LocalFolderPath}' は見つかりませんでした。監視を実行しません。");
				return false;
			}

			// Handlers are attached before EnableRaisingEvents can be set, so no event raised
			// right after enabling is lost.
			var fileWatcher = new FileWatcher(item.LocalFolderPath);
			fileWatcher.Changed += this.OnFileWatcherChanged;
			fileWatcher.Error += this.OnFileWatcherError;

			fileWatcher.EnableRaisingEvents = this.Status == UploadTaskManagerStatus.Running;

			this.fileWatchers[item.LocalFolderPath] = fileWatcher;

			this.folderItems.Add(item);
			return true;
		}

		/// <summary>
		/// List.Remove decides whether the item was registered; if it was not, the method returns
		/// false and leaves the watchers alone. Otherwise the watcher is disabled and both handlers
		/// are detached so no further events arrive for that root.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		private bool RemoveFolderItem(FolderItem item)
		{
			if (item is null) throw new ArgumentNullException(nameof(item));
			if (string.IsNullOrWhiteSpace(item.LocalFolderPath)) return false;
			if (!this.folderItems.Remove(item)) return false;
			if (this.fileWatchers.Remove(item.LocalFolderPath, out var fileWatcher))
			{
				fileWatcher.EnableRaisingEvents = false;
				fileWatcher.Changed -= this.OnFileWatcherChanged;
				fileWatcher.Error -= this.OnFileWatcherError;
			}
			return true;
		}

		/// <summary>
		/// Replaces the whole set. It first removes every current item, iterating over a copy
		/// because removal changes the list, then adds each new item; items that AddFolderItem
		/// rejects are dropped without notice. The monitor lock is reentrant, so calling the other
		/// synchronized methods here cannot deadlock.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void SetFolderItems(IEnumerable<FolderItem> items)
		{
			if (items is null) throw new ArgumentNullException(nameof(items));

			foreach (var item in this.folderItems.ToArray()) this.RemoveFolderItem(item);
			foreach (var item in items) this.AddFolderItem(item);
		}

		/// <summary>
		/// Turns one watcher event into at most one new or updated TaskReserved row. Creating a
		/// directory or changing its contents produces no task; only directory renames and moves
		/// are queued.
		/// </summary>
		private void OnFileWatcherChanged(object? sender, FileChangedEventArgs e)
		{
			if (e.ChangeType.HasFlagOr(FileWatcherChangeTypes.Created, FileWatcherChangeTypes.Changed) && e.IsDirectory) return;

			// Uses a fresh context for each event. The finally block saves it even after an
			// exception, so changes made before the failure are kept.
			using var dbContext = new ClientDbContext();
			var taskReserveds = dbContext.TaskReserveds;
			var taskHistories = dbContext.TaskHistories;

			try
			{
				// A blocking wait, because this handler is synchronous. The lock is held through
				// sorting and saving, so FillTasksAsync never reads half-updated reservations.
				this.semaphore.Wait();

				var operation = UploadTaskOperations.None;
				// Tests run in this order: a file create or change becomes Upload, then Renamed
				// becomes Rename, then Moved becomes Move. A pure Deleted event is handled
				// separately, and any other combination stays None.
				if (!e.IsDirectory && e.ChangeType.HasFlagOr(FileWatcherChangeTypes.Created, FileWatcherChangeTypes.Changed))
				{
					operation = UploadTaskOperations.Upload;
				}
				else if (e.ChangeType.HasFlag(FileWatcherChangeTypes.Renamed))
				{
					operation = UploadTaskOperations.Rename;
				}
				else if (e.ChangeType.HasFlag(FileWatcherChangeTypes.Moved))
				{
					operation = UploadTaskOperations.Move;
				}
				else if (e.ChangeType == FileWatcherChangeTypes.Deleted)
				{
					// 削除は無視
					var currentTaskHistory = taskHistories.Find(e.FullPath);
					if (currentTaskHistory is not null) currentTaskHistory.Deleted = true;
					// Returning inside try still runs the finally block, which saves the Deleted
					// flag and releases the semaphore.
					return;
				}

				// ユーザー定義プロパティ メタファイルの変更かどうか
				if (e.ChangeType != FileWatcherChangeTypes.Deleted && UserPropertyCsvHelper.TryGetTargetFileName(e.FullPath, out var targetFullPath))
				{
					// Rejects a metafile whose target name is itself a metafile name.
					if (UserPropertyCsvHelper.TryGetTargetFileName(targetFullPath, out _))
					{
						// 二重拡張子は認めない
						return;
					}
					operation = UploadTaskOperations.UserProperty;
				}

				// When a file is renamed or moved, there may be nothing remote to rename. This
				// happens when an upload for the old path was just dropped as missing, or when the
				// old path was ignored or outside every root. In those cases the file is uploaded
				// instead, so a file renamed from an ignored name to a normal one becomes an
				// upload.
				if (!e.IsDirectory)
				{
					// リネーム / 移動を行ったファイルが現在処理中のアップロード削除リストに入っている場合は、アップロードに差し替え
					if (operation is UploadTaskOperations.Move or UploadTaskOperations.Rename)
					{
						// RemoveAll returns the removed entries, so testing them here also
						// consumes them and they cannot convert a later event.
						if (this.uploadNotFoundTaskReserveds.RemoveAll(t => string.Equals(t.FullPath, e.OldFullPath, StringComparison.OrdinalIgnoreCase)).Any())
						{
							operation = UploadTaskOperations.Upload;
						}
						else if (this.IsIgnorePath(e.OldFullPath))
						{
							operation = UploadTaskOperations.Upload;
						}
					}
				}

				// すでに処理済みのタスクならタスクを作らない
				var fdata = e.FileSystemData;
				// Skips the event when a non-deleted history row for the same path and operation
				// ended as Completed, Skipped or Failed with matching creation time, write time
				// and length. FailedRetryable is not in the list, so those files are retried. A
				// Changed event that alters neither times nor length therefore creates no task.
				if (taskHistories
					.Where(t => t.Deleted == false)
					.Where(t => t.Operation == operation)
					.Where(t => t.Status == UploadTaskStatus.Completed || t.Status == UploadTaskStatus.Skipped || t.Status == UploadTaskStatus.Failed)
					.Where(t => t.Operation == operation)
					.Where(t => t.FullPath == e.FullPath)
					.Where(t => t.CreationFileTimeUtc == fdata.CreationFileTimeUtc)
					.Where(t => t.LastWriteFileTimeUtc == fdata.LastWriteFileTimeUtc)
					.Where(t => t.Length == fdata.Length)
					.Any())
				{
					return;
				}

				TaskReserved? taskReserved = null;

				// すでに予約済みのタスクがあるならマージ
				if (operation == UploadTaskOperations.Upload)
				{
					taskReserved = taskReserveds
						.Where(t => t.Status == UploadTaskStatus.WaitingToRun)
						.Where(t => t.Operation == operation)
						.Where(t => t.FullPath == e.FullPath)
						.FirstOrDefault();
					if (taskReserved is not null)
					{
						taskReserved.Modified = e.Modified.ToFileTimeUtc();
						return;
					}
				}
				else if (operation == UploadTaskOperations.Move || operation == UploadTaskOperations.Rename)
				{
					// Looks up a waiting reservation for the old path of any operation. An Upload
					// is retargeted to the new name, so nothing remote gets renamed. A pending
					// Move or Rename keeps its original OldFullPath and takes the new FullPath, so
					// a→b→c collapses into one a→c operation. Any other operation falls through
					// and gets a new reservation.
					taskReserved = taskReserveds
						.Where(t => t.Status == UploadTaskStatus.WaitingToRun)
						.Where(t => t.FullPath == e.OldFullPath)
						.FirstOrDefault();
					if (taskReserved is not null)
					{
						if (taskReserved.Operation == UploadTaskOperations.Upload)
						{
							// アップロードの対象ファイルをリネーム / 移動するとき
							taskReserved.OldFullPath = taskReserved.FullPath;
							taskReserved.FullPath = e.FullPath;
							taskReserved.Modified = e.Modified.ToFileTimeUtc();
							return;
						}
						else if (taskReserved.Operation is UploadTaskOperations.Move or UploadTaskOperations.Rename)
						{
							// リネーム中、移動中にリネーム / 移動するとき
							taskReserved.FullPath = e.FullPath;
							taskReserved.Modified = e.Modified.ToFileTimeUtc();
							return;
						}
					}
				}
				else if (operation == UploadTaskOperations.UserProperty)
				{
					// Property metafiles are debounced the same way as uploads.
					taskReserved = taskReserveds
						.Where(t => t.Status == UploadTaskStatus.WaitingToRun)
						.Where(t => t.Operation == operation)
						.Where(t => t.FullPath == e.FullPath)
						.FirstOrDefault();
					if (taskReserved is not null)
					{
						taskReserved.Modified = e.Modified.ToFileTimeUtc();
						return;
					}
				}

				// Stamped with the event time, so FillTasksAsync will not pick it up before the
				// sync cycle has passed.
				taskReserved = new TaskReserved
				{
					FullPath = e.FullPath,
					OldFullPath = e.OldFullPath,
					Operation = operation,
					Status = UploadTaskStatus.WaitingToRun,
					IsDirectory = e.IsDirectory,
					Modified = e.Modified.ToFileTimeUtc(),
				};
				taskReserveds.Add(taskReserved);

				if (e.IsDirectory)
				{
					// For a directory rename or move, queued child uploads and history rows are
					// rewritten at once. Later child events and the duplicate check then see the
					// new paths.
					if (operation == UploadTaskOperations.Move || operation == UploadTaskOperations.Rename)
					{
						this.ReplaceTaskPath(taskReserveds, taskHistories, taskReserved);
					}
				}
			}
			catch (Exception ex)
			{
				// Logged and swallowed so a failure here does not propagate out of the watcher
				// callback.
				Log.Error(ex, "TaskReserveds への追加中にエラーが発生しました。");
			}
			finally
			{
				try
				{
					dbContext.SaveChanges();
				}
				finally
				{
					this.semaphore.Release();
				}
			}
		}

		/// <summary>
		/// Only logs. The watcher stays registered, and ReconnectFileWatchersIfNeedAsync re-enables
		/// it on its next run.
		/// </summary>
		private void OnFileWatcherError(object? sender, ErrorEventArgs e)
		{
			if (sender is FileWatcher fileWatcher)
			{
				Serilog.Log.Error(e.GetException(), $"ローカルディレクトリ '{fileWatcher.TargetPath}' の監視にエラーが発生しました。監視は停止されます。");
			}
		}

		/// <summary>
		/// Each tick takes the lock without waiting, selects due reservations oldest first and
		/// drops those that are ignored, unmapped or missing. It opens each remaining file and
		/// starts the async operation that owns the stream. Every change to reservations is saved
		/// once in the finally block.
		/// </summary>
		private async Task FillTasksAsync()
		{
			bool allLocked = false;
			ClientDbContext? dbContext = null;

			try
			{
				// If the event handler or another pass holds the lock, this tick returns at once.
				// allLocked records that the lock was taken, so the finally block releases and
				// restarts the timer only in that case.
				if (!await this.semaphore.WaitAsync(TimeSpan.Zero).ConfigureAwait(false)) return;
				allLocked = true;

				this.timerFillTask.Stop();

				dbContext = new ClientDbContext();
				var taskReserveds = dbContext.TaskReserveds;
				var config = ClientContext.Default.GetUserSettings();
				var syncCycle = TimeSpan.FromSeconds(config.SyncCycle);

				// Free slots are the configured maximum minus running tasks; with MaxUploadCount 3
				// and one task running, 2 new tasks may start. Zero or fewer returns early, but
				// the finally block still saves and restarts the timer.
				var availableCount = config.MaxUploadCount - this.uploadTasks.Count;
				if (availableCount <= 0) return;

				// Only reservations whose last event is at least SyncCycle seconds old are due.
				// With SyncCycle 30 at 10:01:00, rows with Modified up to 10:00:30 qualify.
				var dateModified = DateTime.Now - syncCycle;

				var currentTaskReserveds = taskReserveds
					.Where(t => t.Status == UploadTaskStatus.WaitingToRun)
					.Where(t => t.Modified <= dateModified.ToFileTimeUtc())
					.OrderBy(t => t.Modified);

				var index = 0;
				foreach (var taskReserved in currentTaskReserveds)
				{
					// A suspend that arrives during the loop stops further starts, and already
					// started tasks keep running.
					if (this.Status is UploadTaskManagerStatus.Suspending or UploadTaskManagerStatus.Suspend) break;

					if (this.IsIgnorePath(taskReserved.FullPath))
					{
						// 予約中の除外パスだと判明したタスクは破棄
						taskReserveds.Remove(taskReserved);
						continue;
					}

					// A property file waits while its target file has any reservation. The upload,
					// move and rename methods re-queue it once they finish.
					if (taskReserved.Operation == UploadTaskOperations.UserProperty)
					{
						if (UserPropertyCsvHelper.TryGetTargetFileName(taskReserved.FullPath, out var propTargetPath))
						{
							if (taskReserveds.Any(t => t.FullPath == propTargetPath))
							{
								// 対象のファイルがアップロード予約済みならここでの処理はスキップ
								continue;
							}
						}
					}

					// アップロード先パスの設定があるか
					if (!this.TryGetFolderItem(taskReserved.FullPath, out var folderItem) || string.IsNullOrEmpty(folderItem.RemoteFolderNodeId))
					{
						Log.Error($"{taskReserved.FullPath} のアップロード先フォルダ設定が見つかりませんでした。");
						taskReserveds.Remove(taskReserved);
						continue;
					}

					// If the file is gone, the reservation is deleted. A copy of an Upload is
					// remembered for 10 seconds so that a rename or move arriving from this path
					// can still turn into an upload.
					var fdata = FileSystemUtils.GetFileSystemData(taskReserved.FullPath);
					if (fdata is null)
					{
						Log.Warning($"{taskReserved.FullPath} は見つかりませんでした。");
						taskReserveds.Remove(taskReserved);
						if (taskReserved.Operation == UploadTaskOperations.Upload)
						{
							this.uploadNotFoundTaskReserveds.Add(taskReserved.Clone(), TimeSpan.FromSeconds(10));
						}
						continue;
					}

					var cancellationTokenSource = new CancellationTokenSource();
					var notifier = new UploadTaskNotifier(taskReserved);
					Task? task = null;
					// For a directory, OpenRead returns an empty stream rather than null, so
					// directory moves and renames pass this point.
					var fileStream = OpenRead(taskReserved.FullPath, out var isLocked, out var reason);
					if (fileStream is null)
					{
						if (isLocked)
						{
							// A locked file stays waiting, with Modified set one minute ahead.
							// With SyncCycle 30 it becomes due again about 90 seconds later.
							taskReserved.Modified = DateTime.Now.AddMinutes(1).ToFileTimeUtc();
						}
						else
						{
							Serilog.Log.Error($"{taskReserved.FullPath} をオープンできませんでした。({reason})");
							// Any other open failure marks the row FailedRetryable, which this
							// query no longer selects.
							taskReserved.Status = UploadTaskStatus.FailedRetryable;
						}
						continue;
					}

					// Each started method takes ownership of the stream and disposes it. Move and
					// Rename run only when ConflictBehavior is Overwrite; otherwise the
					// reservation is dropped and the stream is closed here, because no task will
					// own it.
					switch (taskReserved.Operation)
					{
						case UploadTaskOperations.Upload:
							taskReserved.Status = UploadTaskStatus.Running;
							task = this.UploadFileAsync(notifier, folderItem, fileStream, fdata, cancellationTokenSource.Token);
							break;
						case UploadTaskOperations.Move:
							if (folderItem.ConflictBehavior != ConflictBehavior.Overwrite)
							{
								fileStream.Dispose();
								taskReserveds.Remove(taskReserved);
								continue;
							}
							taskReserved.Status = UploadTaskStatus.Running;
							task = this.MoveNodeAsync(notifier, folderItem, fileStream, fdata, cancellationTokenSource.Token);
							break;
						case UploadTaskOperations.Rename:
							if (folderItem.ConflictBehavior != ConflictBehavior.Overwrite)
							{
								fileStream.Dispose();
								taskReserveds.Remove(taskReserved);
								continue;
							}
							taskReserved.Status = UploadTaskStatus.Running;
							task = this.RenameNodeAsync(notifier, folderItem, fileStream, fdata, cancellationTokenSource.Token);
							break;
						case UploadTaskOperations.UserProperty:
							taskReserved.Status = UploadTaskStatus.Running;
							task = this.SetUserPropertyAsync(notifier, folderItem, fileStream, fdata, cancellationTokenSource.Token);
							break;
						case UploadTaskOperations.None:
						default:
							fileStream?.Dispose();
							continue;
					}
					if (task is not null)
					{
						// Registered under FullPath before any remote work runs, because each
						// method first awaits Task.Delay. The event lets listeners attach to the
						// new notifier.
						notifier.SetTask(task, cancellationTokenSource);
						this.uploadTasks[taskReserved.FullPath] = notifier;

						this.TaskStarted?.Invoke(this, new UploadTaskStartedEventArgs(notifier));

						// Only started tasks count toward the free slots; dropped or postponed
						// reservations do not use one.
						if (++index >= availableCount) break;
					}
				}
			}
			catch (Exception ex)
			{
				Log.Error(ex, "FillTasksAsync 中に予期せぬ例外が発生しました。");
			}
			finally
			{
				try
				{
					// Saves every removal, status change and Modified bump made in this pass. The
					// context is then disposed, the lock released and the timer restarted unless a
					// suspend is under way.
					dbContext?.SaveChangesWithFixTaskReserveds(true);
				}
				finally
				{
					dbContext?.Dispose();

					if (allLocked)
					{
						this.semaphore.Release();
						if (this.Status is not (UploadTaskManagerStatus.Suspending or UploadTaskManagerStatus.Suspend))
						{
							this.timerFillTask.Start();
						}
					}
				}
			}
		}

		/// <summary>
		/// Decides between FailedRetryable and Failed. An exception that is not a
		/// TormetoHubException, such as a network or IO error, counts as retryable. A hub exception
		/// is retryable only for the listed codes, so TooManyRequest gives FailedRetryable and any
		/// unlisted code gives Failed.
		/// </summary>
		private bool IsRetryableHubException(Exception exception)
		{
			if (exception is null) throw new ArgumentNullException(nameof(exception));

			if (exception is Hub.TormetoHubException tormetoHubException)
			{
				switch (tormetoHubException.Code)
				{
					case "StorageLimitExceeded":
					case "LicenseCountExceeded":
					case "SnapshotLimitExceeded":
					case "RequestTooLong":
					case "TooManyRequest":
					case "UserConcurrencyFailure":
					case "InvalidToken":
					case "PaymentRequired":
					case "OutOfLicenseTerm":
					case "InternalServerError":
					case "ServiceUnavailable":
						return true;

					default:
						return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Validates its inputs, then builds a history row from the metadata captured at fill time,
		/// which the duplicate check in OnFileWatcherChanged later compares against. It creates the
		/// remote folder chain if needed, uploads with the mapped conflict mode and may move the
		/// local file into the completed folder. It also queues the file's property metafile. Its
		/// finally block always unregisters the task and writes the history, and it deletes the
		/// reservation unless the task was cancelled.
		/// </summary>
		private async Task<UploadTaskStatus> UploadFileAsync(UploadTaskNotifier notifier, FolderItem folderItem, Stream fileStream, FileSystemData fdata, CancellationToken cancellationToken)
		{
			// Disposes the stream on every exit path, including early throws, even though it is
			// also disposed explicitly after the upload.
			using var stream = fileStream;
			if (notifier is null) throw new ArgumentNullException(nameof(notifier));
			if (folderItem is null) throw new ArgumentNullException(nameof(FolderItem));
			if (fileStream is null) throw new ArgumentNullException(nameof(fileStream));
			if (!fileStream.CanSeek) throw new ArgumentException(nameof(fileStream) + " はシークをサポートしている必要があります。");
			if (fdata is null) throw new ArgumentNullException(nameof(fdata));
			if (string.IsNullOrEmpty(folderItem.RemoteFolderNodeId)) throw new ArgumentNullException(nameof(folderItem.RemoteFolderNodeId));
			if (notifier.TaskReserved.IsDirectory) throw new ArgumentException(nameof(notifier.TaskReserved.IsDirectory) + " は false である必要があります。");

			var localFullPath = notifier.TaskReserved.FullPath;

			var taskHistory = new TaskHistory
			{
				Operation = notifier.TaskReserved.Operation,
				FullPath = notifier.TaskReserved.FullPath,
				OldFullPath = notifier.TaskReserved.OldFullPath,
				IsDirectory = fdata.IsDirectory,
				Length = fdata.Length,
				CreationFileTimeUtc = fdata.CreationFileTimeUtc,
				LastWriteFileTimeUtc = fdata.LastWriteFileTimeUtc,
				Modified = notifier.TaskReserved.Modified,
				Deleted = false,
			};

			using var dbContext = new ClientDbContext();
			try
			{
				if (!this.edocFolderDics.TryGetValue(folderItem.RemoteFolderNodeId, out var edocFolderDic))
				{
					edocFolderDic = new EDocFolderDictionary(folderItem.RemoteFolderNodeId);
					this.edocFolderDics[folderItem.RemoteFolderNodeId] = edocFolderDic;
				}

				var lastAction = string.Empty;
				var edocClient = ClientContext.Default.EDocClient;
				ResponseNode? parentNode = null;

				// Makes the method yield before any remote work, so FillTasksAsync can register
				// the notifier first, and throws at once if cancellation was already requested.
				await Task.Delay(1, cancellationToken).ConfigureAwait(false);

				try
				{
					notifier.Status = UploadTaskStatus.Running;

					lastAction = "フォルダ準備";
					notifier.StatusMessage = "フォルダの準備中です。";
					try
					{
						// The relative directory is measured from the root; with root C:\Up and
						// file C:\Up\a\b\x.pdf it is "a\b". A hub error is shown on the notifier
						// and then rethrown to the outer handlers.
						parentNode = await edocFolderDic.CreateFolderFromPathIfNeedAsync(Path.GetRelativePath(folderItem.LocalFolderPath, Path.GetDirectoryName(localFullPath)), cancellationToken).ConfigureAwait(false);
					}
					catch (TormetoHubException ex)
					{
						notifier.StatusMessage = ex.Message;
						throw;
					}

					lastAction = "アップロード";
					Serilog.Log.Information($"{localFullPath} を {parentNode.fullpath} にアップロードします。");
					notifier.StatusMessage = $"アップロード中です。";

					// Translates the local setting to the remote overwrite mode, and any value not
					// listed maps to skip.
					var overwrite = folderItem.ConflictBehavior switch
					{
						ConflictBehavior.Overwrite => Overwrite.overwrite,
						ConflictBehavior.Rename => Overwrite.rename,
						ConflictBehavior.Skip => Overwrite.skip,
						_ => Overwrite.skip
					};

					var bytesTotal = fileStream.Length;
					var uploaded = false;
					try
					{
						(var r, var remoteUrl, var skip) = await edocClient.UploadAsync(parentNode.node_id, Path.GetFileName(localFullPath), fileStream, overwrite, new Progress<long>((bytesSent) => notifier.ProgressValue = bytesTotal > 0 ? (double)bytesSent / bytesTotal : 0), cancellationToken).ConfigureAwait(false);
						if (!skip)
						{
							Serilog.Log.Information($"{localFullPath} を {parentNode.fullpath} にアップロードしました。({r.node_id})");
							notifier.Status = UploadTaskStatus.Completed;
							notifier.StatusMessage = $"{DateTime.Now:MM/dd HH:mm} に「{parentNode.path.Last().name}」にアップロードしました。";
							notifier.RemoteUrl = remoteUrl;

							taskHistory.Status = notifier.Status;
							taskHistory.StatusMessage = notifier.StatusMessage;
							taskHistory.RemoteUrl = notifier.RemoteUrl;
							taskHistory.NodeId = EDocClient.UrlToNodeId(remoteUrl);
							uploaded = true;
						}
						else
						{
							Serilog.Log.Information($"{localFullPath} はサーバーと同一のファイルです。アップロードをスキップしました。({r.node_id})");
							notifier.Status = UploadTaskStatus.Skipped;
							notifier.StatusMessage = $"サーバーと同一のファイルです。スキップしました。";

							taskHistory.Status = notifier.Status;
							taskHistory.StatusMessage = notifier.StatusMessage;
						}
					}
					catch (Hub.TormetoHubConflictException) when (folderItem.ConflictBehavior == ConflictBehavior.Skip)
					{
						Serilog.Log.Information($"{localFullPath} は同名ファイルがすでに存在します。ファイル名の競合時の設定によりスキップしました。");
						notifier.Status = UploadTaskStatus.Skipped;
						notifier.StatusMessage = $"同名ファイルがすでに存在します。";

						taskHistory.Status = notifier.Status;
						taskHistory.StatusMessage = notifier.StatusMessage;
					}

					fileStream.Dispose();

					// Only real uploads, not skips, are moved. C:\Up\a\x.pdf goes to
					// C:\Up\<CompletedFolderName>\a\x.pdf, and a newly created folder there is
					// marked Hidden. GetUniqueFilePath avoids overwriting an earlier moved file. A
					// failed move turns the notifier status into Failed, which still deletes the
					// reservation.
					if (uploaded && folderItem.CompletionBehavior == CompletionBehavior.MoveToCompleted)
					{
						var statusMessage = notifier.StatusMessage;

						try
						{
							var localRelativePath = Path.GetRelativePath(folderItem.LocalFolderPath, localFullPath);
							var localCompletedFullPath = Path.GetFullPath(Path.Combine(folderItem.LocalFolderPath, CompletedFolderName, localRelativePath));
							lastAction = "「$アップロード済み」に移動";
							notifier.StatusMessage = "「$アップロード済み」に移動中です。";
							var localCompletedDir = Path.GetDirectoryName(localCompletedFullPath);
							if (!Directory.Exists(localCompletedDir))
							{
								Directory.CreateDirectory(localCompletedDir);
								new DirectoryInfo(localCompletedDir).Attributes |= FileAttributes.Hidden;
							}
							localCompletedFullPath = localCompletedFullPath.GetUniqueFilePath();

							await Utils.MoveFileAsync(localFullPath, localCompletedFullPath, 10).ConfigureAwait(false);
							Log.Information($"アップロード済みファイル {localFullPath} を {localCompletedFullPath} に移動しました。");
							notifier.StatusMessage = statusMessage;
						}
						catch (Exception ex)
						{
							Serilog.Log.Error(ex, $"アップロード済みファイル {localFullPath} を {CompletedFolderName} に移動中にエラーが発生しました。");
							notifier.StatusMessage = $"「$アップロード済み」に移動できませんでした。";
							notifier.Status = UploadTaskStatus.Failed;
						}
					}

					var taskReserveds = dbContext.TaskReserveds;
					// The property metafile sits next to the file as its path plus Extension. It
					// is queued with Modified one minute in the past, so with a sync cycle of 60
					// seconds or less it is due on the next pass. No row is added if a waiting one
					// already exists.
					var propFilePath = localFullPath + UserPropertyCsvHelper.Extension;
					if (File.Exists(propFilePath))
					{
						if (!taskReserveds.Any(t => t.Operation == UploadTaskOperations.UserProperty && t.Status == UploadTaskStatus.WaitingToRun && t.FullPath == propFilePath))
						{
							var taskReserved = new TaskReserved()
							{
								FullPath = propFilePath,
								Operation = UploadTaskOperations.UserProperty,
								Status = UploadTaskStatus.WaitingToRun,
								IsDirectory = false,
								Modified = DateTime.Now.AddMinutes(-1).ToFileTimeUtc(),
							};
							taskReserveds.Add(taskReserved);
							dbContext.SaveChanges();
						}
					}

					return notifier.Status;
				}
				catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
				{
					Log.Information($"{localFullPath} の{lastAction}を中断しました。");
					notifier.Status = UploadTaskStatus.WaitingToRun;
					notifier.StatusMessage = "キャンセルしました。";

					taskHistory.Status = notifier.Status;
					taskHistory.StatusMessage = notifier.StatusMessage;
				}
				catch (Exception ex)
				{
					Log.Error(ex, $"{localFullPath} の{lastAction}中にエラーが発生しました。");
					notifier.Status = this.IsRetryableHubException(ex) ? UploadTaskStatus.FailedRetryable : UploadTaskStatus.Failed;
					notifier.StatusMessage = ex.Message;

					taskHistory.Status = notifier.Status;
					taskHistory.StatusMessage = notifier.StatusMessage;
					return notifier.Status;
				}
			}
			finally
			{
				// The task is unregistered first, so FillTasksAsync counts the slot as free. The
				// history is then upserted by FullPath, so each path keeps only its latest
				// outcome.
				this.uploadTasks.Remove(localFullPath, out _);
				if (notifier.Status != UploadTaskStatus.WaitingToRun)
				{
					dbContext.TaskReserveds.RemoveByKey(notifier.TaskReserved.Id);
				}
				dbContext.TaskHistories.AddOrSet(taskHistory, h => h.FullPath, (fromValue, toValue) => fromValue.CopyTo(toValue, false));
				dbContext.SaveChanges();
			}
			return notifier.Status;
		}

		/// <summary>
		/// Finds the remote node at the old path and ensures the destination folder exists, then
		/// moves the node there. For a directory it also rewrites queued and history paths, and it
		/// replaces the old path's history with one for the new path. If the node is not found the
		/// move is Skipped. After recording, a file is uploaded when no moved node came back or the
		/// returned hash differs from the local stream's SHA-512.
		/// </summary>
		private async Task<UploadTaskStatus> MoveNodeAsync(UploadTaskNotifier notifier, FolderItem folderItem, Stream fileStream, FileSystemData fdata, CancellationToken cancellationToken)
		{
			using var stream = fileStream;
			if (notifier is null) throw new ArgumentNullException(nameof(notifier));
			if (folderItem is null) throw new ArgumentNullException(nameof(FolderItem));
			if (fileStream is null) throw new ArgumentNullException(nameof(fileStream));
			if (!fileStream.CanSeek) throw new ArgumentException(nameof(fileStream) + " はシークをサポートしている必要があります。");
			if (fdata is null) throw new ArgumentNullException(nameof(fdata));
			if (string.IsNullOrEmpty(folderItem.RemoteFolderNodeId)) throw new ArgumentNullException(nameof(folderItem.RemoteFolderNodeId));

			var localFullPath = notifier.TaskReserved.FullPath;
			var currentLocalFullPath = notifier.TaskReserved.OldFullPath;

			var taskHistory = new TaskHistory
			{
				Operation = notifier.TaskReserved.Operation,
				FullPath = notifier.TaskReserved.FullPath,
				OldFullPath = notifier.TaskReserved.OldFullPath,
				IsDirectory = fdata.IsDirectory,
				Length = fdata.Length,
				CreationFileTimeUtc = fdata.CreationFileTimeUtc,
				LastWriteFileTimeUtc = fdata.LastWriteFileTimeUtc,
				Modified = notifier.TaskReserved.Modified,
				Deleted = false,
			};

			ResponseNode? movedNode = null;

			using var dbContext = new ClientDbContext();
			try
			{
				if (!this.edocFolderDics.TryGetValue(folderItem.RemoteFolderNodeId, out var edocFolderDic))
				{
					edocFolderDic = new EDocFolderDictionary(folderItem.RemoteFolderNodeId);
					this.edocFolderDics[folderItem.RemoteFolderNodeId] = edocFolderDic;
				}

				var lastAction = string.Empty;
				var edocClient = ClientContext.Default.EDocClient;

				await Task.Delay(1, cancellationToken).ConfigureAwait(false);

				try
				{
					notifier.Status = UploadTaskStatus.Running;

					ResponseNode? currentNode = null;
					ResponseNode? toParentNode = null;
					try
					{
						notifier.StatusMessage = $"移動するノードの確認中です。";
						var nodeType = fdata.IsDirectory ? NodeType.folder : NodeType.file;
						// The node is looked up by the path before the move, relative to the root;
						// with root C:\Up and old path C:\Up\a\x.pdf that is "a\x.pdf".
						var relativePath = Path.GetRelativePath(folderItem.LocalFolderPath, currentLocalFullPath);
						currentNode = await edocClient.GetRelativePathNodeAsync(folderItem.RemoteFolderNodeId, nodeType, relativePath, cancellationToken).ConfigureAwait(false);
					}
					catch (TormetoHubException)
					{
						Log.Warning($"{currentLocalFullPath} に対応する移動前のノードが見つかりませんでした。");
						notifier.Status = UploadTaskStatus.Skipped;
						notifier.StatusMessage = $"移動するノードが見つかりませんでした。";

						taskHistory.Status = notifier.Status;
						taskHistory.StatusMessage = notifier.StatusMessage;
					}
					if (currentNode is not null)
					{
						lastAction = "フォルダ準備";
						notifier.StatusMessage = "フォルダの準備中です。";
						var relPath = Path.GetRelativePath(folderItem.LocalFolderPath, Path.GetDirectoryName(localFullPath));
						toParentNode = await edocFolderDic.CreateFolderFromPathIfNeedAsync(relPath, cancellationToken).ConfigureAwait(false);

						lastAction = "移動中";
						Log.Information($"{currentNode.fullpath} を {toParentNode.fullpath} に移動します。({currentNode.node_id})");
						notifier.StatusMessage = $"{toParentNode.fullpath} に移動中です。";

						movedNode = await edocClient.MoveNodeAsync(currentNode.node_id, toParentNode.node_id, cancellationToken).ConfigureAwait(false);

						Log.Information($"{currentNode.fullpath} を {toParentNode.fullpath} に移動しました。({currentNode.node_id})");
						// Has an effect only for directory reservations; for a single file it
						// returns without changes.
						this.ReplaceTaskPath(dbContext.TaskReserveds, dbContext.TaskHistories, notifier.TaskReserved);
						notifier.Status = UploadTaskStatus.Completed;
						notifier.StatusMessage = $"{DateTime.Now:MM/dd HH:mm} に「{toParentNode.fullpath}」に移動しました。";
						notifier.RemoteUrl = edocClient.CreateNodeUrl(currentNode.node_id);

						taskHistory.Status = notifier.Status;
						taskHistory.StatusMessage = notifier.StatusMessage;
						taskHistory.RemoteUrl = notifier.RemoteUrl;
						taskHistory.NodeId = currentNode.node_id;
						// Deletes the history keyed by the old path, so that path no longer counts
						// as processed.
						dbContext.TaskHistories.RemoveByKey(currentLocalFullPath);
					}

					var taskReserveds = dbContext.TaskReserveds;
					var propFilePath = localFullPath + UserPropertyCsvHelper.Extension;
					if (File.Exists(propFilePath))
					{
						if (!taskReserveds.Any(t => t.Operation == UploadTaskOperations.UserProperty && t.Status == UploadTaskStatus.WaitingToRun && t.FullPath == propFilePath))
						{
							var taskReserved = new TaskReserved()
							{
								FullPath = propFilePath,
								Operation = UploadTaskOperations.UserProperty,
								Status = UploadTaskStatus.WaitingToRun,
								IsDirectory = false,
								Modified = DateTime.Now.AddMinutes(-1).ToFileTimeUtc(),
							};
							taskReserveds.Add(taskReserved);
							dbContext.SaveChanges();
						}
					}
				}
				catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
				{
					Log.Information($"{localFullPath} の{lastAction}を中断しました。");
					notifier.Status = UploadTaskStatus.WaitingToRun;
					notifier.StatusMessage = "キャンセルしました。";

					taskHistory.Status = notifier.Status;
					taskHistory.StatusMessage = notifier.StatusMessage;
				}
				catch (Exception ex)
				{
					Log.Error(ex, $"{localFullPath} の{lastAction}中にエラーが発生しました。");
					notifier.Status = this.IsRetryableHubException(ex) ? UploadTaskStatus.FailedRetryable : UploadTaskStatus.Failed;
					notifier.StatusMessage = ex.Message;

					taskHistory.Status = notifier.Status;
					taskHistory.StatusMessage = notifier.StatusMessage;
				}
			}
			finally
			{
				this.uploadTasks.Remove(localFullPath, out _);
				if (notifier.Status != UploadTaskStatus.WaitingToRun)
				{
					dbContext.TaskReserveds.RemoveByKey(notifier.TaskReserved.Id);
				}
				dbContext.TaskHistories.AddOrSet(taskHistory, h => h.FullPath, (fromValue, toValue) => fromValue.CopyTo(toValue, false));
				dbContext.SaveChanges();
			}

			// 移動先のファイルがローカルと異なる場合はアップロードする
			if (fdata.IsFile && (movedNode is null || (movedNode as ResponseFile)?.hash != Extensions.ComputeSha512(fileStream)))
			{
				return await this.UploadFileAsync(notifier, folderItem, fileStream, fdata, cancellationToken).ConfigureAwait(false);
			}
			return notifier.Status;
		}

		/// <summary>
		/// Follows the same flow as MoveNodeAsync but renames the node in place. It locates the
		/// node by the old path, patches only its name, rewrites paths for directories and replaces
		/// the old history key. Afterwards a file is uploaded if the rename found nothing or the
		/// remote hash differs from the local content.
		/// </summary>
		private async Task<UploadTaskStatus> RenameNodeAsync(UploadTaskNotifier notifier, FolderItem folderItem, Stream fileStream, FileSystemData fdata, CancellationToken cancellationToken)
		{
			using var stream = fileStream;
			if (notifier is null) throw new ArgumentNullException(nameof(notifier));
			if (folderItem is null) throw new ArgumentNullException(nameof(FolderItem));
			if (fileStream is null) throw new ArgumentNullException(nameof(fileStream));
			if (!fileStream.CanSeek) throw new ArgumentException(nameof(fileStream) + " はシークをサポートしている必要があります。");
			if (fdata is null) throw new ArgumentNullException(nameof(fdata));
			if (string.IsNullOrEmpty(folderItem.RemoteFolderNodeId)) throw new ArgumentNullException(nameof(folderItem.RemoteFolderNodeId));

			var localFullPath = notifier.TaskReserved.FullPath;
			var currentLocalFullPath = notifier.TaskReserved.OldFullPath;

			var taskHistory = new TaskHistory
			{
				Operation = notifier.TaskReserved.Operation,
				FullPath = notifier.TaskReserved.FullPath,
				OldFullPath = notifier.TaskReserved.OldFullPath,
				IsDirectory = fdata.IsDirectory,
				Length = fdata.Length,
				CreationFileTimeUtc = fdata.CreationFileTimeUtc,
				LastWriteFileTimeUtc = fdata.LastWriteFileTimeUtc,
				Modified = notifier.TaskReserved.Modified,
				Deleted = false,
			};

			ResponseNode? renamedNode = null;

			using var dbContext = new ClientDbContext();
			try
			{
				if (!this.edocFolderDics.TryGetValue(folderItem.RemoteFolderNodeId, out var edocFolderDic))
				{
					edocFolderDic = new EDocFolderDictionary(folderItem.RemoteFolderNodeId);
					this.edocFolderDics[folderItem.RemoteFolderNodeId] = edocFolderDic;
				}

				var lastAction = string.Empty;
				var edocClient = ClientContext.Default.EDocClient;

				await Task.Delay(1, cancellationToken).ConfigureAwait(false);

				try
				{
					notifier.Status = UploadTaskStatus.Running;

					ResponseNode? currentNode = null;
					try
					{
						notifier.StatusMessage = $"リネームするノードの確認中です。";
						var nodeType = fdata.IsDirectory ? NodeType.folder : NodeType.file;
						var relativePath = Path.GetRelativePath(folderItem.LocalFolderPath, currentLocalFullPath);
						currentNode = await edocClient.GetRelativePathNodeAsync(folderItem.RemoteFolderNodeId, nodeType, relativePath, cancellationToken).ConfigureAwait(false);
					}
					catch (TormetoHubException)
					{
						Log.Warning($"{currentLocalFullPath} に対応するリネーム前のノードが見つかりませんでした。");
						notifier.Status = UploadTaskStatus.Skipped;
						notifier.StatusMessage = $"リネームするノードが見つかりませんでした。";

						taskHistory.Status = notifier.Status;
						taskHistory.StatusMessage = notifier.StatusMessage;
					}
					if (currentNode is not null)
					{
						lastAction = "リネーム";
						var newName = Path.GetFileName(localFullPath);
						Log.Information($"{currentNode.fullpath} を {newName} にリネームします。");
						notifier.StatusMessage = $"リネーム中です。";

						var patchNode = new RequestPatchNode()
						{
							name = newName,
						};
						// The new name is the last segment of the new local path, and the remote
						// parent is left as it is.
						renamedNode = await edocClient.PatchNodeAsync(currentNode.node_id, patchNode, cancellationToken).ConfigureAwait(false);

						Log.Information($"{currentNode.fullpath} を {newName} にリネームしました。({currentNode.node_id})");
						this.ReplaceTaskPath(dbContext.TaskReserveds, dbContext.TaskHistories, notifier.TaskReserved);
						notifier.Status = UploadTaskStatus.Completed;
						notifier.StatusMessage = $"{DateTime.Now:MM/dd HH:mm} に「{Path.GetFileName(currentLocalFullPath)}」からリネームしました。";
						notifier.RemoteUrl = edocClient.CreateNodeUrl(currentNode.node_id);

						taskHistory.Status = notifier.Status;
						taskHistory.StatusMessage = notifier.StatusMessage;
						taskHistory.RemoteUrl = notifier.RemoteUrl;
						taskHistory.NodeId = currentNode.node_id;
						dbContext.TaskHistories.RemoveByKey(currentLocalFullPath);
					}

					var taskReserveds = dbContext.TaskReserveds;
					var propFilePath = localFullPath + UserPropertyCsvHelper.Extension;
					if (File.Exists(propFilePath))
					{
						if (!taskReserveds.Any(t => t.Operation == UploadTaskOperations.UserProperty && t.Status == UploadTaskStatus.WaitingToRun && t.FullPath == propFilePath))
						{
							var taskReserved = new TaskReserved()
							{
								FullPath = propFilePath,
								Operation = UploadTaskOperations.UserProperty,
								Status = UploadTaskStatus.WaitingToRun,
								IsDirectory = false,
								Modified = DateTime.Now.AddMinutes(-1).ToFileTimeUtc(),
							};
							taskReserveds.Add(taskReserved);
							dbContext.SaveChanges();
						}
					}
				}
				catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
				{
					Log.Information($"{localFullPath} の{lastAction}を中断しました。");
					notifier.Status = UploadTaskStatus.WaitingToRun;
					notifier.StatusMessage = "キャンセルしました。";

					taskHistory.Status = notifier.Status;
					taskHistory.StatusMessage = notifier.StatusMessage;
				}
				catch (Exception ex)
				{
					Log.Error(ex, $"{localFullPath} の{lastAction}中にエラーが発生しました。");
					notifier.Status = this.IsRetryableHubException(ex) ? UploadTaskStatus.FailedRetryable : UploadTaskStatus.Failed;
					notifier.StatusMessage = ex.Message;

					taskHistory.Status = notifier.Status;
					taskHistory.StatusMessage = notifier.StatusMessage;
				}
			}
			finally
			{
				this.uploadTasks.Remove(localFullPath, out _);
				if (notifier.Status != UploadTaskStatus.WaitingToRun)
				{
					dbContext.TaskReserveds.RemoveByKey(notifier.TaskReserved.Id);
				}
				dbContext.TaskHistories.AddOrSet(taskHistory, h => h.FullPath, (fromValue, toValue) => fromValue.CopyTo(toValue, false));
				dbContext.SaveChanges();
			}

			// リネーム後のファイルがローカルと異なる場合はアップロードする
			if (fdata.IsFile && (renamedNode is null || (renamedNode as ResponseFile)?.hash != Extensions.ComputeSha512(fileStream)))
			{
				return await this.UploadFileAsync(notifier, folderItem, fileStream, fdata, cancellationToken).ConfigureAwait(false);
			}
			return notifier.Status;
		}

		/// <summary>
		/// Applies a property metafile to the node that its target path names. A template reuses
		/// the node id from an earlier Completed or Skipped history row; otherwise the node is
		/// found by path after the parent folders are created. The method then patches the
		/// properties, sets the voucher type when allowed and moves the metafile into the completed
		/// folder whatever CompletionBehavior says.
		/// </summary>
		private async Task<UploadTaskStatus> SetUserPropertyAsync(UploadTaskNotifier notifier, FolderItem folderItem, Stream fileStream, FileSystemData fdata, CancellationToken cancellationToken)
		{
			using var stream = fileStream;
			if (notifier is null) throw new ArgumentNullException(nameof(notifier));
			if (folderItem is null) throw new ArgumentNullException(nameof(FolderItem));
			if (fdata is null) throw new ArgumentNullException(nameof(fdata));
			if (string.IsNullOrEmpty(folderItem.RemoteFolderNodeId)) throw new ArgumentNullException(nameof(folderItem.RemoteFolderNodeId));
			if (notifier.TaskReserved.IsDirectory) throw new ArgumentException(nameof(notifier.TaskReserved.IsDirectory) + " は false である必要があります。");

			var localFullPath = notifier.TaskReserved.FullPath;

			// Paths that TryGetTargetFileName does not accept as metafiles are rejected before any
			// work.
			if (!UserPropertyCsvHelper.TryGetTargetFileName(localFullPath, out var targetPath))
			{
				throw new ArgumentNullException($"拡張子が {UserPropertyCsvHelper.Extension} ではありません。");
			}

			var taskHistory = new TaskHistory()
			{
				Operation = notifier.TaskReserved.Operation,
				FullPath = localFullPath,
				OldFullPath = null,
				IsDirectory = false,
				Length = fdata.Length,
				CreationFileTimeUtc = fdata.CreationFileTimeUtc,
				LastWriteFileTimeUtc = fdata.LastWriteFileTimeUtc,
				Modified = notifier.TaskReserved.Modified,
				Deleted = false,
			};

			using var dbContext = new ClientDbContext();
			try
			{
				if (!this.edocFolderDics.TryGetValue(folderItem.RemoteFolderNodeId, out var edocFolderDic))
				{
					edocFolderDic = new EDocFolderDictionary(folderItem.RemoteFolderNodeId);
					this.edocFolderDics[folderItem.RemoteFolderNodeId] = edocFolderDic;
				}

				var lastAction = string.Empty;
				var edocClient = ClientContext.Default.EDocClient;

				await Task.Delay(1, cancellationToken).ConfigureAwait(false);

				try
				{
					Serilog.Log.Information($"ユーザー定義プロパティのセットを開始します。({localFullPath})");
					notifier.Status = UploadTaskStatus.Running;

					// A target path ending in a directory separator is not resolved to a node and
					// is recorded as Skipped.
					if (Path.EndsInDirectorySeparator(targetPath))
					{
						Serilog.Log.Warning($"{targetPath} に対応するノードが見つかりませんでした。");
						notifier.Status = UploadTaskStatus.Skipped;
						notifier.StatusMessage = $"ユーザー定義プロパティをセットするノードが見つかりませんでした。";

						taskHistory.Status = notifier.Status;
						taskHistory.StatusMessage = notifier.StatusMessage;
						return notifier.Status;
					}

					lastAction = "定義ファイルの読み込み";
					notifier.StatusMessage = "定義ファイルの読み込み中です。";
					if (!UserPropertyCsvHelper.TryParseCsv(localFullPath, out var requestPatchNode, out var voucherType, out var isTemplate))
					{
						throw new Exception("ユーザー定義プロパティが不正な形式です。");
					}
					// The metafile is parsed by path, so the stream is closed once parsing has
					// succeeded.
					fileStream.Dispose();

					ResponseNode? toNode = null;
					if (isTemplate)
					{
						// プロパティ定義ファイルの場合は、既存ノードを探す
						var nodeId = dbContext.TaskHistories.Where(h => h.FullPath == targetPath && (h.Status == UploadTaskStatus.Completed || h.Status == UploadTaskStatus.Skipped)).Select(h => h.NodeId).FirstOrDefault();
						if (!string.IsNullOrEmpty(nodeId))
						{
							try
							{
								toNode = await edocClient.GetNodeAsync(nodeId, cancellationToken).ConfigureAwait(false);
							}
							catch { }
						}
					}

					if (toNode is null)
					{
						lastAction = "フォルダ準備";
						notifier.StatusMessage = "フォルダの準備中です。";
						try
						{
							// The parent folder chain of the target is created first.
							// NodeType.both lets the target be either a file or a folder.
							var edocPath = Path.GetRelativePath(folderItem.LocalFolderPath, Path.GetDirectoryName(targetPath));
							await edocFolderDic.CreateFolderFromPathIfNeedAsync(edocPath, cancellationToken).ConfigureAwait(false);
						}
						catch (TormetoHubException ex)
						{
							notifier.StatusMessage = ex.Message;
							throw;
						}

						try
						{
							notifier.StatusMessage = "ユーザー定義プロパティをセットするノードの確認中です。";
							var relativePath = Path.GetRelativePath(folderItem.LocalFolderPath,  targetPath);
							toNode = await edocClient.GetRelativePathNodeAsync(folderItem.RemoteFolderNodeId, NodeType.both, relativePath, cancellationToken).ConfigureAwait(false);
						}
						catch (TormetoHubException)
						{
							Log.Warning($"{targetPath} に対応するノードが見つかりませんでした。");
							notifier.Status = UploadTaskStatus.Skipped;
							notifier.StatusMessage = $"ユーザー定義プロパティをセットするノードが見つかりませんでした。";

							taskHistory.Status = notifier.Status;
							taskHistory.StatusMessage = notifier.StatusMessage;
						}
					}
					if (toNode is not null)
					{
						lastAction = "ユーザー定義プロパティのセット";
						notifier.StatusMessage = $"ユーザー定義プロパティをセットしています。";
						await edocClient.PatchNodeAsync(toNode.node_id, requestPatchNode, cancellationToken).ConfigureAwait(false);
						// A voucher type is skipped with a warning for nodes in the "my" namespace
						// and for folders, and the task still completes.
						if (voucherType is not null)
						{
							if (toNode.@namespace == "my")
							{
								Serilog.Log.Warning($"証憑種類は個人フォルダのノードにはセットできません。");
							}
							else if (toNode.node_type == NodeType.folder)
							{
								Serilog.Log.Warning($"証憑種類はフォルダノードにはセットできません。");
							}
							else
							{
								await edocClient.PutNodeVoucherTypeAsync(toNode.node_id, voucherType, cancellationToken).ConfigureAwait(false);
							}
						}

						Log.Information($"{toNode.fullpath} にユーザー定義プロパティをセットしました。({toNode.node_id})");
						notifier.Status = UploadTaskStatus.Completed;
						notifier.StatusMessage = $"{DateTime.Now:MM/dd HH:mm} に「{toNode.name}」にユーザー定義プロパティをセットしました。";
						notifier.RemoteUrl = edocClient.CreateNodeUrl(toNode.node_id);

						taskHistory.Status = notifier.Status;
						taskHistory.StatusMessage = notifier.StatusMessage;
						taskHistory.RemoteUrl = notifier.RemoteUrl;
						taskHistory.NodeId = toNode.node_id;

						// Always true at this point, since the status was just set. A failed move
						// to the completed folder turns the task into Failed.
						if (notifier.Status == UploadTaskStatus.Completed)
						{
							var statusMessage = notifier.StatusMessage;

							lastAction = "「$アップロード済み」に移動";
							var localEDocProperties = Path.GetRelativePath(folderItem.LocalFolderPath, localFullPath);
							var localCompletedFullPath = Path.GetFullPath(Path.Combine(folderItem.LocalFolderPath, CompletedFolderName, localEDocProperties));
							try
							{
								notifier.StatusMessage = "「$アップロード済み」に移動中です。";
								var localCompletedDir = Path.GetDirectoryName(localCompletedFullPath);
								if (!Directory.Exists(localCompletedDir))
								{
									Directory.CreateDirectory(localCompletedDir);
									new DirectoryInfo(localCompletedDir).Attributes |= FileAttributes.Hidden;
								}
								localCompletedFullPath = localCompletedFullPath.GetUniqueFilePath();

								await Utils.MoveFileAsync(localFullPath, localCompletedFullPath, 10).ConfigureAwait(false);
								Log.Information($"ユーザー定義プロパティファイル {localFullPath} を {localCompletedFullPath} に移動しました。");
								notifier.StatusMessage = statusMessage;
							}
							catch (Exception ex)
							{
								Serilog.Log.Error(ex, $"ユーザー定義プロパティファイル {localFullPath} を {CompletedFolderName} に移動中にエラーが発生しました。");
								notifier.StatusMessage = $"「$アップロード済み」に移動できませんでした。";
								notifier.Status = UploadTaskStatus.Failed;
							}
						}
					}
					return notifier.Status;
				}
				catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
				{
					Log.Information($"{localFullPath} の{lastAction}を中断しました。");
					notifier.Status = UploadTaskStatus.WaitingToRun;
					notifier.StatusMessage = "キャンセルしました。";

					taskHistory.Status = notifier.Status;
					taskHistory.StatusMessage = notifier.StatusMessage;
				}
				catch (Exception ex)
				{
					Log.Error(ex, $"{localFullPath} の{lastAction}中にエラーが発生しました。");
					notifier.Status = this.IsRetryableHubException(ex) ? UploadTaskStatus.FailedRetryable : UploadTaskStatus.Failed;
					notifier.StatusMessage = ex.Message;

					taskHistory.Status = notifier.Status;
					taskHistory.StatusMessage = notifier.StatusMessage;
				}
			}
			finally
			{
				this.uploadTasks.Remove(localFullPath, out _);
				if (notifier.Status != UploadTaskStatus.WaitingToRun)
				{
					dbContext.TaskReserveds.RemoveByKey(notifier.TaskReserved.Id);
				}
				dbContext.TaskHistories.AddOrSet(taskHistory, h => h.FullPath, (fromValue, toValue) => fromValue.CopyTo(toValue, false));
				dbContext.SaveChanges();
			}
			return notifier.Status;
		}

		/// <summary>
		/// Returns the first registered root, in list order, for which IsPathUpper holds against
		/// the path.
		/// </summary>
		public bool TryGetFolderItem(string fullPath, [NotNullWhen(true)] out FolderItem? folderItem)
		{
			var i = this.folderItems.FirstOrDefault(f => f.LocalFolderPath.IsPathUpper(fullPath));
			if (i is not null)
			{
				folderItem = i;
				return true;
			}
			folderItem = null;
			return false;
		}

		/// <summary>
		/// Acts only for a directory Move or Rename whose old path differs from the new one,
		/// compared case-insensitively. The StartsWith check appends a separator, so for old path
		/// C:\Up\A, C:\Up\A\x.pdf matches and becomes C:\Up\B\x.pdf while C:\Up\AB\y.pdf does not
		/// match.
		/// </summary>
		private void ReplaceTaskPath(DbSet<TaskReserved> taskReserveds, DbSet<TaskHistory> taskHistories, TaskReserved taskReserved)
		{
			if (taskReserveds is null) throw new ArgumentNullException(nameof(taskReserveds));
			if (taskHistories is null) throw new ArgumentNullException(nameof(taskHistories));
			if (taskReserved is null) throw new ArgumentNullException(nameof(taskReserved));
			if (string.IsNullOrEmpty(taskReserved.OldFullPath) || !taskReserved.IsDirectory || taskReserved.Operation is not (UploadTaskOperations.Move or UploadTaskOperations.Rename))
			{
				return;
			}

			var time = DateTime.Now.ToFileTimeUtc();

			var oldFullPath = taskReserved.OldFullPath;
			var newFullPath = taskReserved.FullPath;

			if (string.Equals(newFullPath, oldFullPath, StringComparison.OrdinalIgnoreCase))
			{
				return;
			}

			// すでにキューに入っている事項についてパスを書き換え
			foreach (var t in taskReserveds.Where(t => t.Operation == UploadTaskOperations.Upload).Where(t => t.FullPath == oldFullPath || t.FullPath.StartsWith(oldFullPath + Path.DirectorySeparatorChar)))
			{
				t.FullPath = t.FullPath.Replace(oldFullPath, newFullPath);
			}

			// すでにキューに入っている事項についてパスを書き換え
			foreach (var t in this.uploadNotFoundTaskReserveds.RemoveAll(t => t.FullPath.StartsWith(oldFullPath + Path.DirectorySeparatorChar)))
			{
				t.FullPath = t.FullPath.Replace(oldFullPath, newFullPath);
				t.Modified = time;
				taskReserveds.Add(t);
			}

			//今までの処理済みパスを新しいパスに書き換え
			foreach (var h in taskHistories.AsNoTracking()
				.Where(t => t.FullPath == oldFullPath || t.FullPath.StartsWith(oldFullPath + Path.DirectorySeparatorChar) || t.OldFullPath == oldFullPath || t.OldFullPath.StartsWith(oldFullPath + Path.DirectorySeparatorChar))
				.ToArray())
			{
				var fullPath = h.FullPath;
				taskHistories.RemoveByKey(fullPath);

				taskHistories.RemoveByKey(h.FullPath);

				h.FullPath = h.FullPath.Replace(oldFullPath, newFullPath);
				h.OldFullPath = h.OldFullPath?.Replace(oldFullPath, newFullPath);
				taskHistories.AddOrSet(h, h => h.FullPath, (fromValue, toValue) => fromValue.CopyTo(toValue, false));
			}
		}

		/// <summary>
		/// Returns true when the path lies outside every root, when any relative segment starts
		/// with '$', or when IgnoreManager matches it. C:\Up\$x\a.pdf is ignored by the '$' rule.
		/// An empty path throws.
		/// </summary>
		private bool IsIgnorePath(string fullPath)
		{
			if (string.IsNullOrEmpty(fullPath)) throw new ArgumentNullException(nameof(fullPath));

			// アップロードの監視対象フォルダではなかった
			if (!this.TryGetFolderItem(fullPath, out FolderItem folderItem))
			{
				return true;
			}

			// TORMETO 形式の特殊フォルダは除外する
			var relativePath = Path.GetRelativePath(folderItem.LocalFolderPath, fullPath);
			if (relativePath.PathSplit().Any(x => x.StartsWith("$"))) return true;

			// 除外リストにマッチするパスは除外する
			var result = IgnoreManager.IsIgnored(folderItem.LocalFolderPath, fullPath);
			if (result) Log.Information($@"{fullPath} は除外リストにマッチしました。スキップします。");
			return result;
		}

		/// <summary>
		/// Runs only from Running. It stops filling, announces Suspending, disables every watcher
		/// and cancels all running notifiers in parallel with a three-second wait each. Cancelled
		/// tasks leave their reservations as WaitingToRun. The finally block always sets Suspend,
		/// even if cancelling fails.
		/// </summary>
		public async Task SuspendAsync()
		{
			if (this.Status != UploadTaskManagerStatus.Running) return;
			await Task.Delay(1).ConfigureAwait(false);

			try
			{
				this.timerFillTask.Stop();

				this.Status = UploadTaskManagerStatus.Suspending;
				this.StatusChanged?.Invoke(this, new UploadTaskManagerStatusChangedArgs(this.Status));

				foreach (var fileWatcher in this.fileWatchers.Values)
				{
					fileWatcher.EnableRaisingEvents = false;
				}

				var tasks = new List<Task>();
				foreach (var notifier in this.uploadTasks.Values)
				{
					var ct = notifier.CancelAndWaitAsync(TimeSpan.FromSeconds(3));
					tasks.Add(ct);
				}
				await Task.WhenAll(tasks.ToArray()).ConfigureAwait(false);
				this.uploadTasks.Clear();
			}
			finally
			{
				this.Status = UploadTaskManagerStatus.Suspend;
				this.StatusChanged?.Invoke(this, new UploadTaskManagerStatusChangedArgs(this.Status));
			}
		}

		public async Task ResumeAsync()
		{
			// Runs only from Suspend. It migrates the database, prunes the reservation table,
			// resets Running rows to WaitingToRun and clears the memory of missing files, then
			// enables watchers and the fill timer. The finally block sets Running even when an
			// earlier step failed.
			if (this.Status != UploadTaskManagerStatus.Suspend) return;
			await Task.Delay(1).ConfigureAwait(false);

			try
			{
				await MigrateClientDbAsync().ConfigureAwait(false);

				using var dbContext = new ClientDbContext();
				// Deletes each row whose Modified time is not a group maximum, where groups are
				// formed by FullPath, OldFullPath, Operation and IsDirectory. Two uploads of x.pdf
				// stamped t1 < t2 thus keep only the t2 row.
				dbContext.Database.ExecuteSql(@$"
DELETE FROM TaskReserveds WHERE Modified NOT IN (
  SELECT MAX(Modified) FROM TaskReserveds GROUP BY FullPath, OldFullPath, Operation, IsDirectory
);");

				// 実行中タスクは実行待機中に戻して再開する
				dbContext.Database.ExecuteSql($"UPDATE TaskReserveds SET Status = {UploadTaskStatus.WaitingToRun.ToString()} WHERE Status = {UploadTaskStatus.Running.ToString()}");

				dbContext.SaveChanges();
				this.uploadNotFoundTaskReserveds.Clear();

				// Resuming is neither Suspending nor Suspend, so a fill tick that starts before
				// the finally block sets Running already proceeds.
				this.Status = UploadTaskManagerStatus.Resuming;
				this.StatusChanged?.Invoke(this, new UploadTaskManagerStatusChangedArgs(this.Status));

				foreach (var fileWatcher in this.fileWatchers.Values)
				{
					fileWatcher.EnableRaisingEvents = true;
				}

				this.timerFillTask.Start();
			}
			catch (Exception ex)
			{
				Log.Error(ex, $"アップロードの再開中にエラーが発生しました。");
			}
			finally
			{
				this.Status = UploadTaskManagerStatus.Running;
				this.StatusChanged?.Invoke(this, new UploadTaskManagerStatusChangedArgs(this.Status));
			}
		}

		/// <summary>
		/// Only acts while Running. The timer is paused during the pass and restarted in finally,
		/// so passes never overlap.
		/// </summary>
		private async Task ReconnectFileWatchersIfNeedAsync()
		{
			if (this.Status != UploadTaskManagerStatus.Running) return;
			this.timerReconnectFileWatchers.Stop();

			try
			{
				await Task.Delay(1).ConfigureAwait(false);
				foreach (var fileWatcher in this.fileWatchers.Values)
				{
					fileWatcher.EnableRaisingEvents = true;
				}
			}
			finally
			{
				this.timerReconnectFileWatchers.Start();
			}
		}

		#region IDisposable

		private bool isDisposed;

		/// <summary>
		/// A flag makes repeated calls harmless. It blocks on SuspendAsync, detaches the watchers
		/// of the current roots and then disposes the fill timer.
		/// </summary>
		public void Dispose()
		{
			if (this.isDisposed) return;
			this.isDisposed = true;

			this.SuspendAsync().GetAwaiter().GetResult();

			foreach (var item in this.folderItems)
			{
				if (this.fileWatchers.TryGetValue(item.LocalFolderPath, out var fileWatcher))
				{
					fileWatcher.EnableRaisingEvents = false;
					fileWatcher.Changed -= this.OnFileWatcherChanged;
					fileWatcher.Error -= this.OnFileWatcherError;
				}
			}

			this.timerFillTask.Dispose();
		}

		#endregion

		/// <summary>
		/// HRESULT values compared with IOException.HResult, so lock conflicts can be told apart
		/// from other open failures.
		/// </summary>
		private const int ERROR_SHARING_VIOLATION = unchecked((int)0x80070020);
		private const int ERROR_LOCK_VIOLATION = unchecked((int)0x80070021);

		/// <summary>
		/// Returns null for a null or missing path, an empty stream for a directory, and otherwise
		/// a read stream opened with FileShare.Read. That open fails while another process holds
		/// write access, which is reported as locked. isLocked is true only for the two lock
		/// HRESULTs; reason carries the exception message for any failure.
		/// </summary>
		private static Stream? OpenRead(string path, out bool isLocked, out string? reason)
		{
			isLocked = false;
			reason = null;

			try
			{
				if (path is null) return null;
				// フォルダの移動・リネームには読み込む内容がないため、空のストリームを返す
				if (Directory.Exists(path)) return Stream.Null;
				if (!File.Exists(path)) return null;
				return File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read);
			}
			catch (IOException ex) when (ex.HResult == ERROR_SHARING_VIOLATION || ex.HResult == ERROR_LOCK_VIOLATION)
			{
				// 読み込みしようとするとロックされているファイルのときだけ
				// 他でロックされている可能性があるから待ってからリトライしろ
				isLocked = true;
				reason = ex.Message;
				return null;
			}
			catch (Exception ex)
			{
				// 他の理由で失敗
				reason = ex.Message;
				return null;
			}
		}

		/// <summary>
		/// Creates the DataVersions table if it is absent. If the stored version is missing, cannot
		/// be parsed or is below Version1_0, it deletes every Move and Rename history row. It then
		/// stores the current version. Errors are logged and not thrown, so ResumeAsync carries on.
		/// </summary>
		private static async Task MigrateClientDbAsync()
		{
			try
			{
				await Task.Delay(1).ConfigureAwait(false);

				using var dbContext = new ClientDbContext();

				dbContext.Database.ExecuteSqlRaw(@$"
CREATE TABLE IF NOT EXISTS DataVersions (
    Id integer NOT NULL PRIMARY KEY,
    Version text NOT NULL
);");

				// マイグレーション
				var data = dbContext.DataVersions.FirstOrDefault();
				var ver = Version.TryParse(data?.Version, out var v) ? v : null;
				if (ver is null || ver < DataVersion.Version1_0)
				{
					dbContext.Database.ExecuteSqlRaw(@$"DELETE FROM TaskHistories WHERE Operation = 'Move' OR Operation = 'Rename';");
				}

				if (data is null)
				{
					dbContext.DataVersions.Add(new DataVersion { Version = DataVersion.CurrentVersion.ToString() });
				}
				else
				{
					if (!DataVersion.CurrentVersion.Equals(ver))
					{
						data.Version = $"{DataVersion.CurrentVersion}";
					}
				}
				await dbContext.SaveChangesAsync(default).ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				Log.Error(ex, $"ローカルデータベースのマイグレーション中にエラーが発生しました。");
			}
		}
	}
}
