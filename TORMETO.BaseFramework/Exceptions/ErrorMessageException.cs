namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 例外制約のメッセージを作成します。メッセージは波かっこを含みません。
    /// </summary>
    public static class ErrorMessageException
    {
        /// <summary>
        /// 対象が指定されていないときのメッセージを作成します。
        /// </summary>
        /// <param name="entityName">対象の名前</param>
        /// <returns>メッセージ</returns>
        public static string GetNotNullMessage(string entityName)
        {
            return entityName + "が指定されていません。";
        }

        /// <summary>
        /// 対象の内容に誤りがあるときのメッセージを作成します。
        /// </summary>
        /// <param name="entityName">対象の名前</param>
        /// <returns>メッセージ</returns>
        public static string GetSpecMessage(string entityName)
        {
            return "指定した" + entityName + "の内容に誤りがあります。";
        }

        /// <summary>
        /// 既存の対象に ID が指定されていないときのメッセージを作成します。
        /// </summary>
        /// <param name="entityName">対象の名前</param>
        /// <param name="entity">対象 (エンティティまたは ID)</param>
        /// <returns>メッセージ</returns>
        public static string GetExistMasterIdMessage(string entityName, object entity)
        {
            return "指定した" + entityName + "のIDが正しくありません。(ID:" + BusinessComponent.EntityText.GetId(entity) + ")";
        }

        /// <summary>呼び出し元がロックしていないときのメッセージです。</summary>
        public const string GetNotLocked = "対象のデータがロックされていません。";

        /// <summary>初期データファイルが見つからないときのメッセージです。</summary>
        public const string GetNotFindInitDataFileMessage = "初期データファイルが見つかりません。";

        /// <summary>データパターンが誤っているときのメッセージです。</summary>
        public const string GetDataPattern = "指定したデータパターンに誤りがあります。";
    }
}
