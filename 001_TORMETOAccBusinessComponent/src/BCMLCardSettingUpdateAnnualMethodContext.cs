/*
 * Creates the next period's MoneyLook card account settings from the given ones. Any account or
 * sub-account reference not found in the supplied lists is cleared. The constructor stores the
 * settings as Targets and keeps the 勘定科目 and 補助科目 lists in fields. ValidateConstraints only checks
 * that the collection is non-null and meets its spec. Execute builds cleaned copies with
 * CreateUpdateEntities, creates them through BatchCreate_Internal and returns the created rows as
 * Target.
 */
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// BCMLCardSetting.UpdateAnnual の実行コンテキスト
    /// </summary>
    class BCMLCardSettingUpdateAnnualMethodContext
        : BCMLCardSettingCollectionMethodContextBase<BusinessEntityResult<List<BEMLCardSetting>>>
    {
        /// <summary>
        /// 勘定科目リスト
        /// </summary>
        private List<BEKmk> m_KmkList;

        /// <summary>
        /// 補助科目リスト
        /// </summary>
        private List<BEHojo> m_HojoList;

        #region 初期化

        /// <summary>
        /// MoneyLookカード口座設定コレクション繰越のためのインスタンスを初期化します。
        /// </summary>
        public BCMLCardSettingUpdateAnnualMethodContext()
        {
        }

        /// <summary>
        /// 指定された引数を使用して MoneyLookカード口座設定コレクション繰越情報を初期化します。
        /// </summary>
        /// <param name="methodCode">メソッドコード</param>
        /// <param name="beMLCardSettingList">MoneyLookカード口座設定リスト</param>
        /// <param name="beKmkList">勘定科目リスト</param>
        /// <param name="beHojoList">補助科目リスト</param>
        public BCMLCardSettingUpdateAnnualMethodContext(string methodCode, List<BEMLCardSetting> beMLCardSettingList, List<BEKmk> beKmkList, List<BEHojo> beHojoList)
            : base(methodCode)
        {
            // The two lists are kept only for CreateUpdateEntities, which reads them when Execute
            // runs.
            this.Targets = beMLCardSettingList;
            this.m_KmkList = beKmkList;
            this.m_HojoList = beHojoList;
        }

        #endregion

        #region 制約チェック.

        /// <summary>
        /// 制約チェック.
        /// </summary>
        /// <returns>処理結果クラスに制約エラーメッセージリストが格納されています。</returns>
        public override BusinessEntityResult<List<BEMLCardSetting>> ValidateConstraints()
        {
            // Only the null and spec checks are listed here; this context adds no lock, existence
            // or duplicate constraint.
            List<IBusinessConstraint> constraints = new List<IBusinessConstraint>();

            constraints.Add(new ExceptionConstraintCollectionNotNull<BEMLCardSetting>());
            constraints.Add(new ExceptionConstraintCollectionSpec<BEMLCardSetting>());

            return (BusinessEntityResult<List<BEMLCardSetting>>)CheckConstraints(constraints);
        }

        #endregion 制約チェック.

        #region 処理実行.

        /// <summary>
        /// 処理実行.
        /// </summary>
        /// <returns>
        /// 処理結果クラスに実行処理結果の値、および
        /// 更新後のデータオブジェクトBE(修正された監査対象フィールドの情報が再設定されたデータオブジェクト)を格納して返却します。
        /// </returns>
        public override BusinessEntityResult<List<BEMLCardSetting>> Execute()
        {
            // The cleaned copies are created as new records through BatchCreate_Internal, not as
            // updates to the existing ones.
            var beMLCardSettingList = CreateUpdateEntities();

            // 新規登録
            var result = BCFactory.Instance.CreateBCExternalMasterRelationalSettingInternal()
                .BatchCreate_Internal(beMLCardSettingList.ConvertAll(
                beMLCardSetting => beMLCardSetting.ConvertToExternalMasterRelationalSetting()));
            // On error the internal result is copied onto the shared BusinessResult, and Target is
            // left unset.
            if (result.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(result);
                return this.BusinessResult;
            }

            // Target holds entities rebuilt from the created rows, so the values the caller gets
            // back are the stored ones.
            this.BusinessResult.Target = result.Target.ConvertAll(
                beExternalMasterRelationalSetting => new BEMLCardSetting(beExternalMasterRelationalSetting));

            return this.BusinessResult;
        }

        #endregion 処理実行.

        #region ヘルパー

        /// <summary>
        /// 存在しない勘定科目、補助科目をクリアしたエンティティリストを作成します。
        /// </summary>
        /// <returns>新規エンティティリスト</returns>
        private List<BEMLCardSetting> CreateUpdateEntities()
        {
            // Enumerable.Select throws ArgumentNullException if either list is null, so both must
            // be supplied even when empty.
            var kmkIdSet = new HashSet<int>(m_KmkList.Select(kmk => kmk.Id));
            // Sub-accounts are keyed by the pair (KmkId, Id), so the same sub-account Id under two
            // accounts counts as two entries.
            var hojoIdSet = new HashSet<KeyValuePair<int, int>>(m_HojoList.Select(hojo => new KeyValuePair<int, int>(hojo.KmkId, hojo.Id)));

            return this.Targets.ConvertAll(beMLCardSetting =>
            {
                // The changes are made to the object Clone returns.
                var newEntity = beMLCardSetting.Clone();
                // Example: KmkId 10 is not in the list, so it becomes 0; the pair (0, 3) is then
                // checked, and HojoId 3 is cleared unless a sub-account with KmkId 0 and Id 3
                // exists.
                if (!kmkIdSet.Contains(newEntity.KmkId))
                {
                    newEntity.KmkId = 0;
                }
                // A setting that already has HojoId 0 is set to 0 again whenever its pair is
                // missing, so it stays 0 either way.
                if (!hojoIdSet.Contains(new KeyValuePair<int, int>(newEntity.KmkId, newEntity.HojoId)))
                {
                    // HojoId is checked together with the carried-over KmkId, so a Hojo id that exists
                    // only under a different Kmk is cleared.
                    newEntity.HojoId = 0;
                }

                return newEntity;
            });
        }
        #endregion ヘルパー
    }
}
