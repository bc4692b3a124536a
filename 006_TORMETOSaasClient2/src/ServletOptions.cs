namespace TORMETO.SaasClient2
{
    /// <summary>
    /// コマンドごとにサーブレットへ渡す追加指定です。現在の要求に載せる項目はありません。
    /// </summary>
    public class ServletOptions
    {
    }
}
