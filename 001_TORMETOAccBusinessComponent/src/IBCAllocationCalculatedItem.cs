using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BusinessComponent;
using TORMETO.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 実績計算項目コンポーネントのinterface
    /// </summary>
    public interface IBCAllocationCalculatedItem
    {
        /// <summary>
        /// 実績計算項目を作成します。
        /// </summary>
        /// <param name="beAllocationCalculatedItem">[In]実績計算項目情報</param>
        /// <returns>実績計算項目を返します。</returns>
        BusinessEntityResult<BEAllocationCalculatedItem> Create(BEAllocationCalculatedItem beAllocationCalculatedItem);

        /// <summary>
        /// 実績計算項目を変更します。
        /// </summary>
        /// <param name="beAllocationCalculatedItem">[In]実績計算項目情報</param>
        /// <returns>実績計算項目を返します。</returns>
        BusinessEntityResult<BEAllocationCalculatedItem> Modify(BEAllocationCalculatedItem beAllocationCalculatedItem);

        /// <summary>
        /// 実績計算項目を削除します。
        /// </summary>
        /// <param name="beAllocationCalculatedItem">[In]実績計算項目情報</param>
        /// <returns>成功/失敗</returns>
        BusinessResult Erase(BEAllocationCalculatedItem beAllocationCalculatedItem);

        /// <summary>
        /// 実績計算項目のコードを変更します。
        /// </summary>
        /// <param name="beAllocationCalculatedItem">[In]実績計算項目情報</param>
        /// <returns>実績計算項目を返します。</returns>
        BusinessEntityResult<BEAllocationCalculatedItem> ChangeCode(BEAllocationCalculatedItem beAllocationCalculatedItem);

        /// <summary>
        /// 実績計算項目を検索します。
        /// </summary>
        /// <param name="beCondition">実績計算項目を特定する為のプロパティが入ったBusinessEntity</param>
        /// <returns>検索条件を満たしたValueObject</returns>
        BusinessEntityResult<List<BEAllocationCalculatedItem>> Find(BEAllocationCalculatedItemCondition beCondition = null);

        /// <summary>
        /// 実績計算項目を取得します。
        /// </summary>
        /// <param name="id">取得条件</param>
        /// <param name="forUpdate">ロックフラグ</param>
        /// <returns>実績計算項目を返します。</returns>
        BusinessEntityWithLockResult<BEAllocationCalculatedItem> Get(int id, bool forUpdate);

        /// <summary>
        /// 指定した検索条件に合致する実績計算項目の総数を取得します。
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns ></returns>
        BusinessIntResult GetCount(BEAllocationCalculatedItemCondition beCondition);

        /// <summary>
        /// 実績計算項目コンポーネントで使用している参照マスタ(勘定科目)件数を取得します。
        /// </summary>
        /// <param name="kmkId">チェック対象勘定科目ID</param>
        /// <returns>実績計算項目で使用している参照マスタ(勘定科目)件数</returns>
        BusinessIntResult GetContainMasterCount(int kmkId);
    }

    /// <summary>
    /// 実績計算項目コンポーネントの内部処理用interface
    /// </summary>
    internal interface IBCAllocationCalculatedItemInternal : IBCAllocationCalculatedItem
    {
        /// <summary>
        /// 他コンポーネントから実行する場合に利用する。
        /// 勘定科目の単位削除時に実績計算項目内容を修正する。
        /// </summary>
        /// <param name="kmkIdList">勘定科目IDリスト</param>
        /// <returns>処理結果</returns>
        AccBusinessResult ModifyEntry_Internal(List<int> kmkIdList);

        /// <summary>
        /// 他コンポーネントから実行する場合に利用する。
        /// 実績計算項目を一括で作成する。
        /// </summary>
        /// <param name="beAllocationCalculatedItemList">実績計算項目リスト</param>
        /// <returns>処理結果</returns>
        BusinessEntityResult<List<BEAllocationCalculatedItem>> BatchCreate_Internal(List<BEAllocationCalculatedItem> beAllocationCalculatedItemList);

        /// <summary>
        /// 貸借逆実績計算項目存在チェック
        /// </summary>
        /// <returns>存在する場合はTrueを返す</returns>
        /// <remarks>他社スクリプトから呼ばれることを想定しているメソッドです</remarks>
        BusinessBoolResult ContainsCRKmk_Internal();

        /// <summary>
        /// 他コンポーネントから決算更新する場合に利用する。
        /// 実績計算項目を決算更新する。
        /// </summary>
        /// <param name="beAllocationCalculatedItemList">実績計算項目リスト</param>
        /// <param name="reUpdate">再決算更新を行うかどうか</param>
        /// <param name="beKmkList">作成済みではない勘定科目リスト（再決算時に必ず必要）</param>
        /// <returns>処理結果</returns>
        BusinessEntityResult<List<BEAllocationCalculatedItem>> UpdateAnnual_Internal(List<BEAllocationCalculatedItem> beAllocationCalculatedItemList, bool reUpdate, List<BEKmk> beKmkList);

        /// <summary>
        /// 実績計算項目OrgIDアップデート
        /// </summary>
        /// <param name="beAllocationCalculatedItemList">実績計算項目リスト</param>
        /// <returns>実績計算項目リスト</returns>
        BusinessEntityResult<List<BEAllocationCalculatedItem>> UpdateOrgID_Internal(List<BEAllocationCalculatedItem> beAllocationCalculatedItemList);
    }
}
