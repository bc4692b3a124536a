/*
 * Maps Rem rows between text-file fields and BERem entities. The schema has an Id, a code, kana
 * and kanji names that keep their leading spaces, and a display-mode flag stored as 0 or 1.
 * GetTargetItemValue and SetValueToEntity switch on the same item names. MergeXEntity appends
 * every loaded row to the shared list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.TextFileTools;

namespace TORMETO.Acc.BusinessComponent
{
    internal class TransferDetailCoreRem
        : XTransferDetailCoreBase<BERem>
    {
        protected override string TargetTableName
        {
            get { return "Rem"; }
        }

        /// <summary>
        /// Only the string fields set TrimStartSpace to false, so leading spaces in the code and
        /// names are kept.
        /// </summary>
        protected override void SetTextFileSchema()
        {
            //読込スキーマの定義
            //取引先ID
            SchemaList.Add(new TextItemSchema("Id", TextItemType.Integer) { Symbol = "Id" });
            //取引先コード
            SchemaList.Add(new TextItemSchema("Code", TextItemType.String) { Symbol = "Code", TrimStartSpace = false });
            //取引先名称(カナ)  
            SchemaList.Add(new TextItemSchema("Kana", TextItemType.String) { Symbol = "Kana", TrimStartSpace = false });
            //取引先名称(漢字)
            SchemaList.Add(new TextItemSchema("Name", TextItemType.String) { Symbol = "Name", TrimStartSpace = false });
            //表示モード
            SchemaList.Add(new TextItemSchema("DisplayMode", TextItemType.Integer) { Symbol = "DisplayMode" });
        }

        protected override object GetTargetItemValue(TextItemSchema schema, BERem targetData)
        {
            switch (schema.ItemName)
            {
                //取引先ID
                case "Id":
                return targetData.Id;
                //取引先コード
                case "Code":
                return targetData.Code;
                //取引先名称(カナ)  
                case "Kana":
                return targetData.Kana;
                //取引先名称(漢字)
                case "Name":
                return targetData.Name;
                //表示モード
                case "DisplayMode":
                // DisplayMode is written as 1 for true and 0 for false.
                return targetData.DisplayMode ? 1 : 0;
            }

            return null;
        }

        /// <summary>
        /// The as cast gives null when the collection is not a List&lt;BERem&gt;.
        /// </summary>
        protected override List<BERem> ComvertList(IList collection)
        {
            return collection as List<BERem>;
        }

        protected override void SetValueToEntity(TextItem textItem, BERem targetEntity)
        {
            // Trailing spaces are removed, and leading ones stay in the text fields.
            var itemValue = textItem.Text.TrimEnd();
            switch (textItem.Schema.ItemName)
            {
                //取引先ID
                case "Id":
                targetEntity.Id = Int32.Parse(itemValue);
                break;
                //取引先コード
                case "Code":
                targetEntity.Code = itemValue;
                break;
                //取引先名称(カナ)  
                case "Kana":
                targetEntity.Kana = itemValue;
                break;
                //取引先名称(漢字)
                case "Name":
                targetEntity.Name = itemValue;
                break;
                //表示モード
                case "DisplayMode":
                // Any nonzero value gives true. For example "1" and "3" both give true, and "0"
                // gives false.
                targetEntity.DisplayMode = Int32.Parse(itemValue) == 0 ? false : true;
                break;
            }
        }

        /// <summary>
        /// Loaded rows are appended without matching by Id, so rows already in the list remain
        /// alongside them.
        /// </summary>
        protected override void MergeXEntity(List<BERem> targetEntityList, IList beXEntityList)
        {
            var xRemList = beXEntityList as List<BERem>;
            xRemList.AddRange(targetEntityList);
        }
    }
}
