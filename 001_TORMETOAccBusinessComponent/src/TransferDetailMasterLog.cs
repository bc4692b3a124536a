/*
 * Builds master-log records for the update area in one batch call, using the update area's name
 * and the Kmk, Hojo and Bu lists held by the method context. It stages no temporary file.
 */
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// マスター履歴移行
    /// </summary>
    internal class TransferDetailMasterLog : ITransferDetail
    {
        #region ITransferDetail メンバ

        /// <summary>
        /// 進捗状況詳細
        /// </summary>
        public string ProgressDetails
        {
            get
            {
                return "マスターデータ(マスター履歴)を登録中...";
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
            try {
                // The three lists are passed as they stand in the context; UpdateDataArea must be
                // set or the Name access throws.
                BusinessResult result = BCFactory.Instance.CreateBCMasterLogInternal().BatchCreate_Internal(
                methodContext.UpdateDataArea.Name,
                    methodContext.UpdateAreaKmkList,
                    methodContext.UpdateAreaHojoList,
                    methodContext.UpdateAreaBuList);

                if (result.Status == BusinessStatus.Error) {
                    // Error code taken from index 8 to the end of ErrorCode.
                    methodContext.SetConstraintError(result.ErrorCode.Substring(8), result.ErrorMessage);
                    return false;
                }
            }
            catch (TormetoBCException exception) {
                methodContext.SetDatabaseError("MasterLog", exception);
                return false;
            }

            return true;
        }

        #endregion
    }
}
