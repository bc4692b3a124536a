/*
 * Moves cash-flow pattern settings as one bundle made of a header list, a layout list and an edit
 * list. ReadTargetDataForDatabase loads the three lists and wraps them in a single BEXCashFlow.
 * The three handlers registered in InitializeCoreList each deal with one of those lists.
 * UpdateCore then writes the bundle back in one call, together with the original and updated title
 * set lists taken from the method context.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// キャッシュ・フローパターン登録処理
    /// </summary>
    internal class TransferDetailCashFlowPattern : XTransferDetailBase<TransferDetailCashFlowPattern.BEXCashFlow>
    {
        /// <summary>
        /// Carries all three lists of one transfer; ReadTargetDataForDatabase builds exactly one
        /// instance, and UpdateCore reads only the element at index 0.
        /// </summary>
        public class BEXCashFlow : BusinessEntityBase
        {
            public List<BECashFlowHeader> HeaderList { get; set; }

            public List<BECashFlowLayout> LayoutList { get; set; }

            public List<BECashFlowEdit> EditList { get; set; }
        }

        #region IXTransferDetail メンバ

        public override string ProgressDetails
        {
            get { return "決算書設定(キャッシュ・フローパターン)を登録中..."; }
        }

        public override string TargetTableName
        {
            get { return "CashFlowPattern"; }
        }

        #endregion

        /// <summary>
        /// The layout and edit handlers' MergeXEntity write into element 0 of the bundle list, and
        /// only the header handler's MergeXEntity adds that element.
        /// </summary>
        protected override void InitializeCoreList()
        {
            CoreList.Add(new TransferDetailCoreCashFlowHeader());
            CoreList.Add(new TransferDetailCoreCashFlowLayout());
            CoreList.Add(new TransferDetailCoreCashFlowEdit());
        }
        
        protected override BusinessEntityResult<List<BEXCashFlow>> ReadTargetDataForDatabase()
        {
            var rtn = new BusinessEntityResult<List<BEXCashFlow>>();

            var beXEntity = new BEXCashFlow();
            
            // Each of the three reads passes null and stops at the first error, copying its code
            // and message into rtn and returning it without a Target.
            var headerRes = BCFactory.Instance.CreateBCCashFlowPattern().Find(null);
            if (headerRes.Status == BusinessStatus.Error)
            {
                rtn.SetErrorInfo(headerRes.ErrorCode, headerRes.ErrorMessage);
                return rtn;
            }

            beXEntity.HeaderList = headerRes.Target;

            var layoutRes = BCFactory.Instance.CreateBCCashFlowPattern().FindLayout(null);
            if (layoutRes.Status == BusinessStatus.Error)
            {
                rtn.SetErrorInfo(layoutRes.ErrorCode, layoutRes.ErrorMessage);
                return rtn;
            }

            beXEntity.LayoutList = layoutRes.Target;

            var editRes = BCFactory.Instance.CreateBCCashFlowPatternInternal().FindEdit_Internal(null);
            if (editRes.Status == BusinessStatus.Error)
            {
                rtn.SetErrorInfo(editRes.ErrorCode, editRes.ErrorMessage);
                return rtn;
            }

            beXEntity.EditList = editRes.Target;

            // On success the result always holds a one-element list.
            var list = new List<BEXCashFlow>
                {
                   beXEntity,
                };

            rtn.Target = list;
            return rtn;
        }
        
        protected override BusinessResult UpdateCore(List<BEXCashFlow> targetEntityList, BCTransferMethodContextBase methodContext)
        {
            // Only the first bundle is used; an empty list throws ArgumentOutOfRangeException
            // here.
            var target = targetEntityList[0];

            return BCFactory.Instance.CreateBCCashFlowPatternInternal().UpdateAnnual_Internal(target.HeaderList, target.LayoutList, target.EditList, methodContext.OriginAreaTitleSetList, methodContext.UpdateAreaTitleSetList);
        }
    }
}
