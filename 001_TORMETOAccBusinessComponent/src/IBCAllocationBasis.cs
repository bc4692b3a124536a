using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 配賦基準のinterface
    /// </summary>
    public interface IBCAllocationBasis
    {
        /// <summary>配賦基準を作成する。</summary>
        /// <returns>作成結果</returns>
        BusinessEntityResult<BEAllocationBasis> Create(BEAllocationBasis beAllocationBasis);

        /// <summary>配賦基準を修正する。</summary>
        /// <returns>修正結果</returns>
        BusinessEntityResult<BEAllocationBasis> Modify(BEAllocationBasis beAllocationBasis);

        /// <summary>配賦基準を削除する。</summary>
        /// <returns>削除結果</returns>
        BusinessResult Erase(BEAllocationBasis beAllocationBasis);

        /// <summary>配賦基準のコードを変更する。</summary>
        /// <returns>コード変更結果</returns>
        TORMETO.BaseFramework.BusinessEntityResult<BEAllocationBasis> ChangeCode(BEAllocationBasis beAllocationBasis);

        /// <summary>配賦基準を検索する。</summary>
        /// <returns>検索結果</returns>
        TORMETO.BaseFramework.BusinessEntityResult<List<BEAllocationBasis>> Find(BEAllocationBasisCondition beCondition = null);

        /// <summary>配賦基準を取得する。</summary>
        /// <returns>取得結果</returns>
        TORMETO.BaseFramework.BusinessEntityWithLockResult<BEAllocationBasis> Get(int id, bool forUpdate);

        /// <summary>配賦基準の件数を取得する。</summary>
        /// <returns>件数を含んだ検索結果</returns>
        BusinessIntResult GetCount(BEAllocationBasisCondition beCondition);

        /// <summary>指定したマスタを使用しているかを確認する。</summary>
        /// <param name="entryItemType">内容項目区分</param>
        /// <param name="masterId">確認するマスタID</param>
        /// <returns>確認結果</returns>
        TORMETO.BaseFramework.BusinessBoolResult ContainsMaster(EntryItemType entryItemType, int masterId);
    }

    /// <summary>
    /// 配賦基準の内部処理用interface
    /// </summary>
    internal interface IBCAllocationBasisInternal : IBCAllocationBasis
    {
        /// <summary>配賦基準内容の部門参照を修正する。</summary>
        /// <param name="idList">IDリスト</param>
        /// <param name="denial">表示可否</param>
        BusinessResult ModifyEntry_Internal(List<int> idList, bool denial);

        /// <summary>使用中の配賦基準項目ID、配賦計算項目IDを手入力へ変更する。</summary>
        /// <param name="entryItemType">内容項目区分</param>
        /// <param name="idList">配賦基準ID</param>
        BusinessResult ModifyAllocationBasisToManual_Internal(EntryItemType entryItemType, List<int> idList);

        /// <summary>
        /// 配賦基準一括作成
        /// </summary>
        /// <param name="beAllocationBasisList">配賦基準リスト</param>
        /// <returns>配賦基準リスト</returns>
        BusinessEntityResult<List<BEAllocationBasis>> BatchCreate_Internal(List<BEAllocationBasis> beAllocationBasisList);

        /// <summary>
        /// 貸借両建て勘定科目IDが配賦基準Ｍに登録されているかを確認する。
        /// </summary>
        /// <returns>確認結果</returns>
        BusinessBoolResult ContainsCRKmk_Internal();

        /// <summary>
        /// 配賦基準を作成・更新する。
        /// </summary>
        /// <param name="targetEntityList">更新対象の配賦基準リスト</param>
        /// <param name="useIdWithoutCreatingNewId">再作成（flse:配賦基準キー重複チェックする。(Modify);true:重複チェックがない。(Modify成功のみ)）</param>
        /// <param name="useIdWithoutCreatingNewIdKmk">更新時作成科目リスト</param>
        /// <param name="useIdWithoutCreatingNewIdAllocationCalculatedItem">更新時作成配賦計算項目リスト</param>
        /// <param name="useIdWithoutCreatingNewIdBu">更新時作成部門リスト</param>
        /// <returns>作成・更新された配賦基準のリスト</returns>
        BusinessEntityResult<List<BEAllocationBasis>> UpdateAnnual_Internal(List<BEAllocationBasis> targetEntityList, bool useIdWithoutCreatingNewId, List<BEKmk> useIdWithoutCreatingNewIdKmk, List<BEAllocationCalculatedItem> useIdWithoutCreatingNewIdAllocationCalculatedItem, List<BEBu> useIdWithoutCreatingNewIdBu);

        /// <summary>配賦基準の連結組織IDを更新する。</summary>
        /// <param name="beAllocationBasisList">配賦基準リスト</param>
        /// <returns>配賦基準リスト</returns>
        BusinessEntityResult<List<BEAllocationBasis>> UpdateOrgID_Internal(List<BEAllocationBasis> beAllocationBasisList);
    }
}
