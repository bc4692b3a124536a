/*
 * Supports bulk modification of departments. The constructor stores the method code and the list
 * of departments to change as Targets. ValidateConstraints passes a fixed list of checks to
 * CheckConstraints, and Execute clears HsId on every target before one batch update. The two
 * nested checks both call RetrieveSourceList, which loads the stored rows once, in chunks produced
 * by DACommonTool.SplitCollection. ConstraintUpdateBuList points the context's Target and Source
 * at each target and its stored row in turn, then sets both back to null.
 */
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// マスタメンテ（部門一括修正）用メソッドコンテキストクラスです。
    /// </summary>
    internal class BCBuModifyOperationMethodContext : BCMasterMethodContext, ICollectionMethodContext<BEBu>
    {
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public BCBuModifyOperationMethodContext() : base() { }

        /// <summary>
        /// Resultを含んだコンストラクタ。
        /// </summary>
        /// <param name="result">Result。</param>
        /// <param name="methodCode">メソッドコード</param>
        /// <param name="beBuList">部門のリスト</param>
        public BCBuModifyOperationMethodContext(BusinessResult result, string methodCode, List<BEBu> beBuList)
            : base(result)
        {
            this.MethodCode   = methodCode;
            this.Targets      = beBuList;
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// エンティティの日本語名。
        /// </summary>
        /// <remarks>メッセージ定義と同じである必要がある点に注意されたい。</remarks>
        public override string EntityName
        {
            get { return "部門"; }
        }

        /// <summary>
        /// 排他管理で使用する別名。
        /// </summary>
        public override string LockName
        {
            get { return "Bu"; }
        }

        /// <summary>
        /// 複数の部門取得メソッドです。
        /// </summary>
        public List<BEBu> SourceList { get; set; }

        /// <summary>
        /// 複数の部門の取得を行います。
        /// </summary>
        /// <returns>処理が成功かどうか。</returns>
        public bool RetrieveSourceList()
        {
            //既に取得されているときは取得しない
            if (this.SourceList != null) return true;

            //取得条件
            BEBuCondition condition = new BEBuCondition();
            // The In operator makes the query match any Id in IdCollection, which is filled per
            // chunk below.
            condition.IdOperator = WhereQueryOperator.In;

            this.SourceList = new List<BEBu>();
            List<List<int>> splitIdList = DACommonTool.SplitCollection<int>(
                        this.Targets.ConvertAll(beBu => beBu.Id));

            foreach (List<int> idList in splitIdList)
            {
                // The same condition is reused for every chunk, so the previous chunk's Ids are
                // cleared first.
                condition.IdCollection.Clear();
                condition.IdCollection.AddRange(idList);
                List<BEBu> sourceList = DAFactory.Instance.CreateDABu().Select(condition);

                this.SourceList.AddRange(sourceList);
            }

            // This returns true even when some Ids found no row; ConstraintExistBuList is the
            // check that reports those.
            return true;
        }

        /// <summary>
        /// 対象部門。
        /// </summary>
        public List<BEBu> Targets { get; set; }
        #endregion

        #region 更新系メソッド
        /// <summary>
        /// 制約条件のチェック
        /// </summary>
        /// <returns>チェック結果</returns>
        public BusinessResult ValidateConstraints()
        {
            List<IBusinessConstraint> constraintList
                    = new List<IBusinessConstraint>();
            // The checks are handed to CheckConstraints in this order: null collection, entity
            // spec, lock with AllIdLocked set, existence, then update conflicts.
            constraintList.Add(new ExceptionConstraintCollectionNotNull<BEBu>());
            constraintList.Add(new ExceptionConstraintCollectionSpec<BEBu>());
            constraintList.Add(new ExceptionConstraintLocked() { AllIdLocked = true });
            // The update check looks up every target by Id in the loaded rows and throws
            // KeyNotFoundException for an Id that has no row. The existence check, listed before
            // it, reports such Ids with error "003".
            constraintList.Add(new ConstraintExistBuList());
            constraintList.Add(new ConstraintUpdateBuList());
            return this.CheckConstraints(constraintList);
        }

        /// <summary>
        /// 更新処理の実行
        /// </summary>
        /// <returns>エラー時は Null が返ります</returns>
        public List<BEBu> Execute()
        {
            // HsId is set to 0 on the caller's own entity objects before the update.
            this.Targets.ForEach(beBu => beBu.HsId = 0);

            int count = 0;
            DABu daBu = DAFactory.Instance.CreateDABu();
            // The result list is returned as BatchUpdateOperation gives it; the summary states it
            // is null on error.
            List<BEBu> results = daBu.BatchUpdateOperation(this.Targets, ref count);

            return results;
        }
        #endregion

        #region バリデートメソッド
        /// <summary>
        /// 複数部門が存在するかをチェック。
        /// </summary>
        private sealed class ConstraintExistBuList : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                // A context of another type, or a failed load, ends the check without reporting an
                // error.
                var bcContext = methodContext as BCBuModifyOperationMethodContext;
                if (bcContext == null
                    || !bcContext.RetrieveSourceList())
                {
                    return;
                }

                //対象部門の中から取得できなかった最初のレコードを取得
                BEBu notExists = bcContext.Targets.Find(
                    target => !bcContext.SourceList.Exists(source
                        => source.Id == target.Id));

                //null でなければ見つからなかったことを意味する
                if (notExists != null)
                {
                    // Only the first target with no stored row is reported, with code "003". For
                    // Targets with Ids 1, 2 and 3 and stored rows 1 and 3, Id 2 is reported.
                    bcContext.SetConstraintError("003",
                        ErrorMessageConstraint.GetNotExistMessage3("部門", notExists));
                }
            }
        }

        /// <summary>
        /// 一括変更後の項目で重複しているものがあるかチェック。
        /// </summary>
        private sealed class ConstraintUpdateBuList : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                var bcContext = methodContext as BCBuModifyOperationMethodContext;
                if (bcContext == null
                    || !bcContext.RetrieveSourceList())
                {
                    return;
                }

                // ToDictionary needs distinct Ids in SourceList; a repeated Id throws
                // ArgumentException.
                var srcDictionary = bcContext.SourceList.ToDictionary(beBu => beBu.Id);

                ConstraintUpdate constraint = new ConstraintUpdate();
                //更新された対象部門の中で重複しているかをチェック
                foreach (var beBu in bcContext.Targets)
                {
                    // ConstraintUpdate reads Target and Source from the context, so each edited
                    // department is paired here with its stored row.
                    methodContext.Target = beBu;
                    methodContext.Source = srcDictionary[beBu.Id];

                    if (methodContext.CheckConstraint(constraint).Status == BusinessStatus.Error)
                    {
                        methodContext.SetConstraintError("004",
                            ErrorMessageConstraint.GetUpdateMessage3("部門", beBu));
                        // Only the first conflicting department is reported, with code "004", and
                        // the loop stops there.
                        break;
                    }
                }

                // Target and Source are cleared so the context no longer points at the last pair
                // checked.
                methodContext.Target = null;
                methodContext.Source = null;
            }
        }
        #endregion
    }
}
