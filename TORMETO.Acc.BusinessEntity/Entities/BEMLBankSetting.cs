/*
 * Maps a bank account setting to and from the generic external master setting, which stores values
 * as numbered elements under an information type. The constructor reads the account, account-code,
 * detail and journal-receive elements by position, and ConvertToExternalMasterRelationalSetting
 * writes the same positions back, so the two methods must stay in step. KmkLockType is not part of
 * that mapping in either direction.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using E = TORMETO.Acc.BusinessEntity.BEExternalMasterRelationalSettingElement;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMLBankSetting です。</summary>
    [Serializable]
    public class BEMLBankSetting : BusinessEntityBase, IEntityId, IMasterIntId, IKmkMasterLock, IMLAccountId
    {
        #region コンストラクタ

        public BEMLBankSetting()
        {
        }

        /// <summary>
        /// 外部マスター関連設定の要素から設定を組み立てます。
        /// </summary>
        public BEMLBankSetting(BEExternalMasterRelationalSetting externalMasterRelationalSetting)
        {
            Id = externalMasterRelationalSetting.Id;
            // Account element 1 is cast to MLIndustryType and element 2 is the system ID, and
            // together they rebuild the MLAccountId.
            MLAccountId = new MLAccountId((MLIndustryType)externalMasterRelationalSetting.GetIntValue(E.InformationTypeAccount, 1), externalMasterRelationalSetting.GetIntValue(E.InformationTypeAccount, 2));
            KmkId = externalMasterRelationalSetting.GetIntValue(E.InformationTypeKmk, 1);
            HojoId = externalMasterRelationalSetting.GetIntValue(E.InformationTypeKmk, 2);
            BankName = externalMasterRelationalSetting.GetValue(E.InformationTypeDetail, 1);
            BranchName = externalMasterRelationalSetting.GetValue(E.InformationTypeDetail, 2);
            // DepositType is a plain cast, so an int with no matching AccountKind member is kept
            // without any check.
            DepositType = (AccountKind)externalMasterRelationalSetting.GetIntValue(E.InformationTypeDetail, 3);
            Number = externalMasterRelationalSetting.GetValue(E.InformationTypeDetail, 4);
            // Any nonzero value reads as true, which matches the "1" or "0" written during
            // conversion.
            UsingJournalReceive = externalMasterRelationalSetting.GetIntValue(E.InformationTypeJournalReceive, 1) != 0;
        }

        #endregion

        #region プロパティ

        public string BankName { get; set; }
        public string BranchName { get; set; }
        public AccountKind DepositType { get; set; }
        public int HojoId { get; set; }
        public int Id { get; set; }
        public int KmkId { get; set; }
        public MasterLockType KmkLockType { get; set; }
        public MLAccountId MLAccountId { get; set; }
        public string Number { get; set; }
        public bool UsingJournalReceive { get; set; }

        #endregion

        #region メソッド

        public BEMLBankSetting Clone()
        {
            // Casts the base class's CloneBySerializer result, throwing InvalidCastException if it
            // is not a BEMLBankSetting.
            return (BEMLBankSetting)CloneBySerializer();
        }

        /// <summary>
        /// 外部マスター関連設定（口座・科目・内容・仕訳受入れの要素）に変換します。
        /// </summary>
        public BEExternalMasterRelationalSetting ConvertToExternalMasterRelationalSetting()
        {
            // ExternalMasterType is fixed to MLBank, and Id is carried over so the converted
            // setting has the same Id as this one.
            BEExternalMasterRelationalSetting setting = new BEExternalMasterRelationalSetting { Id = Id, ExternalMasterType = ExternalMasterType.MLBank };
            // A null MLAccountId is written out as a default MLAccountId's industry type and
            // system ID rather than throwing.
            MLAccountId accountId = MLAccountId ?? new MLAccountId();
            setting.AddElement(E.InformationTypeAccount, 1, ((int)accountId.IndustryType).ToString());
            setting.AddElement(E.InformationTypeAccount, 2, accountId.SystemId.ToString());
            setting.AddElement(E.InformationTypeKmk, 1, KmkId.ToString());
            setting.AddElement(E.InformationTypeKmk, 2, HojoId.ToString());
            // The bank name, branch name and Number go in as strings unchanged, including null.
            setting.AddElement(E.InformationTypeDetail, 1, BankName);
            setting.AddElement(E.InformationTypeDetail, 2, BranchName);
            setting.AddElement(E.InformationTypeDetail, 3, ((int)DepositType).ToString());
            setting.AddElement(E.InformationTypeDetail, 4, Number);
            // Written as "1" or "0"; the constructor reads any nonzero value back as true.
            setting.AddElement(E.InformationTypeJournalReceive, 1, UsingJournalReceive ? "1" : "0");
            return setting;
        }

        #endregion
    }
}
