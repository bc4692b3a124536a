/*
 * Rejects a report condition that names a department or department group when the company's
 * department management mode is the one this instance forbids. Check casts the context and its
 * condition, loads the company with RetrieveComp, and hands the mode and the condition's
 * BuCondition.BuId to CheckCore. When CheckCore returns false, the error "013" message is built
 * from the two label helpers and the group flag.
 */
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent.Constraints
{
    /// <summary>
    /// さまざまなエンティティの部門情報の指定と、部門管理とを総合チェックします。
    /// </summary>
    internal class ConstraintBuConsistency : IBusinessConstraint
    {
        #region Fields
        /// <summary>
        /// エラーメッセージ。
        /// </summary>
        private const string ErrorMessage = "部門管理が [{0}] のため、{1}で [{2}] を指定できません。";
        /// <summary>
        /// 条件指示に部門情報を設定できない部門管理方法。
        /// </summary>
        private readonly CheckBuManageType m_CheckBuManageType;
        /// <summary>
        /// エンティティ種別。
        /// </summary>
        private readonly EntityType m_EntityType;
        #endregion
        #region ConstructorMethods
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="checkBuManageType">条件指示に部門情報を設定できない部門管理方法。</param>
        /// <param name="entityType">エンティティ種別。</param>
        public ConstraintBuConsistency(CheckBuManageType checkBuManageType, EntityType entityType)
        {
            // Both settings are fixed for the life of the instance, so one constraint object
            // always checks the same forbidden mode and uses the same entity label.
            m_CheckBuManageType = checkBuManageType;
            m_EntityType = entityType;
        }
        #endregion
        #region IBusinessConstraintMembers
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            // Both casts use as, so a context or condition of another type becomes null and the
            // member access that follows throws NullReferenceException instead of recording a
            // constraint error.
            BCReportMethodContext context = methodContext as BCReportMethodContext;
            BEAccCondition condition = context.Condition as BEAccCondition;

            // RetrieveComp must run before context.Comp is read on the next line.
            context.RetrieveComp();

            // (実行コンテキストの)条件指示について検査。
            if (!CheckCore(context.Comp.BuManageMode, condition.BuCondition.BuId))
            {
                // The label depends only on IsGroup; CheckCore applies the same id test to groups
                // and single departments.
                string buString = condition.BuCondition.IsGroup ? "部門グループ" : "部門";
                string entityName = GetEntityName();
                string buManageString = GetBuManageString();

                methodContext.SetConstraintError(
                    "013",
                    string.Format(ErrorMessage, buManageString, entityName, buString));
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
            // Any EntityType value outside the two declared members yields an empty label, which
            // leaves that slot of the message blank.
            switch(m_EntityType)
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
            // An unlisted CheckBuManageType value gives an empty string, just as GetEntityName
            // does.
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
        /// <param name="buId">部門コード。</param>
        /// <returns>
        /// エンティティに部門情報が指定されていてはならない部門管理方法の場合。
        /// または、エンティティに部門情報が未指定の場合は true を、さもなければ false を返します。
        /// </returns>
        private bool CheckCore(BuManageMode buManageMode, int buId)
        {
            // 部門情報の未指定は検査をスキップ
            if (buId <= 0)
                return true;

            // Worked example: with setting PLKmk, mode PL and BuId 5, the PLKmk case returns false
            // and error "013" is raised. With mode NotManage, the same input breaks out of the
            // switch and passes. Each setting forbids exactly one mode.
            switch(m_CheckBuManageType)
            {
                case CheckBuManageType.None:

                    // 指定禁止。
                    if(buManageMode == BuManageMode.NotManage)
                        return false;

                    break;

                case CheckBuManageType.PLKmk:

                    // 指定禁止。
                    if (buManageMode == BuManageMode.PL)
                        return false;

                    break;

            }

            // Modes that do not match the configured setting pass, and so does any setting without
            // a case.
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
