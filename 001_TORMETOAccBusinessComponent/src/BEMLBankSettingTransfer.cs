// 銀行・郵便設定

using TORMETO.Acc.BusinessEntity;


namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// This is a plain data holder for bank and postal account settings; it has properties only and
    /// no behaviour.
    /// </summary>
    class BEMLBankSettingTransfer
    {
        #region インスタンス プロパティ

        /// <summary>
        /// 口座情報IDを取得設定します。
        /// </summary>
        /// <value>口座情報ID</value>
        public int Id { get; set; }

        /// <summary>
        /// 業態を取得設定します。
        /// </summary>
        /// <value>業態</value>
        public MLIndustryType IndustryType { get; set; }

        /// <summary>
        /// システムIDを取得設定します。
        /// </summary>
        /// <value>システムID</value>
        public int SystemId { get; set; }

        /// <summary>
        /// 科目IDを取得設定します。
        /// </summary>
        /// <value>科目ID</value>
        public int KmkId { get; set; }

        /// <summary>
        /// 補助科目IDを取得設定します。
        /// </summary>
        /// <value>補助科目ID</value>
        public int HojoId { get; set; }

        /// <summary>
        /// 銀行名称を取得設定します。
        /// </summary>
        /// <value>銀行名称</value>
        public string BankName { get; set; }

        /// <summary>
        /// 支店名称を取得設定します。
        /// </summary>
        /// <value>支店名称</value>
        public string BranchName { get; set; }

        /// <summary>
        /// 預金種別を取得設定します。
        /// </summary>
        /// <value>預金種別</value>
        public AccountKind DepositType { get; set; }

        /// <summary>
        /// 口座番号を取得設定します。
        /// </summary>
        /// <value>口座番号</value>
        public string Number { get; set; }

        /// <summary>
        /// 仕訳入力での自動起票対象を取得設定します。
        /// </summary>
        /// <value>仕訳入力での自動起票対象</value>
        public bool UsingJournalReceive { get; set; }

        #endregion
    }
}
