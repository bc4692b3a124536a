using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 伝票番号チェックリストの操作コンテキスト
    /// </summary>
    internal class BCJournalNumberCheckListMethodContext : BCReportMethodContext
    {

        #region Constructor

        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        public BCJournalNumberCheckListMethodContext() { }

        /// <summary>
        /// 指定した結果を使用して新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="result">実行結果</param>
        public BCJournalNumberCheckListMethodContext(BusinessResult result)
            : base(result) { }

        #endregion

        /// <summary>
        /// エンティティの名称を取得します
        /// この値は for each のループで表示するエラーメッセージで使用されます
        /// </summary>
        public override string EntityName
        {
            // This name appears in error messages raised while looping over items, so changing it
            // changes what users see for the journal number checklist.
            get { return "伝票番号チェックリスト"; }
        }
    }
}
