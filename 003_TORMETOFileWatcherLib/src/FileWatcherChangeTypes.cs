using System;

namespace TORMETO.FileWatcherLib;
/// <summary>
/// ファイルシステムの変更のタイプ。<see cref="System.IO.WatcherChangeTypes"/> の1つのフラグと同じ数値になる必要が
/// あります
/// このEnumは エクスプローラでネットワークドライブを使用したとき、FileWatcherServiceにより、監視すべき条件に
/// マッチするファイルシステムイベントが発生したため追加
/// きっかけは、Index1.txt を作成。
/// </summary>
#pragma warning disable CA1027, S2344
[Flags]
public enum FileWatcherChangeTypes
{
    /// <summary>
    /// Values match WatcherChangeTypes so the two can be cast between; Moved has no counterpart
    /// there.
    /// </summary>
    Created = 1,
    Deleted = 2,
    Changed = 4,
    Renamed = 8,
    Moved = 16
}
