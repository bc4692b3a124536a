namespace TORMETO.BaseFramework
{
    /// <summary>
    /// ビジネスロジックの定数です。
    /// </summary>
    public static class BusinessConstants
    {
        /// <summary>ビジネスコンポーネントのエラーコード (クラスコード + メソッド番号) の桁数です。</summary>
        public const int B_COMPONENT_ERROR_CODE_LENGTH = 8;

        /// <summary>制約コードの桁数です。</summary>
        public const int C_ERRORCODE_LENGTH = 3;
    }
}
