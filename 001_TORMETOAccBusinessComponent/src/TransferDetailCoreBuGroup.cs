/*
 * Maps BuGroup rows between text-file fields and BEBuGroup entities. The schema has an Id, four
 * text fields that keep their leading spaces, and three reserve integers. GetTargetItemValue and
 * SetValueToEntity switch on the same item names. MergeXEntity adds every loaded group to the
 * shared list as a new item and does not update existing ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.TextFileTools;

namespace TORMETO.Acc.BusinessComponent
{
    internal class TransferDetailCoreBuGroup
        : XTransferDetailCoreBase<BEBuGroup>
    {
        protected override string TargetTableName
        {
            get { return "BuGroup"; }
        }

        /// <summary>
        /// TrimStartSpace is set to false only on the text fields, so leading spaces in codes and
        /// names are kept while reading.
        /// </summary>
        protected override void SetTextFileSchema()
        {
            //読込スキーマの定義
            //部門グループID
            SchemaList.Add(new TextItemSchema("Id", TextItemType.Integer) { Symbol = "Id" });
            //コード
            SchemaList.Add(new TextItemSchema("Code", TextItemType.String) { Symbol = "Code", TrimStartSpace = false });
            //コード(拡張以降)
            SchemaList.Add(new TextItemSchema("ExtendedCode", TextItemType.String) { Symbol = "ExtendedCode", TrimStartSpace = false });
            //名称(カナ)  
            SchemaList.Add(new TextItemSchema("Kana", TextItemType.String) { Symbol = "Kana", TrimStartSpace = false });
            //名称(漢字)
            SchemaList.Add(new TextItemSchema("Name", TextItemType.String) { Symbol = "Name", TrimStartSpace = false });
            //予備項目１  
            SchemaList.Add(new TextItemSchema("Reserve1", TextItemType.Integer) { Symbol = "Reserve1" });
            //予備項目２
            SchemaList.Add(new TextItemSchema("Reserve2", TextItemType.Integer) { Symbol = "Reserve2" });
            //予備項目３  
            SchemaList.Add(new TextItemSchema("Reserve3", TextItemType.Integer) { Symbol = "Reserve3" });
        }

        /// <summary>
        /// Every value is returned unconverted. Item names not listed here give null.
        /// </summary>
        protected override object GetTargetItemValue(TextItemSchema schema, BEBuGroup targetData)
        {
            switch (schema.ItemName)
            {
                //部門グループID
                case "Id":
                return targetData.Id;
                //コード
                case "Code":
                return targetData.Code;
                //コード(拡張以降)
                case "ExtendedCode":
                return targetData.ExtendedCode;
                //名称(カナ)  
                case "Kana":
                return targetData.Kana;
                //名称(漢字)
                case "Name":
                return targetData.Name;
                //予備項目１  
                case "Reserve1":
                return targetData.Reserve1;
                //予備項目２
                case "Reserve2":
                return targetData.Reserve2;
                //予備項目３  
                case "Reserve3":
                return targetData.Reserve3;
            }

            return null;
        }

        /// <summary>
        /// The as cast gives null when the collection is not a List&lt;BEBuGroup&gt;.
        /// </summary>
        protected override List<BEBuGroup> ComvertList(IList collection)
        {
            return collection as List<BEBuGroup>;
        }

        protected override void SetValueToEntity(TextItem textItem, BEBuGroup targetEntity)
        {
            // Only trailing spaces are removed. For example "  01  " becomes "  01", which keeps
            // the leading padding that the schema also keeps.
            var itemValue = textItem.Text.TrimEnd();
            switch (textItem.Schema.ItemName)
            {
                //部門グループID
                case "Id":
                targetEntity.Id = Int32.Parse(itemValue);
                break;
                //コード
                case "Code":
                targetEntity.Code = itemValue;
                break;
                //コード(拡張以降)
                case "ExtendedCode":
                targetEntity.ExtendedCode = itemValue;
                break;
                //名称(カナ)  
                case "Kana":
                targetEntity.Kana = itemValue;
                break;
                //名称(漢字)
                case "Name":
                targetEntity.Name = itemValue;
                break;
                //予備項目１  
                case "Reserve1":
                // An empty reserve field throws, because Int32.Parse does not accept empty text.
                targetEntity.Reserve1 = Int32.Parse(itemValue);
                break;
                //予備項目２
                case "Reserve2":
                targetEntity.Reserve2 = Int32.Parse(itemValue);
                break;
                //予備項目３  
                case "Reserve3":
                targetEntity.Reserve3 = Int32.Parse(itemValue);
                break;
            }
        }

        /// <summary>
        /// Unlike the area-user merge, nothing is matched by Id. Every loaded group is appended, so
        /// anything already in the list stays alongside it.
        /// </summary>
        protected override void MergeXEntity(List<BEBuGroup> targetEntityList, System.Collections.IList beXEntityList)
        {
            var xGroupList = beXEntityList as List<BEBuGroup>;
            xGroupList.AddRange(targetEntityList);
        }
    }
}
