/*
 * Moves allocation calculated item data between text rows and entities as a header table plus an
 * entry table. The outer class registers two cores, reads headers with
 * BCAllocationCalculatedItem.Find and saves them with UpdateAnnual_Internal. Each core declares
 * its columns and maps each one to and from an entity property. In MergeXEntity the header core
 * appends headers to a shared list. The entry core then attaches entries to the header whose Id
 * equals the entry's AllocationCalculatedItemId, so the headers must be merged before the entries.
 * In the other direction, the entry core's ComvertList flattens the entries back out of a header
 * list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.TextFileTools;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 配賦計算項目データを引越し元から読み込んで保存する
    /// </summary>
    class TransferDetailAllocationCalculatedItem : XTransferDetailBase<BEAllocationCalculatedItem>
    {
        #region プロパティ
        /// <summary>
        /// 処理対象のテーブル名を戻す
        /// </summary>
        public override string TargetTableName => @"AllocationCalculatedItem";
        #endregion

        #region メソッド
        /// <summary>
        /// コアリストの初期化
        /// </summary>
        protected override void InitializeCoreList()
        {
            // The header core goes first because the entry core's MergeXEntity and ComvertList
            // both work on a list of BEAllocationCalculatedItem headers rather than on a list of
            // entries of their own.
            CoreList.Add(new TransferDetailCoreAllocationCalculatedItem());
            CoreList.Add(new TransferDetailCoreAllocationCalculatedItemEntry());
        }

        /// <summary>
        /// データベースから対象とするデータを取得
        /// </summary>
        /// <returns>取得した対象データ</returns>
        protected override BusinessEntityResult<List<BEAllocationCalculatedItem>> ReadTargetDataForDatabase()
        {
            // Headers are read with a parameterless Find. Entry rows are not read separately here;
            // they come from each header's AllocationCalculatedItemEntryList through the entry
            // core's ComvertList.
            return BCFactory.Instance.CreateBCAllocationCalculatedItem().Find();
        }


        /// <summary>
        /// 配賦計算項目データの更新処理
        /// </summary>
        /// <param name="targetEntityList">更新対象データ</param>
        /// <param name="methodContext">使用するコンテキストクラスを指定する</param>
        /// <returns>処理結果</returns>
        protected override BusinessResult UpdateCore(List<BEAllocationCalculatedItem> targetEntityList, BCTransferMethodContextBase methodContext)
        {
            // NewDataArea is inverted before it is passed, so a new data area gives false and an
            // existing one gives true. The context's UpdateAreaKmkList is passed along with it.
            var result = BCFactory.Instance.CreateBCAllocationCalculatedItemInternal().UpdateAnnual_Internal(targetEntityList,
                                              !methodContext.NewDataArea, methodContext.UpdateAreaKmkList);
            // The result's Target is stored on the shared method context, so it outlives this call
            // for any later reader of UpdateAreaAllocationCalculatedItemList. The assignment comes
            // before any success check, so a failed result also overwrites the stored value.
            methodContext.UpdateAreaAllocationCalculatedItemList = result.Target;
            return result;
        }
        #endregion

        /////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        #region サブクラス TransferDetailCoreAllocationCalculatedItem
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        class TransferDetailCoreAllocationCalculatedItem : XTransferDetailCoreBase<BEAllocationCalculatedItem>
        {
            #region プロパティ
            /// <summary>
            /// 処理対象のテーブル名
            /// </summary>
            /// <remarks>コア部分だけ記述すればいい</remarks>
            /// <returns>処理対象のテーブル名</returns>
            protected override string TargetTableName => @"AllocationCalculatedItem";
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
                // The ItemName given to each schema entry is the key that GetTargetItemValue and
                // SetValueToEntity switch on. Renaming or adding a column means changing both
                // switches; otherwise the column returns null and reading it leaves the entity
                // untouched.
                SchemaList.Add(new TextItemSchema("Id", TextItemType.Integer) { Symbol = "Id" });
                SchemaList.Add(new TextItemSchema("Code", TextItemType.String) { Symbol = "Code" });
                // Name and Kana set TrimStartSpace to false, while Code keeps the default.
                // SetValueToEntity trims only trailing whitespace, so any leading spaces that
                // reach it stay in the stored value.
                SchemaList.Add(new TextItemSchema("Name", TextItemType.String) { Symbol = "Name", TrimStartSpace = false });
                SchemaList.Add(new TextItemSchema("Kana", TextItemType.String) { Symbol = "Kana", TrimStartSpace = false });
                SchemaList.Add(new TextItemSchema("OrgId", TextItemType.Integer) { Symbol = "OrgId" });
            }
            /// <summary>
            /// シンボルから文字列を取得する
            /// </summary>
            protected override object GetTargetItemValue(TextItemSchema schema, BEAllocationCalculatedItem targetData)
            {
                // Returns the boxed property for the column: Id and OrgId as ints, and the string
                // columns exactly as stored. An ItemName not listed here gives null.
                switch (schema.ItemName)
                {
                    case "Id": return targetData.Id;
                    case "Code": return targetData.Code;
                    case "Name": return targetData.Name;
                    case "Kana": return targetData.Kana;
                    case "OrgId": return targetData.OrgId;
                    default: return null;
                }
            }

            /// <summary>
            /// ComvertList
            /// </summary>
            /// <param name="collection">コレクションリスト</param>
            /// <returns>変換後のリスト</returns>
            protected override List<BEAllocationCalculatedItem> ComvertList(IList collection)
            {
                // This is a plain cast, so the IList must really be a
                // List<BEAllocationCalculatedItem>; any other list type throws
                // InvalidCastException. The same instance is returned, not a copy.
                return (List<BEAllocationCalculatedItem>)collection;
            }

            /// <summary>
            /// テキストの内容をエンティティクラスに格納する処理
            /// </summary>
            /// <remarks>
            /// セットすべきデータを格納する
            /// </remarks>
            /// <param name="textItem">テキストアイテム</param>
            /// <param name="targetEntity">エンティティデータ</param>
            protected override void SetValueToEntity(TextItem textItem, BEAllocationCalculatedItem targetEntity)
            {
                // Only trailing whitespace is removed before parsing or storing. For Id and OrgId,
                // for example, "12  " becomes "12" and parses to 12, while empty or non-numeric
                // text makes int.Parse throw FormatException.
                var textValue = textItem.Text.TrimEnd();
                switch (textItem.Schema.ItemName)
                {
                    case "Id":
                        targetEntity.Id = int.Parse(textValue);
                        break;
                    case "Code":
                        targetEntity.Code = textValue;
                        break;
                    case "Name":
                        targetEntity.Name = textValue;
                        break;
                    case "Kana":
                        targetEntity.Kana = textValue;
                        break;
                    case "OrgId":
                        targetEntity.OrgId = int.Parse(textValue);
                        break;
                }
            }

            /// <summary>
            /// XEntityを変更する処理
            /// </summary>
            /// <remarks>
            /// ヘッダーと明細のデータでエンティティクラスの構造が異なる場合に処理されます。
            /// </remarks>
            protected override void MergeXEntity(List<BEAllocationCalculatedItem> targetEntityList, IList  beXEntityList)
            {
                ((List<BEAllocationCalculatedItem>)beXEntityList).AddRange(targetEntityList);
            }
            #endregion
        }
        #endregion

        /////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        #region サブクラス TransferDetailCoreAllocationCalculatedItemEntry
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        class TransferDetailCoreAllocationCalculatedItemEntry : XTransferDetailCoreBase<BEAllocationCalculatedItemEntry>
        {
            #region プロパティ
            /// <summary>
            /// 処理対象のテーブル名
            /// </summary>
            protected override string TargetTableName => @"AllocationCalculatedItemEntry";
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
                // Four integer columns for the entry table. AllocationCalculatedItemId is the link
                // to a header's Id that MergeXEntity uses to attach the entry.
                SchemaList.Add(new TextItemSchema("AllocationCalculatedItemId", TextItemType.Integer) { Symbol = "AllocationCalculatedItemId" });
                SchemaList.Add(new TextItemSchema("LineNumber", TextItemType.Integer) { Symbol = "LineNumber" });
                SchemaList.Add(new TextItemSchema("KmkId", TextItemType.Integer) { Symbol = "KmkId" });
                SchemaList.Add(new TextItemSchema("MarkType", TextItemType.Integer) { Symbol = "MarkType" });
            }

            /// <summary>
            /// シンボルから文字列を取得する
            /// </summary>
            protected override object GetTargetItemValue(TextItemSchema schema, BEAllocationCalculatedItemEntry targetData)
            {
                switch (schema.ItemName)
                {
                    case "AllocationCalculatedItemId": return targetData.AllocationCalculatedItemId;
                    case "LineNumber": return targetData.LineNumber;
                    case "KmkId": return targetData.KmkId;
                    // MarkType is written as its underlying int so the Integer column holds a
                    // number, and SetValueToEntity casts it back. For example, a member with value
                    // 2 is written as 2 and read back as (MarkType)2.
                    case "MarkType": return (int)targetData.MarkType;
                    default: return null;
                }
            }

            /// <summary>
            /// ComvertList
            /// </summary>
            /// <param name="collection">コレクションリスト</param>
            /// <returns>変換後のリスト</returns>
            protected override List<BEAllocationCalculatedItemEntry> ComvertList(IList collection)
            {
                // The incoming collection is the header list. The result lists entries in header
                // order and, within a header, in that header's own order. A header with an empty
                // entry list adds nothing, and a null AllocationCalculatedItemEntryList makes
                // SelectMany throw.
                return ((List<BEAllocationCalculatedItem>)collection).SelectMany(target => target.AllocationCalculatedItemEntryList).ToList();
            }

            /// <summary>
            /// テキストの内容をエンティティクラスに格納する処理
            /// </summary>
            /// <remarks>
            /// セットすべきデータを格納する
            /// </remarks>
            /// <param name="textItem">テキストアイテム</param>
            /// <param name="targetEntity">エンティティデータ</param>
            protected override void SetValueToEntity(TextItem textItem, BEAllocationCalculatedItemEntry targetEntity)
            {
                var textValue = textItem.Text.TrimEnd();
                switch (textItem.Schema.ItemName)
                {
                    case "AllocationCalculatedItemId":
                        targetEntity.AllocationCalculatedItemId = int.Parse(textValue);
                        break;
                    case "LineNumber":
                        targetEntity.LineNumber = int.Parse(textValue);
                        break;
                    case "KmkId":
                        targetEntity.KmkId = int.Parse(textValue);
                        break;
                    case "MarkType":
                        // The cast from int to MarkType does not check that the number is a
                        // defined member, so any parsed integer is accepted.
                        targetEntity.MarkType = (MarkType)int.Parse(textValue);
                        break;
                }
            }

            /// <summary>
            /// XEntityを変更する処理
            /// </summary>
            /// <remarks>
            /// ヘッダーと明細のデータでエンティティクラスの構造が異なる場合に処理されます。
            /// </remarks>
            protected override void MergeXEntity(List<BEAllocationCalculatedItemEntry> targetEntityList, IList beXEntityList)
            {
                // Groups the entries by AllocationCalculatedItemId once, then appends each
                // header's group to the entries it already has. Example: entries with ids 5, 5 and
                // 7, and headers with Id 5 and 9. Header 5 gets both id-5 entries; header 9 gets
                // none, because a missing key yields an empty group; the id-7 entry is attached to
                // no header.
                var entryLookup = targetEntityList.ToLookup(target => target.AllocationCalculatedItemId);
                ((List<BEAllocationCalculatedItem>)beXEntityList).ForEach(target => target.AllocationCalculatedItemEntryList.AddRange(entryLookup[target.Id]));
            }
            #endregion
        }
        #endregion
    }
}
