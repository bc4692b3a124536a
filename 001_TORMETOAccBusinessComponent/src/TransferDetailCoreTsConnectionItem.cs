/*
 * Maps TsConnectionItem header rows between four text columns and BETsConnectionItem entities, as
 * the header half of a header-and-entry transfer. GetTargetItemValue and SetValueToEntity switch
 * on the ItemName values that SetTextFileSchema registers. ComvertList hands the header list
 * through unchanged, and MergeXEntity appends the parsed headers to the shared list, where a
 * separate entry core later attaches entries by Id.
 */
using System.Collections;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework.TextFileTools;

namespace TORMETO.Acc.BusinessComponent
{
    class TransferDetailCoreTsConnectionItem : XTransferDetailCoreBase<BETsConnectionItem>
    {
        #region プロパティ
        /// <summary>
        /// 処理対象のテーブル名
        /// </summary>
        protected override string TargetTableName => @"TsConnectionItem";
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
            SchemaList.Add(new TextItemSchema("Id", TextItemType.Integer) { Symbol = "Id" });
            // Unlike the Name columns of the allocation and exchange pattern cores, this one
            // leaves TrimStartSpace at its default.
            SchemaList.Add(new TextItemSchema("Name", TextItemType.String) { Symbol = "Name" });
            SchemaList.Add(new TextItemSchema("TsPaperType", TextItemType.Integer) { Symbol = "TsPaperType" });
            SchemaList.Add(new TextItemSchema("OrderNumber", TextItemType.Integer) { Symbol = "OrderNumber" });
        }

        /// <summary>
        /// シンボルから文字列を取得する
        /// </summary>
        /// <param name="schema">スキーマ</param>
        /// <param name="targetData">対象とするデータ</param>
        /// <returns>文字列</returns>
        protected override object GetTargetItemValue(TextItemSchema schema, BETsConnectionItem targetData)
        {
            switch (schema.ItemName)
            {
                case "Id": return targetData.Id;
                case "Name": return targetData.Name;
                // TsPaperType is written as its int value and read back by casting the parsed int,
                // so this case and the matching one in SetValueToEntity must stay symmetric.
                case "TsPaperType": return (int)targetData.TsPaperType;
                case "OrderNumber": return targetData.OrderNumber;
                default: return null;
            }
        }

        /// <summary>
        /// ComvertList
        /// </summary>
        /// <param name="collection">コレクションリスト</param>
        /// <returns>変換後のリスト</returns>
        protected override List<BETsConnectionItem> ComvertList(IList collection)
        {
            // This direct cast returns the same instance. A collection of any other list type
            // throws InvalidCastException.
            return (List<BETsConnectionItem>)collection;
        }

        /// <summary>
        /// テキストの内容をエンティティクラスに格納する処理
        /// </summary>
        /// <remarks>
        /// セットすべきデータを格納する
        /// </remarks>
        /// <param name="textItem">テキストアイテム</param>
        /// <param name="targetEntity">エンティティデータ</param>
        protected override void SetValueToEntity(TextItem textItem, BETsConnectionItem targetEntity)
        {
            // Trailing whitespace is removed first. Id, TsPaperType and OrderNumber then throw
            // FormatException on empty or non-numeric text. The TsPaperType cast accepts any
            // integer, whether or not the enum defines it.
            var textValue = textItem.Text.TrimEnd();
            switch (textItem.Schema.ItemName)
            {
                case "Id":
                    targetEntity.Id = int.Parse(textValue);
                    break;
                case "Name":
                    targetEntity.Name = textValue;
                    break;
                case "TsPaperType":
                    targetEntity.TsPaperType = (TsPaperType)int.Parse(textValue);
                    break;
                case "OrderNumber":
                    targetEntity.OrderNumber = int.Parse(textValue);
                    break;
            }
        }

        /// <summary>
        /// XEntityを変更する処理
        /// </summary>
        /// <remarks>
        /// ヘッダーと明細のデータでエンティティクラスの構造が異なる場合に処理されます。
        /// </remarks>
        protected override void MergeXEntity(List<BETsConnectionItem> targetEntityList, IList beXEntityList)
        {
            ((List<BETsConnectionItem>)beXEntityList).AddRange(targetEntityList);
        }
        #endregion
    }
}
