namespace TORMETO.BaseFramework
{
    /// <summary>
    /// ビジネスエンティティの基本インターフェイスです。
    /// </summary>
    public interface IBusinessEntityBase
    {
        /// <summary>
        /// 内容が正しいかどうかを検証します。
        /// </summary>
        /// <returns>正しい場合 true</returns>
        bool Validate();

        /// <summary>
        /// 検証で見つかった誤りのメッセージを取得します。
        /// </summary>
        /// <returns>誤りのメッセージ</returns>
        string GetInvalidMessage();
    }
}
