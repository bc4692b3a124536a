/*
 * Migrates MoneyLook card account settings in the same way the bank setting transfer does, but
 * with eight columns instead of ten. ReadTargetDataForDatabase turns each BEMLCardSetting into a
 * flat BEMLCardSettingTransfer, and GetTargetItemValue supplies its values by item name. On
 * import, SetValueToEntity fills transfer entities from text items according to the schema.
 * UpdateCore converts them back and hands the list to UpdateAnnual_Internal, together with the
 * context's area lists. The item names in SetTextFileSchema and in both switches have to agree;
 * otherwise a value comes out as null or is skipped on import.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.TextFileTools;

namespace TORMETO.Acc.BusinessComponent
{
    // カード設定マスターの移行処理を実装します。
    internal class TransferDetailMLCardSetting : SimpleTransferDetailBase<BEMLCardSettingTransfer>
    {
        #region プロパティ

        // 進捗状況詳細文字列
        public override string ProgressDetails
        {
            get
            {
                return "マスターデータ(MoneyLookカード口座設定)を登録中...";
            }
        }

        // 対象テーブル名
        protected override string TargetTableName
        {
            get
            {
                return "MLCardSetting";
            }
        }

        #endregion // プロパティ

        #region メソッド

        // 取込みファイルのスキーマ情報をセットします。
        protected override void SetTextFileSchema()
        {
            // Registration order sets the column list. Each name must also appear as a case in
            // GetTargetItemValue and SetValueToEntity.
            this.SchemaList.Add(new TextItemSchema("Id", TextItemType.Integer) { Symbol = "Id" });
            this.SchemaList.Add(new TextItemSchema("IndustryType", TextItemType.Integer) { Symbol = "IndustryType" });
            this.SchemaList.Add(new TextItemSchema("SystemId", TextItemType.Integer) { Symbol = "SystemId" });
            this.SchemaList.Add(new TextItemSchema("KmkId", TextItemType.Integer) { Symbol = "KmkId" });
            this.SchemaList.Add(new TextItemSchema("HojoId", TextItemType.Integer) { Symbol = "HojoId" });
            // Type and Name keep their leading spaces because TrimStartSpace is off and only
            // trailing white space is trimmed later.
            this.SchemaList.Add(new TextItemSchema("Type", TextItemType.String) { Symbol = "Type", TrimStartSpace = false });
            this.SchemaList.Add(new TextItemSchema("Name", TextItemType.String) { Symbol = "Name", TrimStartSpace = false });
            this.SchemaList.Add(new TextItemSchema("UsingJournalReceive", TextItemType.Integer) { Symbol = "UsingJournalReceive" });
        }

        // 項目の値を取得するメソッドです。
        protected override object GetTargetItemValue(TextItemSchema schema, BEMLCardSettingTransfer targetData)
        {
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
                case "Type":
                    return targetData.Type;
                case "Name":
                    return targetData.Name;
                case "UsingJournalReceive":
                    // The boolean is emitted as an integer, 1 for true and 0 for false, to match
                    // its Integer schema type.
                    return (targetData.UsingJournalReceive) ? 1 : 0;
                default:
                    return null;
            }
        }

        // 値を取得し、エンティティにセットします。
        protected override void SetValueToEntity(TextItem textItem, BEMLCardSettingTransfer targetEntity)
        {
            // Trailing white space is stripped before parsing, for example "3 " becomes "3". An
            // empty or non-numeric value in an integer column throws from int.Parse.
            string value = textItem.Text.TrimEnd(null);
            switch (textItem.Schema.ItemName)
            {
                case "Id":
                    targetEntity.Id = int.Parse(value);
                    break;
                case "IndustryType":
                    // An unchecked enum cast, so any integer is accepted as an MLIndustryType
                    // value.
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
                case "Type":
                    targetEntity.Type = value;
                    break;
                case "Name":
                    targetEntity.Name = value;
                    break;
                case "UsingJournalReceive":
                    // Zero maps to false; every other integer maps to true.
                    targetEntity.UsingJournalReceive = (int.Parse(value) == 0) ? false : true;
                    break;
            }
        }

        // データベースからの対象データ取得処理
        protected override BusinessEntityResult<List<BEMLCardSettingTransfer>> ReadTargetDataForDatabase()
        {
            BusinessEntityResult<List<BEMLCardSetting>> result;
            result = BCFactory.Instance.CreateBCMLCardSetting().Find(null);

            BusinessEntityResult<List<BEMLCardSettingTransfer>> returnResult;
            returnResult = new BusinessEntityResult<List<BEMLCardSettingTransfer>>();

            // If the lookup failed, its error code and message are passed on and no Target list is
            // built.
            if (result.Status == BusinessStatus.Error)
            {
                returnResult.SetErrorInfo(result.ErrorCode, result.ErrorMessage);
                return returnResult;
            }

            // MLAccountId is flattened into IndustryType and SystemId here, and UpdateCore
            // recombines them.
            returnResult.Target = result.Target.ConvertAll<BEMLCardSettingTransfer>(delegate(BEMLCardSetting target)
            {
                return new BEMLCardSettingTransfer()
                {
                    Id = target.Id,
                    IndustryType = target.MLAccountId.IndustryType,
                    SystemId = target.MLAccountId.SystemId,
                    KmkId = target.KmkId,
                    HojoId = target.HojoId,
                    Type = target.Type,
                    Name = target.Name,
                    UsingJournalReceive = target.UsingJournalReceive
                };
            });

            return returnResult;
        }

        // 移行データを更新。
        protected override BusinessResult UpdateCore(List<BEMLCardSettingTransfer> targetEntityList, BCTransferMethodContextBase methodContext)
        {
            // The transfer records are rebuilt as BEMLCardSetting entities, creating a new
            // MLAccountId from the two stored parts.
            List<BEMLCardSetting> updateDataList = targetEntityList.ConvertAll<BEMLCardSetting>(delegate(BEMLCardSettingTransfer target)
            {
                return new BEMLCardSetting()
                {
                    Id = target.Id,
                    MLAccountId = new MLAccountId(target.IndustryType, target.SystemId),
                    KmkId = target.KmkId,
                    HojoId = target.HojoId,
                    Type = target.Type,
                    Name = target.Name,
                    UsingJournalReceive = target.UsingJournalReceive
                };
            });

            // All records go to UpdateAnnual_Internal in one call, limited by UpdateAreaKmkList
            // and UpdateAreaHojoList from the method context. Its result is returned directly.
            return BCFactory.Instance.CreateBCMLCardSettingInternal().UpdateAnnual_Internal(updateDataList, methodContext.UpdateAreaKmkList, methodContext.UpdateAreaHojoList);
        }

        #endregion // メソッド
    }
}
