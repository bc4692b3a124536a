/*
 * Sets constraint error 530 when any debit or credit line of any slip in the list uses a Kmk or Bu
 * whose master lock type is not None. Check first loads Kmk masters for the whole list, and if
 * that fails it sets no error and returns. Kmk use is tested across all slips before Bu use, and
 * only the first kind found is reported.
 */
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    public class ConstraintUsedInputMasterLockMaster : IBusinessConstraint
    {
        List<BEInputSlip> InputSlipList { get; }

        public ConstraintUsedInputMasterLockMaster(List<BEInputSlip> beInputSlipList)
        {
            this.InputSlipList = beInputSlipList;
        }

        /// <summary>
        /// 仕訳の借方貸方行の何れかがロック対象となる部門を利用しているかチェックする
        /// </summary>
        private bool IsUsesInputLockBu(BEInputSlip inputSlip, JournalMasterContainer masterContainer)
        {
            // The Bu lock type is looked up with the line's Kmk id as well as its Bu id, once for
            // the debit side and once for the credit side. One locked side on one line is enough
            // to return true.
            return inputSlip.InputSlipDataList.Any(data => JournalMasterLockChecker.GetBuLockType(data.DrKmkId, data.DrBuId, masterContainer) != MasterLockType.None
                                                        || JournalMasterLockChecker.GetBuLockType(data.CrKmkId, data.CrBuId, masterContainer) != MasterLockType.None);
        }

        /// <summary>
        /// 仕訳の借方貸方行の何れかがロック対象となる勘定科目を利用しているかチェックする
        /// </summary>
        private bool IsUsesInputLockKmk(BEInputSlip inputSlip, JournalMasterContainer masterContainer)
        {
            return inputSlip.InputSlipDataList.Any(data => JournalMasterLockChecker.GetKmkLockType(data.DrKmkId, masterContainer) != MasterLockType.None
                                                        || JournalMasterLockChecker.GetKmkLockType(data.CrKmkId, masterContainer) != MasterLockType.None);
        }

        public void Check(BCMethodContext methodContext)
        {
            BCJournalMethodContextInputSlipBase context = methodContext as BCJournalMethodContextInputSlipBase;
            // Only input-slip journal contexts are accepted; any other context type throws instead
            // of being skipped.
            if (context == null)
            {
                throw AccExceptionFactory.CreateArgumentException("methodContext");
            }
            // 仕訳マスタを取得できなかった場合はここでは判断しない
            if (!context.RetrieveKmk(this.InputSlipList))
            {
                return;
            }

            const string message = "仕訳に入力権限のない [{0}] が指定されているため、ロックできません。";
            // 仕訳行に「使用できない勘定科目」を利用しているかチェック
            if (this.InputSlipList.Exists(inputSlip => this.IsUsesInputLockKmk(inputSlip, context.MasterContainer)))
            {
                // Both errors use code 530 and the same message, differing only in the inserted
                // master kind. Returning here means a slip list that uses both kinds reports only
                // the Kmk error.
                context.SetConstraintError("530", string.Format(message, "勘定科目"));
                return;
            }

            // 仕訳行に「使用できない部門」を利用しているかチェック
            if (this.InputSlipList.Exists(inputSlip => this.IsUsesInputLockBu(inputSlip, context.MasterContainer)))
            {
                context.SetConstraintError("530", string.Format(message, "部門"));
                return;
            }
        }
    }
}
