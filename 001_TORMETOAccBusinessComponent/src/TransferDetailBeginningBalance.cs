/*
 * Registers DateZan rows for this transfer step by reusing the schema, table name and text
 * conversion from TransferDetailDateZanBase. It takes its rows from
 * GetBalanceBroughtForward_Internal, using the company and tax flag captured at construction. It
 * writes them back through UpdateAnnual_Internal instead of inserting them. Unlike
 * TransferDetailDateZan, it overrides IsTargetCountZeroUpdate to return true.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 前年度更新中の残高情報(DateZan)登録クラスです。
    /// ※他の建設PJ系アプリに展開する場合は、<see cref="BCAnnualUpdate"/>とあわせて、別クラスに移植してください。
    /// </summary>
    internal class TransferDetailBeginningBalance : TransferDetailDateZanBase
    {
        /// <summary>
        /// 進捗状況に表示する内容を取得します。
        /// </summary>
        public override string ProgressDetails
        {
            get { return "残高設定(期首残高)を登録中..."; }
        }

        /// <summary>
        /// 対象ゼロ更新処理の使用有無を返す。
        /// </summary>
        /// <returns>判定結果( true:使用する、false:使用しない )</returns>
        protected override bool IsTargetCountZeroUpdate
        {
            // Fixed at true, so the base class always treats this step as using the
            // zero-target-count update, whatever the context holds.
            get { return true; }
        }

        /// <summary>
        /// 自社情報を取得または設定します。
        /// </summary>
        private BEComp BEComp { get; set; }

        /// <summary>
        /// 内税情報を取得または設定します。
        /// </summary>
        private bool IsInTax { get; set; }

        /// <summary>
        /// 初期化を行います。
        /// </summary>
        /// <param name="beComp">会社情報</param>
        /// <param name="isInTax">内税情報</param>
        public TransferDetailBeginningBalance(
            BEComp beComp, bool isInTax)
            : base()
        {
            // Both values are stored unchanged and used only when the base class asks for target
            // data, so they must already be set correctly when the object is built.
            this.BEComp = beComp;
            this.IsInTax = isInTax;
        }

        /// <summary>
        /// 更新対象データの取得を行います。
        /// </summary>
        /// <returns>取得結果</returns>
        protected override BusinessEntityResult<List<BEDateZan>> ReadTargetDataForDatabase()
        {
            // A new internal DateZan component is created from BCFactory on each call. Its result,
            // including an error status, goes back to the base class as is.
            return BCFactory.Instance.CreateBCDateZanInternal().GetBalanceBroughtForward_Internal(this.BEComp, this.IsInTax);
        }

        /// <summary>
        /// DB更新処理を実行します。
        /// </summary>
        /// <param name="targetEntityList">更新対象データ</param>
        /// <param name="methodContext">実行コンテキスト</param>
        /// <returns>DB更新結果</returns>
        protected override BusinessResult UpdateCore(
            List<BEDateZan> targetEntityList, BCTransferMethodContextBase methodContext)
        {
            // NewDataArea is negated, so the flag passed is true when the area is not new. The
            // area lists come straight from the context, with OriginAreaKmkList as the last
            // argument.
            return BCFactory.Instance.CreateBCDateZanInternal().UpdateAnnual_Internal(
                targetEntityList, !methodContext.NewDataArea,
                methodContext.UpdateAreaKmkList, methodContext.UpdateAreaHojoList, 
                methodContext.UpdateAreaBuList, methodContext.OriginAreaKmkList);
        }

    }
}
