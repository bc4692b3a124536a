/*
 * Transfer step that runs the maintenance component's BatchUpdate5PercentTaxClass only when the
 * data-area pair needs the 5 percent tax-class update, and reports failure through the method
 * context. It stages no temporary file.
 */
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// ５％の税区分を更新する
    /// </summary>
    internal class TransferDetailBatchUpdate5PercentTaxClass : ITransferDetail
    {
        #region ITransferDetail メンバ

        /// <summary>
        /// 進捗状況詳細
        /// </summary>
        public string ProgressDetails
        {
            get
            {
                return "マスターデータ(５％税区分)を更新中...";
            }
        }

        public void Initialize()
        {
        }

        /// <summary>
        /// Nothing to stage, so the temp-file phase always succeeds.
        /// </summary>
        public bool OutputTempFile(BCTransferMethodContextBase methodContext)
        {
            return true;
        }

        public bool Update(BCTransferMethodContextBase methodContext)
        {
            // GetUpdateMasterTaxClass throws if either data area is unset; any result other than
            // Applied5Percent means no work and counts as success.
            if (methodContext.GetUpdateMasterTaxClass() != UpdateTaxClass.Applied5Percent) {
                return true;
            }

            try {
                BusinessResult result = BCFactory.Instance.CreateBCMaintenance().BatchUpdate5PercentTaxClass(false);
                if (result.Status == BusinessStatus.Error) {
                    // The error code is taken from index 8 to its end, not the three characters
                    // the context's Retrieve methods use.
                    methodContext.SetConstraintError(result.ErrorCode.Substring(8), result.ErrorMessage);
                    return false;
                }
            }
            catch (TormetoBCException exception) {
                methodContext.SetDatabaseError("５％税区分の更新", exception);
                return false;
            }

            return true;
        }

        #endregion
    }
}
