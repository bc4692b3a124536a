/*
 * Drives a transfer split across a list of core objects. Initialize rebuilds the core list from
 * the subclass and initializes each core. OutputTempFile reads the rows from the database once and
 * hands the same list to every core for export. Update lets each core load its temporary file into
 * one shared list, and then a single UpdateCore call writes that list. Cores run in list order,
 * and the first failing core stops the rest.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.TextFileTools;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// Xデータからの移行詳細処理インターフェースのベースクラスです
    /// </summary>
    internal abstract class XTransferDetailBase<T> : ITransferDetail
    {
        #region プロパティ

        /// <summary>
        /// 移行詳細処理インターフェースのコアクラスのリストを保持します
        /// </summary>
        protected List<IXTransferDetailCore> CoreList { get; private set; }

        /// <summary>
        /// 対象テーブル名
        /// </summary>
        public abstract string TargetTableName { get; }

        /// <summary>
        /// 処理経過詳細
        /// </summary>
        public virtual string ProgressDetails
        {
            get
            {
                // Subclasses that do not override this report a fixed placeholder text.
                return "詳細未実装";
            }
        }

        #endregion

        #region 抽象メソッド

        /// <summary>
        /// 移行詳細処理インターフェースのコアクラスを初期化します
        /// </summary>
        protected abstract void InitializeCoreList();

        /// <summary>
        /// データベースから対象データを読み込む
        /// </summary>
        protected abstract BusinessEntityResult<List<T>> ReadTargetDataForDatabase();

        /// <summary>
        /// テーブルに対して、インサートする
        /// </summary>
        /// <param name="targetEntityList">テーブルに対して、インサートするためのデータリスト</param>
        /// <param name="methodContext">ジョブコントキスト</param>
        protected abstract BusinessResult UpdateCore(List<T> targetEntityList, BCTransferMethodContextBase methodContext);

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public XTransferDetailBase()
        {
            // The list exists from construction but stays empty until Initialize calls
            // InitializeCoreList.
            CoreList = new List<IXTransferDetailCore>();
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 初期化を行う
        /// </summary>
        public void Initialize()
        {
            // Clearing first lets Initialize run again without keeping cores from an earlier call.
            // Cores are initialized only after the subclass has added them all.
            CoreList.Clear();
            InitializeCoreList();
            CoreList.ForEach(target => target.Initialize());
        }

        /// <summary>
        /// 対象データを一時ファイルに出力する
        /// </summary>
        /// <param name="methodContext">ジョブコントキスト</param>
        /// <returns>成功した場合はtrue</returns>
        public bool OutputTempFile(BCTransferMethodContextBase methodContext)
        {
            BusinessEntityResult<List<T>> dataListResult = null;
            try
            {
                // Only TormetoBCException is caught here, and it is recorded as a database error
                // for TargetTableName; a returned error status is handled below.
                dataListResult = ReadTargetDataForDatabase();
            }
            catch (TormetoBCException ex)
            {
                methodContext.SetDatabaseError(TargetTableName, ex);
                return false;
            }
            if (dataListResult.Status == BusinessStatus.Error)
            {
                // Three characters from index 8 of the ErrorCode become the constraint error code,
                // and the failed result is attached as the inner result.
                methodContext.SetConstraintError(dataListResult.ErrorCode.Substring(8, 3), dataListResult.ErrorMessage);
                methodContext.BusinessResult.InnerResult = dataListResult;
                return false;
            }

            var targetDataList = dataListResult.Target;

            // Exists stops at the first core whose OutputTempFile returns false, so later cores
            // write no file.
            if (CoreList.Exists(target => !target.OutputTempFile(targetDataList, methodContext)))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// テーブル対してのデータをインサートする
        /// </summary>
        /// <param name="methodContext">ジョブコントキスト</param>
        /// <returns>成功した場合はtrue</returns>
        public bool Update(BCTransferMethodContextBase methodContext)
        {
            var targetEntityList = new List<T>();

            // All cores add into the same targetEntityList. A core that fails to load stops the
            // rest, and UpdateCore is never called.
            if (CoreList.Exists(target => !target.LoadData(methodContext, targetEntityList)))
            {
                return false;
            }

            // With no loaded rows, the database is left untouched and true is returned, unless a
            // subclass overrides IsTargetCountZeroUpdate to return true.
            if (IsTargetCountZeroUpdate || targetEntityList.Count > 0)
            {
                BusinessResult businessResult = null;
                try
                {
                    businessResult = UpdateCore(targetEntityList, methodContext);
                }
                catch (TormetoBCException ex)
                {
                    methodContext.SetDatabaseError(TargetTableName, ex);
                    return false;
                }
                if (businessResult.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(businessResult.ErrorCode.Substring(8, 3), businessResult.ErrorMessage);
                    methodContext.BusinessResult.InnerResult = businessResult;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 取り込み対象が0件の場合も更新処理を行うかどうか
        /// </summary>
        protected virtual bool IsTargetCountZeroUpdate
        {
            get
            {
                return false;
            }
        }
        #endregion
    }
}
