/*
 * Creates the single department for a combined data area instead of reading rows from a file.
 * Initialize and OutputTempFile do nothing. Update builds one BEBu from the context's company,
 * batch-creates it in the update area and stores the result as UpdateAreaBuList.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.BCToolsInternal;
using TORMETO.BaseFramework.DataAccess;
using TORMETO.Acc.MasterMaintenance;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    class TransferDetailBuCombinationArea : ITransferDetail
    {
        #region ITransferDetail メンバ

        public string ProgressDetails
        {
            get 
            {
                return "マスターデータ(部門)を登録中...";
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
            var list = new List<BEBu>();
            var bu = new BEBu();
            // Pads the new entity's initial code with leading zeros to the area's BuCodeLength;
            // for example, a code "1" with a length of 3 becomes "001".
            bu.Code = bu.Code.PadLeft(methodContext.UpdateDataAreaComp.BuCodeLength, '0');
            bu.Name = StringTool.GetStartSubString(methodContext.Comp.Name, 30);   //社内資料の元データが(社)を含んでいた場合、桁あふれするのでカット
            bu.Kana = StringTool.GetStartSubString(methodContext.Comp.Kana, 5);
            bu.Deletable = false;
            bu.HsId = 0;

            list.Add(bu);
            var result = BCFactory.Instance.CreateBCBuInternal().BatchCreate_Internal(methodContext.UpdateDataAreaComp, list);
            if (result.Status == BusinessStatus.Error)
            {
                // On failure the error code is passed on from its ninth character, the full result
                // is kept as InnerResult, and false is returned without touching UpdateAreaBuList.
                methodContext.SetConstraintError(result.ErrorCode.Substring(8), result.ErrorMessage);
                methodContext.BusinessResult.InnerResult = result;
                return false;
            }
            methodContext.UpdateAreaBuList = result.Target;

            return true;
        }

        #endregion
    }
}
