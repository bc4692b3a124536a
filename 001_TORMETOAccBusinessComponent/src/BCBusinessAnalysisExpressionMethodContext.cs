/*
 * Holds the state that one business-analysis expression operation shares with its constraint
 * classes: the lock names, the expressions being edited (Targets) and reference lists that are
 * loaded on demand. Each Retrieve method reads its data at most once per context and caches it in
 * a property. Later calls return true without querying again, so several constraints can call them
 * in turn. Calculation items and expressions come from the expression data-access object. Accounts
 * and trial-balance layouts come from other business components, filtered by the company's default
 * account attribute pattern. Failures from those components are copied into this context as
 * constraint errors.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 経営分析計算式BCのメソッドコンテキスト
    /// </summary>
    internal class BCBusinessAnalysisExpressionMethodContext
        : BCMasterLockMasterMethodContextBase
        , TORMETO.BaseFramework.BusinessComponent.ICollectionMethodContext<BEBusinessAnalysisExpression>
    {
        #region フィールド
        /// <summary>
        /// 配列用元エンティティリストフィールド
        /// </summary>
        private List<BEBusinessAnalysisExpression> m_SourceList;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCBusinessAnalysisExpressionMethodContext()
            : base()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">メソッド内で使用する業務結果エンティティ</param>
        public BCBusinessAnalysisExpressionMethodContext(BusinessResult result)
            : base(result)
        {
        }
        #endregion

        #region ロック
        /// <summary>
        /// 編集単位名の取得
        /// </summary>
        public override string MasterName
        {
            get
            {
                // Display name of the edit unit, used in messages; LockName is the key used for
                // the lock itself.
                return "経営分析計算式";
            }
        }

        /// <summary>
        /// ロック名の取得
        /// </summary>
        public override string LockName
        {
            // Same string that ExceptionConstraintBusinessAnalysisExpressionLocked puts in its
            // exclusive record name, so the lock this context takes is the one that constraint
            // looks for.
            get { return "BusinessAnalysisExpression"; }
        }
        #endregion

        #region 業務エンティティ
        /// <summary>
        /// 配列用元業務エンティティの取得・設定
        /// </summary>
        public List<BEBusinessAnalysisExpression> SourceList
        {
            // Filled by Retrieve(List<int>, bool); ConstraintUpdateForBusinessAnalysisExpression
            // and ExceptionConstraintDigit read the stored expressions from it.
            get { return m_SourceList; }
            set { m_SourceList = value; }
        }

        /// <summary>
        /// 計算項目リストの取得・設定
        /// </summary>
        public List<BEBusinessAnalysisItem> ItemList
        {
            // Filled by RetrieveItemAll with every calculation item; ConstraintCircularReference
            // follows entry chains through it.
            get;
            set;
        }

        /// <summary>
        /// 科目リストの取得・設定
        /// </summary>
        public List<BEKmk> KmkList
        {
            // Filled by RetrieveKmk; ConstraintKmkLockForBusinessAnalysisExpression looks accounts
            // up here by id to test their lock state.
            get;
            set;
        }

        /// <summary>
        /// 試算表レイアウトリストの取得・設定
        /// </summary>
        public List<BETrialBalanceLayout> TrialBalanceLayoutList
        {
            // Filled by RetrieveLayout; ConstraintReferenceForBusinessAnalysisExpression matches
            // trial-balance entry codes against the ItemCode of these rows.
            get;
            set;
        }

        /// <summary>
        /// 科目BCメソッドコンテキストの取得・設定
        /// </summary>
        public BCKmkMethodContext KmkContext
        {
            get;
            set;
        }

        /// <summary>
        /// 対象業務エンティティリストの取得・設定
        /// </summary>
        public List<BEBusinessAnalysisExpression> Targets
        {
            // The expressions being edited; the update, lock, digit and id-list constraints all
            // iterate over this list.
            get;
            set;
        }
        #endregion

        #region パブリックメソッド
        /// <summary>
        /// データファイル格納パスの取得
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <returns>
        ///     読込先データファイルのパスを返す
        /// </returns>
        public string GetDataFilePath(string fileName)
        {
            // The path is built wholly by PathCreator.CreateScriptFilePath from the given file
            // name; no state of this context affects it.
            return PathCreator.CreateScriptFilePath(fileName);
        }

        /// <summary>
        /// 計算項目（経営分析計算式の親）情報取得
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="forUpdate">更新のための取得かどうか</param>
        /// <returns>
        ///     取得できた場合はtrue
        ///     取得できなかった場合はfalse
        /// </returns>
        public override bool Retrieve(int id, bool forUpdate)
        {
            // Cached: once Source is set this returns true without reading, whatever id is passed,
            // so the first successful read holds for the life of the context.
            if (this.Source != null) return true;

            // Reads calculation items (the parents of the expressions) by id; only the first row
            // is kept as Source, and an empty result leaves Source null and returns false.
            List<BEBusinessAnalysisItem> resultList = DAFactory.Instance.CreateDABusinessAnalysisExpression()
                                                        .SelectItemWrapper(id, forUpdate);

            if (0 < resultList.Count)
            {
                this.Source = resultList[0];
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 経営分析計算式情報取得
        /// </summary>
        /// <param name="idList">idリスト</param>
        /// <param name="forUpdate">更新のための取得かどうか</param>
        /// <returns>
        ///     取得できた場合はtrue
        ///     取得できなかった場合はfalse
        /// </returns>
        public bool Retrieve(List<int> idList, bool forUpdate)
        {
            // Same caching as the single-id overload: once SourceList is set, later calls return
            // true for any id list without reading.
            if (this.SourceList != null) return true;

            // On an empty result SourceList stays null, so a later call queries again.
            List<BEBusinessAnalysisExpression> resultList = DAFactory.Instance.CreateDABusinessAnalysisExpression().SelectExpression(idList, forUpdate);

            if (0 < resultList.Count)
            {
                this.SourceList = new List<BEBusinessAnalysisExpression>();
                this.SourceList = resultList;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 計算項目（経営分析計算式の親）の全件取得
        /// </summary>
        /// <param name="forUpdate">更新のための取得かどうか</param>
        /// <returns>
        ///     取得できた場合はtrue
        ///     取得できなかった場合はfalse
        /// </returns>
        public bool RetrieveItemAll(bool forUpdate)
        {
            // Loads every calculation item once; an empty table leaves ItemList null, returns
            // false, and the next call reads again.
            if (this.ItemList != null) return true;

            List<BEBusinessAnalysisItem> resultList = DAFactory.Instance.CreateDABusinessAnalysisExpression()
                                                        .SelectItemWrapper(forUpdate);

            if (0 < resultList.Count)
            {
                this.ItemList = new List<BEBusinessAnalysisItem>();
                this.ItemList = resultList;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 科目リスト情報取得
        /// </summary>
        /// <returns>
        ///     取得できた場合はtrue
        ///     取得できなかった場合はfalse
        /// </returns>
        public bool RetrieveKmk()
        {
            if (this.KmkList != null) return true;

            // The account query needs the company record from the base context; if Comp is missing
            // and RetrieveComp fails, no accounts are read and KmkList stays null.
            if(this.Comp == null) if (!this.RetrieveComp()) return false;

            // Only accounts with the company's default account attribute pattern are requested.
            BEKmkCondition condition = new BEKmkCondition()
            {
                Pattern = this.Comp.DefaultKmkAttributePattern,
                UseMode = true,
            };

            BusinessEntityResult<List<BEKmk>> bRes = BCFactory.Instance.CreateBCKmk().Find(condition);

            // Only Error counts as failure; any other status stores bRes.Target as the
            // account list, even when it is empty.
            if (bRes.Status == BusinessStatus.Error)
            {
                base.SetConstraintError(bRes.ErrorCode, bRes.ErrorMessage);
                return false;
            }
            else
            {
                this.KmkList = new List<BEKmk>();
                this.KmkList = bRes.Target;
                return true;
            }
        }

        /// <summary>
        /// 試算表レイアウト取得
        /// </summary>
        /// <returns>
        ///     取得できた場合はtrue
        ///     取得できなかった場合はfalse
        /// </returns>
        public bool RetrieveLayout()
        {
            if (this.TrialBalanceLayoutList != null) return true;

            // Like RetrieveKmk, the header search needs Comp for the company's default attribute
            // pattern.
            if (this.Comp == null) if (!this.RetrieveComp()) return false;

            // 試算表レイアウト取得用
            BETrialBalancePatternCondition condition = new BETrialBalancePatternCondition()
            {
                DataPattern = this.Comp.DefaultKmkAttributePattern
            };

            // Two steps: first find the trial-balance headers for that pattern, then read the
            // layout rows of one header.
            BusinessEntityResult<List<BETrialBalanceHeader>> headerBResult
                            = BCFactory.Instance.CreateBCTrialBalancePattern().Find(condition);

            if (headerBResult.Status == BusinessStatus.Error)
            {
                // Only the three characters from index 8 of the inner error code become this
                // context's error code, and the whole failing result is attached as InnerResult.
                base.SetConstraintError(headerBResult.ErrorCode.Substring(8, 3), headerBResult.ErrorMessage);
                base.BusinessResult.InnerResult = headerBResult;
                return false;
            }


            // Only the first matching trial-balance header is used, so the list must hold at least
            // one header when the status is not Error.
            BETrialBalanceLayoutAndEditCondition layoutCondition = new BETrialBalanceLayoutAndEditCondition()
            {
                TrialBalanceHeaderId = headerBResult.Target[0].Id
            };

            // 勘定科目リストを取得
            BusinessEntityResult<List<BETrialBalanceLayout>> bRes
                            = BCFactory.Instance.CreateBCTrialBalancePattern().FindLayout(layoutCondition);

            if (bRes.Status == BusinessStatus.Error)
            {
                // Same error handling as the header step: a three-character code taken from index
                // 8, plus the failing result as InnerResult.
                base.SetConstraintError(bRes.ErrorCode.Substring(8, 3), bRes.ErrorMessage);
                base.BusinessResult.InnerResult = bRes;

                return false;
            }
            else
            {
                this.TrialBalanceLayoutList = bRes.Target;
                return true;
            }
        }
        #endregion

        #region 編集単位ロックによる排他制御処理
        /// <summary>
        /// 編集単位ロックを行う場合に、マスタ情報ロック／解除が引数に持つマスタ情報エンティティ種別を取得する
        /// </summary>
        protected override MasterLockItemType GetMasterLockSelectType
        {
            // Master locks for this edit unit are taken on the account master.
            get { return MasterLockItemType.Kmk; }
        }

        /// <summary>
        /// 科目マスタロック情報エンティティのチェックを行う
        /// </summary>
        /// <param name="entity">マスタロック情報エンティティ</param>
        protected override void CheckMasterLockCore(IKmkMasterLock entity)
        {
            // なにもしない
        }

        /// <summary>
        /// 部門マスタロック情報エンティティのチェックを行う
        /// </summary>
        /// <param name="entity">マスタロック情報エンティティ</param>
        protected override void CheckMasterLockCore(IBuMasterLock entity)
        {
            // なにもしない
        }
        #endregion        
    }
}
