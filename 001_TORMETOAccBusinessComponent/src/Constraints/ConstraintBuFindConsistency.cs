/*
 * Checks a BEAccFindCondition, which carries department data belonging to other entities, against
 * the company's department management mode. It raises error "013" when that mode forbids
 * department data and some is present. Check returns silently for any other condition type, then
 * loads the company and calls CheckCore. CheckCore first lets through every mode the setting
 * allows, then looks at Bu1, Bu2 and the journal debit/credit departments in that order. It
 * records the offending kind in the instance field m_ErrorName, which Check reads immediately
 * afterwards, so CheckCore has to run before the message is formatted.
 */
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent.Constraints
{
    /// <summary>
    /// 検索用情報の特殊対応。
    /// （他のエンティティの BU情報を持っているため、条件コンテキストから直接制約を検査する）
    /// </summary>
    internal class ConstraintBuFindConsistency : IBusinessConstraint
    {
        #region Fields
        /// <summary>
        /// エラーメッセージ。
        /// </summary>
        private const string ErrorMessage = "部門管理が [{0}] のため、{1}で [{2}] を指定できません。";
        // 名称
        private const string Name_Bu = "部門";
        /// <summary>
        /// These two names fill the third slot of ErrorMessage through m_ErrorName.
        /// </summary>
        private const string Name_BuGroup = "部門グループ";
        /// <summary>
        /// 条件指示に部門情報を設定できない部門管理方法。
        /// </summary>
        private readonly CheckBuManageType m_CheckBuManageType;
        /// <summary>
        /// エンティティ種別。
        /// </summary>
        private readonly EntityType m_EntityType;
        // エラーで使用する名称
        private string m_ErrorName = string.Empty;
        #endregion

        #region ConstructorMethods
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="checkBuManageType">条件指示に部門情報を設定できない部門管理方法。</param>
        /// <param name="entityType">エンティティ種別。</param>
        public ConstraintBuFindConsistency(CheckBuManageType checkBuManageType, EntityType entityType)
        {
            m_CheckBuManageType = checkBuManageType;
            m_EntityType = entityType;
        }
        #endregion

        #region IBusinessConstraintMembers
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            // Only the condition cast is guarded. The context has to be a BCFindMethodContext,
            // because its members are used below without a null test.
            BCFindMethodContext context = methodContext as BCFindMethodContext;
            BEAccFindCondition condition = context.Condition as BEAccFindCondition;
            // A condition of another type is outside this constraint, so no error is recorded.
            if (null == condition)
            {
                return;
            }

            // The company must be loaded before context.Comp.BuManageMode is read in CheckCore's
            // argument.
            context.RetrieveComp();

            // (実行コンテキストの)条件指示について検査。
            if (!CheckCore(context.Comp.BuManageMode, condition))
            {
                string entityName = GetEntityName();
                string buManageString = GetBuManageString();

                methodContext.SetConstraintError(
                    "013",
                    string.Format(ErrorMessage, buManageString, entityName, m_ErrorName));
            }
        }
        #endregion

        #region SubRoutines

        /// <summary>
        /// 部門管理方法のエンティティ種別による文字列表現を返します。
        /// </summary>
        /// <returns>
        /// 部門管理方法のエンティティ種別による文字列表現。
        /// </returns>
        private string GetEntityName()
        {
            switch (m_EntityType)
            {
                case EntityType.Condition:

                    return "条件指示";

                case EntityType.OutputCondition:

                    return "印刷指示";

                default:

                    return string.Empty;

            }
        }

        /// <summary>
        /// 部門管理方法の検査テキストを返します。
        /// </summary>
        /// <returns>
        /// 部門管理方法の検査テキスト。
        /// </returns>
        private string GetBuManageString()
        {
            switch (m_CheckBuManageType)
            {
                case CheckBuManageType.None:

                    return "管理しない";

                case CheckBuManageType.PLKmk:

                    return "損益計算書科目";

                default:

                    return string.Empty;

            }
        }

        /// <summary>
        /// エンティティの部門情報の指定と、部門管理とを総合チェックします。
        /// </summary>
        /// <remarks>
        /// 部門管理方法が「管理しない」または「損益計算書科目」のとき、部門情報が指定されていると false を返します。
        /// </remarks>
        /// <param name="buManageMode">部門管理方法。</param>
        /// <param name="condition">検索条件。</param>
        /// <returns>
        /// エンティティに部門情報が指定されていてはならない部門管理方法の場合。
        /// または、エンティティに部門情報が未指定の場合は true を、さもなければ false を返します。
        /// </returns>
        private bool CheckCore(BuManageMode buManageMode, BEAccFindCondition condition)
        {
            #region 部門管理方法によるチェック
            // This switch returns true early for every mode the setting allows. Only the forbidden
            // mode (NotManage for None, PL for PLKmk), or a setting with no case, falls through to
            // the department checks.
            switch (m_CheckBuManageType)
            {
                case CheckBuManageType.None:

                    // 管理していなければ指定可能。
                    if (buManageMode != BuManageMode.NotManage)
                        return true;

                    break;

                case CheckBuManageType.PLKmk:

                    // 損益以外なら指定可能。
                    if (buManageMode != BuManageMode.PL)
                        return true;

                    break;
            }
            #endregion

            #region 部門情報指定によるチェック
            // Only the first hit is reported. Example: if Bu1 has BuId 3 and Bu2 is a group with
            // BuId 7, the message names 部門 from Bu1 and Bu2 is never examined. An id of zero or
            // below counts as unspecified.
            if (0 < condition.Bu1.BuId)
            {
                if (condition.Bu1.IsGroup)
                {
                    // m_ErrorName keeps its value between calls; each false return overwrites it
                    // before Check reads it.
                    m_ErrorName = Name_BuGroup;
                }
                else
                {
                    m_ErrorName = Name_Bu;
                }
                
                return false;
            }
            else if (0 < condition.Bu2.BuId)
            {
                if (condition.Bu2.IsGroup)
                {
                    m_ErrorName = Name_BuGroup;
                }
                else
                {
                    m_ErrorName = Name_Bu;
                }

                return false;
            }
            else if (0 < condition.JournalCondition.DrBu || 0 < condition.JournalCondition.CrBu)
            {
                // The journal debit and credit departments have no group flag here, so they are
                // always reported as 部門.
                m_ErrorName = Name_Bu;

                return false;
            }

            #endregion

            // This point is reached only for a forbidden mode when no department data is present
            // in any of the four places.
            return true;
        }
        #endregion

        #region EnumDecls

        /// <summary>
        /// 条件指示に部門情報を設定できない部門管理方法。
        /// </summary>
        public enum CheckBuManageType
        {
            /// <summary>
            /// 部門別管理しない。
            /// </summary>
            None = 0,
            /// <summary>
            /// 損益計算書科目のみ。
            /// </summary>
            PLKmk = 1,
        }
        /// <summary>
        /// エンティティ種別。
        /// </summary>
        public enum EntityType
        {
            /// <summary>
            /// 条件指示。
            /// </summary>
            Condition = 0,
            /// <summary>
            /// 印刷指示。
            /// </summary>
            OutputCondition = 1,
        }
        #endregion
    }
}
