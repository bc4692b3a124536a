/*
 * Loads the master data that an exchange conversion slip needs: the slip's department, the debit
 * and credit difference accounts, and the accounts listed in the exchange pattern's entries. Each
 * Retrieve method returns early when its property is already filled. Otherwise it loads the
 * exchange pattern, plus Comp where the account attribute pattern is needed, through the base
 * class, then queries with ByCache set. On a query error, the error code from index 8 onward and
 * the message go to SetConstraintError, and the failing result is stored as InnerResult. A missing
 * pattern or a missing match returns false with no error recorded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Constraints;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 為替換算伝票の登録メソッドのフレームワーク用処理クラスで使用するコンテキスト
    /// </summary>
    internal class BCExchangeDataMethodContext : BCReportMethodContext
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCExchangeDataMethodContext()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">処理結果</param>
        public BCExchangeDataMethodContext(BusinessResult result)
            : base(result)
        {
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 業務エンティティ名を取得します。
        /// </summary>
        public override string EntityName
        {
            get { return "為替換算伝票の登録"; }
        }

        /// <summary>
        /// 為替換算の伝票の部門(BEBu)
        /// </summary>
        public BEBu EXPBu { get; set; }

        /// <summary>
        /// 為替換算差額の科目(BDr,BCr)
        /// </summary>
        public BEKmk EXPDrKmk { get; set; }
        /// <summary>
        /// Set together with EXPDrKmk by RetrieveEXPKmk from one query.
        /// </summary>
        public BEKmk EXPCrKmk { get; set; }

        /// <summary>
        /// 為替換算歩せリストの科目(BDr,BCr)
        /// </summary>
        public List<BEKmk> EXPEntryKmkList { get; set; }

        /// <summary>
        /// 為替換算の対象となる伝票部門を取得する
        /// </summary>
        /// <returns>取得成否</returns>
        public bool RetrieveEXPBu()
        {
            // A cached department is returned at once, so the pattern is read only on the first
            // successful call.
            if (this.EXPBu != null)
            {
                return true;
            }
            // Fails both when the base retrieval fails and when it succeeds but leaves no
            // ExchangePattern. Neither case records an error here.
            if (!this.RetrieveExchangePattern()
             || this.ExchangePattern == null)
            {
                return false;
            }

            BEBuCondition condition = new BEBuCondition();
            condition.Id = this.ExchangePattern.BuId;
            // The department lookup by the pattern's BuId is allowed to be served from the cache.
            condition.ByCache = true;
            BusinessEntityResult<List<BEBu>> ret = BCFactory.Instance.CreateBCBu().Find(condition);
            if (ret.Status == BusinessStatus.Error)
            {
                // Only the part of the error code from index 8 onward is kept. The whole failing
                // result is also attached as InnerResult so that callers can inspect it.
                this.SetConstraintError(ret.ErrorCode.Substring(8), ret.ErrorMessage);
                this.BusinessResult.InnerResult = ret;
                return false;
            }
            // Both zero matches and more than one match count as failure, without an error. EXPBu
            // then stays null, so the next call queries again.
            if (ret.Target.Count != 1)
            {
                // 為替換算伝票[部門]がセットされていない時
                return false;
            }
            this.EXPBu = ret.Target[0];

            return true;
        }

        /// <summary>
        /// 為替換算差額の科目リストを取得する
        /// </summary>
        /// <returns>取得成否</returns>
        public bool RetrieveEXPKmk()
        {
            // The cache counts only when both accounts are present. A half-filled pair from an
            // earlier failed call causes a fresh query.
            if (this.EXPDrKmk != null
             && this.EXPCrKmk != null)
            {
                return true;
            }
            if (!this.RetrieveComp())
            {
                return false;
            }
            if (!this.RetrieveExchangePattern()
             || this.ExchangePattern == null)
            {
                return false;
            }

            BEKmkCondition condition = new BEKmkCondition();
            // One In query fetches both accounts. If DrKmkId and CrKmkId are equal, the list holds
            // the same id twice and both properties receive the same BEKmk.
            condition.IdCollection = new List<int> 
                                    {   this.ExchangePattern.DrKmkId
                                    ,   this.ExchangePattern.CrKmkId};
            condition.IdOperator = WhereQueryOperator.In;
            // Filtering by the company's DefaultKmkAttributePattern is why RetrieveComp must
            // succeed first.
            condition.Pattern = this.Comp.DefaultKmkAttributePattern;
            condition.ByCache = true;
            BusinessEntityResult<List<BEKmk>> ret = BCFactory.Instance.CreateBCKmk().Find(condition);
            if (ret.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(ret.ErrorCode.Substring(8), ret.ErrorMessage);
                this.BusinessResult.InnerResult = ret;
                return false;
            }

            /////////////////////////////////////////////
            //貸借の科目IDを取得する
            this.EXPDrKmk = ret.Target.Find(
                delegate(BEKmk kmk)
                {
                    // Picks the account whose Id matches the pattern's debit id. List.Find returns
                    // null when none does.
                    return kmk.Id == this.ExchangePattern.DrKmkId;
                }
            );
            /////////////////////////////////////////////
            //貸借の科目IDを取得する
            this.EXPCrKmk = ret.Target.Find(
                delegate(BEKmk kmk)
                {
                    // Same search for the credit side.
                    return kmk.Id == this.ExchangePattern.CrKmkId;
                }
            );
            // For example, with DrKmkId 10 and CrKmkId 20 but only account 10 returned, EXPDrKmk
            // is set, EXPCrKmk stays null and false is returned. The debit value then remains in
            // its property.
            if (EXPDrKmk == null || EXPCrKmk == null)
            {
                // 為替換算差額の科目がセットされていない時
                return false;
            }

            return true;
        }

        /// <summary>
        /// 為替換算歩せリストの科目リストを取得する
        /// </summary>
        /// <returns>取得成否</returns>
        public bool RetrieveEXPEntryKmkList()
        {
            // A non-null list, even an empty one, counts as already loaded and returns true.
            if (this.EXPEntryKmkList != null)
            {
                return true;
            }
            if (!this.RetrieveComp())
            {
                return false;
            }

            BEKmkCondition condition = new BEKmkCondition();
            // Only accounts with ExistHojo false are fetched, so an entry account that fails this
            // filter never appears in the result.
            condition.ExistHojo = false;
            condition.Pattern = this.Comp.DefaultKmkAttributePattern;
            condition.ByCache = true;
            BusinessEntityResult<List<BEKmk>> ret = BCFactory.Instance.CreateBCKmk().Find(condition);
            if (ret.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(ret.ErrorCode.Substring(8), ret.ErrorMessage);
                this.BusinessResult.InnerResult = ret;
                return false;
            }

            /////////////////////////////////////////////
            //為替換算パターンがあるか
            if (!this.RetrieveExchangePattern()
             || this.ExchangePattern == null)
            {
                return false;
            }
            var exchangePattern = this.ExchangePattern;

            // A set collapses duplicate entry account ids. For example, entries with KmkId 5, 5
            // and 7 give the set {5, 7}.
            HashSet<int> entryKmkIdSet = new HashSet<int>();
            exchangePattern.ExchangePatternEntryList.ForEach(
                (BEExchangePatternEntry entry) =>
                {
                    entryKmkIdSet.Add(entry.KmkId);
                }
            );

            // Keeps the order of the account query results, not the order of the entries. Querying
            // accounts 3, 5 and 7 against the set {5, 7} gives [5, 7]. An empty entry list gives
            // an empty list, which is then cached.
            this.EXPEntryKmkList = ret.Target
                .Where(target => entryKmkIdSet.Contains(target.Id))
                .ToList();

            return true;
        }

        #endregion
    }
}
