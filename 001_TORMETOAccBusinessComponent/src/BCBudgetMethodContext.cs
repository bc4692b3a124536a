/*
 * Holds the per-call state for budget operations and fills it on demand. The lookup methods for
 * XComp, the common Bu, the Bu list, a single Bu, Kmk, the Kmk dictionary and the budget class
 * each return true at once when their property is already set. Otherwise they query a factory
 * component, store what it returns, or record a constraint error and return false. LockList and
 * UnlockList take and release exclusive records per ID, sharing LockResultList between them. The
 * ValidateConstraint_ methods queue nested constraint classes that call back into these lookups,
 * so a value cached by one check is reused by later ones. UpdateKmkMoney then rewrites the
 * computed Kmk amounts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 予算データを扱うメソッド専用のメソッドコンテキストです。
    /// </summary>
    internal class BCBudgetMethodContext : BCMasterLockMasterMethodContextBase
    {
        #region メンバ変数

        /// <summary>
        /// Backing field for XComp; its setter also copies the Comp of the value into the base
        /// Comp, so assigning it is enough to satisfy later steps that read Comp.
        /// </summary>
        private BEXComp m_XComp;
        /// <summary>
        /// EntityName and MasterName both return this field, so a call to SetEntityName changes
        /// both names used in messages; until then both read "予算データ".
        /// </summary>
        private string m_EntityName = "予算データ";

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public BCBudgetMethodContext()
        {
        }

        /// <summary>
        /// コンストラクタです。業務結果にエラー情報を設定します。
        /// </summary>
        /// <param name="result">既存のエラー情報を持つBusinessResultインスタンス</param>
        public BCBudgetMethodContext(BusinessResult result)
            : base(result)
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// エンティティ名を取得します。返却値は指定したSetEntityName()メソッドによって決まります。
        /// </summary>
        public override string EntityName
        {
            get { return this.m_EntityName; }
        }

        /// <summary>
        /// マスタ名を取得します。
        /// </summary>
        public override string MasterName
        {
            get { return this.m_EntityName; }
        }

        /// <summary>
        /// エンティティ名を設定します。
        /// </summary>
        /// <param name="entityName">エンティティ名</param>
        public void SetEntityName(string entityName)
        {
            this.m_EntityName = entityName;
        }

        /// <summary>
        /// 排他名を取得します。
        /// </summary>
        public override string LockName
        {
            // Every ID passed to LockList is locked under this one fixed category together with
            // the ID, so budget locks for different Bu IDs never collide with each other.
            get { return ("Budget"); }
        }

        /// <summary>
        /// 摘要行の一括反映の対象部門IDリストを取得または設定します。
        /// </summary>
        public List<int> ReflectRemTargetBuIdList
        {
            // Must be set before ValidateConstraint_BatchReflectAllKmkMoney runs, because both of
            // its nested constraint classes read Count and scan the elements of this list.
            get;
            set;
        }

        /// <summary>
        /// 摘要行の順序入替対象摘要行エンティティ（第１パラメータ）を取得または設定します。
        /// </summary>
        public BEBudgetRemItem ExchangeOrderTarget1
        {
            get;
            set;
        }

        /// <summary>
        /// 摘要行の順序入替対象摘要行エンティティ（第２パラメータ）を取得または設定します。
        /// </summary>
        public BEBudgetRemItem ExchangeOrderTarget2
        {
            get;
            set;
        }

        /// <summary>
        /// 摘要行情報（第１パラメータ）を取得または設定します。
        /// </summary>
        public BEBudgetRemItem SourceRemItem1
        {
            // Written only by RetrieveRemItem when setSourceRemItem2 is false; it holds the first
            // row of that search and keeps any older value when the search finds nothing.
            get;
            private set;
        }

        /// <summary>
        /// 摘要行情報（第２パラメータ）を取得または設定します。
        /// </summary>
        public BEBudgetRemItem SourceRemItem2
        {
            // Written only by RetrieveRemItem when setSourceRemItem2 is true, so two remark rows
            // can be loaded side by side by two calls with different flags.
            get;
            private set;
        }

        /// <summary>
        /// 予算情報を取得または設定します。
        /// </summary>
        public List<BEBudgetCore> SourceCoreList
        {
            // Set by Retrieve only when its select returns rows; on an empty result the previous
            // list stays in place.
            get;
            set;
        }

        /// <summary>
        /// Starts empty so LockList can append and UnlockList can iterate without null checks;
        /// results from repeated LockList calls pile up here and nothing in this class clears the
        /// list.
        /// </summary>
        private List<BIExclusiveRecordResult> m_LockResultList = new List<BIExclusiveRecordResult>();
        /// <summary>
        /// 排他リストを取得します。
        /// </summary>
        public List<BIExclusiveRecordResult> LockResultList
        {
            get { return this.m_LockResultList; }
        }

        /// <summary>
        /// 対象ID毎に排他します。
        /// </summary>
        /// <param name="targetIdList">対象ID</param>
        /// <returns>繰り返し処理を中止したい場合はtrue、それ以外はfalse</returns>
        public bool LockList(List<int> targetIdList)
        {
            // Exists stops at the first ID whose delegate returns true, which is a failed lock,
            // and the negation turns that into false. An empty list therefore returns true.
            // Example: IDs [3, 5, 7] with the lock on 5 failing adds results for 3 and 5, never
            // tries 7 and returns false.
            return !(targetIdList.Exists(delegate(int targetId)
            {
                BEExclusiveRecord beExclusiveRecord
                    = new BEExclusiveRecord(this.LockName, targetId);

                // Each call asks the factory for a new exclusive-record component, and the result
                // is stored whether the lock succeeded or not.
                BIExclusiveRecordResult lockResult
                    = BCCommonFactory.Instance.CreateBCExclusiveRecord().Lock(beExclusiveRecord);

                // 排他結果リストに追加
                this.LockResultList.Add(lockResult);

                // 排他制御エラー時に処理中断する
                if (lockResult.Status == BusinessStatus.Completed && lockResult.IsLocked)
                {
                    // Only a completed status together with IsLocked counts as success and moves
                    // the scan on to the next ID.
                    return false;
                }

                // Any other outcome, an error status or a record held elsewhere, ends the scan.
                // Its result is already in the list, and UnlockList skips it by its status or its
                // IsLocked flag.
                return true;
            }));
        }

        /// <summary>
        /// 対象ID毎に排他解除します。
        /// </summary>
        public void UnlockList()
        {
            // Walks every stored result, including those from earlier LockList calls, and releases
            // each qualifying one in list order.
            this.LockResultList.ForEach(delegate(BIExclusiveRecordResult lockResult)
            {
                // Null entries and error results hold no record, so there is nothing to release.
                if (lockResult == null || lockResult.Status == BusinessStatus.Error)
                {
                    return;
                }

                // 実際にロックした場合のみ、排他解除処理を行う
                if (!lockResult.IsLocked || lockResult.IsRepeatedLock)
                {
                    // A result that is not locked, or one marked as a repeated lock, is left
                    // alone, so only the call that actually took the lock releases it.
                    return;
                }

                // Unlocking uses the Id of the locked record returned by Lock, not the LockName
                // and target ID pair that was used to lock it.
                BEExclusiveRecord beExclusiveRecord
                    = new BEExclusiveRecord(lockResult.LockedRecord.Id);

                BCCommonFactory.Instance.CreateBCExclusiveRecord().Unlock(beExclusiveRecord);
            });
        }

        /// <summary>
        /// AMI-BCからSelectを呼び出すためのメソッドです。
        /// 存在チェックのために、何件か取得したいという場合もあるため、
        /// 二件以上を戻せるようにしています。
        /// </summary>
        /// <param name="id">対象ID</param>
        /// <param name="forUpdate">排他状態</param>
        /// <returns>該当データ：true、非該当：false</returns>
        public override bool Retrieve(int id, bool forUpdate)
        {
            // Builds the select condition from Target. If Target is neither a BEBudget nor a
            // BEBudgetRemItem, only OrderBy is set on the condition.
            DABudget daBudget = DAFactory.Instance.CreateDABudget();

            BEBudgetCondition condition = new BEBudgetCondition();

            // 摘要行はBudgetRemItemクラスを継承しているため、先に派生クラスの判定を行う必要がある
            BEBudget budgetData = this.Target as BEBudget;
            if (budgetData != null)
            {
                // A budget row is matched on all five key fields, including its own HojoId.
                condition.BudgetType = budgetData.BudgetType;
                condition.BuId = budgetData.BuId;
                condition.KmkId = budgetData.KmkId;
                condition.HojoId = budgetData.HojoId;
                condition.Summary = budgetData.Summary;
            }
            else
            {
                // 摘要行の場合
                BEBudgetRemItem targetData = this.Target as BEBudgetRemItem;
                if (targetData != null)
                {
                    condition.BudgetType = targetData.BudgetType;
                    condition.BuId = targetData.BuId;
                    condition.KmkId = targetData.KmkId;
                    // A remark row is always searched with HojoId 0, whatever value the entity
                    // carries.
                    condition.HojoId = 0;
                    condition.Summary = targetData.Summary;
                }
            }

            // 部門コードで並び替える
            condition.OrderBy = BEBudgetCondition.OrderByType.BuCode;

            // forUpdate is passed straight to the data access select, so the caller decides
            // whether the rows are read for update.
            List<BEBudgetCore> budgets = daBudget.Select(condition, forUpdate);
            // Several rows can match, and all of them are kept in SourceCoreList, ordered by Bu
            // code.
            if (0 < budgets.Count)
            {
                this.SourceCoreList = budgets;
                return true;
            }
            return false;
        }

        /// <summary>
        /// リフレッシュの戻り値に渡すIDを戻します。
        /// </summary>
        protected override int GetTargetId()
        {
            // The refresh ID is 0 on every call, whatever the target is.
            return 0;
        }

        /// <summary>
        /// 排他対象のキーを取得します。
        /// </summary>
        /// <returns>排他対象のキー</returns>
        protected override MultipleKey GetLockTargetKey()
        {
            // The lock key wraps the single ID chosen by GetLockTargetId.
            return new MultipleKey(this.GetLockTargetId());
        }

        /// <summary>
        /// 排他対象の部門IDを戻します。
        /// </summary>
        /// <returns>部門ID</returns>
        protected override int GetLockTargetId()
        {
            // Sources are tried in order: Target, then Condition, then TargetId. Because this is
            // an else-if chain, a non-null Condition that is not a BEAccCondition returns 0
            // without looking at TargetId. A Target of another type also returns 0.
            if (this.Target != null)
            {
                BEBudget budget = this.Target as BEBudget;
                if (budget != null)
                {
                    return (budget.BuId);
                }
                BEBudgetRemItem budgetRemItem = this.Target as BEBudgetRemItem;
                if (budgetRemItem != null)
                {
                    return (budgetRemItem.BuId);
                }
            }
            else if (this.Condition != null)
            {
                BEAccCondition condition = this.Condition as BEAccCondition;
                if (condition != null)
                {
                    // For a BEAccCondition the ID is read from its nested BuCondition.
                    return (condition.BuCondition.BuId);
                }
            }
            else if (this.TargetId > 0)
            {
                return (this.TargetId);
            }

            return (0);
        }

        /// <summary>
        /// 摘要行のSelectメソッドの内部処理呼出しメソッドです。
        /// </summary>
        /// <param name="remItem">摘要行エンティティ</param>
        /// <param name="isSearchByRemOrder">摘要行順序を条件としてデータ取得するか否かを表すフラグ</param>
        /// <param name="forUpdate">排他状態</param>
        /// <param name="setSourceRemItem2">摘要行取得結果をRemItem1/RemItem2のどちらに取得するか</param>
        /// <returns>存在した場合はtrue、そうでない場合はfalse</returns>
        public bool RetrieveRemItem(BEBudgetRemItem remItem, bool isSearchByRemOrder, bool forUpdate, bool setSourceRemItem2)
        {
            // Exactly one search key is used. With isSearchByRemOrder true, summary stays null and
            // SummaryOrder is used. Otherwise summaryOrder stays 0 and Summary is used. Example:
            // SummaryOrder 3 with the flag true searches by order 3 and ignores the text.
            string summary = null;
            int summaryOrder = 0;
            if (isSearchByRemOrder)
            {
                summaryOrder = remItem.SummaryOrder;
            }
            else
            {
                summary = remItem.Summary;
            }

            // HojoId is fixed at 0 here, as in Retrieve, and only the first returned row is kept.
            List<BEBudgetRemItem> remItems = DAFactory.Instance.CreateDABudget().SelectRemItem(remItem.BudgetType, remItem.BuId,
                remItem.KmkId, 0, summary, summaryOrder, true, forUpdate);

            if (remItems.Count == 0)
            {
                return false;
            }

            if (setSourceRemItem2)
            {
                this.SourceRemItem2 = remItems[0];
            }
            else
            {
                this.SourceRemItem1 = remItems[0];
            }
            return true;
        }

        /// <summary>
        /// コンポーネントオプション情報を取得または設定します。
        /// </summary>
        public BEXComp XComp
        {
            get
            {
                return this.m_XComp;
            }
            set
            {
                // Assigning null clears only this field; Comp keeps whatever value it had before.
                this.m_XComp = value;
                if (this.m_XComp != null)
                {
                    this.Comp = this.XComp.Comp;
                }
            }
        }

        /// <summary>
        /// コンポーネントオプション情報を取得します。取得できない場合、エラー情報が設定されます。
        /// </summary>
        /// <returns>取得成功時にはtrue、それ以外はfalseであり、取得失敗中にエラー情報が設定されています。</returns>
        public bool RetrieveXComp()
        {
            if (this.XComp != null)
            {
                return true;
            }

            // On a cache miss the value comes from the XComp component's GetCache.
            BusinessEntityResult<BEXComp> result = BCFactory.Instance.CreateBPXComp().GetCache();
            if (result.Status == BusinessStatus.Error)
            {
                // This error pattern repeats in the lookups below: three characters are taken from
                // index 8 of the inner result's ErrorCode, its message is copied, and the whole
                // inner result is attached to BusinessResult.InnerResult for the caller.
                this.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                this.BusinessResult.InnerResult = result;
                return false;
            }
            else
            {
                this.XComp = result.Target;
                return true;
            }
        }

        /// <summary>
        /// 代表部門エンティティを取得または設定します。BuIdが0の部門。
        /// </summary>
        public BEBu CommonBu
        {
            get;
            set;
        }

        /// <summary>
        /// 代表部門エンティティ（BuIdが0の部門）を取得します。取得できない場合、エラー情報が設定されます。
        /// </summary>
        /// <returns>取得成功時にはtrue、それ以外はfalseであり、取得失敗中にエラー情報が設定されています。</returns>
        public bool RetrieveCommonBu()
        {
            if (this.CommonBu != null)
            {
                return true;
            }

            // Besides an error status, a result with a null Target is also treated as a failure.
            var businessEntityResult = BCFactory.Instance.CreateBCBu().GetCommonBu();
            if (businessEntityResult.Status == BusinessStatus.Error
                || businessEntityResult.Target == null)
            {
                this.SetConstraintError(businessEntityResult.ErrorCode.Substring(8, 3), businessEntityResult.ErrorMessage);
                this.BusinessResult.InnerResult = businessEntityResult;
                return false;
            }
            else
            {
                this.CommonBu = businessEntityResult.Target;
                return true;
            }
        }

        /// <summary>
        /// 部門リスト情報を取得します。
        /// </summary>
        public List<BEBu> BuList
        {
            get;
            private set;
        }

        /// <summary>
        /// 部門リスト情報を取得します。取得できない場合、エラー情報が設定されます。
        /// </summary>
        /// <returns>取得成功時にはtrue、それ以外はfalseであり、取得失敗中にエラー情報が設定されています。</returns>
        public bool RetrieveBuList()
        {
            if (this.BuList != null)
            {
                return true;
            }

            // Find is called with a null condition. An empty list counts as a failure, so BuList
            // is only ever set to a non-empty list.
            BusinessEntityResult<List<BEBu>> result = BCFactory.Instance.CreateBCBu().Find(null);
            if (result.Status == BusinessStatus.Error
                || result.Target.Count == 0)
            {
                this.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                this.BusinessResult.InnerResult = result;
                return false;
            }
            else
            {
                this.BuList = result.Target;
                return true;
            }
        }

        /// <summary>
        /// 部門情報を取得します。変更対象の部門情報が対象です。
        /// </summary>
        public BEBu Bu
        {
            get;
            set;
        }

        /// <summary>
        /// 部門情報を取得します。部門情報を取得できない場合、エラー情報が設定されます。
        /// </summary>
        /// <returns>取得成功時にはtrue、それ以外はfalseであり、取得失敗中にエラー情報が設定されています。</returns>
        public bool RetrieveBu()
        {
            if (this.Bu != null)
            {
                return true;
            }

            int buId = 0;
            // optionMessage names the source in the not-found message. It reads "予算データ" by
            // default, "摘要行" for a remark Target, and gains "の条件指示" for conditions. Example: a
            // BEBudgetCondition gives "予算データの条件指示".
            string optionMessage = "予算データ";
            if (Target != null)
            {
                BEBudget budget = this.Target as BEBudget;
                if (budget != null)
                {
                    buId = budget.BuId;
                }
                else
                {
                    BEBudgetRemItem budgetRemItem = this.Target as BEBudgetRemItem;
                    if (budgetRemItem != null)
                    {
                        buId = budgetRemItem.BuId;
                        optionMessage = "摘要行";
                    }
                }
            }
            else if (this.Condition != null)
            {
                BEBudgetCondition condition = this.Condition as BEBudgetCondition;
                if (condition != null)
                {
                    buId = condition.BuId;
                    optionMessage += "の条件指示";
                }
                else
                {
                    BEAccCondition accCondition = this.Condition as BEAccCondition;
                    if (accCondition != null)
                    {
                        buId = accCondition.BuCondition.BuId;
                        optionMessage += "の条件指示";
                    }
                }
            }
            // A Bu ID of 0, or no usable Target or Condition, succeeds without setting Bu. Bu
            // stays null, so the next call evaluates the sources again.
            if (buId == 0)
            {
                return true;
            }

            // 必要情報を取得
            BusinessEntityResult<List<BEBu>> businessEntityResult
                = BCFactory.Instance.CreateBCBu().Find(new BEBuCondition() { Id = buId });

            // Zero matches or more than one match both produce error "007", with a message built
            // from optionMessage.
            if (businessEntityResult.Status == BusinessStatus.Error
                || businessEntityResult.Target.Count != 1)
            {
                // 部門参照（buId）で存在しません。
                this.SetConstraintError("007",
                    ErrorMessageConstraint.GetNotExistRefMasterMessage1(optionMessage, "部門")
                );
                return false;
            }
            this.Bu = businessEntityResult.Target[0];
            return true;
        }

        /// <summary>
        /// 勘定科目エンティティを取得または設定します。
        /// </summary>
        public BEKmk Kmk
        {
            get;
            set;
        }

        /// <summary>
        /// 勘定科目情報を取得します。勘定科目情報を取得できない場合、エラー情報が設定されます。
        /// </summary>
        /// <returns>取得成功時にはtrue、それ以外はfalseであり、取得失敗中にエラー情報が設定されています。</returns>
        public bool RetrieveKmk()
        {
            if (this.Kmk != null)
            {
                return true;
            }

            // Comp must be available because the Kmk query filters by
            // Comp.DefaultKmkAttributePattern; a failure there is passed on as false.
            if (!this.RetrieveComp())
            {
                return false;
            }

            int kmkId = 0;
            string optionMessage = "予算データ";
            if (Target != null)
            {
                BEBudget budget = this.Target as BEBudget;
                if (budget != null)
                {
                    kmkId = budget.KmkId;
                }
                else
                {
                    BEBudgetRemItem budgetRemItem = this.Target as BEBudgetRemItem;
                    if (budgetRemItem != null)
                    {
                        kmkId = budgetRemItem.KmkId;
                        optionMessage = "摘要行";
                    }
                }
            }
            else if (Condition != null)
            {
                // A context that carries only a Condition succeeds without setting Kmk.
                return true;
            }

            BEKmk kmkEntity = null;
            // When KmkDic is loaded, the lookup uses only the dictionary with no query fallback,
            // so a missing ID gives error "007". With neither Target nor Condition set, kmkId
            // stays 0 and is looked up as is.
            if (this.KmkDic != null)
            {
                if (this.KmkDic.ContainsKey(kmkId))
                {
                    kmkEntity = this.KmkDic[kmkId];
                }
            }
            else
            {
                BEKmkCondition condition = new BEKmkCondition();
                condition.Id = kmkId;
                condition.Pattern = Comp.DefaultKmkAttributePattern;
                BusinessEntityResult<List<BEKmk>> kmkResult
                    = BCFactory.Instance.CreateBCKmk().Find(condition);
                if (kmkResult.Status == BusinessStatus.Error
                    || kmkResult.Target.Count != 1)
                {
                    kmkEntity = null;
                }
                else
                {
                    kmkEntity = kmkResult.Target[0];
                }
            }

            if (kmkEntity == null)
            {
                this.SetConstraintError("007",
                    ErrorMessageConstraint.GetNotExistRefMasterMessage1(optionMessage, "勘定科目")
                );
                return false;
            }

            this.Kmk = kmkEntity;
            return true;
        }

        /// <summary>
        /// 勘定科目エンティティのDictionaryを取得または設定します。
        /// </summary>
        public Dictionary<int, BEKmk> KmkDic
        {
            get;
            set;
        }

        /// <summary>
        /// 勘定科目情報を取得します。勘定科目情報を取得できない場合、エラー情報が設定されます。
        /// </summary>
        /// <returns>取得成功時にはtrue、それ以外はfalseであり、取得失敗中にエラー情報が設定されています。</returns>
        public bool RetrieveKmkDictionary()
        {
            // Loads every Kmk for the default attribute pattern in one query. Later lookups, such
            // as RetrieveKmk and the master-lock constraints, can then read the dictionary instead
            // of querying again.
            if (this.KmkDic != null)
            {
                return true;
            }

            if (!this.RetrieveComp())
            {
                return false;
            }

            BEKmkCondition condition = new BEKmkCondition();
            condition.Pattern = Comp.DefaultKmkAttributePattern;

            BusinessEntityResult<List<BEKmk>> kmkResult
                = BCFactory.Instance.CreateBCKmk().Find(condition);
            if (kmkResult.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(kmkResult.ErrorCode.Substring(8, 3), kmkResult.ErrorMessage);
                this.BusinessResult.InnerResult = kmkResult;
                return false;
            }
            else
            {
                // ToDictionary keys the entries on Id and throws ArgumentException if two returned
                // entries share an Id.
                this.KmkDic = kmkResult.Target.ToDictionary(target => target.Id);
                return true;
            }
        }

        /// <summary>
        /// 指定された科目IDに一致する勘定科目情報を取得します。勘定科目情報を取得できない場合、エラー情報が設定されます。
        /// </summary>
        /// <param name="kmkId">科目ID</param>
        /// <returns>取得成功時にはtrue、それ以外はfalseであり、取得失敗中にエラー情報が設定されています。</returns>
        public bool RetrieveKmk(int kmkId)
        {
            // Once Kmk is set, the kmkId argument is not compared with it, so a context resolves a
            // single Kmk for its lifetime.
            if (this.Kmk != null)
            {
                return true;
            }

            BEKmk kmk = null;
            // Unlike the parameterless overload, a miss in KmkDic falls back to a direct query by
            // ID.
            if (KmkDic != null)
            {
                KmkDic.TryGetValue(kmkId, out kmk);
            }

            if (kmk == null)
            {
                // Comp is needed only on the query path, so it is loaded only when the dictionary
                // lookup misses.
                if (!this.RetrieveComp())
                {
                    return false;
                }

                BEKmkCondition condition = new BEKmkCondition();
                condition.Id = kmkId;
                condition.Pattern = Comp.DefaultKmkAttributePattern;
                BusinessEntityResult<List<BEKmk>> kmkResult
                    = BCFactory.Instance.CreateBCKmk().Find(condition);
                if (kmkResult.Status == BusinessStatus.Error)
                {
                    this.SetConstraintError(kmkResult.ErrorCode.Substring(8, 3), kmkResult.ErrorMessage);
                    this.BusinessResult.InnerResult = kmkResult;
                    return false;
                }
                else if (kmkResult.Target == null
                    || kmkResult.Target.Count == 0)
                {
                    this.SetConstraintError("007",
                        ErrorMessageConstraint.GetNotExistRefMasterMessage1("予算データ", "勘定科目"));
                    this.BusinessResult.InnerResult = kmkResult;
                    return false;
                }
                else
                {
                    kmk = kmkResult.Target[0];
                }
            }

            this.Kmk = kmk;
            return true;
        }

        /// <summary>
        /// 指定された部門IDに一致する部門情報を取得します。部門情報を取得できない場合、エラー情報が設定されます。
        /// </summary>
        /// <param name="buId">部門ID</param>
        /// <returns>取得成功時にはtrue、それ以外はfalseであり、取得失敗中にエラー情報が設定されています。</returns>
        public bool RetrieveBu(int buId)
        {
            // Same caching rule as RetrieveKmk(int): once Bu is set, buId is ignored and the
            // method returns true.
            if (this.Bu != null)
            {
                return true;
            }

            BEBu bu = null;
            if (this.BuList != null)
            {
                // BuList, when loaded, is searched first by Id; a miss falls back to a query by
                // ID.
                bu = this.BuList.Find(delegate(BEBu target) { return (target.Id == buId); });
            }

            if (bu == null)
            {
                BEBuCondition condition = new BEBuCondition();
                condition.Id = buId;
                BusinessEntityResult<List<BEBu>> result
                    = BCFactory.Instance.CreateBCBu().Find(condition);
                if (result.Status == BusinessStatus.Error)
                {
                    this.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                    this.BusinessResult.InnerResult = result;
                    return false;
                }
                else if (result.Target == null
                    || result.Target.Count == 0)
                {
                    this.SetConstraintError("007",
                        ErrorMessageConstraint.GetNotExistRefMasterMessage1("予算データ", "部門"));
                    this.BusinessResult.InnerResult = result;
                    return false;
                }
                else
                {
                    bu = result.Target[0];
                }
            }

            this.Bu = bu;
            return true;
        }

        /// <summary>
        /// 予算区分情報を取得または設定します。
        /// </summary>
        public BEBudgetClass BudgetClass
        {
            get;
            private set;
        }

        /// <summary>
        /// 予算区分情報を取得します。取得できない場合、エラー情報が設定されます。
        /// </summary>
        /// <returns>取得成功時にはtrue、それ以外はfalseであり、取得失敗中にエラー情報が設定されています。</returns>
        public bool RetrieveBudgetClass(BudgetType budgetType)
        {
            // The cache ignores budgetType, so after the first success the class of the first
            // requested type is returned for every type.
            if (this.BudgetClass != null)
            {
                return true;
            }

            BusinessEntityResult<List<BEBudgetClass>> result = BCFactory.Instance.CreateBCBudgetClass().Find(new BEBudgetClassCondition() { BudgetType = budgetType });
            if (result.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                this.BusinessResult.InnerResult = result;
                return false;
            }
            else
            {
                // The first entry of the result is taken as the budget class for the type.
                this.BudgetClass = result.Target[0];
                return true;
            }
        }

        #endregion

        #region ロック関連処理メソッドの実装

        /// <summary>
        /// ロック情報の取得時に使用するロック表示区分を取得します。
        /// </summary>
        protected override MasterLockItemType GetMasterLockSelectType
        {
            // Master lock rows are read using the monthly data display type.
            get { return MasterLockItemType.MonthlyData; }
        }

        /// <summary>
        /// 勘定科目エンティティに対してマスタロック判定を行い、ロック状態に応じた処理を行います。
        /// </summary>
        /// <param name="entity">勘定科目エンティティ</param>
        protected override void CheckMasterLockCore(IKmkMasterLock entity)
        {
            // Master locks are loaded lazily; if loading fails, the check ends silently and leaves
            // the entity unchanged.
            if (MasterLocks == null)
            {
                // マスタロック情報が取得できていない場合は、取得を試みます。
                if (!RetrieveMasterLocks())
                {
                    return;
                }
            }

            // Only BEBudget entities are handled; any other IKmkMasterLock implementation passes
            // through unchanged.
            BEBudget budget = entity as BEBudget;
            if (budget != null)
            {
                // Only the first lock whose LockKmkId equals the budget's KmkId is used, and its
                // LockType is copied onto the entity.
                BEMasterLock masterLock = MasterLocks.Find(target => (target.LockKmkId == budget.KmkId));
                if (masterLock != null)
                {
                    budget.KmkLockType = masterLock.LockType;
                    // 編集のみ許可の場合はロック対象の金額を0にして取り扱います。
                    if (budget.KmkLockType == MasterLockType.OnlyEdit)
                    {
                        // Example: a budget with twelve monthly items under an OnlyEdit lock ends
                        // with all twelve Money values set to zero.
                        budget.MonthlyItem.ForEach(delegate(BEBudgetMonthlyItem target) { target.Money = decimal.Zero; });
                    }
                }
                return;
            }
        }

        /// <summary>
        /// 部門エンティティに対してマスタロック判定を行い、ロック状態に応じた処理を行います。
        /// </summary>
        /// <param name="entity">部門エンティティ</param>
        protected override void CheckMasterLockCore(IBuMasterLock entity)
        {
            // Same lazy loading as the Kmk overload; a failure to load the locks returns without
            // touching the entity.
            if (MasterLocks == null)
            {
                // マスタロック情報が取得できていない場合は、取得を試みます。
                if (!RetrieveMasterLocks())
                {
                    return;
                }
            }

            BEBudget budget = entity as BEBudget;
            if (budget != null)
            {
                if (budget.BuId == 0)
                {
                    // 部門なしはロックの対象にしません。
                    return;
                }

                // Only the first lock whose LockBuId equals the budget's BuId is used; its type
                // goes to BuLockType, not KmkLockType.
                BEMasterLock masterLock = MasterLocks.Find(target => (target.LockBuId == budget.BuId));
                if (masterLock != null)
                {
                    budget.BuLockType = masterLock.LockType;
                    // 編集のみ許可の場合はロック対象の金額を0にして取り扱います。
                    if (budget.BuLockType == MasterLockType.OnlyEdit)
                    {
                        budget.MonthlyItem.ForEach(delegate(BEBudgetMonthlyItem target) { target.Money = decimal.Zero; });
                    }
                }
                return;
            }
        }

        #endregion

        #region BCBudgetクラスのValidateConstraintメソッド要求処理

        /// <summary>
        /// 指定した予算情報に対して勘定科目金額反映処理における制約チェックを行います。
        /// </summary>
        /// <param name="budgetType">予算区分</param>
        /// <param name="buId">部門ID</param>
        /// <param name="kmkId">科目ID</param>
        /// <returns>制約チェック結果</returns>
        public BusinessEntityResult<BEBudget> ValidateConstraint_ReflectKmkMoney(BudgetType budgetType, int buId, int kmkId)
        {
            // The checks are queued in this order. The classes named ExceptionConstraint throw
            // TormetoBCException for invalid arguments, while the others record errors through
            // SetConstraintError. All of them are then run by CheckConstraints.
            this.Constraints.Add(new ExceptionConstraintBudgetSpec(budgetType, buId, kmkId));
            this.Constraints.Add(new ExceptionConstraintNotBuSelect(buId));
            this.Constraints.Add(new BaseFramework.BusinessComponent.ExceptionConstraintLocked());
            this.Constraints.Add(new ConstraintMasterLock(buId, kmkId));
            this.Constraints.Add(new ConstraintBudgetUnusedKmk(kmkId));
            this.Constraints.Add(new ConstraintExistRefMaster(buId, kmkId));

            return this.CheckConstraints<BEBudget>();
        }

        /// <summary>
        /// 勘定科目金額一括反映処理のパラメータ（部門IDリスト・予算区分）に対してチェックを行います。
        /// </summary>
        /// <param name="budgetType">予算区分</param>
        /// <returns>制約チェック結果</returns>
        public BusinessResult ValidateConstraint_BatchReflectAllKmkMoney(BudgetType budgetType)
        {
            // Batch counterpart of the check above. It works from ReflectRemTargetBuIdList rather
            // than a single Bu ID, and the lock constraint is told to require every ID to be
            // locked.
            this.Constraints.Add(new ExceptionConstraintReflectRemTargetBuListNotNull("部門IDリスト"));
            this.Constraints.Add(new ExceptionConstraintBudgetSpecBatchReflectAllKmkMoney(budgetType));
            this.Constraints.Add(new BaseFramework.BusinessComponent.ExceptionConstraintLocked() { AllIdLocked = true });
            this.Constraints.Add(new ConstraintMasterLockBatchReflectAllKmkMoney());

            return this.CheckConstraints();
        }

        #region ValidateConstraint_BatchReflectAllKmkMoney - 制約クラス

        /// <summary>
        /// Validates the budget type first, then checks ReflectRemTargetBuIdList on the context,
        /// throwing TormetoBCException on the first problem found.
        /// </summary>
        private sealed class ExceptionConstraintBudgetSpecBatchReflectAllKmkMoney : IBusinessConstraint
        {
            private BudgetType m_BudgetType;

            public ExceptionConstraintBudgetSpecBatchReflectAllKmkMoney(BudgetType budgetType)
            {
                this.m_BudgetType = budgetType;
            }

            #region IBusinessConstraintメンバ

            public void Check(BCMethodContext methodContext)
            {
                try
                {
                    BEBudget.ValidateBudgetType(this.m_BudgetType, true, this.m_BudgetType);
                }
                catch (TormetoBEException ex)
                {
                    // The message starts with the spec text for 予算区分, followed by the entity's own
                    // exception message.
                    StringBuilder messageBuilder = new StringBuilder();
                    messageBuilder.Append(ErrorMessageException.GetSpecMessage("予算区分"));
                    messageBuilder.Append(ex.Message);

                    throw new TormetoBCException(messageBuilder.ToString());
                }

                BCBudgetMethodContext bcContext = methodContext as BCBudgetMethodContext;
                if (bcContext == null)
                {
                    AccExceptionFactory.CreateArgumentException("methodContext");
                }

                // 部門の有効性チェック
                string error = string.Empty;
                // An empty list and a list holding any value of 0 or less each produce their own
                // message. Example: [4, 0, 9] gives the "0以下" message.
                if (bcContext.ReflectRemTargetBuIdList.Count == 0)
                {
                    error = "部門IDリストの要素は0件にできません。";
                }
                else if (bcContext.ReflectRemTargetBuIdList.Exists(target => target <= 0))
                {
                    error = "部門IDリストの要素に0以下を指定できません。";
                }
                if (!string.IsNullOrEmpty(error))
                {
                    StringBuilder messageBuilder = new StringBuilder();
                    messageBuilder.Append(ErrorMessageException.GetSpecMessage("部門IDリスト"));
                    messageBuilder.Append(error);

                    throw new TormetoBCException(messageBuilder.ToString());
                }
            }

            #endregion
        }

        /// <summary>
        /// 指定された情報がキーエンティティの仕様をみたしていない場合、例外を発生させます。
        /// </summary>
        private sealed class ExceptionConstraintBudgetSpec : IBusinessConstraint
        {
            private BudgetType m_BudgetType;
            private int m_BuId;
            private int m_kmkId;

            /// <summary>
            /// Stores the key values so that Check can validate them when the constraint runs.
            /// </summary>
            public ExceptionConstraintBudgetSpec(BudgetType budgetType, int buId, int kmkId)
            {
                this.m_BudgetType = budgetType;
                this.m_BuId = buId;
                this.m_kmkId = kmkId;
            }

            #region IBusinessConstraintメンバ

            public void Check(BCMethodContext methodContext)
            {
                // {0} takes the field name, {1} the context's ExceptionErrorCode and {2}, on its
                // own line, the message of the entity exception.
                string errorTemplate = "指定した{0}の内容に誤りがあります。({1})" + Environment.NewLine + "{2}";

                try
                {
                    BEBudget.ValidateBudgetType(this.m_BudgetType, true, this.m_BudgetType);
                }
                catch (TormetoBEException ex)
                {
                    throw new TormetoBCException(string.Format(errorTemplate, "予算区分", methodContext.ExceptionErrorCode, ex.Message));
                }

                try
                {
                    BEBudget.ValidateBuId(this.m_BuId, true, this.m_BuId);
                }
                catch (TormetoBEException ex)
                {
                    throw new TormetoBCException(String.Format(errorTemplate, "部門ID", methodContext.ExceptionErrorCode, ex.Message));
                }

                // A Kmk ID of 0 is accepted without validation, while budget type and Bu ID are
                // always validated.
                if (m_kmkId != 0)
                {
                    try
                    {
                        BEBudget.ValidateKmkId(this.m_kmkId, true, this.m_kmkId);
                    }
                    catch (TormetoBEException ex)
                    {
                        throw new TormetoBCException(String.Format(errorTemplate, "科目ID", methodContext.ExceptionErrorCode, ex.Message));
                    }
                }
            }

            #endregion
        }

        private sealed class ExceptionConstraintNotBuSelect : IBusinessConstraint
        {
            private int m_BuId;

            public ExceptionConstraintNotBuSelect(int buId)
            {
                this.m_BuId = buId;
            }

            #region IBusinessConstraintメンバ

            public void Check(BCMethodContext methodContext)
            {
                // A Bu ID of 0 is rejected by this separate check with its own message.
                if (this.m_BuId == 0)
                {
                    throw new TormetoBCException("部門IDを指定してください。");
                }
            }

            #endregion
        }

        #endregion

        #region ValidateConstraint_BatchReflectAllKmkMoney - 制約クラス

        private class ConstraintMasterLockBatchReflectAllKmkMoney : IBusinessConstraint
        {
            #region IBusinessConstraintメンバ

            /// <summary>
            /// Reports error "011" when a master lock blocks the batch. Checks stop at the first
            /// problem, so at most one error is recorded.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                BCBudgetMethodContext bcContext = methodContext as BCBudgetMethodContext;
                if (bcContext == null)
                {
                    AccExceptionFactory.CreateArgumentException("methodContext");
                }

                if (bcContext.MasterLocks == null)
                {
                    if (!bcContext.RetrieveMasterLocks())
                    {
                        return;
                    }
                }

                // Locks whose type is None grant full access and are ignored; with no remaining
                // locks there is nothing to check.
                List<BEMasterLock> inputLocks
                    = bcContext.MasterLocks.FindAll(delegate(BEMasterLock masterLock)
                    {
                        return (masterLock.LockType != MasterLockType.None);
                    });

                if (0 == inputLocks.Count)
                {
                    return;
                }

                // The Kmk dictionary is needed to test the group of each locked Kmk ID.
                if (!bcContext.RetrieveKmkDictionary())
                {
                    return;
                }

                // Any lock on a positive Kmk ID whose Kmk belongs to the
                // PLKmkIndependence_AllGroup group blocks the whole batch, whichever Bu IDs are
                // listed.
                if(inputLocks.Exists(delegate(BEMasterLock inputLock)
                {
                    return (inputLock.LockKmkId > 0)
                      && bcContext.KmkDic[inputLock.LockKmkId].IsGroupType(KmkAttributeGroupType.PLKmkIndependence_AllGroup);
                }))
                {
                    bcContext.SetConstraintError("011",
                        ErrorMessageConstraint.GetMasterLockMessage1("勘定科目", "登録"));
                    return;
                }

                // Each listed Bu ID is compared with the LockBuId of every remaining lock. The
                // first match records the error and stops the loop.
                foreach (int buId in bcContext.ReflectRemTargetBuIdList)
                {
                    if (inputLocks.Exists(delegate(BEMasterLock inputLock) { return (inputLock.LockBuId == buId); }))
                    {
                        bcContext.SetConstraintError("011",
                            ErrorMessageConstraint.GetMasterLockMessage2("予算データ", "部門", "登録"));
                        return;
                    }
                }
            }

            #endregion
        }

        #endregion

        #region ValidateConstraint_ReflectKmkMoney - 制約クラス

        private sealed class ConstraintMasterLock : IBusinessConstraint
        {
            private int m_BuId;
            private int m_KmkId;

            public ConstraintMasterLock(int buId, int kmkId)
            {
                this.m_BuId = buId;
                this.m_KmkId = kmkId;
            }

            #region IBusinessConstraintメンバ

            /// <summary>
            /// Kmk locks are checked before Bu locks, and each error returns at once, so at most
            /// one error is recorded per run.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                BCBudgetMethodContext bcContext = methodContext as BCBudgetMethodContext;

                if (bcContext.MasterLocks == null)
                {
                    if (!bcContext.RetrieveMasterLocks())
                    {
                        return;
                    }
                }

                List<BEMasterLock> inputLocks
                    = bcContext.MasterLocks.FindAll(delegate(BEMasterLock masterLock)
                    {
                        return (masterLock.LockType != MasterLockType.None);
                    });

                // ロックがなければ終わり
                if (0 == inputLocks.Count)
                {
                    return;
                }

                // With Kmk ID 0, any lock on a used Kmk in the PLKmkIndependence_AllGroup group
                // blocks the request. With a specific ID, only a lock on that exact Kmk does.
                if (this.m_KmkId == 0)
                {
                    if (!bcContext.RetrieveKmkDictionary())
                    {
                        return;
                    }

                    if (inputLocks.Exists(delegate(BEMasterLock inputLock)
                    {
                        return IsAvailablePLKmkLock(inputLock, bcContext.KmkDic);
                    }))
                    {
                        bcContext.SetConstraintError("011",
                            string.Format("入力権限のない [{0}] が存在するため、登録できません。", "勘定科目"));
                        return;
                    }
                }
                else
                {
                    if (inputLocks.Exists(delegate(BEMasterLock inputLock)
                    {
                        return inputLock.LockKmkId == m_KmkId;
                    }))
                    {
                        bcContext.SetConstraintError("011",
                            string.Format("{0}に入力権限のない [{1}] が指定されているため、登録できません。", "予算データ", "勘定科目"));
                        return;
                    }
                }

                // The Bu check runs only when no Kmk lock matched. Example: locks on Kmk 12 and Bu
                // 5 with kmkId 12 report the Kmk error only.
                if (inputLocks.Exists(delegate(BEMasterLock inputLock)
                {
                    return inputLock.LockBuId == m_BuId;
                }))
                {
                    bcContext.SetConstraintError("011",
                        string.Format("{0}に入力権限のない [{1}] が指定されているため、登録できません。", "予算データ", "部門"));
                    return;
                }
            }

            #endregion

            /// <summary>
            /// Locks with a LockKmkId of 0 or less are not Kmk locks and never match. A positive ID
            /// missing from the dictionary throws the exception made by the factory. A match needs
            /// both UseMode and the group.
            /// </summary>
            private bool IsAvailablePLKmkLock(BEMasterLock masterLock, Dictionary<int, BEKmk> kmkDict)
            {
                if (masterLock.LockKmkId <= 0)
                {
                    return false;
                }

                BEKmk kmk;
                if (!kmkDict.TryGetValue(masterLock.LockKmkId, out kmk))
                {
                    throw AccExceptionFactory.CreateKeyNotFoundException(masterLock.LockKmkId.ToString());
                }

                return kmk.UseMode && kmk.IsGroupType(KmkAttributeGroupType.PLKmkIndependence_AllGroup);
            }
        }

        private sealed class ConstraintBudgetUnusedKmk : IBusinessConstraint
        {
            private int m_KmkId;

            public ConstraintBudgetUnusedKmk(int kmkId)
            {
                this.m_KmkId = kmkId;
            }

            #region IBusinessConstraintメンバ

            /// <summary>
            /// Kmk ID 0 skips the check. Otherwise the Kmk is loaded through RetrieveKmk(int),
            /// which records its own error on failure, and error "305" is added when UseMode is
            /// false, naming the Kmk code and name.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                if (m_KmkId == 0)
                {
                    return;
                }

                BCBudgetMethodContext target = methodContext as BCBudgetMethodContext;
                if (!target.RetrieveKmk(m_KmkId))
                {
                    return;
                }

                if (!target.Kmk.UseMode)
                {
                    target.SetConstraintError("305",
                        string.Format("勘定科目 '{0} {1}' の使用区分は [使用しない] に設定されているため、{2}を登録できません。",
                            target.Kmk.Code, target.Kmk.Name, "予算データ")
                    );
                }
            }

            #endregion
        }

        private sealed class ConstraintExistRefMaster : IBusinessConstraint
        {
            private int m_BuId;
            private int m_kmkId;

            public ConstraintExistRefMaster(int buId, int kmkId)
            {
                this.m_BuId = buId;
                this.m_kmkId = kmkId;
            }

            #region IBusinessConstraintメンバ

            /// <summary>
            /// The return values are not used beyond ending early: each lookup records error "007"
            /// itself when the row is missing. A Kmk already cached by ConstraintBudgetUnusedKmk
            /// makes RetrieveKmk return at once.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                BCBudgetMethodContext targetContext = methodContext as BCBudgetMethodContext;

                if (!targetContext.RetrieveBu(m_BuId))
                {
                    return;
                }

                // Kmk is looked up only for positive IDs, while the Bu lookup runs for any ID.
                if (m_kmkId > 0)
                {
                    targetContext.RetrieveKmk(m_kmkId);
                }
            }

            #endregion
        }

        #endregion

        #endregion

        #region UpdateKmkMoney - 金額情報に対する特殊な処理

        /// <summary>
        /// 金額情報を計算値から再設定します。
        /// </summary>
        /// <param name="budgetType">予算区分</param>
        /// <param name="buId">部門ID</param>
        /// <param name="kmkId">科目ID</param>
        /// <returns>再設定が対象の金額情報</returns>
        public List<BEBudgetCore> UpdateKmkMoney(BudgetType budgetType, int buId, int kmkId)
        {
            //予算区分
            if (this.BudgetClass == null && !this.RetrieveBudgetClass(budgetType))
            {
                // Null, unlike an empty list, means the budget class could not be loaded and an
                // error has already been recorded.
                return null;
            }

            // The last argument of the select below is true only when the class's BudgetManagement
            // is Month.
            DABudget daBudget = DAFactory.Instance.CreateDABudget();

            // 再設定対象の金額を計算から取得。
            List<BEBudgetCore> mergedList = daBudget.SelectCalculatedKmkBudgetFromChildBudget(
                budgetType,
                buId,
                kmkId,
                (this.BudgetClass.BudgetManagement == BudgetManagement.Month)
                );

            // When nothing is computed, nothing is deleted or inserted, and the empty list is
            // returned.
            if (0 == mergedList.Count)
            {
                return mergedList;
            }

            // 再設定対象の金額を削除。
            daBudget.DeleteReflectingKmkBudget(mergedList);

            // 再設定対象の金額を一括登録。
            int count = 0;
            // The existing rows are deleted before the insert, so the computed values replace them
            // rather than adding to them; the inserted count is not used.
            daBudget.BatchInsert(mergedList, out count);

            return mergedList;
        }

        #endregion
    }
}
