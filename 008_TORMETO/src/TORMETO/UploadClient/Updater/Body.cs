namespace TORMETO.UploadClient.Updater
{
    /// <summary>
    /// アップデートサービスの packages 要求のボディです。カタログ要求の "File" と同じく、取得するファイルのパスを渡します。
    /// </summary>
    /// <param name="File">取得するファイルのパス (例: packages/xxx/RELEASES)</param>
    internal record Body<T>(T File);
}
