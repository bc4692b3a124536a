namespace TORMETO.FileWatcherLib;

/// <summary>
/// このデリゲートは「TORMETO.FileWatcherLib」でイベントの意味づけ変換が終了したときに利用するハンドラです。
/// </summary>
/// <param name="sender">sender。ひとつのウォッチフォルダにつき、ひとつの <see cref="FileChanged"/> インスタンスを保持するとき、
/// イベントソースを識別する必要がある。</param>
/// <param name="e">イベント引数e。</param>
#nullable enable
public delegate void FileChangedEventHandler(object sender, FileChangedEventArgs e);
#nullable disable
