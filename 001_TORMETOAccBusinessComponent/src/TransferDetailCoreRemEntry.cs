/*
 * Maps RemEntry line rows between text items and BERemEntry entities, working on the parent BERem
 * list. The schema holds four integer fields. ComvertList flattens every BERem's RemEntryList for
 * output, and MergeXEntity attaches each parsed line to the BERem whose Id equals the line's
 * RemId.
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
    /// 摘要文詳細－保存処理　クラスです
    /// </summary>
    internal class TransferDetailCoreRemEntry : XTransferDetailCoreBase<BERemEntry>
    {
        #region プロパティ
        /// <summary>
        /// XMLの出力文字列(<***/>*** の部分を指す)
        /// </summary>
        protected override String TargetTableName
        {
            get
            {
                return "RemEntry";
            }
        } 
        #endregion

        #region メソッド
        /// <summary>
        /// エンティティクラスの項目をフィールドスキーマリストに設定する
        /// </summary>
        protected override void SetTextFileSchema()
        {
            // RemId is the key MergeXEntity matches against BERem.Id.
            SchemaList.Add(new TextItemSchema("RemId", TextItemType.Integer) { Symbol = "RemId" });
            SchemaList.Add(new TextItemSchema("LineNumber", TextItemType.Integer) { Symbol = "LineNumber" });
            SchemaList.Add(new TextItemSchema("EntryDrKmkId", TextItemType.Integer) { Symbol = "EntryDrKmkId" });
            SchemaList.Add(new TextItemSchema("EntryCrKmkId", TextItemType.Integer) { Symbol = "EntryCrKmkId" });
        }

        /// <summary>
        /// // エンティティクラスから項目を取り出すメソッド
        /// </summary>
        protected override object GetTargetItemValue(TextItemSchema schema, BERemEntry targetData )
        {
            switch (schema.ItemName )
            {
                case "RemId":                    return targetData.RemId;
                case "LineNumber":               return targetData.LineNumber;
                case "EntryDrKmkId":             return targetData.EntryDrKmkId;
                case "EntryCrKmkId":             return targetData.EntryCrKmkId;
            }
            // Reached only for an item name with no case above.
            return null;
        }

        /// <summary>
        /// COLLECTIONの中身をList<BERemEntry>に詰めなおすメソッド
        /// </summary>
        /// <param name="collection"></param>
        /// <returns></returns>
        protected override List<BERemEntry> ComvertList(IList collection)
        {
            // Throws InvalidCastException unless the collection is a List<BERem>. Each parent's
            // RemEntryList must be non-null, or AddRange throws ArgumentNullException.
            List<BERem> list = (List<BERem>)collection;
            List<BERemEntry> entryList =  new List<BERemEntry>();
            list.ForEach(target =>
            {
                entryList.AddRange( target.RemEntryList); 
            }
            );
            return entryList;
        }

        /// <summary>
        /// スキーマの情報に基づいて、 テキストから取り出した項目をエンティティに詰める処理
        /// </summary>
        protected override void SetValueToEntity(TextItem textItem, BERemEntry targetEntity)
        {
            // Only trailing whitespace is trimmed, and every field goes through int.Parse, so an
            // empty or non-numeric value throws FormatException.
            String s = textItem.Text.TrimEnd();
            switch (textItem.Schema.ItemName)
            {
                case "RemId":           targetEntity.RemId = int.Parse(s);               break;
                case "LineNumber":      targetEntity.LineNumber = int.Parse(s);          break;
                case "EntryDrKmkId":    targetEntity.EntryDrKmkId = int.Parse(s);        break;
                case "EntryCrKmkId":    targetEntity.EntryCrKmkId = int.Parse(s);        break;
            }
        }

        /// <summary>
        /// targetEntityListに詰められたエンティティをbeXEntityListにマージさせる
        /// ※beXEntityListにはターゲットテーブルのインスタンスを詰めておく
        /// </summary>
        protected override void MergeXEntity(List<BERemEntry> targetEntityList, IList beXEntityList)
        {
            ((List<BERem>)beXEntityList).ForEach(target =>
                {
                    // Appends to the existing RemEntryList instead of replacing it, unlike the
                    // AutoEntry merge. A parent that already holds lines keeps them and gains the
                    // new matches, for example 1 existing line plus 2 matches gives 3. A null
                    // RemEntryList throws, and lines whose RemId matches no BERem are not
                    // attached.
                    target.RemEntryList.AddRange( targetEntityList.FindAll(targetEntry =>
                    {
                        return targetEntry.RemId == target.Id; 
                    }
                    )
                    ); 
                });
        } 
        #endregion
    }
}
