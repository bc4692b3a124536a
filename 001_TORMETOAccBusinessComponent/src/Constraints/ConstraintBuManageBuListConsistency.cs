/*
 * Raises error "013" when a report condition's BuList holds a valid department id while the
 * company's department management mode is the one this instance forbids. Check casts the context
 * and condition, and AccExceptionFactory throws an argument exception if either has the wrong
 * type. The list is tested before the mode, and because of &&, the company is loaded only when a
 * department is actually specified. The message comes from the ErrorMessage property and is built
 * only when the error is raised.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent.Constraints
{
    /// <summary>
    /// 条件指示・印刷指示の部門情報と部門管理方法の不揃いをエラーとして通知する制約クラス。
    /// </summary>
    internal sealed class ConstraintBuManageBuListConsistency : IBusinessConstraint
    {
        #region EnumDecls

        /// <summary>
        /// 部門情報を未指定としなければならない部門管理方法。
        /// </summary>
        public enum CheckBuManageType
        {
            /// <summary>
            /// 部門管理しない。
            /// </summary>
            [EnumFieldText("管理しない")]
            NotManage,
            /// <summary>
            /// 損益計算書科目のみ。
            /// </summary>
            [EnumFieldText("損益計算書科目")]
            PLKmk,
        }

        /// <summary>
        /// チェック対象エンティティ種別。
        /// </summary>
        public enum EntityType
        {
            /// <summary>
            /// 条件指示。
            /// </summary>
            [EnumFieldText("条件指示")]
            Condition,
            /// <summary>
            /// 印刷指示。
            /// </summary>
            [EnumFieldText("印刷指示")]
            OutputCondition,
        }
        #endregion

        #region PrivateFields

        /// <summary>
        /// 部門を未指定としなければならない部門管理方法。
        /// </summary>
        private readonly CheckBuManageType m_CheckBuManageType;

        /// <summary>
        /// チェック対象エンティティ種別。
        /// </summary>
        private readonly EntityType m_EntityType;


        /// <summary>
        /// エラーメッセージ作成して返します。
        /// </summary>
        private string ErrorMessage
        {
            // Rebuilt on every read from the EnumFieldText labels of both settings plus the fixed
            // word 部門, passed to ErrorMessageConstraint.
            get
            {
                return
                   ErrorMessageConstraint.GetBuManageModeMessage3(
                                Tool.GetEnumFieldText<CheckBuManageType>(m_CheckBuManageType), 
                                Tool.GetEnumFieldText<EntityType>(m_EntityType),
                                "部門" );
            }
        }

        #endregion
        
        #region ConstructorMethods

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="checkBuManageType">部門を未指定としなければならない部門管理方法。</param>
        /// <param name="entityType">チェック対象エンティティ種別。</param>
        public ConstraintBuManageBuListConsistency(CheckBuManageType checkBuManageType, EntityType entityType)
        {
            // Both settings stay fixed per instance; each enum member carries the EnumFieldText
            // label that the message uses.
            m_CheckBuManageType = checkBuManageType;
            m_EntityType = entityType;
        }

        #endregion
        
        #region IBusinessConstraintMembers

        /// <summary>
        /// 実行コンテキストを検証します。
        /// </summary>
        /// <param name="methodContext">実行コンテキスト。</param>
        /// <exception cref="TORMETO.BaseFramework.TormetoBCException">条件が満たされないとき。</exception>
        public void Check(BCMethodContext methodContext)
        {
            // A wrong context type throws here, before the condition is read.
            BCReportMethodContext reportMethodContext = CastToReportMethodContext(methodContext);

            BEAccCondition condition = CastToAccCondition(reportMethodContext.Condition);

            // Order matters: the cheap list test comes first, so RetrieveComp and the mode switch
            // run only when a department id is present.
            if (IsSpecifiedBu(condition.BuList) && MatchCheckBuManageType(reportMethodContext))
            {
                reportMethodContext.SetConstraintError(
                                    "013",
                                    ErrorMessage);
            }
        }
        #endregion

        #region PrivateSubRoutines


        /// <summary>
        /// BCReportMethodContext型へのキャストを試みます。
        /// </summary>
        /// <param name="methodContext">キャスト対象オブジェクト。</param>
        /// <returns>BCReportMethodContext型にキャストしたオブジェクト。</returns>
        private BCReportMethodContext CastToReportMethodContext(BCMethodContext methodContext)
        {
            BCReportMethodContext castResult = methodContext as BCReportMethodContext;
            if (null == castResult)
            {
                // The failure surfaces as an exception rather than as a recorded constraint error.
                throw AccExceptionFactory.CreateArgumentException("実行コンテキスト");
            }

            return castResult;
        }

        /// <summary>
        /// BEAccCondition型へのキャストを試みます。
        /// </summary>
        /// <param name="condition">キャスト対象オブジェクト。</param>
        /// <returns>BEAccCondition型にキャストしたオブジェクト。</returns>
        private BEAccCondition CastToAccCondition(IBusinessEntityBase condition)
        {
            BEAccCondition accCondition = condition as BEAccCondition;
            if (null == accCondition)
            {
                throw AccExceptionFactory.CreateArgumentException("実行コンテキストの条件指示");
            }

            return accCondition;
        }

        /// <summary>
        /// 部門IDのListに有効なIDが指定されているかどうかを検証します。
        /// </summary>
        /// <param name="buIdList">IDのList。</param>
        /// <returns>有効な部門ID指定があるときは true を、さもなければ false を返します。</returns>
        private bool IsSpecifiedBu(List<int> buIdList)
        {
            // A null list and an empty list both mean no department was chosen. Example: {0, -1}
            // gives false, while {0, 12} gives true because one id is above zero.
            if (null == buIdList || 0 == buIdList.Count)
            {
                return false;
            }

            // 1件でも有効なIDがあればOK
            return buIdList.Exists(id => 0 < id);
        }

        /// <summary>
        /// 部門管理方法と検証対象エンティティ種別について、部門未指定が求められているかどうかを検証します。
        /// </summary>
        /// <param name="context">実行コンテキスト。</param>
        /// <returns>部門未指定が求められている場合は true を、さもなければ false を返します。</returns>
        /// <exception cref="TORMETO.BaseFramework.TormetoBCException">部門管理方法が許容していない場合。</exception>
        private bool MatchCheckBuManageType(BCReportMethodContext context)
        {
            // If the company cannot be loaded, this reports no match, so no error is raised by
            // this constraint.
            if (false == context.RetrieveComp())
            {
                return false;
            }

            switch (context.Comp.BuManageMode)
            {
                // All never forbids department data. PL and NotManage match only the setting of
                // the same meaning; for example, mode PL with setting NotManage returns false.
                case BuManageMode.All:
                    return false;

                case BuManageMode.PL:
                    return (CheckBuManageType.PLKmk == m_CheckBuManageType);

                case BuManageMode.NotManage:
                    return (CheckBuManageType.NotManage == m_CheckBuManageType);

                default:
                    // Any other BuManageMode value throws instead of passing, so a new mode needs
                    // its own case here.
                    throw AccExceptionFactory.CreateInvalidEnumException("部門管理方法");
            }
        }
        #endregion
    }
}
