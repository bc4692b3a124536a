/*
 * Drives the TsConnectionItem transfer by pairing the header core with the entry core, reading
 * headers with BCTsConnectionItem.Find and saving them with UpdateAnnual_Internal. The entry core
 * depends on headers already merged by the header core, so the two are registered in that order.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 達人シリーズ連動項目データを引越し元から読み込んで保存する
    /// </summary>
    class TransferDetailTsConnectionItem : XTransferDetailBase<BETsConnectionItem>
    {
        #region プロパティ
        /// <summary>
        /// マスタインポートの画面に表示する文字列を戻す
        /// </summary>
        public override string ProgressDetails => @"マスターデータ(達人シリーズ連動項目)を登録中...";

        /// <summary>
        /// 処理対象のテーブル名を戻す
        /// </summary>
        public override string TargetTableName =>  @"TsConnectionItem";
        #endregion

        #region メソッド
        /// <summary>
        /// コアリストの初期化
        /// </summary>
        protected override void InitializeCoreList()
        {
            CoreList.Add(new TransferDetailCoreTsConnectionItem());
            CoreList.Add(new TransferDetailCoreTsConnectionItemEntry());
        }

        /// <summary>
        /// データベースから対象とするデータを取得
        /// </summary>
        /// <returns>取得した対象データ</returns>
        protected override BusinessEntityResult<List<BETsConnectionItem>> ReadTargetDataForDatabase()
        {
            // Only headers are read here. The entry core takes entry rows from each header's
            // TsConnectionItemEntry collection.
            return BCFactory.Instance.CreateBCTsConnectionItem().Find();
        }


        /// <summary>
        /// 達人シリーズ連動項目データの更新処理
        /// </summary>
        /// <param name="targetEntityList">更新対象データ</param>
        /// <param name="methodContext">使用するコンテキストクラスを指定する</param>
        /// <returns>処理結果</returns>
        protected override BusinessResult UpdateCore(List<BETsConnectionItem> targetEntityList, BCTransferMethodContextBase methodContext)
        {
            // The argument order differs from the other transfers: the Kmk update list comes
            // first, then the entities, then the inverted NewDataArea flag, which is true for an
            // existing data area.
            return BCFactory.Instance.CreateBCTsConnectionItemInternal().UpdateAnnual_Internal(
                methodContext.UpdateAreaKmkList, targetEntityList, !methodContext.NewDataArea);
        }

        #endregion
    }
}
