using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using System;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// [TrialBalanceBuList] 部門別試算表[部門一覧印字]の更新・照会を行うビジネスロジックです。
    /// </summary>
    public interface IBCTrialBalanceBuList
    {
        /// <summary>
        /// [TrialBalanceBuList] 指定された条件で勘定科目試算表を出力します。
        /// </summary>
        /// <param name="beCondition">取得の条件</param>
        /// <param name="sheetTypeFlags">出力対象（試算表・貸借対照表・損益計算書）</param>
        /// <param name="TrialBalanceHeaderUpdateTime">試算表ヘッダ更新日（Null可）</param>
        /// <param name="beValuationOut">恒久処理吐き出しビジネスエンティティ（Null可）</param>
        /// <param name="buPageEntryList">ページ設定のビジネスエンティティ</param>
        /// <returns>作成した勘定科目試算表ビジネスエンティティのリストを返します</returns>
        BITrialBalanceBuListResult CalculateOutput(BEAccCondition beCondition, OutputSheetTypeFlags sheetTypeFlags, DateTime TrialBalanceHeaderUpdateTime, BEValuationOut beValuationOut, List<BuPageEntry> buPageEntryList);


        /// <summary>
        /// [TrialBalanceBuList] 指定された条件で勘定科目試算表を出力します。
        /// </summary>
        /// <param name="beCondition">取得の条件</param>
        /// <param name="sheetTypeFlags">出力対象（試算表・貸借対照表・損益計算書）</param>
        /// <param name="TrialBalanceHeaderUpdateTime">試算表ヘッダ更新日（Null可）</param>
        /// <param name="remPageEntryList">残高明細ページのビジネスエンティティ</param>
        /// <returns>作成した勘定科目試算表ビジネスエンティティのリストを返します</returns>
        BITrialBalanceBuListResult CalculateOutput_RemList(BEAccCondition beCondition, OutputSheetTypeFlags sheetTypeFlags, DateTime TrialBalanceHeaderUpdateTime, List<RemPageEntry> remPageEntryList);

        /// <summary>
        /// [TrialBalanceBuList] 指定された条件で勘定科目試算表を出力します。
        /// </summary>
        /// <param name="beCondition">取得の条件</param>
        /// <param name="commonHojoPageEntryList">補助科目一覧ページのビジネスエンティティ</param>
        /// <returns>作成した勘定科目試算表ビジネスエンティティのリストを返します</returns>
        BITrialBalanceBuListResult CalculateOutput_CommonHojoList(BEAccCondition beCondition, List<CommonHojoPageEntry> commonHojoPageEntryList);

        /// <summary>
        /// [TrialBalanceBuList] 指定された条件と帳票タイプによって帳簿の出力対象を照会します。
        /// </summary>
        /// <param name="beCondition"> 取得の条件</param>
        /// <param name="buOutputCondition">帳簿の出力対象の条件</param>
        /// <returns>[TrialBalance] 「BusinessEntityResult」型の値</returns>
        /// <returns>検索された帳簿の帳票タイプエンティティのリストを返します</returns>
        BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate_RemList(BEAccCondition beCondition, BuOutputCondition buOutputCondition);

        /// <summary>
        /// [TrialBalanceBuList] 指定された条件と帳票タイプによって帳簿の出力対象を照会します。
        /// </summary>
        /// <param name="beCondition"> 取得の条件</param>
        /// <param name="buOutputCondition">帳簿の出力対象の条件</param>
        /// <returns>[TrialBalance] 「BusinessEntityResult」型の値</returns>
        /// <returns>検索された帳簿の帳票タイプエンティティのリストを返します</returns>
        BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate_CommonHojoList(BEAccCondition beCondition, BuOutputCondition buOutputCondition);
    }
}
