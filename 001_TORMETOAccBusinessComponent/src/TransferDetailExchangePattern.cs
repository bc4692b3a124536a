/*
 * Transfers exchange pattern data as ExchangePattern header rows plus ExchangePatternEntry rows,
 * with one core per table and the header core registered first. The outer class reads headers with
 * BCExchangePattern.Find, saves them with UpdateAnnual_Internal, and supplies a progress string
 * for the import screen. The header core maps ten columns, including DrKmkId, DrHojoId, CrKmkId,
 * CrHojoId and the BuOrderType enum, and appends headers to a shared list in MergeXEntity. The
 * entry core then groups its rows by ExchangePatternId and attaches each group to the header with
 * the matching Id. In the other direction, its ComvertList flattens entries out of each header's
 * ExchangePatternEntryList.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.TextFileTools;

namespace TORMETO.Acc.BusinessComponent
{
    class TransferDetailExchangePattern : XTransferDetailBase<BEExchangePattern>
    {
        #region プロパティ
        /// <summary>
        /// マスタインポートの画面に表示する文字列を戻す
        /// </summary>
        /// <value>画面表示用文字列</value>
        public override string ProgressDetails => @"マスターデータ(為替換算パターン)を登録中...";

        /// <summary>
        /// 処理対象のテーブル名を戻す
        /// </summary>
        public override string TargetTableName => @"ExchangePattern";
        #endregion

        #region メソッド
        /// <summary>
        /// コアリストの初期化
        /// </summary>
        protected override void InitializeCoreList()
        {
            // Order matters: the entry core's MergeXEntity attaches entries to headers already in
            // the shared list, so the header core is added first.
            CoreList.Add(new TransferDetailCoreExchangePattern());
            CoreList.Add(new TransferDetailCoreExchangePatternEntry());
        }

        /// <summary>
        /// データベースから対象とするデータを取得
        /// </summary>
        /// <returns>取得した対象データ</returns>
        protected override BusinessEntityResult<List<BEExchangePattern>> ReadTargetDataForDatabase()
        {
            // Headers are read with a parameterless Find. Entry rows are not read here; the entry
            // core takes them from each header's ExchangePatternEntryList.
            return BCFactory.Instance.CreateBCExchangePattern().Find();
        }

        /// <summary>
        /// 為替換算パターンの更新処理
        /// </summary>
        /// <param name="targetEntityList">更新対象データ</param>
        /// <param name="methodContext">使用するコンテキストクラスを指定する</param>
        /// <returns>処理結果</returns>
        protected override BusinessResult UpdateCore(List<BEExchangePattern> targetEntityList, BCTransferMethodContextBase methodContext)
        {
            // Passes the inverted NewDataArea flag, so an existing data area gives true, along
            // with the context's Kmk, Hojo and Bu update lists. Unlike the allocation calculated
            // item transfer, the result is returned without storing anything back on the context.
            return BCFactory.Instance.CreateBCExchangePatternInternal().UpdateAnnual_Internal(targetEntityList,
                !methodContext.NewDataArea, methodContext.UpdateAreaKmkList, methodContext.UpdateAreaHojoList, methodContext.UpdateAreaBuList);
        }
        #endregion

        /////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        #region サブクラス TransferDetailCoreExchangePattern
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        class TransferDetailCoreExchangePattern : XTransferDetailCoreBase<BEExchangePattern>
        {
            #region プロパティ
            /// <summary>
            /// 処理対象のテーブル名
            /// </summary>
            protected override string TargetTableName => @"ExchangePattern";
            #endregion

            #region メソッド
            /// <summary>
            /// テキストファイルのスキーマ設定処理
            /// </summary>
            protected override void SetTextFileSchema()
            {
                // The ItemName of each schema entry is the key the two switches below use. A
                // column added here without matching cases makes GetTargetItemValue return null
                // and leaves the entity untouched when read.
                SchemaList.Add(new TextItemSchema("Id", TextItemType.Integer) { Symbol = "Id" });
                // Code, Name and Kana set TrimStartSpace to false. SetValueToEntity trims only the
                // end, so leading spaces that reach it are kept in the stored value.
                SchemaList.Add(new TextItemSchema("Code", TextItemType.String) { Symbol = "Code", TrimStartSpace = false });
                SchemaList.Add(new TextItemSchema("Name", TextItemType.String) { Symbol = "Name", TrimStartSpace = false });
                SchemaList.Add(new TextItemSchema("Kana", TextItemType.String) { Symbol = "Kana", TrimStartSpace = false });
                SchemaList.Add(new TextItemSchema("DrKmkId", TextItemType.Integer) { Symbol = "DrKmkId" });
                SchemaList.Add(new TextItemSchema("DrHojoId", TextItemType.Integer) { Symbol = "DrHojoId" });
                SchemaList.Add(new TextItemSchema("CrKmkId", TextItemType.Integer) { Symbol = "CrKmkId" });
                SchemaList.Add(new TextItemSchema("CrHojoId", TextItemType.Integer) { Symbol = "CrHojoId" });
                SchemaList.Add(new TextItemSchema("BuOrderType", TextItemType.Integer) { Symbol = "BuOrderType" });
                SchemaList.Add(new TextItemSchema("BuId", TextItemType.Integer) { Symbol = "BuId" });
            }

            /// <summary>
            /// シンボルから文字列を取得する
            /// </summary>
            /// <param name="schema">スキーマ</param>
            /// <param name="targetData">対象とするデータ</param>
            /// <returns>文字列</returns>
            protected override object GetTargetItemValue(TextItemSchema schema, BEExchangePattern targetData)
            {
                switch (schema.ItemName)
                {
                    // Each case returns the boxed property. BuOrderType is cast to int to fit its
                    // Integer column, and an unknown ItemName gives null.
                    case "Id": return targetData.Id;
                    case "Code": return targetData.Code;
                    case "Name": return targetData.Name;
                    case "Kana": return targetData.Kana;
                    case "DrKmkId": return targetData.DrKmkId;
                    case "DrHojoId": return targetData.DrHojoId;
                    case "CrKmkId": return targetData.CrKmkId;
                    case "CrHojoId": return targetData.CrHojoId;
                    case "BuOrderType": return (int)targetData.BuOrderType;
                    case "BuId": return targetData.BuId;
                    default: return null;
                }
            }

            /// <summary>
            /// ComvertList
            /// </summary>
            /// <param name="collection">コレクションリスト</param>
            /// <returns>変換後のリスト</returns>
            protected override List<BEExchangePattern> ComvertList(IList collection)
            {
                // This direct cast returns the same instance. Any list type other than
                // List<BEExchangePattern> throws InvalidCastException.
                return (List<BEExchangePattern>)collection;
            }

            /// <summary>
            /// テキストの内容をエンティティクラスに格納する処理
            /// </summary>
            /// <param name="textItem">テキストアイテム</param>
            /// <param name="targetEntity">エンティティデータ</param>
            protected override void SetValueToEntity(TextItem textItem, BEExchangePattern targetEntity)
            {
                // Trailing whitespace is removed before each case. All seven integer columns use
                // int.Parse, so " 42 " becomes " 42" and parses to 42, while empty text throws
                // FormatException.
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
                    case "DrKmkId":
                        targetEntity.DrKmkId = int.Parse(textValue);
                        break;
                    case "DrHojoId":
                        targetEntity.DrHojoId = int.Parse(textValue);
                        break;
                    case "CrKmkId":
                        targetEntity.CrKmkId = int.Parse(textValue);
                        break;
                    case "CrHojoId":
                        targetEntity.CrHojoId = int.Parse(textValue);
                        break;
                    case "BuOrderType":
                        // The enum cast accepts any parsed integer without checking it against the
                        // defined BuOrderType members.
                        targetEntity.BuOrderType = (BuOrderType)int.Parse(textValue);
                        break;
                    case "BuId":
                        targetEntity.BuId = int.Parse(textValue);
                        break;
                }
            }

            /// <summary>
            /// XEntityを変更する処理
            /// </summary>
            protected override void MergeXEntity(List<BEExchangePattern> targetEntityList, IList beXEntityList)
            {
                ((List<BEExchangePattern>)beXEntityList).AddRange(targetEntityList);
            }
            #endregion
        }
        #endregion

        /////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        #region サブクラス TransferDetailCoreExchangePatternEntry
        /////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        class TransferDetailCoreExchangePatternEntry : XTransferDetailCoreBase<BEExchangePatternEntry>
        {
            #region プロパティ
            /// <summary>
            /// 処理対象のテーブル名
            /// </summary>
            protected override string TargetTableName => @"ExchangePatternEntry";
            #endregion

            #region メソッド
            /// <summary>
            /// テキストファイルのスキーマ設定処理
            /// </summary>
            protected override void SetTextFileSchema()
            {
                // ExchangePatternId links each entry to its header's Id. All three columns are
                // integers.
                SchemaList.Add(new TextItemSchema("ExchangePatternId", TextItemType.Integer) { Symbol = "ExchangePatternId" });
                SchemaList.Add(new TextItemSchema("KmkId", TextItemType.Integer) { Symbol = "KmkId" });
                SchemaList.Add(new TextItemSchema("HojoId", TextItemType.Integer) { Symbol = "HojoId" });
            }

            /// <summary>
            /// シンボルから文字列を取得する
            /// </summary>
            /// <param name="schema">スキーマ</param>
            /// <param name="targetData">対象とするデータ</param>
            /// <returns>文字列</returns>
            protected override object GetTargetItemValue(TextItemSchema schema, BEExchangePatternEntry targetData)
            {
                switch (schema.ItemName)
                {
                    case "ExchangePatternId": return targetData.ExchangePatternId;
                    case "KmkId": return targetData.KmkId;
                    case "HojoId": return targetData.HojoId;
                    default: return null;
                }
            }

            /// <summary>
            /// ComvertList
            /// </summary>
            /// <param name="collection">コレクションリスト</param>
            /// <returns>変換後のリスト</returns>
            protected override List<BEExchangePatternEntry> ComvertList(IList collection)
            {
                // Receives the header list, not entries, and concatenates each header's
                // ExchangePatternEntryList in header order. An empty header list yields an empty
                // entry list.
                var list = (List<BEExchangePattern>)collection;
                var entryList = new List<BEExchangePatternEntry>();
                list.ForEach(target => entryList.AddRange(target.ExchangePatternEntryList));
                return entryList;
            }

            /// <summary>
            /// テキストの内容をエンティティクラスに格納する処理
            /// </summary>
            /// <param name="textItem">テキストアイテム</param>
            /// <param name="targetEntity">エンティティデータ</param>
            protected override void SetValueToEntity(TextItem textItem, BEExchangePatternEntry targetEntity)
            {
                // Same end-trim and int.Parse rule as the header core: an empty or non-numeric
                // column throws FormatException.
                var textValue = textItem.Text.TrimEnd();
                switch (textItem.Schema.ItemName)
                {
                    case "ExchangePatternId":
                        targetEntity.ExchangePatternId = int.Parse(textValue);
                        break;
                    case "KmkId":
                        targetEntity.KmkId = int.Parse(textValue);
                        break;
                    case "HojoId":
                        targetEntity.HojoId = int.Parse(textValue);
                        break;
                }
            }

            /// <summary>
            /// XEntityを変更する処理
            /// </summary>
            protected override void MergeXEntity(List<BEExchangePatternEntry> targetEntityList, IList beXEntityList)
            {
                // Builds the lookup once, then appends each header's group after any entries it
                // already holds. Example: entries with ids 1, 1 and 4, and headers with Id 1 and
                // 2. Header 1 gets both id-1 entries; header 2 gets none, because a missing key
                // yields an empty group; the id-4 entry is attached to no header.
                var entryLookup = targetEntityList.ToLookup(target => target.ExchangePatternId);
                ((List<BEExchangePattern>)beXEntityList).ForEach(target => target.ExchangePatternEntryList.AddRange(entryLookup[target.Id]));
            }
            #endregion
        }
        #endregion
    }
}
