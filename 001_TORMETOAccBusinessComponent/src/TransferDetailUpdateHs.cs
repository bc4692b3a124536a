/*
 * For a newly created data area only, reads the Hs rows and hands them to UpdateAnnual_Internal,
 * reporting an error from either call, or a TormetoBCException, through the method context. For an
 * existing area it returns true at once. It stages no temporary file.
 */
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// マスターデータ(本社支社情報)の更新
    /// </summary>
    internal class TransferDetailUpdateHs : ITransferDetail
    {
        #region ITransferDetail メンバ

        /// <summary>
        /// 進捗状況詳細
        /// </summary>
        public string ProgressDetails
        {
            get
            {
                return "マスターデータ(本社支社情報)を更新中...";
            }
        }

        public void Initialize()
        {
        }

        public bool OutputTempFile(BCTransferMethodContextBase methodContext)
        {
            return true;
        }

        /// <summary>
        /// Each failure path records an error and returns false; the second call runs only after
        /// the first succeeds.
        /// </summary>
        public bool Update(BCTransferMethodContextBase methodContext)
        {
            try {
                // データエリアの新規作成でない場合は、処理を行わない。
                if (!methodContext.NewDataArea) {
                    return true;
                }

                //本支社情報を取得する。
                var findResult = BCFactory.Instance.CreateBCHs().Find(null);
                if (findResult.Status == BusinessStatus.Error) {
                    // Error code sliced from index 8 to its end, as in the other steps here.
                    methodContext.SetConstraintError(findResult.ErrorCode.Substring(8), findResult.ErrorMessage);
                    return false;
                }

                //本支社情報の年度を０からにする。
                var result = BCFactory.Instance.CreateBCHsInternal().UpdateAnnual_Internal(findResult.Target);
                // findResult.Target is passed unchanged, so the update receives every row the Find
                // returned.
                if (result.Status == BusinessStatus.Error) {
                    methodContext.SetConstraintError(result.ErrorCode.Substring(8), result.ErrorMessage);
                    return false;
                }
            }
            catch (TormetoBCException exception) {
                methodContext.SetDatabaseError("Hs", exception);
                return false;
            }

            return true;
        }

        #endregion
    }
}
