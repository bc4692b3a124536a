/*
 * Hands out the framework's common business components through one shared factory object. Callers
 * take Instance and call a Create method. Each method asks the inherited CreateInstance for a
 * component typed by its interface and names the concrete class to build, so callers depend only
 * on the interface. The factory holds no state besides its own single instance.
 */
namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 共通ビジネスコンポーネントを作成するファクトリーです。
    /// </summary>
    public class BCCommonFactory : DAFactoryBase
    {
        #region フィールド

        /// <summary>
        /// Built once during type initialization and never replaced, so every caller of Instance
        /// gets the same factory object.
        /// </summary>
        private static readonly BCCommonFactory s_Instance = new BCCommonFactory();

        #endregion

        #region プロパティ

        /// <summary>ファクトリーのインスタンスを取得します。</summary>
        public static BCCommonFactory Instance
        {
            get { return s_Instance; }
        }

        #endregion

        #region メソッド

        /// <summary>排他レコードのビジネスコンポーネントを作成します。</summary>
        public IBCExclusiveRecord CreateBCExclusiveRecord()
        {
            // Every Create method has the same shape: the first type argument is what the caller
            // receives and the second is the class behind it. A new component needs one more
            // method like this.
            return CreateInstance<IBCExclusiveRecord, BCExclusiveRecord>();
        }

        /// <summary>同期ロックのビジネスコンポーネントを作成します。</summary>
        public IBCSyncProcess CreateBCSyncProcess()
        {
            return CreateInstance<IBCSyncProcess, BCSyncProcess>();
        }

        /// <summary>操作ログのビジネスコンポーネントを作成します。</summary>
        public IBCOperationLog CreateBCOperationLog()
        {
            return CreateInstance<IBCOperationLog, BCOperationLog>();
        }

        /// <summary>システムユーザーのビジネスコンポーネントを作成します。</summary>
        public IBCCommonSystemUser CreateBCCommonSystemUser()
        {
            return CreateInstance<IBCCommonSystemUser, BCCommonSystemUser>();
        }

        /// <summary>データ領域のビジネスコンポーネントを作成します。</summary>
        public IBCCommonDataArea CreateBCCommonDataArea()
        {
            return CreateInstance<IBCCommonDataArea, BCCommonDataArea>();
        }

        /// <summary>領域ユーザーのビジネスコンポーネントを作成します。</summary>
        public IBCCommonAreaUser CreateBCCommonAreaUser()
        {
            return CreateInstance<IBCCommonAreaUser, BCCommonAreaUser>();
        }

        /// <summary>データベース管理のビジネスコンポーネントを作成します。</summary>
        public IBCDatabaseManager CreateBCDatabaseManager()
        {
            return CreateInstance<IBCDatabaseManager, BCDatabaseManager>();
        }

        /// <summary>排他処理のビジネスコンポーネントを作成します。</summary>
        public IBCExclusiveProcess CreateBCExclusiveProcess()
        {
            return CreateInstance<IBCExclusiveProcess, BCExclusiveProcess>();
        }

        /// <summary>運用状況のビジネスコンポーネントを作成します。</summary>
        public IBCCommonOperationStatus CreateBCCommonOperationStatus()
        {
            return CreateInstance<IBCCommonOperationStatus, BCCommonOperationStatus>();
        }

        #endregion
    }
}
