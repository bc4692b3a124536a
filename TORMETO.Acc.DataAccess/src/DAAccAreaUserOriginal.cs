namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// データバージョン 2.5 より前のデータ領域の会計系領域ユーザーのデータアクセスです。
    /// </summary>
    public class DAAccAreaUserOriginal : DAAccAreaUser
    {
    }
}
