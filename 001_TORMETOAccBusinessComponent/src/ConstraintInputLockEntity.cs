/*
 * Base lock constraint for operations on Kmk and Bu records. Check runs CheckCore on the stored
 * Source and, for Update and the two combination-area check types, also on Target. CheckCore asks
 * the IMasterLockMethodContext to check each entity's lock state and calls SetError when that
 * state is not None. SetError records error 011, taking the operation word from the check type and
 * choosing one of three ErrorMessageConstraint formats by the message type. Subclasses override
 * CheckCore to find lock state elsewhere and reuse SetError, the constants and the two fields.
 */
using TORMETO.BusinessComponent;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;


namespace TORMETO.Acc.BusinessComponent
{
    /// =====================================================================
    /// <summary>
    /// 利用制限チェッククラス
    /// </summary>
    /// 
    /// <remarks>
    /// Entityによりチェックを行う。
    /// ロック対象となる可能性がある科目及び部門に
    /// 対する操作を行う場合の制約を満たしているかを
    /// 判定する。
    /// </remarks>
    /// =====================================================================
    internal class ConstraintInputLockEntity : IBusinessConstraint
    {

        #region 定数群

        /// <summary>エラー種類コード</summary>
        protected const string ErrorCode = "011";

        /// <summary>科目登録</summary>
        protected const string Register = "登録";
        /// <summary>科目削除</summary>
        protected const string Erase = "削除";
        /// <summary>科目承認</summary>
        protected const string Approve = "承認";
        /// <summary>科目未承認</summary>
        protected const string NotApprove = "承認解除";

        /// <summary>部門受入</summary>
        protected const string Receive = "合算データを受入";

        #endregion


        #region メンバ変数

        /// <summary>チェック種別</summary>
        protected ConstraintCheckType m_CheckType;

        /// <summary>メッセージ種別</summary>
        protected MessageType m_MessageType;

        #endregion

        #region メッセージ種別 列挙型

        /// =====================================================================
        /// <summary>
        /// メッセージ種別 列挙型
        /// </summary>
        /// 
        /// <remarks>
        /// マスタロックエラーメッセージの種別を定義する
        /// </remarks>
        /// =====================================================================
        public enum MessageType
        { 
            /// <summary>科目を表示エラーメッセージ</summary>
            Detailed,
            /// <summary>科目を非表示のエラーメッセージ</summary>
            Simple,
            /// <summary>領域結合用のエラーメッセージ</summary>
            CombinationArea
        }
        #endregion

        #region メソッド

        #region コンストラクタ

        /// =====================================================================
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// 
        /// <remarks>
        /// コンストラクタ
        /// </remarks>
        /// 
        /// <param name="checkType">チェックの種別</param>
        /// =====================================================================
        public ConstraintInputLockEntity(ConstraintCheckType checkType)
        {
            // m_MessageType is not set here, so it keeps its default value, Detailed, the first
            // enum member.
            m_CheckType = checkType;
        }

        /// =====================================================================
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// 
        /// <remarks>
        /// コンストラクタ
        /// </remarks>
        /// 
        /// <param name="checkType">チェックの種別</param>
        /// <param name="messageType">メッセージの指定</param>
        /// =====================================================================
        public ConstraintInputLockEntity(ConstraintCheckType checkType,MessageType messageType)
        {
            m_CheckType = checkType;
            m_MessageType = messageType;
        }
        #endregion

        #region エラー設定処理
        /// =====================================================================
        /// <summary>
        /// エラー設定処理
        /// </summary>
        /// 
        /// <remarks>
        /// エラー設定処理
        /// </remarks>
        /// 
        /// <param name="entity">ロック状態を確認したエンティティ</param>
        /// <param name="methodContext">メソッドコンテキスト</param>
        /// <param name="connectionMasterName">接続検索されたマスタ名</param>
        /// =====================================================================
        protected virtual void SetError(object entity,string connectionMasterName, BCMethodContext methodContext)
        {
            //登録
            string operateName = Register;

            //処理の判定
            switch (m_CheckType)
            {
                // Check types not listed, including Update, keep the default word 登録. For example,
                // Erase gives 削除 and CombinationAreaBu gives 合算データを受入.
                case ConstraintCheckType.Erase:
                    operateName = Erase;
                    break;
                case ConstraintCheckType.Approve:
                    operateName = Approve;
                    break;
                case ConstraintCheckType.NotApprove:
                    operateName = NotApprove;
                    break;
                case ConstraintCheckType.CombinationAreaKmk:
                case ConstraintCheckType.CombinationAreaBu:
                    operateName = Receive;
                    break;
            }


            //マスタ名称
            string masterName = methodContext.EntityName;//最初にEntity名を取得

            //Entity名称からマスタ名称の取得ができない場合はMethodContextから取得する。
            if (string.IsNullOrEmpty(masterName))
            {
                // MasterName is consulted only when EntityName is null or empty; if neither is
                // available, the name stays empty.
                BCMasterMethodContext masterContext = methodContext as BCMasterMethodContext;
                if (masterContext != null)
                {
                    masterName = masterContext.MasterName;
                }
            }

            //エラーメッセージ
            string errorMessage = string.Empty;

            //メッセージパターンによって処理を分ける
            switch (m_MessageType)
            {
                //領域結合用
                case MessageType.CombinationArea:
                    // Combination-area messages use only the locked master's name and the
                    // operation, not the entity's master name.
                    errorMessage = ErrorMessageConstraint.GetMasterLockMessage1(connectionMasterName, operateName);
                    break;

                //科目名を表示
                case MessageType.Detailed:
                    //処理名と科目名の取得

                    errorMessage = ErrorMessageConstraint .GetMasterLockMessage2(masterName, connectionMasterName, operateName);
                    // Detailed shows both the entity's master name and the locked master, 勘定科目 or
                    // 部門, with the operation word.
                    break;
                //科目名を非表示
                case MessageType.Simple:
                    //処理名のみ取得
                    IMasterCodeAndName target = entity as IMasterCodeAndName;                  
                    // Simple needs the entity to implement IMasterCodeAndName for its code and
                    // name. When a subclass passes a journal row, that row's own code and name
                    // appear.
                    errorMessage = ErrorMessageConstraint.GetMasterLockMessage3(masterName, target.Code, target.Name, operateName);
                    break;
            }

            //エラー設定する
            methodContext.SetConstraintError(ErrorCode, errorMessage);
        }


