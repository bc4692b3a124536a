/*
 * Method context shared by the retroaction business component and its constraints: it names the
 * entity and the lock, loads a retroaction row by account id, and fetches account, department and
 * master-lock lists. EntityName depends on UseKmkMasterName, which callers switch on around lock
 * steps so that messages name the account master instead. The lists are filled only when the
 * Retrieve methods are called. Failures are reported through SetConstraintError and return false
 * so the calling constraint can stop. RetrieveMasterLockList caches one list per lock type and
 * skips the department query when the company does not manage departments.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 決算書遡及によるビジネスロジック用メソッドコンテキストクラス
    /// </summary>
    internal class BCFinancialStatementsRetroactionMethodContext : BCMasterLockMasterMethodContextBase, IRefMasterLock, ICollectionMethodContext<BEFinancialStatementsRetroaction>
    {
        #region Constracta

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <br>Date          : 2019/9/6</br>
        public BCFinancialStatementsRetroactionMethodContext()
            : base()
        {
            // Both constructors start with empty lists so RetrieveKmkList and RetrieveBuList can
            // append with AddRange.
            this.KmkList = new List<BEKmk>();
            this.BuList = new List<BEBu>();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">結果オブジェクト</param>
        /// <br>Date          : 2019/9/6</br>
        public BCFinancialStatementsRetroactionMethodContext(BusinessResult result)
            : base(result)
        {
            this.KmkList = new List<BEKmk>();
            this.BuList = new List<BEBu>();
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// 決算書遡及マスター用フラグ
        /// </summary>
        /// <remarks>
        /// メッセージで決算書遡及マスターと勘定科目マスターを切り替える
        /// </remarks>
        public bool UseKmkMasterName
        {
            get;
            set;
        }

        /// <summary>
        ///   エンティティ名プロパティ </summary>
        /// <value>エンティティ名</value>
        public override string EntityName
        {
            get
            {
                // The flag defaults to false, so EntityName is
                // BCFinancialStatementsRetroaction.Info unless a caller has switched it on.
                if (this.UseKmkMasterName)
                {
                    return "勘定科目";
                }
                else
                {
                    return BCFinancialStatementsRetroaction.Info;
                }
            }
        }

        /// <summary>
        ///   ロック対象名プロパティ </summary>
        /// <value>ロック対象名</value>
        public override string LockName
        {
            get
            {
                // Locks are taken under the account name "Kmk", consistent with records being
                // addressed by KmkId in Retrieve.
                return "Kmk";
            }
        }

        /// <summary>
        ///   対象を参照するメソッドです。 </summary>
        /// <remarks>
        ///   このメソッドを呼び出して決算書遡及マスタを取得した場合はExclusiveRecordに値が入ります。
        /// </remarks>
        /// <param name="id">ID</param>
        /// <param name="forUpdate">更新用に抽出する場合はtrue</param>
        /// <returns>true:正常、false:異常。</returns>
        /// <br>Date　　　 : 2019/9/6</br>
        public override bool Retrieve(int id, bool forUpdate)
        {
            DAFinancialStatementsRetroaction dataAccess = DAFactory.Instance.CreateDAFinancialStatementsRetroaction();
            BEFinancialStatementsRetroactionCondition condition = new BEFinancialStatementsRetroactionCondition();

            // The id is used as a KmkId; only the first matching row becomes Source, and false
            // means no row exists for that account.
            condition.KmkId = id;
            List<BEFinancialStatementsRetroaction> list = dataAccess.Select(condition, forUpdate);
            if (0 < list.Count)
            {
                this.Source = list[0];
                return true;
            }
            return false;
        }

        #endregion

        /// <summary>勘定科目リスト</summary>
        /// <value>勘定科目リスト</value>
        /// <remarks>空のインスタンスをnullとします。</remarks>
        public List<BEKmk> KmkList { get; private set; }

        /// <summary>勘定科目リストを取得</summary>
        /// <returns>ステータス<code></code></returns>
        /// <remarks>エラーメッセージ出力</remarks>
        public bool RetrieveKmkList()
        {
            // The company is loaded first because the account search uses its default attribute
            // pattern.
            if (!this.RetrieveComp())
            {
                return false;
            }

            // Searches accounts of the company's default attribute pattern with UseMode set; on
            // failure both the constraint error and the inner result are recorded on the context.
            BusinessEntityResult<List<BEKmk>> kmkResult = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition() { Pattern = this.Comp.DefaultKmkAttributePattern, UseMode = true }); ;
            if (kmkResult.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(kmkResult.ErrorCode, kmkResult.ErrorMessage);
                this.BusinessResult.InnerResult = kmkResult;
                return false;
            }

            KmkList.AddRange(kmkResult.Target);
            return true;
        }

        /// <summary>部門リスト</summary>
        /// <value>部門リスト</value>
        /// <remarks>空のインスタンスをnullとします。</remarks>
        public List<BEBu> BuList { get; private set; }

        /// <summary>部門リストを取得</summary>
        /// <returns>ステータス</returns>
        /// <remarks>エラーメッセージ出力</remarks>
        public bool RetrieveBuList()
        {
            // A null condition is passed to the department search; on success its rows are
            // appended to BuList.
            BusinessEntityResult<List<BEBu>> buResult = BCFactory.Instance.CreateBCBu().Find(null);
            if (buResult.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(buResult.ErrorCode, buResult.ErrorMessage);
                this.BusinessResult.InnerResult = buResult;
                return false;
            }

            BuList.AddRange(buResult.Target);
            return true;
        }

        /// <summary>マスタ更新ロックの取得種類</summary>
        /// <value>ロックの取得対象</value>
        protected override MasterLockItemType GetMasterLockSelectType
        {
            get
            {
                // Selects the All lock type for the base class.
                return MasterLockItemType.All;
            }
        }

        /// <summary>指名した勘定科目がマスタ更新中か確認する。</summary>
        /// <param name="entity">チェック対象</param>
        protected override void CheckMasterLockCore(IKmkMasterLock entity)
        {
        }

        /// <summary>指名した部門がマスタ更新中か確認する。</summary>
        /// <param name="entity">チェック対象</param>
        protected override void CheckMasterLockCore(IBuMasterLock entity)
        {
        }

        /// <summary>マスタロック(全種、Nullの場合はAllが入ります)</summary>
        /// <value>マスタロック(全種、Nullの場合はAllが入ります)</value>
        /// <remarks>空のインスタンスをnullとします。</remarks>
        public List<BEMasterLock> MasterLockList { get; set; }

        /// <summary>マスタロック(部門)</summary>
        /// <value>マスタロック(部門)</value>
        /// <remarks>空のインスタンスをnullとします。</remarks>
        public List<BEMasterLock> MasterLockListBu { get; set; }

        /// <summary>マスタロック(勘定科目)</summary>
        /// <value>マスタロック(勘定科目)</value>
        /// <remarks>空のインスタンスをnullとします。</remarks>
        public List<BEMasterLock> MasterLockListKmk { get; set; }

        /// <summary>マスタロックを取得</summary>
        /// <param name="type">更新ロック対象の種類</param>
        /// <returns>ステータス</returns>
        /// <remarks>エラーメッセージ出力</remarks>
        public bool RetrieveMasterLockList(MasterLockItemType type)
        {
            // Comp is loaded only if it is not yet present; a failed load stops before any lock
            // query.
            if (null == this.Comp && !this.RetrieveComp())
            {
                return false;
            }

            // A list already fetched for the requested type is reused, so each type is queried
            // successfully at most once per context.
            switch (type)
            {
                case MasterLockItemType.Kmk:
                    if (null != MasterLockListKmk) { return true; }
                    break;

                case MasterLockItemType.Bu:
                    if (null != MasterLockListBu) { return true; }
                    break;

                case MasterLockItemType.All:
                    if (null != MasterLockList) { return true; }
                    break;
            }

            MasterLockItemType realType = type;
            // When departments are not managed, All is narrowed to an account-only query, and a Bu
            // request gets an empty list with no query. Example: type All under NotManage queries
            // Kmk locks but stores them in MasterLockList.
            if (Comp.BuManageMode == BuManageMode.NotManage)
            {
                if (realType == MasterLockItemType.All) //決算書遡及による影響額の「マスタ更新中」情報を出す時、全マスターから選択すると、部門がロック取得しない
                {
                    realType = MasterLockItemType.Kmk;
                }
                else if (realType == MasterLockItemType.Bu) //決算書遡及による影響額の「マスタ更新中」情報を出す時、部門から選択すると、部門がロック取得しない
                {
                    MasterLockListBu = new List<BEMasterLock>();
                    return true;
                }
            }

            BusinessEntityResult<List<BEMasterLock>> result = null;

            result = BCFactory.Instance.CreateBCAreaUserInternal().GetMasterLock_Internal(realType);
            if (result.Status == BusinessStatus.Error)
            {
                // On failure nothing is cached, so a later call queries again; unlike the list
                // loaders, no InnerResult is set here.
                this.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }

            // The result is stored under the requested type, not realType, so the cache check
            // above finds it on the next call.
            switch (type)
            {
                case MasterLockItemType.All:
                    this.MasterLockList = result.Target;
                    break;

                case MasterLockItemType.Kmk:
                    this.MasterLockListKmk = result.Target;
                    break;

                case MasterLockItemType.Bu:
                    this.MasterLockListBu = result.Target;
                    break;
            }

            return true;
        }

        #region ICollectionMethodContext<BEFinancialStatementsRetroaction> メンバ

        /// <summary>IPartsConditionコレクションプロパティ</summary>
        /// <value>更新/新規追加するために使用するIPartsConditionコレクションオブジェクト(このパーツマスタ用のタイプ)</value>
        public new List<BEFinancialStatementsRetroaction> Targets { get; set; }

        #endregion

        #region IRefMasterLock メンバ

        /// <summary>
        /// Explicit implementation that forwards to the context's own Condition, so code working
        /// through IRefMasterLock reads and writes the same condition.
        /// </summary>
        IBusinessEntityBase IRefMasterLock.Condition
        {
            get
            {
                return this.Condition;
            }
            set
            {
                this.Condition = value;
            }
        }
        #endregion
    }
}
