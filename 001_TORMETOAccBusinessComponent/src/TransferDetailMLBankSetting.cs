/*
 * Moves MoneyLook bank account settings between the database and a text file by overriding the
 * SimpleTransferDetailBase hooks. On the database side, ReadTargetDataForDatabase loads the
 * settings and flattens each one into BEMLBankSettingTransfer. GetTargetItemValue then hands out
 * each column value by item name. On the file side, SetTextFileSchema declares ten columns and
 * SetValueToEntity parses each text item into the transfer entity. UpdateCore rebuilds
 * BEMLBankSetting objects and passes them, with the context's UpdateAreaKmkList and
 * UpdateAreaHojoList, to UpdateAnnual_Internal. Item names in the schema and in both switches must
 * match exactly; a mismatched name gives null on output and is ignored on input.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.TextFileTools;

namespace TORMETO.Acc.BusinessComponent
{
    // 口座設定マスターの移行処理を実装します。
    internal class TransferDetailMLBankSetting : SimpleTransferDetailBase<BEMLBankSettingTransfer>
    {
        #region プロパティ

        // 進捗状況詳細文字列
        public override string ProgressDetails
        {
            get
            {
                return "マスターデータ(MoneyLook銀行口座設定)を登録中...";
            }
        }

        // 対象テーブル名
        protected override string TargetTableName
        {
            get
            {
                return "MLBankSetting";
            }
        }

        #endregion // プロパティ

        #region メソッド

        // 項目の値を取得するメソッドです。
        protected override object GetTargetItemValue(TextItemSchema schema, BEMLBankSettingTransfer targetData)
        {
            // Values are chosen by the schema's ItemName, so the case labels below must mirror the
            // names registered in SetTextFileSchema.
            switch (schema.ItemName)
            {
                case "Id":
                    return targetData.Id;
                case "IndustryType":
                    return targetData.IndustryType;
                case "SystemId":
                    return targetData.SystemId;
                case "KmkId":
                    return targetData.KmkId;
                case "HojoId":
                    return targetData.HojoId;
                case "BankName":
                    return targetData.BankName;
                case "BranchName":
                    return targetData.BranchName;
                case "DepositType":
                    return targetData.DepositType;
                case "Number":
                    return targetData.Number;
                case "UsingJournalReceive":
                    // The flag goes out as 1 or 0 to fit the Integer column type declared for it
                    // in the schema.
                    return (targetData.UsingJournalReceive) ? 1 : 0;
                default:
                    // Any item name not handled above yields null rather than an exception.
                    return null;
            }
        }

        // データベースからの対象データ取得処理
        protected override BusinessEntityResult<List<BEMLBankSettingTransfer>> ReadTargetDataForDatabase()
        {
            BusinessEntityResult<List<BEMLBankSetting>> result;
            result = BCFactory.Instance.CreateBCMLBankSetting().Find(null);

            BusinessEntityResult<List<BEMLBankSettingTransfer>> returnResult;
            returnResult = new BusinessEntityResult<List<BEMLBankSettingTransfer>>();

            // On failure, only the error code and message are copied across. Target is never
            // assigned in this path, so callers must check Status before reading it.
            if (result.Status == BusinessStatus.Error)
            {
                returnResult.SetErrorInfo(result.ErrorCode, result.ErrorMessage);
                return returnResult;
            }

            // MLAccountId is split into IndustryType and SystemId so each can be its own integer
            // column. UpdateCore joins them back together.
            returnResult.Target = result.Target.ConvertAll<BEMLBankSettingTransfer>(delegate(BEMLBankSetting target)
            {
                return new BEMLBankSettingTransfer()
                {
                    Id = target.Id,
                    IndustryType = target.MLAccountId.IndustryType,
                    SystemId = target.MLAccountId.SystemId,
                    KmkId = target.KmkId,
                    HojoId = target.HojoId,
                    BankName = target.BankName,
                    BranchName = target.BranchName,
                    DepositType = target.DepositType,
                    Number = target.Number,
                    UsingJournalReceive = target.UsingJournalReceive,
                };
            });

            return returnResult;
        }

        // 取込みファイルのスキーマ情報をセットします。
        protected override void SetTextFileSchema()
        {
            // Each Symbol repeats the item name, and every name here needs a matching case in
            // GetTargetItemValue and SetValueToEntity.
            this.SchemaList.Add(new TextItemSchema("Id", TextItemType.Integer) { Symbol = "Id" });
            this.SchemaList.Add(new TextItemSchema("IndustryType", TextItemType.Integer) { Symbol = "IndustryType" });
            this.SchemaList.Add(new TextItemSchema("SystemId", TextItemType.Integer) { Symbol = "SystemId" });
            this.SchemaList.Add(new TextItemSchema("KmkId", TextItemType.Integer) { Symbol = "KmkId" });
            this.SchemaList.Add(new TextItemSchema("HojoId", TextItemType.Integer) { Symbol = "HojoId" });
            // The three text columns turn TrimStartSpace off, and SetValueToEntity trims only the
            // end of the text. Leading spaces in bank name, branch name and number are therefore
            // kept.
            this.SchemaList.Add(new TextItemSchema("BankName", TextItemType.String) { Symbol = "BankName", TrimStartSpace = false });
            this.SchemaList.Add(new TextItemSchema("BranchName", TextItemType.String) { Symbol = "BranchName", TrimStartSpace = false });
            this.SchemaList.Add(new TextItemSchema("DepositType", TextItemType.Integer) { Symbol = "DepositType" });
            this.SchemaList.Add(new TextItemSchema("Number", TextItemType.String) { Symbol = "Number", TrimStartSpace = false });
            this.SchemaList.Add(new TextItemSchema("UsingJournalReceive", TextItemType.Integer) { Symbol = "UsingJournalReceive" });
        }

        // 値を取得し、エンティティにセットします。
        protected override void SetValueToEntity(TextItem textItem, BEMLBankSettingTransfer targetEntity)
        {
            // TrimEnd(null) removes trailing white space, so "12  " becomes "12" before parsing. A
            // blank or non-numeric integer column makes int.Parse throw a FormatException.
            string value = textItem.Text.TrimEnd(null);
            switch (textItem.Schema.ItemName)
            {
                case "Id":
                    targetEntity.Id = int.Parse(value);
                    break;
                case "IndustryType":
                    // The cast does not check the range, so an undefined number such as 99 is
                    // stored as that enum value unchanged.
                    targetEntity.IndustryType = (MLIndustryType)int.Parse(value);
                    break;
                case "SystemId":
                    targetEntity.SystemId = int.Parse(value);
                    break;
                case "KmkId":
                    targetEntity.KmkId = int.Parse(value);
                    break;
                case "HojoId":
                    targetEntity.HojoId = int.Parse(value);
                    break;
                case "BankName":
                    targetEntity.BankName = value;
                    break;
                case "BranchName":
                    targetEntity.BranchName = value;
                    break;
                case "DepositType":
                    targetEntity.DepositType = (AccountKind)int.Parse(value);
                    break;
                case "Number":
                    targetEntity.Number = value;
                    break;
                case "UsingJournalReceive":
                    // Only 0 gives false; any other integer, for example 2 or -1, gives true.
                    targetEntity.UsingJournalReceive = (int.Parse(value) == 0) ? false : true;
                    break;
            }
        }

        // 移行データを更新。
        protected override BusinessResult UpdateCore(List<BEMLBankSettingTransfer> targetEntityList, BCTransferMethodContextBase methodContext)
        {
            // Each transfer record becomes a BEMLBankSetting again, with MLAccountId rebuilt from
            // IndustryType and SystemId.
            List<BEMLBankSetting> updateDataList = targetEntityList.ConvertAll<BEMLBankSetting>(delegate(BEMLBankSettingTransfer target)
            {
                return new BEMLBankSetting()
                {
                    Id = target.Id,
                    MLAccountId = new MLAccountId(target.IndustryType, target.SystemId),
                    KmkId = target.KmkId,
                    HojoId = target.HojoId,
                    BankName = target.BankName,
                    BranchName = target.BranchName,
                    DepositType = target.DepositType,
                    Number = target.Number,
                    UsingJournalReceive = target.UsingJournalReceive
                };
            });

            // The whole converted list is sent in a single call, scoped by the context's
            // UpdateAreaKmkList and UpdateAreaHojoList. The BusinessResult from that call is
            // returned as is.
            return BCFactory.Instance.CreateBCMLBankSettingInternal().UpdateAnnual_Internal(updateDataList, methodContext.UpdateAreaKmkList, methodContext.UpdateAreaHojoList);
        }

        #endregion // メソッド
    }
}
