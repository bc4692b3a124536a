/*
 * Maps TsConnectionItemEntry rows, two integer columns, between text and BETsConnectionItemEntry
 * entities, working against the BETsConnectionItem header list rather than a list of its own.
 * ComvertList gathers entries from each header's TsConnectionItemEntry collection. MergeXEntity
 * scans the whole entry list once per header with FindAll and appends the entries whose
 * TsConnectionItemId equals that header's Id. Example: entries with ids 3, 3 and 4, and headers 3
 * and 8. Header 3 gets two entries, header 8 gets none, and the id-4 entry is attached nowhere.
 * The headers must already be in the shared list when this merge runs.
 */
using System.Collections;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework.TextFileTools;

namespace TORMETO.Acc.BusinessComponent
{
    class TransferDetailCoreTsConnectionItemEntry : XTransferDetailCoreBase<BETsConnectionItemEntry>
    {
        #region プロパティ
        /// <summary>
        /// 処理対象のテーブル名
        /// </summary>
        /// <remarks>コア部分だけ記述すればいい</remarks>
        /// <returns>処理対象のテーブル名</returns>
        protected override string TargetTableName => @"TsConnectionItemEntry";
        #endregion

        #region メソッド
        /// <summary>
        /// テキストファイルのスキーマ設定処理
        /// </summary>
        /// <remarks>
        /// テキストファイルの定義設定する処理
        /// </remarks>
        protected override void SetTextFileSchema()
        {
            // TsConnectionItemId links an entry to its header's Id. These ItemName strings must
            // match the cases in both switches below.
            SchemaList.Add(new TextItemSchema("TsConnectionItemId", TextItemType.Integer) { Symbol = "TsConnectionItemId" });
            SchemaList.Add(new TextItemSchema("KmkId", TextItemType.Integer) { Symbol = "KmkId" });
        }

        /// <summary>
        /// シンボルから文字列を取得する
        /// </summary>
        protected override object GetTargetItemValue(TextItemSchema schema, BETsConnectionItemEntry targetData)
        {
            switch (schema.ItemName)
            {
                case "TsConnectionItemId": return targetData.TsConnectionItemId;
                case "KmkId": return targetData.KmkId;
                default: return null;
            }
        }

        /// <summary>
        /// ComvertList
        /// </summary>
        /// <param name="collection">コレクションリスト</param>
        /// <returns>変換後のリスト</returns>
        protected override List<BETsConnectionItemEntry> ComvertList(IList collection)
        {
            // The incoming collection is the header list, not entries. Entries are appended header
            // by header, so the result keeps header order and then each header's own order, and an
            // empty header list gives an empty list.
            var list = (List<BETsConnectionItem>)collection;
            var entryList = new List<BETsConnectionItemEntry>();
            list.ForEach(target => entryList.AddRange(target.TsConnectionItemEntry));
            return entryList;
        }

        /// <summary>
        /// テキストの内容をエンティティクラスに格納する処理
        /// </summary>
        /// <remarks>
        /// セットすべきデータを格納する
        /// </remarks>
        /// <param name="textItem">テキストアイテム</param>
        /// <param name="targetEntity">エンティティデータ</param>
        protected override void SetValueToEntity(TextItem textItem, BETsConnectionItemEntry targetEntity)
        {
            // Both columns go through int.Parse after only the end is trimmed, so empty or
            // non-numeric text throws FormatException. For example, "15 " parses to 15.
            var textValue = textItem.Text.TrimEnd();
            switch (textItem.Schema.ItemName)
            {
                case "TsConnectionItemId":
                    targetEntity.TsConnectionItemId = int.Parse(textValue);
                    break;
                case "KmkId":
                    targetEntity.KmkId = int.Parse(textValue);
                    break;
            }
        }

        /// <summary>
        /// XEntityを変更する処理
        /// </summary>
        /// <remarks>
        /// ヘッダーと明細のデータでエンティティクラスの構造が異なる場合に処理されます。
        /// </remarks>
        protected override void MergeXEntity(List<BETsConnectionItemEntry> targetEntityList, IList beXEntityList)
        {
            ((List<BETsConnectionItem>)beXEntityList).ForEach(target =>
            target.TsConnectionItemEntry.AddRange(targetEntityList.FindAll(targetEntry => targetEntry.TsConnectionItemId == target.Id)));
        }
        #endregion
    }
}
