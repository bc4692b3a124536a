using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 配賦パターンビジネスコンポーネントです。のinterface
    /// </summary>
    public interface IBCAllocationPattern
    {
        /// <summary>
        /// 配賦パターンを登録します。
        /// </summary>
        /// <param name="beAllocationPattern">登録する配賦パターンのBEを指定します。</param>
        /// <returns>配賦パターンの処理結果を返します。</returns>
        BusinessEntityResult<BEAllocationPattern> Create(BEAllocationPattern beAllocationPattern);

        /// <summary>
        /// 配賦パターンを修正します。
        /// </summary>
        /// <param name="beAllocationPattern">修正する配賦パターンのBEを指定します。</param>
        /// <returns>配賦パターンの処理結果を返します。</returns>
        BusinessEntityResult<BEAllocationPattern> Modify(BEAllocationPattern beAllocationPattern);

        /// <summary>
        /// 配賦パターンを削除します。
        /// </summary>
        /// <param name="beAllocationPattern">削除する配賦パターンのBEを指定します。</param>
        /// <returns>配賦パターンの処理結果を返します。</returns>
        BusinessResult Erase(BEAllocationPattern beAllocationPattern);

        /// <summary>
        /// 検索条件を指定して、配賦パターンのリストを取得します。
        /// </summary>
        /// <param name="beCondition">検索条件のBEを指定します。</param>
        /// <returns>配賦パターン一覧を返します。</returns>
        /// <exception cref="TormetoBCException">"053" 指定された検索条件がNull（Nothing）です。<br />"054" 指定された検索条件は正しくありません。</exception>
        BusinessEntityResult<List<BEAllocationPattern>> Find(BEAllocationPatternCondition beCondition);

        /// <summary>
        /// 検索条件を指定して、ヘッダのみの配賦パターンのリストを取得します。
        /// </summary>
        /// <param name="beCondition">検索条件のBEを指定します。</param>
        /// <returns>配賦パターン一覧を返します。</returns>
        /// <exception cref="TormetoBCException">"053" 指定された検索条件がNull（Nothing）です。<br />"054" 指定された検索条件は正しくありません。</exception>
        BusinessEntityResult<List<BEAllocationPattern>> FindHeader(BEAllocationPatternCondition beCondition);

        /// <summary>
        /// 配賦パターンを取得します。
        /// </summary>
        /// <param name="id">取得する配賦パターンのＩＤを指定します。</param>
        /// <param name="forUpdate">更新するための配賦パターンか</param>
        /// <returns>該当する配賦パターンを返します。</returns>
        BusinessEntityWithLockResult<BEAllocationPattern> Get(int id, bool forUpdate);

        /// <summary>
        /// 検索条件を指定して、配賦パターンの件数を取得します。
        /// </summary>
        /// <param name="beCondition">検索条件。</param>
        /// <returns>該当する配賦パターンの件数を返します。</returns>
        BusinessIntResult GetCount(BEAllocationPatternCondition beCondition);

        /// <summary>
        /// 配賦パターンのコードを変更します。
        /// </summary>
        /// <param name="beAllocationPattern">変更する配賦パターンのBEを指定します。</param>
        /// <returns>変更した配賦パターンのBEです。</returns>
        BusinessEntityResult<BEAllocationPattern> ChangeCode(BEAllocationPattern beAllocationPattern);

        /// <summary>
        /// 配賦パターンのマスタが存在するかを取得する。
        /// </summary>
        /// <param name="entryItemType">参照対象の入力項目種別</param>
        /// <param name="masterId">参照対象のマスタのIDを指定します。</param>
        /// <param name="isOnlySource">配賦データは数え上げない場合にTrueを指定します。</param>
        /// <returns>参照対象のマスタが存在する場合にTrueを返す。</returns>
        BusinessBoolResult ContainsMaster(EntryItemType entryItemType, int masterId, bool isOnlySource);
    }

    /// <summary>
    /// 配賦パターンビジネスコンポーネントです。の内部処理用interface
    /// </summary>
    internal interface IBCAllocationPatternInternal : IBCAllocationPattern
    {
        /// <summary>
        /// 配賦パターンを一括作成します。
        /// </summary>
        /// <param name="beAllocationPatternList">登録する配賦パターンのBEを指定します。</param>
        /// <returns>配賦パターンの処理結果を返します。</returns>
        BusinessEntityResult<List<BEAllocationPattern>> BatchCreate_Internal(List<BEAllocationPattern> beAllocationPatternList);

        /// <summary>
        /// 配賦パターンの紐付き修正を行う。
        /// </summary>
        /// <param name="entryItemType">修正対象の項目種別を指定します。</param>
        /// <param name="idList">修正対象のIDリストを指定します。</param>
        /// <param name="denial">部門指定禁止F</param>
        /// <returns>処理結果</returns>
        AccBusinessResult ModifyEntry_Internal(EntryItemType entryItemType, List<int> idList, bool denial = false);

        /// <summary>
        /// 貸借取引で管理している勘定科目を使用する配賦パターンが存在するかを取得する。
        /// </summary>
        /// <returns>貸借取引で管理している勘定科目を使用する配賦パターンが存在する場合にTrueを返す。</returns>
        BusinessBoolResult ContainsCRKmk_Internal();

        /// <summary>
        /// 年次更新による新規配賦パターンの登録を行います。
        /// </summary>
        /// <param name="beAllocationPatternList">登録対象</param>
        /// <param name="reUpdate">再更新時に True</param>
        /// <param name="beKmkList">年次更新時の科目マスタリスト</param>
        /// <param name="beHojoList">年次更新時の補助科目マスタリスト</param>
        /// <param name="beBuList">年次更新時の部門マスタリスト</param>
        /// <param name="beAllocationCalculatedItemList">年次更新時の実績計算項目マスタリスト</param>
        /// <param name="beAllocationBasisList">年次更新時の配賦基準リスト</param>
        /// <returns>配賦パターンの処理結果を返します。</returns>
        BusinessEntityResult<List<BEAllocationPattern>> UpdateAnnual_Internal(List<BEAllocationPattern> beAllocationPatternList, bool reUpdate, List<BEKmk> beKmkList, List<BEHojo> beHojoList, List<BEBu> beBuList, List<BEAllocationCalculatedItem> beAllocationCalculatedItemList, List<BEAllocationBasis> beAllocationBasisList);
    }
}
