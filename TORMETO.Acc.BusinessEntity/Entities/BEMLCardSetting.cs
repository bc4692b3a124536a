/*
 * Maps a card setting to and from an external master relational setting, whose values sit in
 * elements keyed by an information type and a position number. The converting constructor reads
 * the account, Kmk, detail and journal-receive elements back into typed properties.
 * ConvertToExternalMasterRelationalSetting writes the same keys and positions as strings. The two
 * must keep a matching layout for a round trip to preserve values. Clone gives a separate copy
 * through the base class's serializer.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using E = TORMETO.Acc.BusinessEntity.BEExternalMasterRelationalSettingElement;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMLCardSetting です。</summary>
    [Serializable]
    public class BEMLCardSetting : BusinessEntityBase, IEntityId, IMasterIntId, IKmkMasterLock, IMLAccountId
    {
        #region コンストラクタ

        public BEMLCardSetting()
        {
        }

        /// <summary>
        /// 外部マスター関連設定の要素から設定を組み立てます。
        /// </summary>
        public BEMLCardSetting(BEExternalMasterRelationalSetting externalMasterRelationalSetting)
        {
            Id = externalMasterRelationalSetting.Id;
            // Position 1 of the account element holds the industry type as an integer and position
            // 2 holds the system id. Both are rebuilt into a new MLAccountId.
            MLAccountId = new MLAccountId((MLIndustryType)externalMasterRelationalSetting.GetIntValue(E.InformationTypeAccount, 1), externalMasterRelationalSetting.GetIntValue(E.InformationTypeAccount, 2));
            KmkId = externalMasterRelationalSetting.GetIntValue(E.InformationTypeKmk, 1);
            HojoId = externalMasterRelationalSetting.GetIntValue(E.InformationTypeKmk, 2);
            Name = externalMasterRelationalSetting.GetValue(E.InformationTypeDetail, 1);
            Type = externalMasterRelationalSetting.GetValue(E.InformationTypeDetail, 2);
            // Any nonzero value counts as true, which matches the "1" and "0" strings written by
            // the conversion below.
            UsingJournalReceive = externalMasterRelationalSetting.GetIntValue(E.InformationTypeJournalReceive, 1) != 0;
        }

        #endregion

        #region プロパティ

        public int HojoId { get; set; }
        public int Id { get; set; }
        public int KmkId { get; set; }
        public MasterLockType KmkLockType { get; set; }
        public MLAccountId MLAccountId { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public bool UsingJournalReceive { get; set; }

        #endregion

        #region メソッド

        public BEMLCardSetting Clone()
        {
            // The cast assumes CloneBySerializer returns an object of this runtime type.
            return (BEMLCardSetting)CloneBySerializer();
        }

        /// <summary>
        /// 外部マスター関連設定（口座・科目・内容・仕訳受入れの要素）に変換します。
        /// </summary>
        public BEExternalMasterRelationalSetting ConvertToExternalMasterRelationalSetting()
        {
            // The external master type is always set to the same fixed member, however this
            // setting was built.
            BEExternalMasterRelationalSetting setting = new BEExternalMasterRelationalSetting { Id = Id, ExternalMasterType = ExternalMasterType.MoneyLook };
            // A null account id falls back to a default MLAccountId, so an industry type and a
            // system id are still written at positions 1 and 2.
            MLAccountId accountId = MLAccountId ?? new MLAccountId();
            setting.AddElement(E.InformationTypeAccount, 1, ((int)accountId.IndustryType).ToString());
            setting.AddElement(E.InformationTypeAccount, 2, accountId.SystemId.ToString());
            setting.AddElement(E.InformationTypeKmk, 1, KmkId.ToString());
            setting.AddElement(E.InformationTypeKmk, 2, HojoId.ToString());
            // Name and Type are passed as they are, so a null value here reaches AddElement
            // unchanged.
            setting.AddElement(E.InformationTypeDetail, 1, Name);
            setting.AddElement(E.InformationTypeDetail, 2, Type);
            setting.AddElement(E.InformationTypeJournalReceive, 1, UsingJournalReceive ? "1" : "0");
            return setting;
        }

        #endregion
    }
}
