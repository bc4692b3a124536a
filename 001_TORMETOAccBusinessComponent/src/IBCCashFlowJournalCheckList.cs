using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// キャッシュフロー仕訳チェック表の出力用 IBCClass
    /// </summary>
    public interface IBCCashFlowJournalCheckList
    {
        /// <summary>
        /// ジャーナル伝票を読込むための伝票番号リストを取得する
        /// (都度抽出伝票データのIDリストを取得する)
        /// </summary>
        /// <param name="beCondition">条件</param>
        /// <returns>ジャーナル伝票のIDリスト</returns>
        BusinessEntityResult<List<BEJournalBookId>> FindIdList(BEAccCondition beCondition);

        /// <summary>
        /// キャッシュフロー仕訳チェック表の出力情報を再構築する
        /// </summary>
        /// <param name="journalBookIdList">ジャーナル伝票のIDリスト</param>
        /// <returns>出力情報</returns>
        BICashFlowJournalCheckListJournalResult ReadOutput(List<BEJournalBookId> journalBookIdList);

        /// <summary>
        /// 出力候補対象を集計し取得する
        /// </summary>
        /// <param name="beCondition">会計共通出力条件</param>
        /// <param name="buOutputCondition">部門出力条件</param>
        /// <returns>出力候補項目リスト</returns>
        BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(
            BEAccCondition beCondition,
            BuOutputCondition buOutputCondition);
    }
}
