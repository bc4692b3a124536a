/*
 * Rejects beginning-balance rows whose account is a profit-and-loss account. Check walks every
 * data row of every input core in the posted BECombinationDataInputData and looks up each row's
 * account in the context's KmkList. It records constraint error "505" carrying the code and name
 * of the first offending account, so at most one account is reported per call.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.Acc.BusinessEntity.Manager;
    using TORMETO.BaseFramework;
    using TORMETO.BaseFramework.BusinessComponent;
    using System.Text;

    /// <summary>
    /// 勘定科目がP/L科目の場合、エラー・メッセージを出力する。
    /// </summary>
    internal sealed class ConstraintBeginningBalancePL : IBusinessConstraint
    {
        /// <summary>
        /// {0} receives the account code and {1} its name.
        /// </summary>
        internal const string ErrorMessage = "勘定科目 '{0} {1}' はP/L科目として登録されているため、期首残高として受入できません。";
        #region IBusinessConstraint メンバ



        void IBusinessConstraint.Check( BCMethodContext methodContext )
        {
            // ダウンキャスト
            BCCombinationAreaMethodContext bcCombinationAreaMethodContext = methodContext as BCCombinationAreaMethodContext;
            BECombinationDataInputData postedData = bcCombinationAreaMethodContext.Target as BECombinationDataInputData;

            // エラー・メッセージ
            StringBuilder errMsg = null;

            foreach ( var inputDataCore in postedData.InputDataCoreList)
            {
                foreach ( var comData in inputDataCore.DataList )
                {
                    // A combination number of 0 marks a beginning-balance row, and rows with any
                    // other number are not checked.
                    if ( comData.CombinationNumber == 0 )
                    {
                        // 期首残高 = 合算番号=0
                        BEKmk kmk = bcCombinationAreaMethodContext.KmkList.Find( kmkTemp => kmkTemp.Id == comData.KmkId );
                        // An account id that is not in KmkList yields null, and that row is
                        // skipped rather than rejected.
                        if ( kmk != null && kmk.IsGroupType( KmkAttributeGroupType.損益 ) )
                        {
                                // Error
                            errMsg = new StringBuilder();
                            errMsg.AppendFormat( ErrorMessage, kmk.Code, kmk.Name );
                            // break leaves only the row loop, and the null check below then leaves
                            // the core loop, so scanning stops at the first P/L account found.
                            break;
                        }
                    }
                }

                if ( errMsg != null ) break;
            }
            if ( errMsg != null )
            {
                bcCombinationAreaMethodContext.SetConstraintError( "505",
                                                                   errMsg.ToString() );
            }
        }

        #endregion
    }
}
