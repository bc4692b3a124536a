/*
 * Holds small IBusinessConstraint implementations checked against a BCMethodContext. Classes whose
 * names start with ExceptionConstraint stop the call by throwing TormetoBCException with the
 * Warning log type. ConstraintUniqueAreaUserId and ConstraintReferenceToSysUser instead record a
 * coded error on the context through SetConstraintError and let processing continue. The checks
 * cover null or invalid condition and entity objects, the deletable flag on masters, existence, a
 * from/to date range, area-user uniqueness, the system-user reference, and whether the caller
 * holds the exclusive locks needed to edit a beginning balance. Some of them read state left on
 * the context by earlier steps, such as Source, SysUserSource or Hojo, and
 * ConstraintUniqueAreaUserId writes Source for the constraints that follow.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BusinessComponent;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    #region Control Condition
    /// =====================================================================
    /// <summary>
    /// 条件指示
    /// </summary>
    /// 
    /// <remarks>
    /// 条件指示がNULLならば例外処理にします。
    /// </remarks>
    /// =====================================================================
    internal sealed class ExceptionConstraintConditionNotNull : IBusinessConstraint
    {
        /// <summary>
        /// No placeholder, so the message never says which condition was missing;
        /// ExceptionConstraintAnyConditionNotNull is the variant that names it.
        /// </summary>
        private const string ErrorMessage = "指定した条件指示に 'null' が指定されています。";

        #region IBusinessConstraint メンバ

        /// =====================================================================
        /// <summary>
        /// 条件指示Nullチェック
        /// </summary>
        /// 
        /// <remarks>
        ///  条件指示Nullチェック
        /// </remarks>
        /// 
        /// <inheritdoc />
        /// =====================================================================
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            // Only the presence of Condition is tested here; its contents are left to
            // ExceptionConstraintCondition or to the entity checks.
            if (methodContext.Condition == null)
                throw new TormetoBCException(ErrorMessage, EventLogEntryType.Warning);
        }

        #endregion
    }

    /// =====================================================================
    /// <summary>
    /// 条件指示(汎用)
    /// </summary>
    /// 
    /// <remarks>
    /// 条件指示(汎用)がNULLならば例外処理にします。
    /// </remarks>
    /// =====================================================================
    internal sealed class ExceptionConstraintAnyConditionNotNull : IBusinessConstraint
    {
        /// <summary>
        /// Used only in the message text; the test itself still looks at methodContext.Condition,
        /// not at anything this name refers to.
        /// </summary>
        private readonly string m_ConditionName;

        private string ErrorMessage
        {
            get
            {
                // Built on each read. A null conditionName formats as an empty string, giving
                // 指定したに 'null' が指定されています。
                return string.Format("指定した{0}に 'null' が指定されています。", m_ConditionName);
            }
        }

        /// =====================================================================
        /// <summary>
        /// 条件指示(汎用)Nullチェックの生成
        /// </summary>
        /// 
        /// <remarks>
        /// 条件指示(汎用)Nullチェックの生成
        /// </remarks>
        /// 
        /// <param name="conditionName">条件指示名</param>
        /// =====================================================================
        public ExceptionConstraintAnyConditionNotNull(string conditionName)
        {
            m_ConditionName = conditionName;
        }

        #region IBusinessConstraint メンバ
        /// =====================================================================
        /// <summary>
        /// 条件指示(汎用)Nullチェック
        /// </summary>
        /// 
        /// <remarks>
        ///  条件指示(汎用)Nullチェック
        /// </remarks>
        /// 
        /// <inheritdoc />
        /// =====================================================================
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            if (methodContext.Condition == null)
                throw new TormetoBCException(ErrorMessage, EventLogEntryType.Warning);
        }

        #endregion
    }

    /// =====================================================================
    /// <summary>
    /// メソッドにて条件指示に対するデリゲート制約。
    /// </summary>
    /// 
    /// <remarks>
    /// チェック方法は、タグデリゲート制約と同じ。
    /// </remarks>
    /// 
    /// =====================================================================
    internal sealed class ExceptionConstraintCondition : IBusinessConstraint
    {
        /// <summary>
        /// The predicate run by Check; when it is null the check always passes.
        /// </summary>
        private Func<bool> m_CheckMethod;
        private readonly string m_EntityName;
                
        /// =====================================================================
        /// <summary>
        /// 条件指示クラスのデリケート制約の生成
        /// </summary>
        /// 
        /// <remarks>
        /// 条件指示クラスのデリケート制約の生成
        /// </remarks>
        /// 
        /// <param name="method">メソッド</param>
        /// =====================================================================
        public ExceptionConstraintCondition(Func<bool> method)
        {
            m_CheckMethod = method;
            // Default noun for the message when the caller gives no entity name.
            m_EntityName = "条件指示";
        }

        /// =====================================================================
        /// <summary>
        /// 条件指示クラスのデリケート制約の生成
        /// </summary>
        /// 
        /// <remarks>
        /// 条件指示クラスのデリケート制約の生成
        /// </remarks>
        /// 
        /// <param name="method">メソッド</param>
        /// <param name="entityName">エンティティ名</param>
        /// =====================================================================
        public ExceptionConstraintCondition(Func<bool> method, string entityName)
        {
            m_CheckMethod = method;
            m_EntityName = entityName;
        }
        #region IBusinessConstraint メンバ
        /// =====================================================================
        /// <summary>
        /// デリケート制約チェック
        /// </summary>
        /// 
        /// <remarks>
        /// デリケート制約チェック
        /// </remarks>
        /// 
        /// <inheritdoc />
        /// =====================================================================
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            // A true result or a missing delegate lets the call continue; only an explicit false
            // throws.
            if (m_CheckMethod != null && m_CheckMethod() == false)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("指定した{0}の内容に誤りがあります。", m_EntityName);
                sb.AppendLine();
                // The detail lines come from the context's Condition, not from the delegate, so
                // Condition has to be set whenever the delegate can return false.
                sb.Append(methodContext.Condition.GetInvalidMessage());
                throw new TormetoBCException(sb.ToString(), EventLogEntryType.Warning);
            }
        }

        #endregion
    }
    #endregion

    #region Entity

    /// =====================================================================
    /// <summary>
    /// エンティティ制約
    /// </summary>
    /// 
    /// <remarks>
    /// エンティティ制約
    /// </remarks>
    /// =====================================================================
    internal sealed class ExceptionConstraintEntityNotNull : IBusinessConstraint
    {
        /// <summary>制約をかける対象となるEntityを識別するEnumです。</summary>
        public enum CheckEntityType
        {
            /// <summary>条件指示です。</summary>
            Condition,
            /// <summary>部門の設定情報です。</summary>
            BuCondition,
        }

        /// <summary>
        /// Only chooses the wording of the message through EntityName; it has no effect on what is
        /// tested.
        /// </summary>
        private readonly CheckEntityType m_CheckEntityType;
        /// <summary>
        /// Captured when the constraint is built, so Check tests this reference, not whatever the
        /// context holds at that time.
        /// </summary>
        private TORMETO.BaseFramework.BusinessEntityBase m_Entity;

        /// =====================================================================
        /// <summary>
        /// エンティティNullチェック
        /// </summary>
        /// 
        /// <remarks>
        /// エンティティNullチェック
        /// </remarks>
        /// 
        /// <param name="entityType">エンティティタイプ</param>
        /// <param name="entity">エンティティ</param>
        /// 
        /// =====================================================================
        public ExceptionConstraintEntityNotNull(CheckEntityType entityType, TORMETO.BaseFramework.BusinessEntityBase entity)
        {
            m_CheckEntityType = entityType;
            m_Entity = entity;
        }

        #region IBusinessConstraint メンバ
        /// =====================================================================
        /// <summary>
        /// エンティティNullチェック
        /// </summary>
        /// 
        /// <remarks>
        /// エンティティNullチェック
        /// </remarks>
        /// 
        /// <param name="methodContext">メソッドコンテキスト</param>
        /// =====================================================================
        public void Check(BCMethodContext methodContext)
        {
            // The stored entity alone decides the outcome: any non-null entity passes, whatever
            // the context contains.
            if (m_Entity == null)
            {
                string errorMessageFormat = "指定した{0}に 'null' が指定されています。";
                // EntityName turns the enum into the noun of the message; for example, BuCondition
                // gives 指定した部門の設定情報に 'null' が指定されています。
                string errorMessage = string.Format(errorMessageFormat, this.EntityName);
                StringBuilder messageText = new StringBuilder();
                messageText.AppendFormat(errorMessage, methodContext.ExceptionErrorCode);
                messageText.AppendLine();
                // The condition's invalid message is added only when a condition is present.
                if (methodContext.Condition != null)
                    messageText.Append(methodContext.Condition.GetInvalidMessage());

                throw new TormetoBCException(messageText.ToString(), EventLogEntryType.Warning);
            }
        }
        /// <summary>
        /// Maps the two enum values to their nouns; any other value leaves the name empty.
        /// </summary>
        private string EntityName
        {
            get
            {
                string entityName = string.Empty;
                switch (m_CheckEntityType)
                {
                    case CheckEntityType.Condition:
                        entityName = "条件指示";
                        break;
                    case CheckEntityType.BuCondition:
                        entityName = "部門の設定情報";
                        break;
                }
                return entityName;
            }
        }
        #endregion
    }

    /// =====================================================================
    /// <summary>
    /// エンティティの制約
    /// </summary>
    /// 
    /// <remarks>
    /// エンティティの制約
    /// </remarks>
    /// =====================================================================
    internal sealed class ExceptionConstraintEntitySpec : IBusinessConstraint
    {
        /// <summary>
        /// As in ExceptionConstraintEntityNotNull, the entity is fixed at construction rather than
        /// read from the context.
        /// </summary>
        private TORMETO.BaseFramework.BusinessEntityBase m_Entity;
        private readonly string m_EntityName;
        /// <summary>
        /// Set only by the two-argument constructor. The one-argument form leaves it false, so the
        /// name is taken from the entity itself.
        /// </summary>
        private bool m_UseEntityName;

        /// =====================================================================
        /// <summary>
        /// エンティティクラスの制約の生成
        /// </summary>
        /// 
        /// <remarks>
        /// エンティティクラスの制約の生成
        /// </remarks>
        /// 
        /// <param name="entity">エンティティ</param>
        /// =====================================================================
        public ExceptionConstraintEntitySpec(TORMETO.BaseFramework.BusinessEntityBase entity)
        {
            m_Entity = entity;
        }

        /// =====================================================================
        /// <summary>
        /// エンティティクラスの制約の生成
        /// </summary>
        /// 
        /// <remarks>
        /// エンティティクラスの制約の生成
        /// </remarks>
        /// 
        /// <param name="entity">エンティティ</param>
        /// <param name="entityName">エンティティ名</param>
        /// =====================================================================
        public ExceptionConstraintEntitySpec(TORMETO.BaseFramework.BusinessEntityBase entity, string entityName)
        {
            m_Entity = entity;
            m_EntityName = entityName;
            m_UseEntityName = true;
        }

        #region IBusinessConstraint メンバ
        /// =====================================================================
        /// <summary>
        /// エンティティ制約チェック
        /// </summary>
        /// 
        /// <remarks>
        /// エンティティ制約チェック
        /// </remarks>
        /// <inheritdoc />
        /// =====================================================================
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            IBusinessEntityBase entity = m_Entity;
            // Needed only for the display name when no explicit name was given, so the
            // single-argument constructor expects an entity that implements IMasterEntity.
            IMasterEntity master = m_Entity as IMasterEntity;

            // Validation is delegated to the entity. A failure throws with the entity name on the
            // first line and the entity's own invalid message below it.
            if (!entity.Validate())
            {
                StringBuilder sb = new StringBuilder();
                // An explicitly given name wins even when it is empty or null; DisplayEntity is
                // read only when no name was passed.
                string entityName = (m_UseEntityName) ? m_EntityName : master.DisplayEntity;
                sb.AppendFormat("指定した{0}の内容に誤りがあります。", entityName);
                sb.AppendLine();
                sb.Append(entity.GetInvalidMessage());
                throw new TormetoBCException(sb.ToString(), EventLogEntryType.Warning);
            }
        }

        #endregion
    }

    #endregion

    #region DeleteFlag

    /// =====================================================================
    /// <summary>
    /// 削除が可能なマスタか否かの判定
    /// </summary>
    /// 
    /// <remarks>
    /// 削除が可能なマスタか否かの判定
    /// </remarks>
    /// =====================================================================
    internal sealed class ExceptionConstraintDeleteFlag : IBusinessConstraint
    {

        /// <summary>
        /// {0} receives the master name resolved in Check.
        /// </summary>
        private const string ErrorMessage = "指定した{0}は削除できません。";

        #region IBusinessConstraint メンバ
        /// =====================================================================
        /// <summary>
        /// 削除フラグ制約クラスのチェックメソッド
        /// </summary>
        /// 
        /// <remarks>
        /// 削除フラグ制約クラスのチェックメソッド
        /// </remarks>
        /// 
        /// <inheritdoc />
        /// =====================================================================
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            // Source is the stored record. When it is missing or carries no delete flag there is
            // nothing to protect, and the check passes.
            IDeleteFlag source = methodContext.Source as IDeleteFlag ;
            if (source == null)
                return;

            if (!source.Deletable)
            {
                StringBuilder sb = new StringBuilder();
                string errorMessageFormat = ErrorMessage;
                string masterName = null;
                // The master name comes from BCMasterMethodContext.MasterName first and falls back
                // to EntityName. This is the reverse of the order that
                // ConstraintInputLockEntity.SetError uses.
                BCMasterMethodContext context = methodContext as BCMasterMethodContext;
                if (context != null)
                {
                    masterName = context.MasterName;
                }
                if (string.IsNullOrEmpty(masterName))
                {
                    masterName = methodContext.EntityName;
                }
                sb.AppendFormat(errorMessageFormat, masterName);
                throw new TormetoBCException(sb.ToString(), EventLogEntryType.Warning);
            }
        }

        #endregion
    }

    internal sealed class ExceptionConstraintChangeDeleteFlag : IBusinessConstraint
    {
        /// <summary>
        /// {0} is the master name, and {1} and {2} are the code and name of the Target record.
        /// </summary>
        private const string ErrorMessage = "{0} '{1} {2}' の削除可能フラグは変更できません。";

        #region IBusinessConstraint メンバ
        /// =====================================================================
        /// <summary>
        /// 削除フラグの変更チェック外部制約にてEntityの比較チェック
        /// </summary>
        /// 
        /// <remarks>
        /// 削除フラグの変更チェック外部制約にてEntityの比較チェック
        /// </remarks>
        /// 
        /// <inheritdoc />
        /// =====================================================================
        public void Check(BCMethodContext methodContext)
        {
            IDeleteFlag target = methodContext.Target as IDeleteFlag ;
            IDeleteFlag source = methodContext.Source as IDeleteFlag ;
            IMasterCodeAndName entity = methodContext.Target as IMasterCodeAndName;
            // With no stored Source, as for a new record, there is no earlier flag to compare, and
            // the check passes.
            if (source == null)
                return;
            // Any change in Deletable is refused in either direction: a stored true with a new
            // false throws, and so does a stored false with a new true.
            if (target.Deletable != source.Deletable)
            {
                StringBuilder sb = new StringBuilder();
                string errorMessageFormat = ErrorMessage;
                string masterName = null;
                BCMasterMethodContext context = methodContext as BCMasterMethodContext;
                if (context != null)
                {
                    masterName = context.MasterName;
                }
                if (string.IsNullOrEmpty(masterName))
                {
                    masterName = methodContext.EntityName;
                }
                // Code and name come from Target through IMasterCodeAndName, so Target is expected
                // to implement both IDeleteFlag and IMasterCodeAndName.
                sb.AppendFormat(errorMessageFormat,
                                    masterName,
                                    entity.Code,
                                    entity.Name);
                throw new TormetoBCException(sb.ToString(), EventLogEntryType.Warning);
            }
        }

        #endregion
    }

    internal sealed class ExceptionConstraintCreateDeleteFlagEntity : IBusinessConstraint
    {
        /// <summary>
        /// Same placeholders as the change check: the master name, then the code and name of
        /// Target.
        /// </summary>
        private const string ErrorMessage = "{0} '{1} {2}' の削除可能フラグに [削除不可能] を指定できません。";

        #region IBusinessConstraint メンバ

        /// =====================================================================
        /// <summary>
        /// 新規登録時に削除不可を指定していないかをチェック
        /// </summary>
        /// 
        /// <remarks>
        /// 新規登録時に削除不可を指定していないかをチェック
        /// </remarks>
        /// 
        /// <inheritdoc />
        /// =====================================================================
        public void Check(BCMethodContext methodContext)
        {
            IDeleteFlag target = methodContext.Target as IDeleteFlag ;

            // Only Target is read, which suits registration where no Source exists; a new record
            // must start as deletable.
            if (!target.Deletable)
            {
                IMasterCodeAndName entity = methodContext.Target as IMasterCodeAndName;

                StringBuilder messageText = new StringBuilder();
                string errorMessageFormat = ErrorMessage;
                string masterName = null;
                BCMasterMethodContext context = methodContext as BCMasterMethodContext;
                if (context != null)
                {
                    masterName = context.MasterName;
                }
                if (string.IsNullOrEmpty(masterName))
                {
                    masterName = methodContext.EntityName;
                }
                messageText.AppendFormat(
                        errorMessageFormat,
                        masterName,
                        entity.Code,
                        entity.Name);
                throw new TormetoBCException(messageText.ToString(), EventLogEntryType.Warning);
            }
        }

        #endregion
    }

    #endregion

    #region Exist

    /// =====================================================================
    /// <summary>
    /// 存在チェッククラス
    /// </summary>
    /// 
    /// <remarks>
    /// 存在チェックの外部制約
    /// </remarks>
    /// =====================================================================
    internal sealed class ExceptionConstraintExist : IBusinessConstraint
    {
        /// <summary>
        /// {0} is filled with methodContext.EntityName.
        /// </summary>
        private const string ErrorMessage = "{0}は存在しません。";

        #region IBusinessConstraint メンバ

        /// =====================================================================
        /// <summary>
        /// 制約メソッド
        /// </summary>
        /// 
        /// <remarks>
        /// 制約メソッド
        /// </remarks>
        /// 
        /// <inheritdoc />
        /// =====================================================================
        public void Check(BCMethodContext methodContext)
        {
            // 存在チェックの外部制約（false指定）を実行します。
            new ConstraintExist(false).Check(methodContext);

            // Tested only after ConstraintExist has run, so it sees Source as that constraint left
            // it; a null Source at this point stops the call with the not-found message.
            if (methodContext.Source == null)
                throw new TormetoBCException(String.Format(ErrorMessage, methodContext.EntityName),
                                            EventLogEntryType.Warning);
        }

        #endregion
    }

    #endregion

    #region IntDate

    /// =====================================================================
    /// <summary>
    /// InttDate 指定時のチェック
    /// </summary>
    /// 
    /// <remarks>
    /// InttDate 指定時のチェック
    /// </remarks>
    /// 
    /// =====================================================================
    internal sealed class ExceptionConstraintFromToDate : IBusinessConstraint
    {
        /// <summary>InsDate指定の誤りエラーメッセージ</summary>
        private const string ErrorMessage = "指定した伝票日付範囲に誤りがあります。";

        /// <summary>
        /// 開始日付プロパティ
        /// </summary>
        /// 
        /// <value>指定した開始日付を取得または設定します。</value>
        private IntDate FromDate { get; set; }


        /// <summary>
        /// 終了日付プロパティ
        /// </summary>
        /// 
        /// <value>指定した終了日付を取得または設定します。</value>
        private IntDate ToDate { get; set; }


        #region コンストラクタ
        /// =====================================================================
        /// <summary>
        /// 制約用クラスのコンストラクタ
        /// </summary>
        /// 
        /// <remarks>
        /// 制約用クラスのコンストラクタ
        /// </remarks>
        /// 
        /// <param name="fromDate">IntDateの対象となるプロパティ</param>
        /// <param name="toDate">IntDateの対象となるプロパティ</param>
        /// 
        /// =====================================================================
        public ExceptionConstraintFromToDate(IntDate fromDate, IntDate toDate)
        {
            this.FromDate = fromDate;
            this.ToDate = toDate;
        }

        #endregion
        
        #region IBusinessConstraint メンバ

        /// <summary>
        /// チェック
        /// </summary>
        /// 
        /// <remarks>
        /// チェック
        /// </remarks>
        /// 
        /// <inheritdoc />
        public void Check(BCMethodContext methodContext)
        {
            // Both ends are required. An IntDate.Empty at either end throws before the order is
            // compared, with its own second line.
            if (FromDate == IntDate.Empty || ToDate == IntDate.Empty)
            {
                //エラー処理
                throw new TormetoBCException(ErrorMessage + Environment.NewLine + "伝票開始日付または伝票終了日付を指定してください。", EventLogEntryType.Warning);
            }
            // Equal dates pass, because only a from date strictly later than the to date is
            // rejected.
            if (FromDate > ToDate)
            {
                //エラー処理 終了日付が開始日付より前になっている。
                throw new TormetoBCException(ErrorMessage + Environment.NewLine + "伝票終了日付が伝票開始日付より前に指定されています。", EventLogEntryType.Warning);
            }
        }

        #endregion
    }

    #endregion
    #region UniqueId

    /// =====================================================================
    /// <summary>
    /// 領域ユーザーの一意性制約クラス
    /// </summary>
    /// 
    /// <remarks>
    /// BCの制約処理
    /// Accounting System 共通マスタ定義 Ver3.5 用の制約。
    /// 領域ユーザーの一意性制約チェック。
    /// CBCAreaUserクラスのゲットー等を利用している。
    /// BusinessEntityを使用する。
    /// </remarks>
    /// =====================================================================
    internal class ConstraintUniqueAreaUserId : IBusinessConstraint
    {

        #region メソッド

        #region 制約処理

        /// =====================================================================
        /// <summary>
        /// 一意性チェック
        /// </summary>
        /// 
        /// <remarks>
        /// 一意性チェック
        /// </remarks>
        /// 
        /// <param name="methodContext">BC問い合わせ用コンテキスト</param>
        /// 
        /// =====================================================================
        public void Check(BCMethodContext methodContext)
        {
            //コンテキストを値が入っているのがbecommonの必要な場合は
            //自動でsourceに辞書から値が入る。
            //そのため、sourceの値がnullなら辞書から一意性制約が発動し、
            //入っているなら他から呼ばれた場合になり、一意性制約が
            //不要なので、この時点で抜ける。

            //Target(最新)がnullは有り得ない。
            BEAreaUser target = methodContext.Target as BEAreaUser ;

            // This constraint expects a BCAreaUserMethodContext; Source is both read and written
            // through it.
            BCAreaUserMethodContext context = methodContext as BCAreaUserMethodContext;
            BEAreaUser source = null;


            if (context.Source != null)
            {
                return ;
            }


            //コードのユニークを見るためにデータベースから該当コードのデータを取得
            BusinessEntityResult<List<BECommonAreaUser>> commonResult = BCCommonFactory.Instance.CreateBCCommonAreaUser().Find(
                new BECommonAreaUserCondition { UserId = target.UserId });

            // No common area user with this UserId means the id is free, so no error is recorded
            // and Source stays null.
            if (commonResult.Target.Count == 0)
            {
                //取得データがない場合
                return;

            }

            //今回はマスタなのでデータが0件ということはない

            //条件にDeleteFlagを入れると、このControlで止まってしまう、削除データがあっても許してしまう。
            //正しくは領域ユーザマスタ復活するのでそこで見つけて戻ってくる。
            List<BEAccAreaUser> AccResult = DAFactory.Instance.CreateDAAccAreaUser().SelectWrapper
               (new BEAccAreaUserCondition { Id = commonResult.Target[0].Id});
            
            // Only the first common match and the first Acc row found for its Id are merged into
            // the BEAreaUser that becomes Source.
            source = BEAreaUser.CreateBEAreaUser(commonResult .Target [0], AccResult [0]);

            // Stored before the status test, so later constraints see the existing record even
            // when it is deleted and no error follows.
            context.Source = source;


            //削除済みのデータなら一意性エラーとしない
            if (source.Status == AreaUserStatus.Deleted)
            {
                // A deleted user with the same UserId does not block the new one; the constraint
                // ends without an error.
                return;
            }

            //エラー設定
            methodContext.SetConstraintError("010",
                                             ErrorMessageConstraint.GetUniqueIdMessage1("領域ユーザー", target.UserId));

        }

        #endregion
        #endregion
    }
    #endregion

    #region ReferenceMaster

    /// =====================================================================
    /// <summary>
    /// マスタ参照整合性制約クラス
    /// </summary>
    /// 
    /// <remarks>
    /// マスタ参照整合制約
    /// Accounting System 共通マスタ定義 Ver3.5 用の制約。
    /// レコードの存在確認処理にはC共通レイヤで定義されているBCCommonXxクラスの Findメソッドを
    /// 使用しています。
    /// BEの検索条件、DBに存在しない時の処理においては処理対象となる業務に従ってください。
    /// </remarks>
    /// 
    /// <seealso cref="ConstraintExist"/>
    /// 
    /// =====================================================================
    internal class ConstraintReferenceToSysUser : IBusinessConstraint
    {
        #region IBusinessConstraint メンバ

        /// =====================================================================
        /// <summary>
        /// 制約処理メソッド
        /// </summary>
        /// 
        /// <remarks>
        /// 制約処理メソッド
        /// </remarks>
        /// 
        /// <param name="methodContext">ビジネスルール用コンテキスト</param>
        /// 
        /// =====================================================================
        public void Check(TORMETO.BaseFramework.BusinessComponent.BCMethodContext methodContext)
        {
            // Contexts of other types, or a Target that is not a BEAreaUser, pass unchecked. When
            // SysUserSource is already cached, the reference is taken as valid without a lookup.
            // Otherwise RetrieveSysUser is tried, and a false result records error 007 naming the
            // area user's UserId and NameCache.
            BCAreaUserMethodContext areaUserContext = methodContext as BCAreaUserMethodContext;
            BEAreaUser target = methodContext.Target as BEAreaUser;
            //areaUserContext を取得し BEAreaUser を取得
            if ((areaUserContext == null) ||
                 (target == null))
            {
                return;
            }
            
            //キャッシュされているシステムユーザーが存在しない場合は、
            if (areaUserContext.SysUserSource == null)
            {
                //RetrieveSysUserに切り替えます。
                if (!areaUserContext.RetrieveSysUser())
                {
                    //取得結果が存在しない場合、
                    methodContext.SetConstraintError("007", ErrorMessageConstraint.GetNotExistRefMasterMessage3("領域ユーザー", target.UserId, target.NameCache , "システムユーザー"));
                }
            }
        }

        #endregion
    }
    #endregion

    #region Exclusive

    /// <summary>ロック制約</summary>
    internal sealed class ExceptionConstraintBeginningBalanceLocked : IBusinessConstraint
    {

        #region 非パブリック メソッド

        #region チェック

        /// <summary>ロック制約チェック</summary>
        /// <param name="lockName">ロック名称</param>
        /// <param name="id">ロックID</param>
        /// <returns>ロックされていればtrue</returns>
        private bool CheckCore(string lockName, int id)
        {
            // A lock is identified by the pair of name and target id, so the same name with
            // different ids, such as Bu for two BuId values, are separate locks.
            BEExclusiveRecord condition = new BEExclusiveRecord();
            condition.Name = lockName;
            condition.TargetId = id;
            BusinessBoolResult result = BCCommonFactory.Instance.CreateBCExclusiveRecord().IsCallerLocking(condition, true);
            bool isLock = false;
            // Only a Completed call supplies BusinessValue as the answer. Any other status is read
            // as not locked, so a failed query makes Check throw just as a missing lock does.
            if (result.Status == BusinessStatus.Completed)
            {
                isLock = result.BusinessValue;
            }

            // Check treats false as a missing lock and throws through ThrowError.
            return isLock;
        }
        #endregion

        #region 例外

        /// <summary>例外のスロー</summary>
        private void ThrowError()
        {
            // Every missing lock raises this same GetNotLocked message, so the message does not
            // say which lock name or id was absent.
            throw new TormetoBCException(
                ErrorMessageException.GetNotLocked,
                EventLogEntryType.Warning
            );
        }

        #endregion

        #endregion

        #region パブリック メソッド

        #region チェック

        /// <summary>制約チェックを行います</summary>
        /// <inheritdoc />
        public void Check(BCMethodContext methodContext)
        {
            // Trace for a BuHojoFC balance when every lookup succeeds. It needs no
            // BeginningBalance lock, because ValidateLockByBeginningBalanceType covers only Kmk,
            // BuKmk, KmkFC and BuKmkFC. It then needs Bu on BuId, Kmk on KmkId if positive,
            // HojoUnion on the Hojo's union id, and ForeignCurrency on ForeignCurrencyId. The
            // first missing lock throws.
            BEBeginningBalance beginningBalance = methodContext.Target as BEBeginningBalance;
            // Entities other than BEBeginningBalance pass unchecked.
            if (beginningBalance == null)
            {
                return;
            }
            


            //部門開始残高、科目開始残高（外貨）、部門別科目開始残高（外貨）、補助科目開始残高は、科目開始残高側で使用されないロック用ID分の
            //ロックをしています。

            if (!ValidateLockByBeginningBalanceType(beginningBalance))
            {
                //科目開始残高
                ThrowError();
            }


            //部門別科目開始残高
            if (beginningBalance.BeginningBalanceType == BeginningBalanceType.BuKmk ||
                beginningBalance.BeginningBalanceType == BeginningBalanceType.BuHojo ||
                beginningBalance.BeginningBalanceType == BeginningBalanceType.BuKmkFC ||
                beginningBalance.BeginningBalanceType == BeginningBalanceType.BuHojoFC 
                )//科目開始残高以外
            {

                //部門ロックチェック
                if (!CheckCore("Bu", beginningBalance.BuId))
                {
                    // All four Bu-related types need the Bu lock on BuId. For BuKmk and BuKmkFC
                    // this comes in addition to the BeginningBalance lock already required.
                    ThrowError();
                }
            }
            
            //科目関連の指定がある時
            if (beginningBalance.KmkId >0)
            {
                // Any positive KmkId needs the Kmk lock, whatever the balance type; a zero or
                // negative id skips this check.
                if (!CheckCore("Kmk", beginningBalance.KmkId ))
                {
                    ThrowError();
                }
           }


            //補助科目開始残高 補助科目開始残高（外貨）
            if (beginningBalance.BeginningBalanceType == BeginningBalanceType.Hojo ||
                beginningBalance.BeginningBalanceType == BeginningBalanceType.BuHojo ||
                beginningBalance.BeginningBalanceType == BeginningBalanceType.HojoFC ||
                beginningBalance.BeginningBalanceType == BeginningBalanceType.BuHojoFC
                )
            {

                
                // The HojoUnionId checked below is read from context.Hojo after RetrieveHojo
                // succeeds for the balance's HojoId.
                BCBeginningBalanceMethodContext context   = methodContext as BCBeginningBalanceMethodContext;

                

                if (!context.RetrieveHojo(beginningBalance.HojoId))
                {
                    // When the Hojo record cannot be retrieved, the method returns without an
                    // error. This also skips the ForeignCurrency check for HojoFC and BuHojoFC.
                    return;
                }

                // The lock is held on the Hojo's union id, not on HojoId itself.
                if (!CheckCore("HojoUnion", context.Hojo.HojoUnionId))
                {
                    ThrowError();
                }
            }


            //外貨 補助科目開始残高（外貨）
            if (beginningBalance.BeginningBalanceType == BeginningBalanceType.KmkFC ||
                beginningBalance.BeginningBalanceType == BeginningBalanceType.BuKmkFC || 
                beginningBalance.BeginningBalanceType == BeginningBalanceType.HojoFC || 
                beginningBalance.BeginningBalanceType == BeginningBalanceType.BuHojoFC
                )
            {
                //外貨ロックチェック
                if (!CheckCore("ForeignCurrency", beginningBalance.ForeignCurrencyId))
                {
                    // Every FC type also needs the ForeignCurrency lock on ForeignCurrencyId; for
                    // KmkFC and BuKmkFC this comes in addition to the currency-specific
                    // BeginningBalanceFC lock.
                    ThrowError();
                }
            }

        }
        /// =====================================================================
        /// <summary>
        /// ユーザロックチェックメソッド
        /// </summary>
        /// 
        /// <remarks>
        /// ユーザロックチェックメソッド
        /// </remarks>
        /// 
        /// <param name="entity">開始残高</param>
        /// <returns>ロックに成功しているならTrue　失敗したのならfalse</returns>
        /// =====================================================================
        
        private bool ValidateLockByBeginningBalanceType(BEBeginningBalance entity)
        {

            //ロック名，ロックIDをKeyに ユーザロックチェック
            if (entity.BeginningBalanceType == BeginningBalanceType.Kmk)
            {
                // For Kmk the whole beginning balance is locked as one unit, with target id 0.
                if (!CheckCore("BeginningBalance", 0))
                {
                    return false;
                }
            }
            else if (entity.BeginningBalanceType == BeginningBalanceType.BuKmk)
            {
                // BuKmk uses the same lock name with BuId as the target id, so each Bu is locked
                // separately.
                if (!CheckCore("BeginningBalance", entity.BuId))
                {
                    return false;
                }
            }

            else if (entity.BeginningBalanceType == BeginningBalanceType.KmkFC)
            {
                // The currency is part of the lock name: for ForeignCurrencyId 3 the name is
                // BeginningBalanceFC_3, with target id 0.
                if (!CheckCore("BeginningBalanceFC_" + entity.ForeignCurrencyId, 0))
                {
                    return false;
                }
            }
            else if (entity.BeginningBalanceType == BeginningBalanceType.BuKmkFC)
            {
                // BuKmkFC combines both keys: the currency goes into the name and BuId becomes the
                // target id.
                if (!CheckCore("BeginningBalanceFC_" + entity.ForeignCurrencyId, entity.BuId))
                {
                    return false;
                }
            }

            // Types not listed, such as Hojo, BuHojo, HojoFC and BuHojoFC, need no
            // BeginningBalance lock and pass here.
            return true;

        }

        #endregion

        #endregion
    }

    #endregion

}
