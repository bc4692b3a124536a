/*
 * A flat record for one MoneyLook card account setting during migration.
 * TransferDetailMLCardSetting fills it from BEMLCardSetting or from import text, and turns it back
 * into BEMLCardSetting. The composite MLAccountId travels here as two separate integers,
 * IndustryType and SystemId.
 */
using System;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    // 移行に利用するカード口座設定エンティティの定義クラスです。
    internal class BEMLCardSettingTransfer
    {
        /// <summary>ID</summary>
        public int Id
        {
            get;
            set;
        }

        /// <summary>業種区分</summary>
        public MLIndustryType IndustryType
        {
            // Paired with SystemId, this is rebuilt into an MLAccountId in UpdateCore.
            get;
            set;
        }

        /// <summary>システムID</summary>
        public int SystemId
        {
            get;
            set;
        }

        /// <summary>科目ID</summary>
        public int KmkId
        {
            get;
            set;
        }

        /// <summary>補助ID</summary>
        public int HojoId
        {
            get;
            set;
        }

        /// <summary>種類</summary>
        public string Type
        {
            get;
            set;
        }

        /// <summary>名称</summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>仕訳帳での入出金使用フラグ</summary>
        public bool UsingJournalReceive
        {
            // Written out as 1 or 0. On import, any nonzero integer reads back as true.
            get;
            set;
        }
    }
}
