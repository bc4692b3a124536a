/*
 * Serializable card entity that pairs an account identifier and a match state with two card
 * settings, one to erase and one to register. UpdateCardSetting replaces the registration target
 * with a newly registered setting.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMLCard です。</summary>
    [Serializable]
    public class BEMLCard : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BEMLCard()
        {
        }

        public BEMLCard(object value, object value1, DatabaseCollationType databaseCollationType)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region プロパティ

        public BEMLCardSetting EraseTargetCardSetting { get; set; }
        public int Id { get; set; }
        public MLAccountId MLAccountId { get; set; }
        public ExternalMatchState MatchState { get; set; }
        public BEMLCardSetting RegistTargetCardSetting { get; set; }

        #endregion

        #region メソッド

        /// <summary>更新（登録）したカード設定を、このカードの登録するカード設定にします。</summary>
        public void UpdateCardSetting(BEMLCardSetting mLCardSetting)
        {
            // Only the registration target changes and EraseTargetCardSetting keeps its value. The
            // argument is a class instance assigned by reference, so later edits to that object
            // show up here.
            RegistTargetCardSetting = mLCardSetting;
        }

        #endregion
    }
}
