/*
 * Holds what the two DateZan transfer steps share: the DateZan table name, the item list of the
 * text file, and conversions between a BEDateZan and those items. SetTextFileSchema fills
 * SchemaList with fifteen items. GetTargetItemValue turns one entity field into the value written
 * for an item, and SetValueToEntity parses an item's text back into the matching field. All three
 * methods key on the same ItemName strings, so a field added in one place must be added to the
 * schema and to both switches.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.TextFileTools;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 前年度更新中の残高情報(DateZan)登録の基底クラスです。
    /// </summary>
    internal abstract class TransferDetailDateZanBase : SimpleTransferDetailBase<BEDateZan>
    {
        /// <summary>
        /// 移行先テーブル名(英語)を取得します。
        /// </summary>
        protected override string TargetTableName
        {
            // Neither shown subclass overrides this, so both DateZan steps target the same table.
            get { return "DateZan"; }
        }

        /// <summary>
        /// 初期化を行います。
        /// </summary>
        protected TransferDetailDateZanBase()
        {
        }

        /// <summary>
        /// 移行先スキーマ情報を設定します。
        /// </summary>
        protected override void SetTextFileSchema()
        {
            // The order of these Add calls sets the order of SchemaList. The first constructor
            // argument is the ItemName that both switches match on, and Symbol repeats it.
            this.SchemaList.Add(new TextItemSchema("Id", TextItemType.Integer) { Symbol = "Id" });
            this.SchemaList.Add(new TextItemSchema("Date", TextItemType.Integer) { Symbol = "Date" });
            this.SchemaList.Add(new TextItemSchema("JournalClass", TextItemType.Integer) { Symbol = "JournalClass" });
            this.SchemaList.Add(new TextItemSchema("DateClass", TextItemType.Integer) { Symbol = "DateClass" });
            this.SchemaList.Add(new TextItemSchema("ManageClass", TextItemType.Integer) { Symbol = "ManageClass" });
            this.SchemaList.Add(new TextItemSchema("BuId", TextItemType.Integer) { Symbol = "BuId" });
            this.SchemaList.Add(new TextItemSchema("KmkId", TextItemType.Integer) { Symbol = "KmkId" });
            this.SchemaList.Add(new TextItemSchema("HojoId", TextItemType.Integer) { Symbol = "HojoId" });
            this.SchemaList.Add(new TextItemSchema("TaxClassId", TextItemType.Integer) { Symbol = "TaxClassId" });
            // The four money columns use the Decimal type and are read back with decimal.Parse;
            // the rest are Integer and read with int.Parse.
            this.SchemaList.Add(new TextItemSchema("DrMoney", TextItemType.Decimal) { Symbol = "DrMoney" });
            this.SchemaList.Add(new TextItemSchema("CrMoney", TextItemType.Decimal) { Symbol = "CrMoney" });
            this.SchemaList.Add(new TextItemSchema("DrTaxMoney", TextItemType.Decimal) { Symbol = "DrTaxMoney" });
            this.SchemaList.Add(new TextItemSchema("CrTaxMoney", TextItemType.Decimal) { Symbol = "CrTaxMoney" });
            this.SchemaList.Add(new TextItemSchema("HsId", TextItemType.Integer) { Symbol = "HsId" });
            this.SchemaList.Add(new TextItemSchema("CombinationMode", TextItemType.Integer) { Symbol = "CombinationMode" });
        }

        /// <summary>
        /// 登録対象データに紐づく連携ファイルの値情報を設定します。
        /// </summary>
        /// <param name="schema">スキーマ情報</param>
        /// <param name="targetData">登録対象データ</param>
        /// <returns>値情報</returns>
        protected override object GetTargetItemValue(TextItemSchema schema, BEDateZan targetData)
        {
            // Date, JournalClass, ManageClass and CombinationMode are cast to int, so the value
            // written is the same integer that SetValueToEntity casts back. DateClass needs no
            // cast because it is assigned from int.Parse.
            switch (schema.ItemName)
            {
                case "Id":
                    return targetData.Id;

                case "Date":
                    return (int)targetData.Date;

                case "JournalClass":
                    return (int)targetData.JournalClass;

                case "DateClass":
                    return targetData.DateClass;

                case "ManageClass":
                    return (int)targetData.ManageClass;

                case "BuId":
                    return targetData.BuId;

                case "KmkId":
                    return targetData.KmkId;

                case "HojoId":
                    return targetData.HojoId;

                case "TaxClassId":
                    return targetData.TaxClassId;

                case "DrMoney":
                    return targetData.DrMoney;

                case "CrMoney":
                    return targetData.CrMoney;

                case "DrTaxMoney":
                    return targetData.DrTaxMoney;

                case "CrTaxMoney":
                    return targetData.CrTaxMoney;

                case "HsId":
                    return targetData.HsId;

                case "CombinationMode":
                    return (int)targetData.CombinationMode;

                // Every item added in SetTextFileSchema has a case, so null is returned only for a
                // name outside that list.
                default:
                    return null;
            }
        }

        /// <summary>
        /// 連携レコードの値情報を取得し、
        /// 更新対象データに値を設定します。
        /// </summary>
        /// <param name="textItem">連携情報</param>
        /// <param name="targetEntity">更新対象データ</param>
        protected override void SetValueToEntity(TextItem textItem, BEDateZan targetEntity)
        {
            // Only trailing whitespace is removed. An empty text makes int.Parse or decimal.Parse
            // throw FormatException, which is not caught here.
            var value = textItem.Text.TrimEnd();
            switch (textItem.Schema.ItemName)
            {
                case "Id":
                    targetEntity.Id = int.Parse(value);
                    break;

                case "Date":
                    targetEntity.Date = (IntDate)int.Parse(value);
                    break;

                case "JournalClass":
                    // An enum cast accepts any integer, so a number with no named JournalClass,
                    // ManageClass or CombinationMode member is stored without error.
                    targetEntity.JournalClass = (JournalClass)int.Parse(value);
                    break;

                case "DateClass":
                    targetEntity.DateClass = int.Parse(value);
                    break;

                case "ManageClass":
                    targetEntity.ManageClass = (ManageClass)int.Parse(value);
                    break;

                case "BuId":
                    targetEntity.BuId = int.Parse(value);
                    break;

                case "KmkId":
                    targetEntity.KmkId = int.Parse(value);
                    break;

                case "HojoId":
                    targetEntity.HojoId = int.Parse(value);
                    break;

                case "TaxClassId":
                    targetEntity.TaxClassId = int.Parse(value);
                    break;

                case "DrMoney":
                    // decimal.Parse follows the current culture, so the decimal separator in the
                    // text must match that culture.
                    targetEntity.DrMoney = decimal.Parse(value);
                    break;

                case "CrMoney":
                    targetEntity.CrMoney = decimal.Parse(value);
                    break;

                case "DrTaxMoney":
                    targetEntity.DrTaxMoney = decimal.Parse(value);
                    break;

                case "CrTaxMoney":
                    targetEntity.CrTaxMoney = decimal.Parse(value);
                    break;

                case "HsId":
                    targetEntity.HsId = int.Parse(value);
                    break;

                case "CombinationMode":
                    targetEntity.CombinationMode = (CombinationMode)int.Parse(value);
                    break;

                // An item name that is not handled leaves the entity unchanged.
                default:
                    break;
            }
        }
    }
}
