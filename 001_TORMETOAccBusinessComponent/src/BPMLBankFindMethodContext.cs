/*
 * Builds the MoneyLook bank list by merging two sources: banks fetched from the external API
 * through the accessor, and stored bank settings matching the search condition. Execute reads the
 * database collation first, then the external bank list, then the settings, and stops at the first
 * Error. It then pairs sources and settings by MLAccountId, so each account id present on either
 * side yields one BEMLBank. The collation is kept in a field because CreateMLBank passes it into
 * each BEMLBank it builds.
 */
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// MoneyLook金融機関検索メソッドコンテキスト。
    /// </summary>
    internal class BPMLBankFindMethodContext
        : BPMLBankMethodContextBase<BusinessEntityResult<List<BEMLBank>>>
    {
        /// <summary>
        /// Accessor for the external API. The constructor stores it, ValidateConstraints checks it
        /// with the null-parameter constraint, and Execute uses it for FindBank.
        /// </summary>
        private readonly IExternalApiAccessor m_Accessor;
        /// <summary>
        /// Collation handed to each BEMLBank. It keeps the enum's default value unless the
        /// collation lookup completes.
        /// </summary>
        private DatabaseCollationType m_DatabaseCollationType;

        /// <summary>検索条件</summary>
        protected new BEMLBankSettingCondition Condition
        {
            // Re-exposes the base Condition as BEMLBankSettingCondition; the cast expects the
            // stored condition to be of that type.
            get { return (BEMLBankSettingCondition)base.Condition; }
            set { base.Condition = value; }
        }
        public BPMLBankFindMethodContext()
        {
        }
        public BPMLBankFindMethodContext(string methodCode, IExternalApiAccessor accessor, BEMLBankSettingCondition beCondition)
            : base(methodCode)
        {
            m_Accessor = accessor;
            Condition = beCondition;
        }
        /// <summary>
        /// 制約タスクを実行する。
        /// </summary>
        /// <returns></returns>
        public override BusinessEntityResult<List<BEMLBank>> ValidateConstraints()
        {
            return CheckConstraint<BusinessEntityResult<List<BEMLBank>>>(new MoneyLook.ExceptionConstraintNullパラメータ接続情報(m_Accessor));
        }
        /// <summary>
        /// 検索処理を実行する。
        /// </summary>
        /// <returns></returns>
        public override BusinessEntityResult<List<BEMLBank>> Execute()
        {
            // データベースの文字コードを取得
            var result = GetDatabaseCollationType();
            if (result.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(result);
                return BusinessResult;
            }

            // MoneyLook金融機関一覧の取得
            var sourceResult = BCFactory.Instance.CreateBCMLSource().FindBank(m_Accessor);
            // The external bank list is fetched before the settings, so an API failure ends the
            // search without reading any settings.
            if (sourceResult.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(sourceResult);
                return BusinessResult;
            }
            // MoneyLook銀行設定一覧の取得
            var settingResult = BCFactory.Instance.CreateBCMLBankSetting().Find(Condition);
            if (settingResult.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(settingResult);
                return BusinessResult;
            }
            // CreateMLBankList is lazy, so ToList runs the merge here. This happens after the
            // collation field is set, so every BEMLBank gets the collation read during this call.
            BusinessResult.Target = CreateMLBankList(sourceResult.Target, settingResult.Target).ToList();
            return BusinessResult;
        }
        /// <summary>
        /// データベースの文字コードを取得する。
        /// </summary>
        /// <returns>文字コードの取得処理結果</returns>
        private BusinessResult GetDatabaseCollationType()
        {
            // The result returned is BusinessResult, not this lookup's result, so a lookup failure
            // is never reported as Error and Execute carries on with the default collation.
            var result = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(string.Empty);
            if (result.Status == BusinessStatus.Completed)
            {
                m_DatabaseCollationType = result.BusinessValue;
            }
            return BusinessResult;
        }
        /// <summary>
        /// MoneyLook銀行情報と、MoneyLook銀行設定情報から、MoneyLook銀行情報を作成する。
        /// </summary>
        /// <param name="mlBankSourceCollection">MoneyLook銀行情報一覧</param>
        /// <param name="mlBankSettingCollection">MoneyLook銀行設定一覧</param>
        /// <returns>MoneyLook銀行情報一覧</returns>
        private IEnumerable<BEMLBank> CreateMLBankList(
            IEnumerable<BEMLBankSource> mlBankSourceCollection,
            IEnumerable<BEMLBankSetting> mlBankSettingCollection)
        {
            // Produces one BEMLBank per distinct account id, in the order that SelectMLAccountId
            // returns them.
            return SelectMLAccountId(mlBankSourceCollection, mlBankSettingCollection)
                .Select(mlAccountId => this.CreateMLBank(mlAccountId, mlBankSourceCollection, mlBankSettingCollection));
        }
        /// <summary>
        /// MoneyLook銀行情報と、MoneyLook銀行設定情報から、
        /// MoneyLookIDを選択する。
        /// </summary>
        /// <param name="mlBankSourceCollection">MoneyLook銀行情報一覧</param>
        /// <param name="mlBankSettingCollection">MoneyLook銀行設定一覧</param>
        /// <returns>条件に該当するMoneyLookID。</returns>
        private IEnumerable<MLAccountId> SelectMLAccountId(
            IEnumerable<BEMLBankSource> mlBankSourceCollection,
            IEnumerable<BEMLBankSetting> mlBankSettingCollection)
        {
            // Union drops duplicate ids by MLAccountId's equality, and OrderBy sorts with its
            // default comparer. For example, sources with ids A and B and settings with ids B and
            // C yield A, B, C, with B appearing once even though it is on both sides.
            return
                mlBankSourceCollection.Select(mlBankSource => mlBankSource.MLAccountId).Union(
                    mlBankSettingCollection.Select(mlBankSetting => mlBankSetting.MLAccountId))
                                      .OrderBy(id => id);
        }
        /// <summary>
        /// MoneyLook銀行情報、MoneyLook銀行設定、データベースの文字コードから、
        /// MoneyLook銀行情報を作成する。
        /// </summary>
        /// <param name="mlAccountId">MoneyLookID</param>
        /// <param name="mlBankSourceCollection">MoneyLook銀行情報一覧</param>
        /// <param name="mlBankSettingCollection">MoneyLook銀行設定一覧</param>
        /// <returns>MoneyLook銀行情報</returns>
        private BEMLBank CreateMLBank(
            MLAccountId mlAccountId,
            IEnumerable<BEMLBankSource> mlBankSourceCollection,
            IEnumerable<BEMLBankSetting> mlBankSettingCollection)
        {
            // FirstOrDefault gives null when one side lacks the id, so BEMLBank receives a null
            // source or a null setting. In the example, A gets no setting and C gets no source.
            // Each lookup scans a whole collection, so the work grows with the product of the two
            // list sizes.
            return new BEMLBank(
                mlBankSourceCollection.FirstOrDefault(mlBankSource => mlBankSource.MLAccountId == mlAccountId),
                mlBankSettingCollection.FirstOrDefault(mlBankSetting => mlBankSetting.MLAccountId == mlAccountId),
                m_DatabaseCollationType);
        }
    }
}
