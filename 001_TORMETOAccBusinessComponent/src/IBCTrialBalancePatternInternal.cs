using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// Adds maintenance operations on top of IBCTrialBalancePattern. These cover header
    /// initialization, code-length and layout-version changes, and removing combined or expanded
    /// account entries by kmkId. EraseCombine_Internal returns AccBusinessResult while
    /// EraseExpandKmk_Internal returns the base BusinessResult, so callers must read failures from
    /// two result types. InitializeData_Internal and GetUniquePatternName_Internal work per data
    /// pattern number.
    /// </summary>
    internal interface IBCTrialBalancePatternInternal : IBCTrialBalancePattern
    {
        /// <summary>
        /// [TrialBalancePattern] 試算表パターンヘッダを初期化する
        /// </summary>
        /// <param name="beTrialBalancePatternHeader">試算表パターンヘッダエンティティ(Idはなし)</param>
        /// <returns>作成結果（試算表パターンビジネスエンティティ）</returns>
        BusinessEntityResult<BETrialBalanceHeader> Initialize_Internal(BETrialBalanceHeader beTrialBalancePatternHeader);

        /// <summary>
        /// [TrialBalancePattern] 科目コード帳の長さを変更する
        /// </summary>
        /// <param name="codeLength">新しい科目コード帳の長さ</param>
        /// <returns>更新結果</returns>
        AccBusinessResult AdjustCodeLength_Internal(int codeLength);

        /// <summary>
        /// [TrialBalancePattern] レイアウトのバージョンを更新する
        /// </summary>
        /// <param name="newVersion">新しいバージョン</param>
        /// <returns>更新結果</returns>
        AccBusinessResult UpdateLayoutVersion_Internal(string newVersion);

        /// <summary>
        /// [TrialBalancePattern]指定された勘定科目から、集約元となっている情報を除く
        /// </summary>
        AccBusinessResult EraseCombine_Internal(int kmkId);
        /// <summary>
        /// [TrialBalancePattern]指定された勘定科目から、展開した情報を除く
        /// </summary>
        BusinessResult EraseExpandKmk_Internal(int kmkId);

        /// <summary>
        /// [TrialBalancePattern] 試算表編集設定を複数検索する
        /// </summary>
        /// <param name="beCondition">試算表レイアウト＆編集設定条件</param>
        /// <returns>試算表編集設定ビジネスエンティティのリスト</returns>
        BusinessEntityResult<List<BETrialBalanceEdit>> FindEdit_Internal(BETrialBalanceLayoutAndEditCondition beCondition);

        /// <summary>
        /// [TrialBalancePattern] 試算表編集設定を初期化する
        /// </summary>
        /// <param name="dataPattern">データパターン</param>
        BusinessResult InitializeData_Internal(int dataPattern);

        /// <summary>
        /// [TrialBalancePattern] 指定したパターン用に固有のパターン名を返す
        /// </summary>
        /// <param name="dataPattern">データパターン</param>
        /// <returns>パターン名称</returns>
        BusinessStringResult GetUniquePatternName_Internal(int dataPattern);
    }
}
