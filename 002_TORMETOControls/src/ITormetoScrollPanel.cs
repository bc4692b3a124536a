namespace TORMETO.Controls
{
    /// <summary>
    /// スクロールするパネルであることを示します。
    /// </summary>
    public interface ITormetoScrollPanel
    {
    }
}