        #endregion
      
        #region 制約処理  

        /// =====================================================================
        /// <summary>
        /// 制約処理
        /// </summary>
        /// 
        /// <remarks>
        /// 制約処理
        /// </remarks>
        /// 
        /// <param name="entity">ロック状態を確認したエンティティ</param>
        /// <param name="methodContext">メソッドコンテキスト</param>
        /// 
        /// <returns>nullの場合False、エンティティがNullではないで科目と部門がともにnullの場合false、Lockチェック後ロックされていた場合false 上記以外は、True</returns>
        /// =====================================================================
        protected virtual bool CheckCore(object entity, BCMethodContext methodContext)
        {
            // The context is expected to implement IMasterLockMethodContext, whose CheckMasterLock
            // is called before each lock state is read.
            IMasterLockMethodContext context = methodContext as IMasterLockMethodContext;

            bool result = true;

            IKmkMasterLock kmkTarget = entity as IKmkMasterLock;
            IBuMasterLock buTarget = entity as IBuMasterLock;


            // A null entity, or one implementing neither lock interface, returns false without
            // recording an error; in Check this stops only the Target check.
            if (entity == null || ( kmkTarget == null && buTarget== null))
            {
                return false;
            }


            //科目
            if (kmkTarget != null)
            {
                // CheckMasterLock runs before KmkLockType is read, so the state tested is whatever
                // that call leaves on the entity.
                context.CheckMasterLock(kmkTarget);

                // Any state other than None blocks the operation, not only Locked.
                if (kmkTarget.KmkLockType != MasterLockType.None)
                {
                    SetError(entity, "勘定科目",methodContext);
                    // A Kmk lock returns here, so an entity implementing both interfaces reports
                    // at most one error and its Bu lock is not examined.
                    return false;
                }


            }

            //部門
            if (buTarget != null)
            {
                context.CheckMasterLock(buTarget);

                if (buTarget.BuLockType != MasterLockType.None)
                {
                    SetError(entity,"部門",methodContext);
                    return false;
                }

            }

            // Reaching here means each lock interface the entity implements showed None.
            return result;
        }

        #endregion

        #region IBusinessConstraint メンバ
        /// =====================================================================
        /// <summary>
        /// IBusinessConstraint メンバ
        /// </summary>
        /// 
        /// <remarks>
        /// IBusinessConstraint メンバ
        /// </remarks>
        /// 
        /// <inheritdoc />
        /// =====================================================================
        public void Check(BCMethodContext methodContext)
        {
            //削除、登録前に更新前Entity、最新Entity違う科目を持った
            if (methodContext.Source != null)
            {
                // A failed Source check, whether from a lock or from an entity without lock
                // interfaces, ends Check. The Target is then not examined, and at most one error
                // is recorded.
                if (CheckCore(methodContext.Source, methodContext) == false)
                {
                    return;
                }
            }

            //更新前Enitty,最新Entityが存在する時
            if (m_CheckType == ConstraintCheckType.Update || m_CheckType == ConstraintCheckType.CombinationAreaKmk || m_CheckType== ConstraintCheckType.CombinationAreaBu)
            {
                // For Update and the combination-area checks, both the stored and the new entity
                // must be free of locks. Other types, such as Erase, Approve or Register, look
                // only at Source.
                if (methodContext.Target != null)
                {
                    // The result is not needed, because CheckCore has already recorded any error
                    // on the context.
                    CheckCore(methodContext.Target, methodContext);
                }
            }


        }
        #endregion

        #endregion

    }
}
