/*
 * Holds the per-call state for the annual allocation-basis update, passing the inherited Targets
 * list to UpdateAnnualTool to pick update and re-update candidates. It keeps the newly created
 * expense subject, calculated item and department lists, which CreateReUppdateAnnualTargets reads
 * to map old ids to new ones. Those three lists must therefore be set before that method runs.
 * CreateUpdateAnnualTargets only records each target's current Id in OrgId.
 */
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// メソッド単位のUpdateAnnualメソッド処理において利用するコンテキストを定義します。
    /// この情報はメソッド毎に生成されます。
    /// BCAllocationBasisで用いている他のクラスからも利用するクラスです。
    /// BusinessComponentレイヤ内のクラス間での引数・戻り値のやり取りに利用します。
    /// </summary>
    internal class BCAllocationBasisUpdateAnnualMethodContext : BCAllocationBasisMethodContext
    {
        /// <summary>
        /// BCAllocationBasisUpdateAnnualMethodContextの新たなインスタンスを初期化します。
        /// </summary>
        /// <param name="result">テスト用の引数です。処理結果を示す値です。</param>
        public BCAllocationBasisUpdateAnnualMethodContext(BusinessResult result)
            :base(result)
        {
        }

        /// <summary>
        /// テスト用のプロパティです。
        /// 作成した経費科目のリストを取得または設定します。
        /// </summary>
        public List<BEKmk> CreatedKmkList { get; set; }

        /// <summary>
        /// テスト用のプロパティです。
        /// 作成した按分計算項目のリストを取得または設定します。
        /// </summary>
        public List<BEAllocationCalculatedItem> CreatedAllocationCalculatedItemList { get; set; }

        /// <summary>
        /// テスト用のプロパティです。
        /// 作成した部署のリストを取得または設定します。
        /// </summary>
        public List<BEBu> CreatedBuList { get; set; }

        /// <summary>
        /// Updateのリストとして、引数のリストと処理対象のリストから、更新対象だけを抜き出した一覧を取得を行います。
        /// このメソッドは関数のため、Contextクラスは内容を更新しません。
        /// </summary>
        /// <param name="createdAllocationBasisList">更新を行うために有効となる作成済みのリストオブジェクト。</param>
        /// <returns>取得した、Updateのリスト。</returns>
        public List<BEAllocationBasis> CreateUpdateOrgIdTargetList(List<BEAllocationBasis> createdAllocationBasisList)
        {
            // The collation type inherited from the base context is passed along so the helper can
            // compare values under the database's collation rules.
            return UpdateAnnualTool.CreateUpdateOrgIdTargets(Targets, createdAllocationBasisList, this.DatabaseCollationType);
        }

        /// <summary>
        /// 引数に渡したオブジェクトから、引数と処理対象のリストから更新対象以外を抜き出し、
        /// 再更新を行うための一覧を取得を行います。
        /// </summary>
        /// <param name="createdAllocationBasisList">再更新を行うための一覧作成に有効となる作成済みのリストオブジェクト。</param>
        /// <returns>取得した、再更新を行うための一覧。 </returns>
        public List<BEAllocationBasis> CreateReUppdateAnnualTargets(List<BEAllocationBasis> createdAllocationBasisList)
        {
            // 更新処理対象を生成
            Dictionary<int, BEKmk> beKmkDict = UpdateAnnualTool.ToOrgIdKeyDictionary(CreatedKmkList);
            // Each dictionary is looked up below by an entity's old id, and the value supplies the
            // new Id.
            Dictionary<int, BEAllocationCalculatedItem> beCalculatedItemDict = UpdateAnnualTool.ToOrgIdKeyDictionary(CreatedAllocationCalculatedItemList);
            Dictionary<int, BEBu> beBuDict = UpdateAnnualTool.ToOrgIdKeyDictionary(CreatedBuList);

            // Only entities returned as insert targets are rewritten, and they are changed in
            // place rather than copied.
            List<BEAllocationBasis> ReUpdateTargetList = UpdateAnnualTool.FindInsertTargets(Targets, createdAllocationBasisList);

            ReUpdateTargetList.ForEach(createTarget =>
            {
                // 元のIDを保持して主キーをクリア
                createTarget.OrgId = createTarget.Id;
                // OrgId must be copied before Id is cleared; in the reverse order the original id
                // would be lost as 0.
                createTarget.Id = 0;

                // IDを新しいものに更新
                if (createTarget.KmkId != 0) createTarget.KmkId = beKmkDict[createTarget.KmkId].Id;
                // A zero id means no link and stays 0; otherwise, for example, KmkId 12 whose
                // dictionary entry has Id 340 becomes 340, and a missing key throws
                // KeyNotFoundException.
                if (createTarget.AllocationCalculatedItemId != 0) createTarget.AllocationCalculatedItemId = beCalculatedItemDict[createTarget.AllocationCalculatedItemId].Id;

                // 明細更新
                createTarget.AllocationBasisEntryList.ForEach(createTargetEntry => {
                    // No zero check here, so every entry's BuId must be a key in beBuDict or the
                    // indexer throws.
                    createTargetEntry.BuId = beBuDict[createTargetEntry.BuId].Id;
                });
            });

            return ReUpdateTargetList;
        }

        /// <summary>
        /// 複数の年度を更新対象とする更新を行う前の整理し、更新対象のリストを
        /// 生成します。
        /// IDをOrgIdに設定します。
        /// </summary>
        /// <returns>複数の年度を更新対象の更新対象。</returns>
        public List<BEAllocationBasis> CreateUpdateAnnualTargets()
        {
            // The copy is shallow: the list is new, but the entities are the same objects as in
            // Targets, so the OrgId writes below also change Targets.
            List<BEAllocationBasis> createdTargetList = new List<BEAllocationBasis>(Targets);

            createdTargetList.ForEach(target => {
                // IDをOrgIdに設定
                target.OrgId = target.Id;
            });
            return createdTargetList;
        }
    }
}
