/*
 * Maps AutoEntry line rows between text items and BEAutoEntry entities, working against the parent
 * BEAuto list rather than a list of its own. SetTextFileSchema declares twenty fields.
 * GetTargetItemValue and SetValueToEntity translate each field, carrying the two tax calc modes as
 * integers. ComvertList flattens every BEAuto's AutoEntryList into one list for output.
 * MergeXEntity goes the other way and gives each BEAuto the parsed lines whose AutoId equals its
 * Id. Both methods cast the IList to List<BEAuto>, the same list type the Auto header core uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.TextFileTools;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 自動仕訳明細－保存処理　クラスです
    /// </summary>
    internal class TransferDetailCoreAutoEntry : XTransferDetailCoreBase<BEAutoEntry>
    {
        #region プロパティ
        /// <summary>
        /// XMLの出力文字列(<***/>*** の部分を指す)
        /// </summary>
        protected override String TargetTableName
        {
            get
            {
                return "AutoEntry";
            }
        } 
        #endregion

        #region メソッド

        /// <summary>
        /// エンティティクラスの項目をフィールドスキーマリストに設定する
        /// </summary>
        protected override void SetTextFileSchema()
        {
            // AutoId is the key MergeXEntity uses to attach each line to the BEAuto with the same
            // Id.
            SchemaList.Add(new TextItemSchema("AutoId", TextItemType.Integer) { Symbol = "AutoId" });
            SchemaList.Add(new TextItemSchema("LineNumber", TextItemType.Integer) { Symbol = "LineNumber" });
            SchemaList.Add(new TextItemSchema("DrBuId", TextItemType.Integer) { Symbol = "DrBuId" });
            SchemaList.Add(new TextItemSchema("DrKmkId", TextItemType.Integer) { Symbol = "DrKmkId" });
            SchemaList.Add(new TextItemSchema("DrHojoId", TextItemType.Integer) { Symbol = "DrHojoId" });
            SchemaList.Add(new TextItemSchema("DrTaxClassId", TextItemType.Integer) { Symbol = "DrTaxClassId" });
            // DrMoney and CrMoney are Decimal items, parsed on input with decimal.Parse, which
            // follows the current culture's number format.
            SchemaList.Add(new TextItemSchema("DrMoney", TextItemType.Decimal) { Symbol = "DrMoney" });
            SchemaList.Add(new TextItemSchema("CrBuId", TextItemType.Integer) { Symbol = "CrBuId" });
            SchemaList.Add(new TextItemSchema("CrKmkId", TextItemType.Integer) { Symbol = "CrKmkId" });
            SchemaList.Add(new TextItemSchema("CrHojoId", TextItemType.Integer) { Symbol = "CrHojoId" });
            SchemaList.Add(new TextItemSchema("CrTaxClassId", TextItemType.Integer) { Symbol = "CrTaxClassId" });
            SchemaList.Add(new TextItemSchema("CrMoney", TextItemType.Decimal) { Symbol = "CrMoney" });
            // Summary is the only field here that sets TrimStartSpace = false.
            SchemaList.Add(new TextItemSchema("Summary", TextItemType.String) { Symbol = "Summary", TrimStartSpace = false });
            SchemaList.Add(new TextItemSchema("Reserve1", TextItemType.Integer) { Symbol = "Reserve1" });
            SchemaList.Add(new TextItemSchema("Reserve2", TextItemType.Integer) { Symbol = "Reserve2" });
            SchemaList.Add(new TextItemSchema("Reserve3", TextItemType.Integer) { Symbol = "Reserve3" });
            SchemaList.Add(new TextItemSchema("DrTaxCalcMode", TextItemType.Integer) { Symbol = "DrTaxCalcMode" });
            SchemaList.Add(new TextItemSchema("CrTaxCalcMode", TextItemType.Integer) { Symbol = "CrTaxCalcMode" });
            // Number1 and Number2 are String items but, unlike Summary, keep the schema's default
            // TrimStartSpace.
            SchemaList.Add(new TextItemSchema("Number1", TextItemType.String) { Symbol = "Number1" });
            SchemaList.Add(new TextItemSchema("Number2", TextItemType.String) { Symbol = "Number2" }); 
        }
 
        /// <summary>
        /// // エンティティクラスから項目を取り出すメソッド
        /// </summary>
        protected override object GetTargetItemValue(TextItemSchema schema, BEAutoEntry targetData )
        {
            switch (schema.ItemName )
            {
                case "AutoId":               return targetData.AutoId;
                case "LineNumber":           return targetData.LineNumber;
                case "DrBuId":               return targetData.DrBuId;
                case "DrKmkId":              return targetData.DrKmkId;
                case "DrHojoId":             return targetData.DrHojoId;
                case "DrTaxClassId":         return targetData.DrTaxClassId;
                case "DrMoney":              return targetData.DrMoney;
                case "CrBuId":               return targetData.CrBuId;
                case "CrKmkId":              return targetData.CrKmkId;
                case "CrHojoId":             return targetData.CrHojoId;
                case "CrTaxClassId":         return targetData.CrTaxClassId;
                case "CrMoney":              return targetData.CrMoney;
                case "Summary":              return targetData.Summary;
                case "Reserve1":             return targetData.Reserve1;
                case "Reserve2":             return targetData.Reserve2;
                case "Reserve3":             return targetData.Reserve3;
                // The enum is written as its integer value, and SetValueToEntity casts the parsed
                // integer back, so a mode round-trips by number, not by name.
                case "DrTaxCalcMode":        return (int)targetData.DrTaxCalcMode;
                case "CrTaxCalcMode":        return (int)targetData.CrTaxCalcMode;
                case "Number1":              return targetData.Number1;
                case "Number2":              return targetData.Number2;                
            }
            // Reached only for an item name with no case above.
            return null;
        }

        /// <summary>
        /// COLLECTIONの中身をList<BEAutoEntry>に詰めなおすメソッド
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        protected override List<BEAutoEntry> ComvertList(IList collection)
        {
            // Throws InvalidCastException unless the collection is a List<BEAuto>; the header list
            // is expected here, not a list of entries.
            List<BEAuto> list = (List<BEAuto>)collection;
            List<BEAutoEntry> entryList =  new List<BEAutoEntry>();
            // Lines are flattened in parent order: two BEAuto objects with 2 and 3 lines give a
            // five-item list, with the first parent's lines first. A null AutoEntryList makes
            // AddRange throw ArgumentNullException.
            list.ForEach(target =>
            {
                entryList.AddRange( target.AutoEntryList); 
            }
            );
            return entryList;
        }

        /// <summary>
        /// スキーマの情報に基づいて、 テキストから取り出した項目をエンティティに詰める処理
        /// </summary>
        protected override void SetValueToEntity(TextItem textItem, BEAutoEntry targetEntity)
        {
            // Only trailing whitespace is trimmed. An empty numeric field makes int.Parse or
            // decimal.Parse throw FormatException, and an item name with no case is ignored.
            String s = textItem.Text.TrimEnd();
            switch (textItem.Schema.ItemName)
            {
                case "AutoId":               targetEntity.AutoId = int.Parse(s);               break;
                case "LineNumber":           targetEntity.LineNumber = int.Parse(s);           break;
                case "DrBuId":               targetEntity.DrBuId = int.Parse(s);               break;
                case "DrKmkId":              targetEntity.DrKmkId = int.Parse(s);              break;
                case "DrHojoId":             targetEntity.DrHojoId = int.Parse(s);             break;
                case "DrTaxClassId":         targetEntity.DrTaxClassId = int.Parse(s);         break;
                case "DrMoney":              targetEntity.DrMoney = decimal.Parse(s);          break;
                case "CrBuId":               targetEntity.CrBuId = int.Parse(s);               break;
                case "CrKmkId":              targetEntity.CrKmkId = int.Parse(s);              break;
                case "CrHojoId":             targetEntity.CrHojoId = int.Parse(s);             break;
                case "CrTaxClassId":         targetEntity.CrTaxClassId = int.Parse(s);         break;
                case "CrMoney":              targetEntity.CrMoney = decimal.Parse(s);          break;
                case "Summary":              targetEntity.Summary = s;                         break;
                case "Reserve1":             targetEntity.Reserve1 = int.Parse(s);             break;
                case "Reserve2":             targetEntity.Reserve2 = int.Parse(s);             break;
                case "Reserve3":             targetEntity.Reserve3 = int.Parse(s);             break;
                // The cast does not check that the number is a defined TaxCalcMode value, so any
                // int is accepted.
                case "DrTaxCalcMode":        targetEntity.DrTaxCalcMode = (TaxCalcMode)int.Parse(s);      break;
                case "CrTaxCalcMode":        targetEntity.CrTaxCalcMode = (TaxCalcMode)int.Parse(s);      break;
                case "Number1":              targetEntity.Number1 = s;                         break;
                case "Number2":              targetEntity.Number2 = s;                         break;                
            }
        }

        /// <summary>
        /// targetEntityListに詰められたエンティティをbeXEntityListにマージさせる
        /// ※beXEntityListにはターゲットテーブルのインスタンスを詰めておく
        /// </summary>
        protected override void MergeXEntity(List<BEAutoEntry> targetEntityList, IList beXEntityList)
        {
            ((List<BEAuto>)beXEntityList).ForEach(beAuto =>
                {
                    // Assigns a new list, replacing whatever lines the BEAuto held. For example,
                    // lines with AutoId 1, 1 and 2 and parents with Id 1 and 2 give parent 1 two
                    // lines and parent 2 one. A line whose AutoId matches no parent is dropped,
                    // and a parent with no match gets an empty list.
                    beAuto.AutoEntryList = targetEntityList.FindAll(target =>
                    {
                        return target.AutoId == beAuto.Id; 
                    }
                    ); 
                });

        } 
        #endregion
    }
}
