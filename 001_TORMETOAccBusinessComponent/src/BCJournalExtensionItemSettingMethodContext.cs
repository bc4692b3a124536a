/*
 * Reads and saves the fixed set of journal extension item settings. A save runs
 * CheckConstraintsModify and then ExecuteModify. The checks require Targets to hold exactly twenty
 * entries with distinct standard order numbers, and the caller must hold the lock on record 0 of
 * JournalExtensionItemSetting. The save merges Targets into the stored rows, deletes the stored
 * rows and inserts the merged list. A read runs CheckConstraintsGet and then ExecuteGet with the
 * same forUpdate flag, taking all locks first when that flag is true. Two comparers order entries
 * by StandardOrderNumber for merging and by OrderNumber for the returned list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 伝票拡張項目設定クラスのメソッドコンテキストクラス
    /// </summary>
    internal class BCJournalExtensionItemSettingMethodContext : BCMasterMethodContext, ICollectionMethodContext<BEJournalExtensionItemSetting>
    {

        /// <summary>
        /// マスタ名
        /// </summary>
        public override string EntityName
        {
            get
            {
                return "伝票拡張項目設定";
            }
        }

        /// <summary>
        /// テーブルロック名
        /// </summary>
        public override string LockName
        {
            get
            {
                // This is the same name that the lock constraint below uses for its exclusive
                // record.
                return "JournalExtensionItemSetting";
            }
        }

        /// <summary>
        /// 入出力用
        /// </summary>
        public List<BEJournalExtensionItemSetting> Targets { get; set; }

        /// <summary>
        /// 項数
        /// </summary>
        private const int MaxJournalExtensionItemCount = 20;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">処理結果</param>
        public BCJournalExtensionItemSettingMethodContext(BusinessResult result) : base(result) { }


        #region 処理メソッド


        /// <summary>
        /// 登録時の制約チェック
        /// </summary>
        public BusinessEntityResult<List<BEJournalExtensionItemSetting>> CheckConstraintsModify()
        {
            List<IBusinessConstraint> constraints = new List<IBusinessConstraint>();
            constraints.Add(new ExceptionConstraintCollectionNotNull<BEJournalExtensionItemSetting>());  //必須チェック
            constraints.Add(new ExceptionConstraintCollectionSpec<BEJournalExtensionItemSetting>());      //仕様チェック
            // The count check runs before the duplicate check, and both run before the lock check.
            // The merge in ExecuteModify pairs rows by index and relies on this count of twenty.
            constraints.Add(new ExceptionConstraintJournalExtensionItemCount());
            constraints.Add(new ExceptionConstraintDuplicateStandardOrderNumber());
            constraints.Add(new ExceptionConstraintJournalExtensionItemSettingLocked());
            return (BusinessEntityResult<List<BEJournalExtensionItemSetting>>)CheckConstraints(constraints);
        }

        /// <summary>
        /// 伝票拡張項目設定情報を登録します。
        /// </summary>
        /// <returns></returns>
        public List<BEJournalExtensionItemSetting> ExecuteModify()
        {
            //稼働中(UserId=0)の伝票拡張項目設定を削除(UserIdはINSERT文で自動採番されるため、UPDATE文が使用できない)
            DAJournalExtensionItemSetting dalJournalExtensionItemSetting = DAFactory.Instance.CreateDAJournalExtensionItemSetting();
            // Stored rows are read without update locking. They supply the Customizable flag and
            // every field that Targets does not override.
            List<BEJournalExtensionItemSetting> registeredSettingList = dalJournalExtensionItemSetting.Select(false);

            // The merge must run before Delete, because it needs the stored rows that Delete
            // removes.
            List<BEJournalExtensionItemSetting> adjustedSettingList = CreateAdjustedJournalExtensionItemSettingList(registeredSettingList);

            dalJournalExtensionItemSetting.Delete();

            //伝票拡張項目設定を登録
            List<BEJournalExtensionItemSetting> dataList = dalJournalExtensionItemSetting.BatchInsert(adjustedSettingList);

            //並び順で並び替え
            dataList.Sort(new OrderNumberCompaper());
            // The rows returned by BatchInsert are sorted by OrderNumber, so the caller receives
            // them in that order rather than in standard order.
            return dataList;
        }

        /// <summary>
        /// 登録済みの伝票拡張項目設定のうち「会社カスタムが可(Customizable=true)」のものを、設定画面情報で上書きを行った上で返します。
        /// </summary>
        /// <param name="registeredSettingList">登録済みの伝票拡張項目設定</param>
        /// <returns></returns>
        private List<BEJournalExtensionItemSetting> CreateAdjustedJournalExtensionItemSettingList(List<BEJournalExtensionItemSetting> registeredSettingList)
        {
            // Both lists are sorted in place by StandardOrderNumber, so index i holds the same
            // rank in each. This also reorders the caller's Targets list.
            registeredSettingList.Sort(new StandardOrderNumberCompaper());
            Targets.Sort(new StandardOrderNumberCompaper());
            for (int i = 0; i < registeredSettingList.Count; i++)
            {
                BEJournalExtensionItemSetting registeredSetting = registeredSettingList[i];
                // Example: if the stored row ranked third in standard order is customizable, it
                // takes Name, OrderNumber and Visible from the third sorted target. A
                // non-customizable row keeps all its stored values, whatever Targets holds at that
                // index.
                if (registeredSetting.Customizable == true)
                {
                    BEJournalExtensionItemSetting targetSetting = Targets[i];
                    registeredSetting.Name = targetSetting.Name;
                    registeredSetting.OrderNumber = targetSetting.OrderNumber;
                    registeredSetting.Visible = targetSetting.Visible;
                }
            }
            // The stored entities themselves are changed and returned; no new list or new objects
            // are created.
            return registeredSettingList;
        }

        /// <summary>
        /// 取得時の制約チェックを行います。
        /// </summary>
        /// <param name="forUpdate">更新チェック用のデータかどうかを指定します。</param>
        /// <returns></returns>
        public BusinessEntityWithLockResult<List<BEJournalExtensionItemSetting>> CheckConstraintsGet(bool forUpdate)
        {
            // With forUpdate, all locks are begun through ConstraintBeginAllLocks. Otherwise an
            // empty result is returned and no constraint runs.
            if (forUpdate)
            {
                return (BusinessEntityWithLockResult<List<BEJournalExtensionItemSetting>>)
                    CheckConstraint(new ConstraintBeginAllLocks());
            }
            else
            {
                return new BusinessEntityWithLockResult<List<BEJournalExtensionItemSetting>>();
            }
        }

        /// <summary>
        ///  伝票拡張項目設定を取得し、戻り値として返します。
        /// </summary>
        /// <param name="forUpdate">更新チェック用のデータかどうかを指定します。</param>
        /// <returns></returns>
        public List<BEJournalExtensionItemSetting> ExecuteGet(bool forUpdate)
        {
            DAJournalExtensionItemSetting dalJournalExtensionItemSetting = DAFactory.Instance.CreateDAJournalExtensionItemSetting();
            // forUpdate is passed to Select, which pairs the read with the locks taken in
            // CheckConstraintsGet.
            List<BEJournalExtensionItemSetting> targetList = dalJournalExtensionItemSetting.Select(forUpdate);
            return targetList;
        }

        #endregion


        #region 制約条件


        /// <summary>
        /// 対象データが固定数であることをチェックします。
        /// </summary>
        private class ExceptionConstraintJournalExtensionItemCount : IBusinessConstraint
        {

            /// <summary>
            /// 制約条件をチェックします。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            public void Check(BCMethodContext methodContext)
            {
                BCJournalExtensionItemSettingMethodContext baseMethodContext = methodContext as BCJournalExtensionItemSettingMethodContext;
                if (methodContext as BCJournalExtensionItemSettingMethodContext == null)
                {
                    throw AccExceptionFactory.CreateArgumentException("methodContext");
                }

                if (baseMethodContext.Targets == null)
                {
                    throw AccExceptionFactory.CreateInvalidOperationException("Targets");
                }

                // Example: nineteen or twenty-one entries both throw; only exactly twenty pass.
                if (baseMethodContext.Targets.Count != MaxJournalExtensionItemCount)
                {
                    throw new TormetoBCException(string.Format(@"伝票拡張項目設定の項目数が不正です。"));
                }
            }
        }

        /// <summary>
        /// 対象データの「標準の並び順」に重複する値が無いことをチェックします。
        /// </summary>
        private class ExceptionConstraintDuplicateStandardOrderNumber : IBusinessConstraint
        {
            /// <summary>
            /// 制約条件をチェックします。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            public void Check(BCMethodContext methodContext)
            {
                BCJournalExtensionItemSettingMethodContext baseMethodContext = methodContext as BCJournalExtensionItemSettingMethodContext;
                if (methodContext as BCJournalExtensionItemSettingMethodContext == null)
                {
                    throw AccExceptionFactory.CreateArgumentException("methodContext");
                }

                if (baseMethodContext.Targets == null)
                {
                    throw AccExceptionFactory.CreateInvalidOperationException("Targets");
                }

                // Distinct removes repeated values. With twenty entries numbered 1 to 19 plus a
                // second 5, the distinct count is 19, which differs from 20, so the check throws.
                IEnumerable<short> StandardOrderNumbers = baseMethodContext.Targets.Select(target => target.StandardOrderNumber).Distinct();
                if (baseMethodContext.Targets.Count() != StandardOrderNumbers.Count())
                {
                    throw new TormetoBCException(string.Format(@"標準の並び順が重複しています。"));
                }
            }
        }

        /// <summary>
        /// 対象の伝票拡張項目設定がLock中であるかどうかを確認します。
        /// </summary>
        private class ExceptionConstraintJournalExtensionItemSettingLocked : IBusinessConstraint
        {
            /// <summary>
            /// 制約条件をチェックします。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            public void Check(BCMethodContext methodContext)
            {
                // The context is not read here. The check asks whether the caller holds record 0
                // under the same name that LockName returns.
                BEExclusiveRecord record = new BEExclusiveRecord("JournalExtensionItemSetting", 0);
                BusinessBoolResult lockResult = BCCommonFactory.Instance.CreateBCExclusiveRecord().IsCallerLocking(record, true);
                // A failed query and a false answer are treated the same way: both throw the
                // not-locked error.
                if (lockResult.Status == BusinessStatus.Error || lockResult.BusinessValue == false)
                {
                    throw new TormetoBCException(ErrorMessageException.GetNotLocked);
                }
            }
        }

        #endregion

        /// <summary>
        /// BEJournalExtensionItemSetting型リストの「標準の並び順」に昇順でソートするためのIComparerです。
        /// </summary>
        private class StandardOrderNumberCompaper : IComparer<BEJournalExtensionItemSetting>
        {
            /// <summary>
            /// 標準の並び順での昇順ソートを行います。
            /// </summary>
            /// <param name="x">リスト要素</param>
            /// <param name="y">リスト要素</param>
            public int Compare(BEJournalExtensionItemSetting x, BEJournalExtensionItemSetting y)
            {
                // StandardOrderNumber is a short, so the subtraction is done in int and cannot
                // overflow. A negative result puts x first.
                return x.StandardOrderNumber - y.StandardOrderNumber;
            }
        }

        /// <summary>
        /// BEJournalExtensionItemSetting型リストの「並び順」に昇順でソートするためのIComparerです。
        /// </summary>
        private class OrderNumberCompaper : IComparer<BEJournalExtensionItemSetting>
        {
            /// <summary>
            /// 並び順での昇順ソートを行います。
            /// </summary>
            /// <param name="x">リスト要素</param>
            /// <param name="y">リスト要素</param>
            public int Compare(BEJournalExtensionItemSetting x, BEJournalExtensionItemSetting y)
            {
                // Uses the same subtraction as the standard-order comparer, ordering ascending by
                // OrderNumber for the list returned from ExecuteModify.
                return x.OrderNumber - y.OrderNumber;
            }
        }
    }
}
