using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 試算表パターンの更新、照会を行うビジネスロジックです。
    /// </summary>
    public interface IBCTrialBalancePattern
    {
        /// <summary>
        /// [TrialBalancePattern] 試算表パターンを新規に追加する
        /// </summary>
        /// <param name="duplicationType">試算表パターン複製時の区分</param>
        /// <param name="masterHeaderId">複製元のヘッダID</param>
        /// <param name="dataPattern">複製先のデータパターン</param>
        /// <param name="beTBHeaderCreate">試算表パターンヘッダ情報</param>
        /// <returns>作成結果（試算表パターンヘッダビジネスエンティティ)</returns>
        BusinessEntityResult<BETrialBalanceHeader> Create(DuplicationType duplicationType, int masterHeaderId, int dataPattern, BETrialBalanceHeader beTBHeaderCreate);

        /// <summary>
        /// [TrialBalancePattern] 試算表パターン明細を追加、更新、削除する
        /// </summary>
        /// <param name="operationType">操作区分</param>
        /// <param name="beTbHeader">試算表パターンヘッダエンティティ</param>
        /// <param name="beTbEditItem">試算表編集行列情報</param>
        /// <returns>更新結果（試算表パターンビジネスエンティティ）</returns>
        BusinessEntityResult<BETrialBalancePattern> Modify(OperationType operationType, BETrialBalanceHeader beTbHeader, BETrialBalanceEditItem beTbEditItem);

        /// <summary>
        /// [TrialBalancePattern] 試算表パターンのヘッダ情報の更新
        /// </summary>
        /// <param name="beTrialBalanceHeader">試算表パターンのヘッダのビジネスエンティティ</param>
        /// <returns><see cref="BEDataSynchronizeAction">BEDataSynchronizeAction (Modifuは省略)</see>を保持する<see cref="BusinessEntityResult">BusinessEntityResult</see></returns>
        BusinessEntityResult<BETrialBalanceHeader> ModifyHeader(BETrialBalanceHeader beTrialBalanceHeader);
        
        /// <summary>
        /// [TrialBalancePattern] 試算表パターンを削除する
        /// </summary>
        /// <param name="beTrialBalanceHeader">試算表パターンヘッダエンティティ(Idは必須)</param>
        /// <returns>作成結果（試算表パターンビジネスエンティティ）</returns>
        BusinessResult Erase(BETrialBalanceHeader beTrialBalanceHeader);

        /// <summary>
        /// [TrialBalancePattern] 試算表パターンを複数検索する
        /// </summary>
        /// <param name="beCondition">試算表パターン取得条件</param>
        /// <returns>試算表パターンヘッダビジネスエンティティのリスト</returns>
        BusinessEntityResult<List<BETrialBalanceHeader>> Find(BETrialBalancePatternCondition beCondition);

        /// <summary>
        /// [TrialBalancePattern] 試算表パターンを参照する
        /// </summary>
        /// <param name="condition">試算表パターン取得条件</param>
        /// <param name="forUpdate">Lockするか？</param>
        /// <returns>試算表パターンビジネスエンティティ</returns>
        BusinessEntityWithLockResult<BETrialBalancePattern> Get(BETrialBalancePatternGetCondition condition, bool forUpdate);

        /// <summary>
        /// [TrialBalancePattern] 試算表パターンヘッダを参照する
        /// </summary>
        /// <param name="headerId">試算表パターンヘッダＩＤ</param>
        /// <param name="forUpdate">Lockするか？</param>
        /// <returns>試算表パターンヘッダビジネスエンティティ</returns>
        BusinessEntityWithLockResult<BETrialBalanceHeader> GetHeader(int headerId, bool forUpdate);

        /// <summary>
        /// [TrialBalancePattern] 試算表パターンの件数を取得する
        /// </summary>
        /// <param name="beCondition">試算表パターン取得条件</param>
        /// <returns>試算表パターンの件数</returns>
        BusinessIntResult GetCount(BETrialBalancePatternCondition beCondition);

        /// <summary>
        /// [TrialBalancePattern] 試算表レイアウトを複数検索する
        /// </summary>
        /// <param name="beCondition">試算表レイアウト取得条件</param>
        /// <returns>試算表レイアウトビジネスエンティティのリスト</returns>
        BusinessEntityResult<List<BETrialBalanceLayout>> FindLayout(BETrialBalanceLayoutAndEditCondition beCondition);

    }
}
