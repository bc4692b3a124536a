/*
 * Builds the DateZan rows for this transfer step from two Find queries and inserts them with
 * Create_Internal. The first query's rows, with BuId 0, HojoId 0 and an empty date, are kept and
 * also copied with BuId 1. The second query's rows, dated before the empty date, get BuId 1 and
 * have HojoId, TaxClassId and CombinationMode cleared. UpdateCore then replaces every non-zero
 * BuId with the Id of the first non-deletable Bu in the update area.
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
    internal class TransferDetailDateZan : TransferDetailDateZanBase
    {
        /// <summary>
        /// 進捗状況に表示する内容を取得します。
        /// </summary>
        public override string ProgressDetails
        {
            get { return "残高を登録中..."; }
        }

        /// <summary>
        /// 更新対象データの取得を行います。
        /// </summary>
        /// <returns>取得結果</returns>
        protected override BusinessEntityResult<List<BEDateZan>> ReadTargetDataForDatabase()
        {
            BusinessEntityResult<List<BEDateZan>> result = new BusinessEntityResult<List<BEDateZan>>();
            List<BEDateZan> beDateZanList = new List<BEDateZan>();

            BusinessEntityResult<List<BEDateZan>> thisBuResult =
                BCFactory.Instance.CreateBCDateZan().Find(
                    new BEDateZanCondition()
                    {
                        BuId = 0,
                        BuIdOperator = WhereQueryOperator.Equal,
                        Date = IntDate.Empty,
                        DateOperator = WhereQueryOperator.Equal,
                        HojoId = 0,
                        HojoIdOperator = WhereQueryOperator.Equal
                    });
            // On an error status, the first query's result is returned directly and the second
            // query never runs.
            if (thisBuResult.Status == BusinessStatus.Error)
            {
                return thisBuResult;
            }

            beDateZanList.AddRange(thisBuResult.Target);

            // Each row is cloned so that the original and the copy can hold different BuId values.
            // Setting BuId on the original would change the entry already added above. Example:
            // two matched rows produce four entries, two with BuId 0 and two with BuId 1.
            thisBuResult.Target.ForEach((beDateZan) =>
            {
                BEDateZan loginBu = beDateZan.Clone();
                loginBu.BuId = 1;
                beDateZanList.Add(loginBu);
            });

            // This query filters only on a date before IntDate.Empty and has no BuId or HojoId
            // condition.
            BusinessEntityResult<List<BEDateZan>> otherBu =
                BCFactory.Instance.CreateBCDateZan().Find(
                    new BEDateZanCondition()
                    {
                        Date = IntDate.Empty,
                        DateOperator = WhereQueryOperator.LessThan
                    });
            if (otherBu.Status == BusinessStatus.Error)
            {
                return otherBu;
            }

            // These entities are changed in place rather than cloned, because each one is added to
            // the list only once.
            otherBu.Target.ForEach((beDateZan) =>
            {
                beDateZan.BuId = 1;
                beDateZan.HojoId = 0;
                beDateZan.TaxClassId = 0;
                beDateZan.CombinationMode = CombinationMode.No;
            });
            beDateZanList.AddRange(otherBu.Target);

            // 処理結果の入れ込み
            result.Target = beDateZanList;

            return result;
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
            // List.Find returns the first Bu, in list order, whose Deletable is false.
            BEBu commonBu = methodContext.UpdateAreaBuList.Find(delegate(BEBu target)
            {
                return !target.Deletable;
            });

            // 部門IDが0以外のデータは、削除不可の共通部門で登録
            targetEntityList.ForEach((target) =>
            {
                // Rows with BuId 0 keep it. Every other value, including the 1 set while reading,
                // is overwritten. Example: with commonBu.Id 5, rows with BuId 0, 1 and 3 are
                // stored as 0, 5 and 5.
                if (target.BuId != 0)
                {
                    target.BuId = commonBu.Id;
                }
            });

            // The rows are inserted with Create_Internal rather than updated as in
            // TransferDetailBeginningBalance. The list was already modified in place above.
            return BCFactory.Instance.CreateBCDateZanInternal().Create_Internal(targetEntityList);
        }
    }
}
