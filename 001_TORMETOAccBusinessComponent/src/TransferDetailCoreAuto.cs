/*
 * Maps Auto header rows between text items and BEAuto entities for the transfer framework.
 * SetTextFileSchema declares seven fields. GetTargetItemValue reads an entity field by schema item
 * name for output, and SetValueToEntity parses a text item back into the matching property.
 * ComvertList and MergeXEntity work directly on the shared List<BEAuto>: the first returns it
 * unchanged, and the second appends the parsed entities to it. The AutoEntry core later attaches
 * lines to the entities in that list.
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
    /// 自動仕訳詳細－保存処理　クラスです
    /// </summary>
    internal class TransferDetailCoreAuto : XTransferDetailCoreBase<BEAuto>
    {
        #region プロパティ
        /// <summary>
        /// XMLの出力文字列(<***/>*** の部分を指す)
        /// </summary>
        protected override String TargetTableName
        {
            get
            {
                return "Auto";
            }
        } 
        #endregion

        #region メソッド
        /// <summary>
        /// エンティティクラスの項目をフィールドスキーマリストに設定する
        /// </summary>
        protected override void SetTextFileSchema()
        {
            // Each item name must match a case in both GetTargetItemValue and SetValueToEntity. A
            // name without a case is returned as null on output and ignored on input.
            SchemaList.Add(new TextItemSchema("Id", TextItemType.Integer) { Symbol = "Id" });
            // Code, Name and Kana set TrimStartSpace = false, which the numeric fields don't;
            // SetValueToEntity itself trims only trailing whitespace.
            SchemaList.Add(new TextItemSchema("Code", TextItemType.String) { Symbol = "Code", TrimStartSpace = false });
            SchemaList.Add(new TextItemSchema("Name", TextItemType.String) { Symbol = "Name", TrimStartSpace = false });
            SchemaList.Add(new TextItemSchema("Kana", TextItemType.String) { Symbol = "Kana", TrimStartSpace = false });
            SchemaList.Add(new TextItemSchema("Reserve1", TextItemType.Integer) { Symbol = "Reserve1" });
            SchemaList.Add(new TextItemSchema("Reserve2", TextItemType.Integer) { Symbol = "Reserve2" });
            SchemaList.Add(new TextItemSchema("Reserve3", TextItemType.Integer) { Symbol = "Reserve3" });
        }

        /// <summary>
        /// // エンティティクラスから項目を取り出すメソッド
        /// </summary>
        protected override object GetTargetItemValue(TextItemSchema schema, BEAuto targetData )
        {
            switch (schema.ItemName )
            {
                case "Id":                      return targetData.Id;
                case "Code":                    return targetData.Code;
                case "Name":                    return targetData.Name;
                case "Kana":                    return targetData.Kana;
                case "Reserve1":                return targetData.Reserve1;
                case "Reserve2":                return targetData.Reserve2;
                case "Reserve3":                return targetData.Reserve3;
            }
            // Reached only for a schema item name with no case above.
            return null;
        }

        /// <summary>
        /// COLLECTIONの中身をList<BEAuto>に詰めなおすメソッド
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        protected override List<BEAuto> ComvertList(IList collection)
        {
            // This is a reference cast, not a copy, so the returned list is the same object that
            // was passed in. Any IList that isn't a List<BEAuto> throws InvalidCastException.
            return (List<BEAuto>)collection;
        }

        /// <summary>
        /// スキーマの情報に基づいて、 テキストから取り出した項目をエンティティに詰める処理
        /// </summary>
        protected override void SetValueToEntity(TextItem textItem, BEAuto targetEntity)
        {
            // Only trailing whitespace is removed, so "  7 " becomes "  7". int.Parse accepts the
            // leading spaces, but an empty field throws FormatException.
            String s = textItem.Text.TrimEnd();
            // An item name with no case leaves the entity unchanged.
            switch (textItem.Schema.ItemName)
            {
                // int.Parse also throws OverflowException for a value outside the int range.
                case "Id":                  targetEntity.Id = int.Parse(s);                  break;
                case "Code":                targetEntity.Code = s;                           break;
                case "Name":                targetEntity.Name = s;                           break;
                case "Kana":                targetEntity.Kana = s;                           break;
                case "Reserve1":            targetEntity.Reserve1 = int.Parse(s);            break;
                case "Reserve2":            targetEntity.Reserve2 = int.Parse(s);            break;
                case "Reserve3":            targetEntity.Reserve3 = int.Parse(s);            break;
            }
        }

        /// <summary>
        /// targetEntityListに詰められたエンティティをbeXEntityListにマージさせる
        /// ※beXEntityListにはターゲットテーブルのインスタンスを詰めておく
        /// </summary>
        protected override void MergeXEntity(List<BEAuto> targetEntityList, IList beXEntityList)
        {
            ((List<BEAuto>)beXEntityList).AddRange( targetEntityList);
        } 
        #endregion
    }
}
