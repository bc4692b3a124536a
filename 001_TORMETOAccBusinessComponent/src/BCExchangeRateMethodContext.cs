/*
 * Holds the per-call state for exchange-rate business operations. It keeps the batch of target
 * entities, the single record loaded by Retrieve, and reference data loaded on demand: the
 * company, currency units, accounting month ranges and the company term one year back. Each of the
 * four reference-data loaders returns true at once when its property is already filled, so it
 * queries at most once per context. When a called component reports an error, the loader records a
 * constraint error and keeps the callee's result as InnerResult on BusinessResult, then returns
 * false.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent {
    /// <summary>
    /// （会計BC）為替レートメソッド実行時条件クラスです。
    /// </summary>
    /// 
    internal class BCExchangeRateMethodContext
        : BCMasterMethodContext, ICollectionMethodContext<BEExchangeRate> {

        #region ICollectionMethodContextメンバ

        /// <summary>
        /// Entities the operation works on as a batch, required by ICollectionMethodContext;
        /// nothing in this class assigns it, so the caller must set it.
        /// </summary>
        public List<BEExchangeRate> Targets { get; set; }

        #endregion

        /// <summary>
        /// 会社情報を指定します。
        /// </summary>
        public Acc.BusinessEntity.BEComp Comp { get; set; }

        /// <summary>
        /// 通貨単位のリストを指定します。
        /// </summary>
        public List<Acc.BusinessEntity.BEForeignCurrency> ForeignCurrencyList { get; private set; }

        /// <summary>
        /// 会計期間月度範囲の一覧を指定します。
        /// </summary>
        public List<BEMonthRange> MonthRangeList { get; private set; }

        /// <summary>
        /// 会社経過期間情報を指定します。（１年前固定）
        /// </summary>
        /// 
        public Acc.BusinessEntity.BEPastCompTerm PastCompTermBefore1Year { get; private set; }
        /// <summary>
        /// 任意条件指定コンストラクタです。
        /// </summary>
        ///
        public BCExchangeRateMethodContext() : base() { }

        /// <summary>
        /// 検索結果対象、任意条件指定コンストラクタです。
        /// </summary>
        /// <param name="result">検索結果対象</param>
        /// 
        public BCExchangeRateMethodContext(BusinessResult result) : base(result) { }

        #region このクラスの外部に公開しているプロパティです。
        /// <summary>マスタ名</summary>
        public override string MasterName {
            get { return "為替レート"; }
        }

        /// <summary>排他テーブル上のマスタ種別コード</summary>
        public override string LockName {
            // Master-type code under which locks for exchange-rate records are kept in the
            // exclusive table.
            get { return "ExchangeRate"; }
        }

        /// <summary>
        /// マスタデータを取得します。
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="forUpdate">更新用フラグ</param>
        /// 
        /// <returns>取得成否</returns>
        public override bool Retrieve(int id, bool forUpdate) {
            // The lookup is by Id alone, and forUpdate is passed straight to SelectWrapper, so any
            // row locking happens in the data-access layer.
            BEExchangeRateCondition condition = new BEExchangeRateCondition();
            condition.Id = id;
            List<BEExchangeRate> result = DAFactory.Instance.CreateDAExchangeRate().SelectWrapper(condition, forUpdate);

            // Only the first row is kept as Source; an empty list leaves Source as it was and
            // reports false.
            if (result.Count > 0) {
                this.Source = result[0];
                return true;
            }
            return false;
        }

        /// <summary>
        /// 会社情報を取得します。
        /// </summary>
        /// 
        /// <returns>取得成否</returns>
        /// 
        public bool RetrieveComp() {

            // The company was already loaded for this context, so no further lookup is made.
            if (this.Comp != null) {
                return true;
            }

            // The BP context from the call context is the key for the company cache. The cache is
            // checked first, and only a miss goes on to the company component.
            BPContext context = CallContextAccessor.GetBPContext();

            //キャッシュツール取得
            ICacheTool<BEComp> cacheTool = CacheToolFactory.CreateCompCacheTool();
            this.Comp = cacheTool.Get(context);

            if (this.Comp != null) {
                return true;
            }

            BusinessEntityResult<BEComp> result = BCFactory.Instance.CreateBCComp().GetCache();

            // The three characters from index 8 of the callee's error code become this context's
            // constraint code. The callee's full result is kept as InnerResult so its detail
            // reaches the caller.
            if (result.Status == BusinessStatus.Error) {
                this.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                this.BusinessResult.InnerResult = result;
                return false;
            }

            // The company is stored both in the property and in the cache under the same BP
            // context, so later contexts can be served from the cache.
            this.Comp = result.Target;

            //キャッシュツール登録
            cacheTool.Set(this.Comp, context, false);

            return true;
        }

        /// <summary>
        /// 通貨単位一覧を取得します。
        /// </summary>
        /// 
        /// <returns>取得成否</returns>
        /// 
        public bool RetrieveForeignCurrency (){

            // A non-null list counts as loaded even when it is empty, so an empty result is not
            // fetched again.
            if (this.ForeignCurrencyList != null){
                return true;
            }

            BusinessEntityResult<List<Acc.BusinessEntity.BEForeignCurrency>> result = BCFactory.Instance.CreateBCForeignCurrency().Find(null);

            if (result.Status == BusinessStatus.Error) {
                this.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                this.BusinessResult.InnerResult = result;
                return false;
            }

            this.ForeignCurrencyList = result.Target;

            return true;
        }

        /// <summary>
        /// 会計期間月度範囲の一覧を取得します。
        /// </summary>
        /// <returns>取得成否</returns>
        public bool RetrieveMonthRange()
        {

            if (this.MonthRangeList != null)
            {
                return true;
            }

            // Follows the same load-once and error-forwarding steps as the currency list.
            BusinessEntityResult<List<BEMonthRange>> result = BCFactory.Instance.CreateBCMonthRange().Find(null);

            if (result.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                this.BusinessResult.InnerResult = result;
                return false;
            }

            this.MonthRangeList = result.Target;

            return true;
        }

        /// <summary>
        /// 会社経過期間情報を取得します。（１年前固定）
        /// </summary>
        /// 
        /// <returns>取得成否</returns>
        /// 
        public bool RetrievePastCompTermBefore1Year() {

            if (this.PastCompTermBefore1Year != null) {
                return true;
            }

            Acc.BusinessEntity.BEPastCompTermCondition condition = new Acc.BusinessEntity.BEPastCompTermCondition();
            // Asks only for the term one year before; exactly one matching row is accepted below.
            condition.YearBefore = YearBefore.Before1Year;

            BusinessEntityResult<List<Acc.BusinessEntity.BEPastCompTerm>> result = BCFactory.Instance.CreateBCPastCompTerm().Find(condition);

            if (result.Status == BusinessStatus.Error) {
                this.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                this.BusinessResult.InnerResult = result;
                return false;
            }

            // Zero rows or several rows both return false without setting a constraint error. The
            // property stays null, so a later call queries again.
            if (result.Target.Count != 1) {
                return false;
            }

            this.PastCompTermBefore1Year = result.Target[0];

            return true;
        }
        #endregion
    }
}
