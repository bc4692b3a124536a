/*
 * Transfer step that runs the maintenance component's BatchUpdate8PercentTaxClass only when the
 * data-area pair crosses the 10 percent cut-off, and reports failure through the method context.
 * It stages no temporary file.
 */
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// ８％の税区分を更新する
    /// </summary>
    internal class TransferDetailBatchUpdate8PercentTaxClass : ITransferDetail
    {
        #region ITransferDetail メンバ

        /// <summary>
        /// 進捗状況詳細
        /// </summary>
        public string ProgressDetails
        {
            get
            {
                return "マスターデータ(８％税区分)を更新中...";
            }
        }

        public void Initialize()
        {
        }

        public bool OutputTempFile(BCTransferMethodContextBase methodContext)
        {
            return true;
        }

        public bool Update(BCTransferMethodContextBase methodContext)
        {
            // Triggered by Applied10Percent; every other result, including Applied5Percent,
            // returns true without calling the maintenance component.
            if (methodContext.GetUpdateMasterTaxClass() != UpdateTaxClass.Applied10Percent) {
                return true;
            }

            try {
                BusinessResult result = BCFactory.Instance.CreateBCMaintenance().BatchUpdate8PercentTaxClass(false);

                if (result.Status == BusinessStatus.Error) {
                    // Errors go through SetAccConstraintError rather than the code slicing used in
                    // the 5 percent step.
                    methodContext.SetAccConstraintError(result);
                    return false;
                }
            }
            catch (TormetoBCException exception) {
                methodContext.SetDatabaseError("８％税区分の更新", exception);
                return false;
            }

            return true;
        }

        #endregion
    }
}
