/*
 * Holds the state for one component-settings operation: it loads the settings row through the
 * data-access factory, remembers the last journal date, and keeps the forbidden-entry list for
 * foreign-currency management in step with the domestic-transaction flag. Each Retrieve method
 * reads a list and keeps only its first entry, setting Source or SourceOriginal.
 * AdjustFCManageKmkHojo chooses to add or remove entries. Both paths read the current list,
 * resolve the two tax account IDs once per instance and cache them in the fields, then
 * batch-create or erase only the IDs that need it. Errors from other business components are
 * copied into BusinessResult and reported as false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.DataAccess;
using TORMETO.Services.Logging.Standard;


namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>コンポーネント設定メソッド用 メソッドコンテキストの規定クラス</summary>
    internal class BCCompMethodContext : BCMasterMethodContext
    {
        /// <summary>直前の計上日付</summary>
        private IntDate? m_LastJournalDate;

        /// <summary>仮払消費税ID</summary>
        private int m_KaribaraiZeiId;

        /// <summary>仮受消費税ID</summary>
        private int m_KariukeZeiId;

        /// <summary>コンポーネント設定の更新前ソースを設定または取得</summary>
        public BEComp SourceOriginal { get; set; }

        /// <summary>コード桁数変更種別を設定または取得</summary>
        public ChangeCodeLengthType ChangeCodeLengthType { get; set; }

        /// <summary>コード桁数を取得を設定または取得</summary>
        public int CodeLength { get; set; }

        /// <summary>「コンポーネント設定用 メソッドコンテキストの規定クラス」クラスの新しいインスタンスを初期化する。
        /// </summary>
        public BCCompMethodContext()
        {
        }

        /// <summary>「コンポーネント設定用 メソッドコンテキストの規定クラス」クラスの新しいインスタンスを初期化する。
        /// </summary>
        /// <param name="result">このコンテキストからの出力結果の受け皿</param>
        public BCCompMethodContext(BusinessResult result)
            : base(result)
        {
        }

        /// <summary>メソッドが処理を行う業務オブジェクト名</summary>
        public override string MasterName
        {
            // MasterName and EntityName return the same value, so the object processed and the
            // entity updated are the same.
            get { return BEComp.MasterName; }
        }

        /// <summary>メソッドの処理実行後に更新処理が実際に発生する対象の業務エンティティ名</summary>
        public override string EntityName
        {
            get { return BEComp.MasterName; }
        }

        /// <summary>排他ロックを発生させるオブジェクト名</summary>
        public override string LockName
        {
            get { return "Comp"; }
        }

        /// <summary>更新前コンポーネント設定(同一トランザクション内で
        /// 最終データチェックや二度読みの保護を行いたい場合はTrue)の取得</summary>
        /// <returns>処理結果 True:正常 False:異常</returns>
        public bool RetrieveOriginal()
        {
            // An empty result returns false without recording any error, so the caller decides how
            // to report a missing original.
            List<BEComp> entityList = DAFactory.Instance.CreateDAComp().SelectOriginal();
            if (0 < entityList.Count)
            {
                this.SourceOriginal = entityList[0];
                return true;
            }
            return false;
        }

        /// <summary>指定したキー情報に一致するコンポーネント設定を取得
        /// </summary>
        /// <param name="id">コンポーネント設定ID</param>
        /// <param name="forUpdate">同一トランザクション内で最終データチェックや
        /// 更新を伴う場合はTrue</param>
        /// <returns>処理結果 True:正常 False:異常</returns>
        public override bool Retrieve(int id, bool forUpdate)
        {
            // The row is chosen only by the forUpdate flag and the second flag; the first entry
            // returned is taken as the single settings row.
            List<BEComp> entityList = DAFactory.Instance.CreateDAComp().
                Select(forUpdate, false);
            if (0 < entityList.Count)
            {
                this.Source = entityList[0];
                return true;
            }
            return false;
        }

        /// <summary>最終のコンポーネント設定を取得(キャッシュしていなければ新規取得)
        /// </summary>
        /// <returns>処理結果 True:正常 False:異常</returns>
        public bool RetrieveCache()
        {
            // This differs from Retrieve only in the flags: no update lock, and the second flag is
            // true, which the summary calls a cached read.
            List<BEComp> entityList = DAFactory.Instance.CreateDAComp().Select(false, true);
            if (0 < entityList.Count)
            {
                this.Source = entityList[0];
                return true;
            }
            return false;
        }

        /// <summary>最終計上日付</summary>
        public IntDate LastJournalDate
        {
            // A null backing field reads as IntDate.Empty, and RetrieveLastJournalDate uses Empty
            // to mean "not loaded yet".
            get { return m_LastJournalDate == null ? IntDate.Empty : m_LastJournalDate.Value; }
            set { m_LastJournalDate = value; }
        }

        /// <summary>最終計上日付の月次ロック先取得
        /// (キャッシュしていなければ新規取得)</summary>
        /// <returns>処理結果 True:正常 False:異常</returns>
        public bool RetrieveLastJournalDate()
        {
            // A value that is already set is reused. If the lookup itself returns Empty, the next
            // call queries the journal component again.
            if (this.LastJournalDate != IntDate.Empty)
            {
                return true;
            }

            BusinessIntResult intResult = BCFactory.Instance.CreateBCJournal().GetLastJournalDate();
            if (intResult.Status == BusinessStatus.Error)
            {
                // The error code passed on is the remainder of the inner code from index 8, and
                // the inner result is kept for the caller to inspect.
                this.SetConstraintError(intResult.ErrorCode.Substring(8), intResult.ErrorMessage);
                this.BusinessResult.InnerResult = intResult;
                return false;
            }
            this.LastJournalDate = intResult.BusinessValue;
            return true;
        }

        /// <summary>外貨管理オプション使用可能フラグ</summary>
        public bool FCManageOptionEnabled { get; private set; }

        /// <summary>この事業者で外貨管理オプションが使用可能かを
        /// <see cref="FCManageOptionEnabled"/>に取得</summary>
        /// <returns>処理結果 True:正常 False:異常</returns>
        public bool RetrieveFCManageOptionEnabled()
        {
            // The flag is set to false and the method reports success without any lookup, so
            // FCManageOptionEnabled is false after every call.
            FCManageOptionEnabled = false;
            return true;
        }

        /// <summary>外貨管理の禁止科目補助情報を調整(追加または削除)</summary>
        /// <param name="modifyComp">変更されるコンポーネント設定</param>
        /// <returns>処理結果 True:正常 False:異常</returns>
        public bool AdjustFCManageKmkHojo(BEComp modifyComp)
        {
            // A true DomesticFCTransaction adds the tax account IDs to the forbidden list, and
            // false removes them. Either way, a failure in a helper stops here with its error
            // already recorded.
            if (modifyComp.DomesticFCTransaction)
            {
                // 外貨計上しない設定に変更(国内取引における外貨計上専用モードを使用する)場合は、禁止科目補助情報を追加する(SC-4400)
                if (!this.AddTaxKmkForFCManage(modifyComp))
                {
                    return false;
                }
            }
            else
            {
                // 外貨計上する設定に変更(国内取引における外貨計上専用モードを使用しない)場合は、禁止科目補助情報を削除する(SC-4400)
                if (!this.RemoveTaxKmkFromFCManage(modifyComp))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>外貨管理の禁止科目補助情報に消費科目情報を追加する</summary>
        /// <param name="modifyComp">変更されるコンポーネント設定</param>
        /// <returns>処理結果 True:正常 False:異常</returns>
        private bool AddTaxKmkForFCManage(BEComp modifyComp)
        {
            // A null list means the Find call failed and the error is already in BusinessResult.
            List<BEFCManageKmkHojo> fCManageKmkHojoList = GetKmkHojoList();
            if (fCManageKmkHojoList == null)
            {
                return false;
            }

            if (!RetrieveTaxKmk(modifyComp))
            {
                return false;
            }

            // 未登録の消費税科目のみを追加対象とする
            HashSet<int> existingKmkId = new HashSet<int>(fCManageKmkHojoList.Select(kmkHojo => kmkHojo.KmkId));
            List<int> kmkIdList = new List<int> { m_KaribaraiZeiId, m_KariukeZeiId };
            // Existing IDs are dropped. For example, if the list already holds m_KaribaraiZeiId,
            // only m_KariukeZeiId remains to create. If both are present, nothing is written and
            // the method returns true.
            kmkIdList.RemoveAll(kmkId => existingKmkId.Contains(kmkId));


            if (kmkIdList.Count == 0)
            {
                return true;
            }

            // Each new entry names the account alone, with HojoId and HsId set to 0.
            List<BEFCManageKmkHojo> targetList = kmkIdList.ConvertAll(kmkId => new BEFCManageKmkHojo()
            {
                KmkId = kmkId,
                HojoId = 0,
                HsId = 0
            });
            // 外貨管理禁止科目補助情報一覧を一括登録する
            BusinessEntityResult<List<BEFCManageKmkHojo>> resultBatchCreate = BCFactory.
                Instance.CreateBCFCManageKmkHojoInternal().
                BatchCreate_Internal(targetList);
            if (resultBatchCreate.Status == BusinessStatus.Error)
            {
                // Only three characters from index 8 of the inner error code are passed on, unlike
                // the remainder used for the journal-date error.
                this.SetConstraintError(resultBatchCreate.ErrorCode.Substring(8, 3), resultBatchCreate.ErrorMessage);
                this.BusinessResult.InnerResult = resultBatchCreate;
                return false;
            }
            return true;
        }

        /// <summary>外貨管理の禁止科目補助情報から消費科目情報を削除する</summary>
        /// <param name="modifyComp">変更されるコンポーネント設定</param>
        /// <returns>処理結果 True:正常 False:異常</returns>
        private bool RemoveTaxKmkFromFCManage(BEComp modifyComp)
        {
            List<BEFCManageKmkHojo> fCManageKmkHojoList = GetKmkHojoList();
            if (fCManageKmkHojoList == null)
            {
                return false;
            }

            if (!RetrieveTaxKmk(modifyComp))
            {
                return false;
            }

            // 登録済みの消費税科目のみを削除対象とする
            HashSet<int> existingKmkIdSet = new HashSet<int>(fCManageKmkHojoList.Select(kmkHojo => kmkHojo.KmkId));
            List<int> kmkIdList = new List<int> { m_KaribaraiZeiId, m_KariukeZeiId };
            // This is the reverse of the add path: IDs that are not in the list are dropped, so
            // Erase_Internal is called only for entries that exist. With neither present, the
            // method returns true without calling it.
            kmkIdList.RemoveAll(kmkId => !existingKmkIdSet.Contains(kmkId));

            if (kmkIdList.Count == 0)
            {
                return true;
            }

            // 外貨管理禁止科目補助情報一覧を削除する
            AccBusinessResult erase = BCFactory.Instance.
                CreateBCFCManageKmkHojoInternal().
                Erase_Internal(EntryItemType.Kmk, kmkIdList);
            if (erase.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(erase.ErrorCode.Substring(8, 3), erase.ErrorMessage);
                this.BusinessResult.InnerResult = erase;
                return false;
            }
            return true;
        }

        /// <summary>外貨管理の禁止科目補助情報一覧取得する</summary>
        /// <returns>外貨管理の禁止科目補助情報一覧</returns>
        private List<BEFCManageKmkHojo> GetKmkHojoList()
        {
            BusinessEntityResult<List<BEFCManageKmkHojo>> resultFind = BCFactory.Instance.
                CreateBCFCManageKmkHojo().
                Find(null);
            if (resultFind.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(resultFind.ErrorCode.Substring(8, 3), resultFind.ErrorMessage);
                this.BusinessResult.InnerResult = resultFind;
                return null;
            }

            return resultFind.Target;
        }

        /// <summary>消費税科目IDを取得する</summary>
        /// <param name="modifyComp">変更されるコンポーネント設定</param>
        private bool RetrieveTaxKmk(BEComp modifyComp)
        {
            // The cache counts only when both IDs are nonzero. Once they are set, later calls
            // reuse them even if another modifyComp has a different DefaultKmkAttributePattern,
            // and if only one is set, both are fetched again.
            if (m_KaribaraiZeiId != 0 && m_KariukeZeiId != 0)
            {
                return true;
            }

            // コンポーネント設定の勘定科目属性バターンに含まれる消費科目一覧と勘定科目情報一覧を取得する
            BEKmkCondition condition = new BEKmkCondition
            {
                KmkAttributeLinkNumberCollection = new List<int>()
                {
                    11150100,
                    12120420
                },
                KmkAttributeLinkNumberOperator = WhereQueryOperator.In,
                Pattern = modifyComp.DefaultKmkAttributePattern
            };
            // One query finds accounts whose link number is in either value, limited to the
            // settings' default attribute pattern.
            BusinessEntityResult<List<BEKmk>> resultTaxKmk = BCFactory.Instance.CreateBCKmk().Find(condition);
            if (resultTaxKmk.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(resultTaxKmk.ErrorCode.Substring(8, 3), resultTaxKmk.ErrorMessage);
                this.BusinessResult.InnerResult = resultTaxKmk;
                return false;
            }

            // Each ID is taken from the first account in the result whose link number matches,
            // using the same two numbers as the query condition.
            m_KaribaraiZeiId = resultTaxKmk.Target.Find(kmk => kmk.KmkAttributeLinkNumber == 11150100).Id;
            m_KariukeZeiId = resultTaxKmk.Target.Find(kmk => kmk.KmkAttributeLinkNumber == 12120420).Id;

            return true;
        }
    }
}
