/*
 * Creates MoneyLook bank account settings for a yearly update, after zeroing account and
 * sub-account references that the given masters do not contain. The constructor stores the
 * settings in Targets and the account and sub-account lists in fields. ValidateConstraints checks
 * only for null and a uniform spec, with no locking or existence check. Execute builds adjusted
 * copies with CreateUpdateEntities, creates them with one internal batch create call, and returns
 * the created rows converted back to BEMLBankSetting; it makes no Unlock call and writes no
 * operation log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.MoneyLook;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 年度更新時のMoneyLookデータ紐付け情報更新クラス
    /// </summary>
    internal class BCMLBankSettingUpdateAnnualMethodContext : BCMLBankSettingCollectionMethodContextBase<BusinessEntityResult<List<BEMLBankSetting>>>
    {
        #region メンバ変数
        /// <summary>
        /// 勘定科目マスター
        /// </summary>
        private List<BEKmk> m_KmkList;
        /// <summary>
        /// 補助科目マスター
        /// </summary>
        private List<BEHojo> m_HojoList;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// MoneyLook銀行口座設定エンティティ一括登録実行コンテキスト
        /// </summary>
        public BCMLBankSettingUpdateAnnualMethodContext() : base() { }
        /// <summary>
        /// コードと銀行口座設定エンティティ、勘定科目エンティティ、補助科目エンティティを指定して
        /// 銀行口座設定エンティティ一括登録実行コンテキストのインスタンスを作成します。
        /// </summary>
        /// <param name="methodCode">メソッドコード</param>
        /// <param name="beMLBankSettingList">銀行口座設定エンティティリスト</param>
        /// <param name="beKmkList">勘定科目エンティティリスト</param>
        /// <param name="beHojoList">補助科目エンティティリスト</param>
        public BCMLBankSettingUpdateAnnualMethodContext(
            string methodCode,
            List<BEMLBankSetting> beMLBankSettingList ,
            List<BEKmk> beKmkList,
            List<BEHojo> beHojoList
            ) : base(methodCode)
        {
            Targets = beMLBankSettingList;
            // The two master lists are read only by CreateUpdateEntities, which turns them into ID
            // sets. A null list makes its Select throw ArgumentNullException.
            m_KmkList = beKmkList;
            m_HojoList = beHojoList;
        }
        #endregion

        #region メソッド
        #region 制約チェック
        /// <summary>
        /// 制約チェック
        /// </summary>
        /// <returns>処理結果</returns>
        public override BusinessEntityResult<List<BEMLBankSetting>> ValidateConstraints()
        {
            // 制約リスト
            var constraintList = new List<IBusinessConstraint>();

            // 制約追加-例外チェック(対象エンティティがnullでないかどうかを確認)
            constraintList.Add(new ExceptionConstraintCollectionNotNull<BEMLBankSetting>());
            // 制約追加-例外チェック(念のため、対象エンティティが全て同じスペックかどうかを確認)
            constraintList.Add(new ExceptionConstraintCollectionSpec<BEMLBankSetting>());

            // Only two constraints are added, so unlike the erase and modify contexts no locks are
            // begun and the targets need not already exist.
            return CheckConstraints(constraintList);
        }
        #endregion
        #region 実行
        /// <summary>
        /// 一括登録
        /// </summary>
        /// <returns>MoneyLook銀行口座設定リスト</returns>
        public override BusinessEntityResult<List<BEMLBankSetting>> Execute()
        {
            // 対象エンティティのコピーを作成し、勘定科目ID、補助科目IDの関連情報を置き換える
            List<BEMLBankSetting> updateTargetLIst = CreateUpdateEntities();

            /* 一括登録先で作成されたSystemIdをMLに紐づけたいが、以下の方法はバックグラウンドで実行している内部的な処理のため
             * エラー発生時は制約エラーを返すが、ログ出力処理は行わない
            */
            // 一括登録
            BusinessEntityResult<List<BEExternalMasterRelationalSetting>> entryResult =
                BCFactory.Instance.CreateBCExternalMasterRelationalSettingInternal().BatchCreate_Internal(
                updateTargetLIst.ConvertAll(beMLBankSetting => beMLBankSetting.ConvertToExternalMasterRelationalSetting()));

            // On error, BusinessResult.Target is left unset and the internal result is passed to
            // SetAccConstraintError.
            if (entryResult.Status == BusinessStatus.Error)
            {
                // 制約エラー設定と処理結果返却
                this.SetAccConstraintError(entryResult);
                return BusinessResult;
            }
            // The returned list is built from the created rows, in the order the batch create
            // returned them, not from the adjusted copies.
            BusinessResult.Target = entryResult.Target.ConvertAll(beExternalMasterRelationalSetting => new BEMLBankSetting(beExternalMasterRelationalSetting));

            return BusinessResult;
        }
        /// <summary>
        /// 対象エンティティのコピーを作成し、存在しない勘定科目ID、補助科目IDを0に置き換えます。
        /// </summary>
        /// <returns>更新対象の銀行口座設定エンティティリスト</returns>
        private List<BEMLBankSetting> CreateUpdateEntities()
        {
                 //各リストをsetに変換
            var kmkIdSet = new HashSet<int>(m_KmkList.Select(kmk => kmk.Id));
            // Sub-accounts are keyed by the pair of account ID and sub-account ID, so a
            // sub-account ID counts as present only under its own account.
            var hojoIdSet = new HashSet<KeyValuePair<int, int>>(m_HojoList.Select(hojo => new KeyValuePair<int, int>(hojo.KmkId, hojo.Id)));

            return Targets
                .ConvertAll
                (
                    beMLBankSetting =>
                    {
                        // Each setting is cloned, so the adjustments below go to the copies and
                        // the entries in Targets are not edited.
                        var updateTarget = beMLBankSetting.Clone();
                        if (!kmkIdSet.Contains(updateTarget.KmkId)) { updateTarget.KmkId = 0; }
                        // The pair uses KmkId as set by the line above, so a reset account also
                        // resets the sub-account unless the list has a sub-account under account
                        // 0. For example, KmkId 12 missing with HojoId 3 gives (0, 3), which is
                        // not found, so both become 0. If KmkId 12 and the pair (12, 3) are both
                        // present, both values are kept.
                        if (!hojoIdSet.Contains(new KeyValuePair<int, int>(updateTarget.KmkId, updateTarget.HojoId))) { updateTarget.HojoId = 0; }
                        return updateTarget;
                    }
                );
        }
        #endregion
        #endregion
    }
}
