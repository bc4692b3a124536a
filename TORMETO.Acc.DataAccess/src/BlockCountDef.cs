namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// IN 句に一度に渡す値の件数の定義です。
    /// </summary>
    public static class BlockCountDef
    {
        /// <summary>
        /// IN 句に一度に渡す値の最大件数を取得します。
        /// キャッシュも同じ PostgreSQL を = ANY(配列) で引くので、どのエンティティも既定の件数です。
        /// </summary>
        /// <param name="byCache">キャッシュから取得するかどうか</param>
        /// <param name="entityTypeName">エンティティの種類名</param>
        /// <returns>最大件数</returns>
        public static int GetUseInParamBlockMaxCount(bool byCache, string entityTypeName)
        {
            return DACommonTool.DefaultBlockCount;
        }
    }
}
