using System;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 承認見出しのinterface
    /// </summary>
    public interface IBCApprovalCaption
    {
        /// <summary>
        /// 該当の承認見出しを更新します。
        /// </summary>
        /// <remarks>
        /// 更新は単独のマスタ操作であり、同じBP上での他マスタの操作はありません。
        /// 使用テーブル：ApprovalCaption
        /// </remarks>
        /// <param name="beApprovalCaption">更新対象のClueBusinessEntityインスタンス。</param>
        /// <returns>更新後のClueBusinessEntityインスタンスを含むBusinessResultの結果。</returns>
        BusinessEntityResult<BEApprovalCaption> Modify(BEApprovalCaption beApprovalCaption);

        /// <summary>
        /// 該当の承認見出しを取得します。
        /// </summary>
        /// <param name="forUpdate">更新権付き取得の有無</param>
        /// <returns>取得結果、該当の承認見出しを含むBusinessEntityResultの結果。</returns>
        BusinessEntityWithLockResult<BEApprovalCaption> Get(bool forUpdate);

        /// <summary>
        /// 指定された承認見出しを前年度領域より取得する。
        /// </summary>
        /// <returns>取得処理結果。取得した目標を含むBusinessEntityResultを返却する。</returns>
        BusinessEntityResult<BEApprovalCaption> GetPrevious();
    }
}
