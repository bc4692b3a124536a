/*
 * Holds the state shared by every step of a transfer between an origin data area and an update
 * data area. That state is the two data-area records, the cached BPContext, and the origin and
 * update master lists that steps read and fill as a run goes on. Each Retrieve method skips
 * loading when its value is already present. Otherwise it either stores the result and returns
 * true, or records an error on BusinessResult and returns false, so callers check the bool and
 * stop. The tax-class methods compare each area's CompanyTermEnd with two cut-off dates to choose
 * which tax-class update a transfer needs. The ChangeDatabase methods switch BPContext between the
 * two areas by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// Derived contexts supply only the work folder name and the verb used in database error
    /// messages; all other state and helpers are shared from here.
    /// </summary>
    internal abstract class BCTransferMethodContextBase : BCMethodContext
    {
        /// <summary>
        /// Shared messages for a failed write or read of a temporary file; nothing in this class
        /// uses them itself.
        /// </summary>
        public const string WriteTempFileMessage = "一時ファイルの書き込みに失敗しました。";
        public const string ReadTempFileMessage = "一時ファイルの読み込みに失敗しました。";

        /// <summary>
        /// Cut-off compared with CompanyTermEnd in GetUpdateMasterTaxClass and
        /// GetUpdateKmkAttributeTaxClass to detect a move across the 5 percent tax-class change; it
        /// is an instance field, so each context holds the same value.
        /// </summary>
        public readonly IntDate PointDate_Update5PercentTaxClass = new IntDate(20140401);

        public BCTransferMethodContextBase()
            : base()
        {
        }

        public BCTransferMethodContextBase(BusinessResult result)
            : base(result)
        {
        }

        #region Public Variable

        /// <summary>新規データエリア作成かどうか</summary>
        public bool NewDataArea { get; set; }

        /// <summary>
        /// Filled on the first read of BPContext from CallContextAccessor and reused for the rest
        /// of this object's life.
        /// </summary>
        BPContext m_BPContext;
        /// <summary>アプリケーションコンテキスト情報</summary>
        public BPContext BPContext
        {
            get
            {
                if (this.m_BPContext == null) {
                    this.m_BPContext = CallContextAccessor.GetBPContext();
                }
                return this.m_BPContext;
            }
        }

        DatabaseCollationType m_CollationType;
        bool m_IsLoadedCollation;

        /// <summary>データベース照合順序</summary>
        public DatabaseCollationType CollationType
        {
            get
            {
                if (!this.m_IsLoadedCollation) {
                    BusinessResult<DatabaseCollationType> result =
                        BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(string.Empty);
                    this.m_CollationType = result.BusinessValue;
                }
                return this.m_CollationType;
            }
        }

        /// <summary>移行元の処理対象会社</summary>
        public BECommonDataArea OriginDataArea { get; set; }

        /// <summary>移行先の処理対象会社</summary>
        public BECommonDataArea UpdateDataArea { get; set; }

        /// <summary>会計固有の処理対象会社</summary>
        public BEComp Comp
        {
            get
            {
                // Null until XComp has been set, for example by RetrieveXComp, which uses this
                // check to skip reloading.
                return this.XComp != null ? this.XComp.Comp : null;
            }
        }

        /// <summary>会計固有の処理対象会社</summary>
        public BEXComp XComp { get; set; }

        /// <summary>移行先の処理対象会社</summary>
        public BEComp UpdateDataAreaComp { get; set; }

        /// <summary>移行先のキャッシュフロー区分リスト</summary>
        public List<BECashFlowItem> UpdateAreaCashFlowItemList { get; set; }

        /// <summary>移行先の資金繰り項目リスト</summary>
        public List<BEFinancingItem> UpdateAreaFinancingItemList { get; set; }

        /// <summary>移行元の科目リスト</summary>
        public List<BEKmk> OriginAreaKmkList { get; set; }

        /// <summary>移行先の科目リスト</summary>
        public List<BEKmk> UpdateAreaKmkList { get; set; }

        /// <summary>移行先の補助科目リスト</summary>
        public List<BEHojo> UpdateAreaHojoList { get; set; }

        /// <summary>移行先の部門リスト</summary>
        public List<BEBu> UpdateAreaBuList { get; set; }

        /// <summary>移行先の部門グループリスト</summary>
        public List<BEBuGroup> UpdateAreaBuGroupList { get; set; }

        /// <summary>移行先の伝票項目リスト</summary>
        public List<BEAllocationCalculatedItem> UpdateAreaAllocationCalculatedItemList { get; set; }

        /// <summary>移行先の按分基準情報リスト</summary>
        public List<BEAllocationBasis> UpdateAllocationBasisList { get; set; }

        /// <summary>移行先の組み合わせ科目パターンリスト</summary>
        public List<BECombinationKmkPattern> UpdateCombinationKmkPatternList { get; set; }

        /// <summary>移行元のユーザIDリスト</summary>
        public List<BEAreaUser> OriginAreaUserList { get; set; }

        /// <summary>移行先のユーザIDリスト</summary>
        public List<BEAreaUser> UpdateAreaUserList { get; set; }

        /// <summary>
        /// Built once, on first read, from OriginAreaUserList and UpdateAreaUserList; later changes
        /// to either list are not reflected.
        /// </summary>
        List<AreaUserInfo> m_AreaUserInfo;
        /// <summary>ユーザID情報リスト</summary>
        public List<AreaUserInfo> AreaUserInfo
        {
            get
            {
                if (this.m_AreaUserInfo == null) {
                    // Indexes update-area users by UserId with an equality comparer built from
                    // CollationType; both user lists must be set before the first read, and
                    // ToDictionary throws if two update users share an ID under that comparer.
                    Dictionary<string, BEAreaUser> userDic = this.UpdateAreaUserList.ToDictionary(
                        delegate(BEAreaUser target) { return target.UserId; },
                        StringTool.CreateEqualityComparer(this.CollationType));

                    this.m_AreaUserInfo = new List<AreaUserInfo>();

                    // Pairs each origin user's Id with the update-area user of the same UserId,
                    // keeping origin order; e.g. origin user Id 7 with UserId "A" yields OrgId 7
                    // and update user "A". An origin user with no match makes the indexer throw
                    // KeyNotFoundException.
                    this.OriginAreaUserList.ForEach(delegate(BEAreaUser originAreaUser) {
                        BEAreaUser areaUser = userDic[originAreaUser.UserId];
                        this.m_AreaUserInfo.Add(new AreaUserInfo {
                            OrgId = originAreaUser.Id,
                            AreaUser = areaUser
                        });
                    });
                }

                return this.m_AreaUserInfo;
            }
        }

        /// <summary>移行元のタイトルリスト</summary>
        public List<BETitleSet> OriginAreaTitleSetList { get; set; }

        /// <summary>移行先のタイトルリスト</summary>
        public List<BETitleSet> UpdateAreaTitleSetList { get; set; }

        /// <summary>移行先の税区分辞書</summary>
        public Dictionary<int, BETaxClass> UpdateTaxClassDictionary { get; set; }

        /// <summary>移行元の税区分リスト</summary>
        public List<BETaxClass> OriginAreaTaxClassList { get; set; }

        /// <summary>移行元の科目属性リスト</summary>
        public List<BEKmkAttribute> OriginAreaKmkAttributeList { get; set; }

        /// <summary>移行先の外貨リスト</summary>
        public List<BEForeignCurrency> UpdateAreaForeignCurrencyList { get; set; }

        /// <summary>移行先の本支社情報リスト</summary>
        public List<BEHs> UpdateAreaHsList { get; set; }

        /// <summary>移行先の自動仕訳情報リスト</summary>
        public List<BEAuto> UpdateAreaAutoList { get; set; }
        #endregion

        /// <summary>
        /// 会社情報を取得する。
        /// </summary>
        public bool RetrieveXComp()
        {
            // Skips the fetch only when Comp is non-null; an XComp whose Comp is null triggers a
            // fresh Get.
            if (Comp != null) {
                return true;
            }

            BusinessEntityResult<BEXComp> result = BCFactory.Instance.CreateBPXComp().Get(false);
            if (result.Status == BusinessStatus.Error) {
                // Records three characters of the error code from index 8 plus the message, and
                // keeps the whole result as InnerResult so the caller can see the cause.
                this.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                this.BusinessResult.InnerResult = result;
                return false;
            }

            this.XComp = result.Target;
            return true;
        }

        /// <summary>
        /// 移行元データエリアの会社情報を取得する。
        /// </summary>
        public bool RetrieveOriginDataArea()
        {
            // Loaded at most once; later calls return the cached area even if the log-on data area
            // name has since changed.
            if (this.OriginDataArea != null) {
                return true;
            }

            // Looks the area up by BPContext.LogOnDataArea and takes the first match; an empty
            // result returns false without recording any error, so the caller must report it.
            var result = BCCommonFactory.Instance.CreateBCCommonDataArea().Find(new BECommonDataAreaCondition()
            {
                Name = this.BPContext.LogOnDataArea
            });

            if (result.Target.Count == 0) {
                return false;
            }

            this.OriginDataArea = result.Target[0];

            return true;
        }
        /// <summary>
        /// 作業フォルダのパスを取得する
        /// </summary>
        public string GetWorkDirectory()
        {
            // Passes AppId, origin area name and WorkFolderName, joined by Path.Combine (e.g.
            // "Acc", "A1", "Work" gives "Acc\A1\Work" on Windows), to Tool.GetWorkDirectory;
            // OriginDataArea must already be loaded or the Name access throws.
            return Tool.GetWorkDirectory(Path.Combine(Path.Combine(this.BPContext.AppId, this.OriginDataArea.Name), this.WorkFolderName), true);
        }        
        /// <summary>
        /// 作業フォルダ名
        /// </summary>
        protected abstract string WorkFolderName { get; }

        /// <summary>
        /// データベースエラーメッセージの処理名
        /// </summary>
        protected abstract string DataBaseErrorVerb { get; }

        /// <summary>
        /// データベースエラーを設定する
        /// </summary>
        public void SetDatabaseError(string tableName, Exception ex)
        {
            // Always reports code "499" with a message naming DataBaseErrorVerb and the table,
            // e.g. verb "移行" and table "Kmk" give "移行中に、テーブル [Kmk] でエラーが発生しました。"; the exception
            // chain replaces any earlier InnerResult.
            this.SetConstraintError("499", string.Format("{0}中に、テーブル [{1}] でエラーが発生しました。", this.DataBaseErrorVerb, tableName));
            this.BusinessResult.InnerResult = GetExceptionErrorResult(ex);
        }
        /// <summary>
        /// 例外メッセージをビジネス結果に設定したものを取得する
        /// </summary>
        private static BusinessResult GetExceptionErrorResult(Exception ex)
        {
            // Turns an exception chain into a matching chain of BusinessResults, one per
            // exception, each with an empty code and its message after a line break; e.g. an
            // exception with one inner exception gives a result whose InnerResult holds the inner
            // message.
            BusinessResult result = new BusinessResult();
            result.SetErrorInfo(string.Empty, Environment.NewLine + ex.Message);

            if (ex.InnerException != null) {
                result.InnerResult = GetExceptionErrorResult(ex.InnerException);
            }

            return result;
        }
        /// <summary>
        /// 移行元税区分リストを取得する。
        /// </summary>
        public bool RetrieveOriginAreaTaxClassList()
        {
            // Only a non-empty list counts as loaded; an empty list is fetched again on every
            // call.
            if (this.OriginAreaTaxClassList != null && this.OriginAreaTaxClassList.Count != 0) {
                return true;
            }

            // Find(null) asks for tax classes with no condition; the result is copied into a new
            // List so later edits to OriginAreaTaxClassList leave result.Target untouched.
            var result = BCFactory.Instance.CreateBCTaxClass().Find(null);
            if (result.Status == BusinessStatus.Error) {
                this.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                this.BusinessResult.InnerResult = result;
                return false;
            }

            this.OriginAreaTaxClassList = new List<BETaxClass>(result.Target);
            return true;
        }
        /// <summary>
        /// 移行元科目属性リストを取得する。
        /// </summary>
        public bool RetrieveOriginAreaKmkAttributeList()
        {
            if (this.OriginAreaKmkAttributeList != null && this.OriginAreaKmkAttributeList.Count != 0) {
                return true;
            }

            // Two steps: first the attribute pattern list, then every attribute whose pattern is
            // in that list (an In condition); either failure goes through SetAccConstraintError
            // and returns false before the list is set.
            var patternResult = BCFactory.Instance.CreateBCKmkAttribute().GetPatternList();
            if (patternResult.Status == BusinessStatus.Error) {
                this.SetAccConstraintError(patternResult);
                return false;
            }

            var kmkAttributeResult = BCFactory.Instance.CreateBCKmkAttribute().Find(new BEKmkAttributeCondition {
                PatternCollection = patternResult.Target,
                PatternOperator = WhereQueryOperator.In,
            });

            if (kmkAttributeResult.Status == BusinessStatus.Error) {
                this.SetAccConstraintError(kmkAttributeResult);
                return false;
            }

            this.OriginAreaKmkAttributeList = new List<BEKmkAttribute>(kmkAttributeResult.Target);
            return true;
        }
        /// <summary>
        /// ８％の税区分が結びついた科目属性が存在するかどうか
        /// </summary>
        public bool Exsits8PercentKmkAttribute()
        {
            // Selects origin tax classes whose Code ends with "4" and returns true if any origin
            // attribute uses one on its debit or credit side; both origin lists must be loaded,
            // and empty lists give false.
            List<int> targetIdList = new List<int>(
                OriginAreaTaxClassList.Where(taxClass => taxClass.Code.EndsWith("4"))
                .Select(taxClass => taxClass.Id));

            return this.OriginAreaKmkAttributeList.Exists(kmkAttribute =>
                targetIdList.Exists(id =>
                    id == kmkAttribute.DrTaxClassId || id == kmkAttribute.CrTaxClassId));
        }
        /// <summary>
        /// １０％の税区分が結びついた科目属性が存在するかどうか
        /// </summary>
        public bool Exists10PercentKmkAttribute()
        {
            // Throws through ObjectNullValidator if either origin list is null, so call
            // RetrieveOriginAreaTaxClassList and RetrieveOriginAreaKmkAttributeList first.
            ObjectNullValidator.ExecuteThrowException(NullExceptionType.BCValidation,
                this.OriginAreaTaxClassList, this.OriginAreaKmkAttributeList);

            var taxClassIds = OriginAreaTaxClassList.Where(taxClass => taxClass.Is10PercentTaxClass());
            // A HashSet keeps each debit and credit lookup cheap; the result is true if either
            // side of any attribute refers to a class for which Is10PercentTaxClass holds.
            HashSet<int> targetTaxClassIds = new HashSet<int>(taxClassIds.Select(taxClass => taxClass.Id));

            return this.OriginAreaKmkAttributeList.Exists(kmkAttribute =>
                targetTaxClassIds.Contains(kmkAttribute.DrTaxClassId) || targetTaxClassIds.Contains(kmkAttribute.CrTaxClassId));
        }
        /// <summary>
        /// 移行先本支社情報を取得します。
        /// </summary>
        public bool RetrieveUpdateAreaHsList()
        {
            // Same non-empty check as the other Retrieve methods, but result.Target is stored as
            // it is rather than copied into a new list.
            if (this.UpdateAreaHsList != null && this.UpdateAreaHsList.Count != 0) {
                return true;
            }

            var result = BCFactory.Instance.CreateBCHs().Find(null);
            if (result.Status == BusinessStatus.Error) {
                this.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                this.BusinessResult.InnerResult = result;
                return false;
            }

            this.UpdateAreaHsList = result.Target;
            return true;
        }
        /// <summary>
        /// 移行先会社に接続先を切り替える
        /// </summary>
        public void ChangeDatabaseToUpdateArea()
        {
            // UpdateDataArea must be set; its Name is what BPContext switches to, and
            // ChangeDatabaseToOriginArea switches back.
            this.BPContext.ChangeDatabase(this.UpdateDataArea.Name);
        }
        /// <summary>
        /// 移行元会社に接続先を切り替える
        /// </summary>
        public void ChangeDatabaseToOriginArea()
        {
            this.BPContext.ChangeDatabase(this.OriginDataArea.Name);
        }
        /// <summary>
        /// 会社決算終了月以前に、１０％の税区分かどうかのチェックが必要かどうか
        /// </summary>
        public bool RequireOriginalAreaTaxClass(IntDate updateAreaCompanyTermEnd)
        {
            // True when the update area's term ends before Applied10PercentDate;
            // RequireOriginalAreaKmkAttribute below applies the identical test.
            return updateAreaCompanyTermEnd < BETaxClass.Applied10PercentDate;
        }
        /// <summary>
        /// 会社決算終了月以前に、１０％の税区分かどうかのチェックが必要かどうか
        /// </summary>
        public bool RequireOriginalAreaKmkAttribute(IntDate updateAreaCompanyTermEnd)
        {
            return updateAreaCompanyTermEnd < BETaxClass.Applied10PercentDate;
        }
        /// <summary>
        /// 移行するマスタの税区分がどちらであるか
        /// </summary>
        public UpdateTaxClass GetUpdateMasterTaxClass()
        {
            // Both areas must be set or the validator throws. The 10 percent crossing (origin term
            // ends before the cut-off, update term on or after it) is tested first, then the same
            // crossing for PointDate_Update5PercentTaxClass. E.g. an origin term before both
            // cut-offs and an update term after both gives Applied10Percent.
            ObjectNullValidator.ExecuteThrowException(NullExceptionType.BCValidation,
                this.OriginDataArea, this.UpdateDataArea);

            if (this.OriginDataArea.CompanyTermEnd < BETaxClass.Applied10PercentDate
                && this.UpdateDataArea.CompanyTermEnd >= BETaxClass.Applied10PercentDate) {
                return UpdateTaxClass.Applied10Percent;
            }
            else if (this.OriginDataArea.CompanyTermEnd < PointDate_Update5PercentTaxClass
                && this.UpdateDataArea.CompanyTermEnd >= PointDate_Update5PercentTaxClass) {
                return UpdateTaxClass.Applied5Percent;
            }

            return UpdateTaxClass.None;
        }
        /// <summary>
        /// 科目属性を更新する必要がある税区分のタイプを取得する
        /// </summary>
        public UpdateTaxClass GetUpdateKmkAttributeTaxClass()
        {
            // Looks at the update term end and at what origin attributes already use:
            // Applied10Percent if the update term reaches Applied10PercentDate or any attribute
            // uses a 10 percent class, else the same test for the 5 percent cut-off and the
            // code-"4" classes. Because of short-circuiting, the attribute checks run only when
            // the date test fails.
            ObjectNullValidator.ExecuteThrowException(NullExceptionType.BCValidation,
                this.OriginDataArea, this.UpdateDataArea);

            if (this.UpdateDataArea.CompanyTermEnd >= BETaxClass.Applied10PercentDate
                || this.Exists10PercentKmkAttribute()) {
                return UpdateTaxClass.Applied10Percent;
            }
            else if (this.UpdateDataArea.CompanyTermEnd >= PointDate_Update5PercentTaxClass
                || this.Exsits8PercentKmkAttribute()) {
                return UpdateTaxClass.Applied5Percent;
            }

            return UpdateTaxClass.None;
        }
    }
}
