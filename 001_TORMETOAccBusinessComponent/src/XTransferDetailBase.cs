/*
 * Coordinates several IXTransferDetailCore parts as one transfer step. The database is read once
 * through ReadTargetDataForDatabase, and the same list is handed to each core in CoreList, each of
 * which writes its own temporary file. On import, every core loads its file and adds its entities
 * to one shared list, which then goes to UpdateCore in a single call. Initialize must run first,
 * because it rebuilds CoreList through InitializeCoreList and initializes each core. Cores run in
 * list order, and the first one to fail ends the step with false.
 */
using System.Collections;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.TextFileTools;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 期間別科目残高などの処理を行う場合に使用する転送詳細の実装基底クラスです。
    /// </summary>
    internal abstract class XTransferDetailBase : ITransferDetail
    {
        #region Abstract メソッド

        /// <summary>
        /// 転送詳細基本クラスの一覧を初期化します。
        /// </summary>
        /// <br>Created on: 2007/05/11</br>
        protected abstract void InitializeCoreList();

        /// <summary>
        /// 対象となるデータをDBから取得します。
        /// </summary>
        /// <param name="businessResult">取得失敗理由を含むBusinessResult</param>
        /// <returns>対象データのリスト</returns>
        /// <br>Created on: 2007/05/11</br>
        protected abstract IList ReadTargetDataForDatabase(out BusinessResult businessResult);

        /// <summary>
        /// データの更新を行います。
        /// </summary>
        /// <param name="targetEntityList">対象エンティティのリスト</param>
        /// <param name="methodContext">メソッドコンテキスト</param>
        /// <returns>更新結果を含むBusinessResult</returns>
        /// <br>Created on: 2007/05/11</br>
        protected abstract BusinessResult UpdateCore(IList targetEntityList, BCTransferMethodContextBase methodContext);

        #endregion

        #region プロパティ
        #region 抽象プロパティ
        /// <summary>
        /// 処理対象のテーブル名を取得します。
        /// </summary>
        /// <returns>対象となるテーブル名</returns>
        /// <br>Created on: 2007/10/19</br>
        public abstract string TargetTableName { get; }
        #endregion
        #region Virtual プロパティ

        /// <summary>
        /// 詳細の情報を取得します。
        /// </summary>
        /// <br>Created on: 2007/12/07</br>
        public virtual string ProgressDetails
        {
            get { return "詳細未実装"; }
        }
        #endregion

        /// <summary>
        /// 転送詳細基本クラスの一覧を取得します。
        /// </summary>
        /// <br>Created on: 2007/12/03</br>
        protected List<IXTransferDetailCore> CoreList { get; private set; }
        #endregion

        #region コンストラクタ

        /// <summary>
        /// <see cref="XTransferDetailBase"/> インスタンスを初期化します。
        /// </summary>
        /// <br>Created on: 2007/05/11</br>
        public XTransferDetailBase()
        {
            // Empty until Initialize fills it. With no cores, OutputTempFile writes no files, and
            // Update finds nothing to update and returns true.
            CoreList = new List<IXTransferDetailCore>();
        }
        #endregion

        #region メソッド
        #region ITransferDetail メンバ
        /// <summary>
        /// クラスの初期設定処理を行います。
        /// </summary>
        /// <br>Created on: 2007/05/11</br>
        public void Initialize()
        {
            // Clearing first keeps a repeated Initialize from adding the same cores twice.
            CoreList.Clear();
            InitializeCoreList();
            // Cores are initialized only after InitializeCoreList has built the whole list.
            CoreList.ForEach(target => target.Initialize());
        }

        /// <summary>
        /// DBから取得したデータをもとにテキストファイルを作成します。
        /// </summary>
        /// <param name="methodContext">コンテキスト</param>
        /// <returns>処理結果</returns>
        /// <br>Created on: 2007/05/11</br>
        public bool OutputTempFile(BCTransferMethodContextBase methodContext)
        {
            BusinessResult businessResult;

            IList targetDataList = null;
            try
            {
                // businessResult is assigned through the out parameter; if the call throws
                // TormetoBCException, the catch returns before businessResult is read.
                targetDataList = ReadTargetDataForDatabase(out businessResult);
            }
            catch (TormetoBCException exception)
            {
                methodContext.SetDatabaseError(TargetTableName, exception);
                return false;
            }

            if (businessResult.Status == BusinessStatus.Error)
            {
                // Takes three characters from index 8 of ErrorCode, so "ABCDEFGH123" gives "123".
                // The code must be at least 11 characters long.
                methodContext.SetConstraintError(businessResult.ErrorCode.Substring(8, 3), businessResult.ErrorMessage);
                methodContext.BusinessResult.InnerResult = businessResult;
                return false;
            }
            // 各Coreの中でBEがXListに変更される
            if (CoreList.Exists(target => !target.OutputTempFile(targetDataList, methodContext)))
                return false;

            // Reached only when every core wrote its file. Exists stops at the first core that
            // returns false, so the cores after it do not run.
            return true;
        }

        /// <summary>
        /// 企業コードのテキストファイルをインポートし、データベースに書き込みます。
        /// </summary>
        /// <param name="methodContext">コンテキスト</param>
        /// <br>Created on: 2007/05/11</br>
        public bool Update(BCTransferMethodContextBase methodContext)
        {
            // Shared by all cores: each LoadData adds its merged entities here, in CoreList order.
            List<BusinessEntityBase> withoutXEntityList = new List<BusinessEntityBase>();
            // The first core whose LoadData fails stops the loop, and UpdateCore is then never
            // called, so entities already added by earlier cores are not written.
            if (CoreList.Exists(
                    target => !target.LoadData(methodContext, withoutXEntityList)))
                return false;

            // When no core added anything, the database is not touched and the step still
            // succeeds.
            if (withoutXEntityList.Count > 0)
            {
                BusinessResult businessResult = null;
                try
                {
                    // One UpdateCore call receives the combined entities of every core.
                    businessResult = UpdateCore(withoutXEntityList, methodContext);
                }
                catch (TormetoBCException exception)
                {
                    methodContext.SetDatabaseError(TargetTableName, exception);
                    return false;
                }

                if (businessResult.Status == BusinessStatus.Error)
                {
                    // Uses the same three-character cut from index 8 of ErrorCode as
                    // OutputTempFile.
                    methodContext.SetConstraintError(businessResult.ErrorCode.Substring(8, 3), businessResult.ErrorMessage);
                    methodContext.BusinessResult.InnerResult = businessResult;
                    return false;
                }
            }

            return true;
        }

        #endregion
        #endregion
    }
}
