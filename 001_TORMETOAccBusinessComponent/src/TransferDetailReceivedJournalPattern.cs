/*
 * Moves received journal pattern settings between the database and a text file, as one concrete
 * case of SimpleTransferDetailBase. SetTextFileSchema fills the inherited SchemaList with column
 * names and types. GetTargetItemValue and SetValueToEntity then switch on each schema's ItemName,
 * to read a value out of a BEReceivedJournalPatternTransfer or to write parsed text into one.
 * ReadTargetDataForDatabase loads patterns into transfer objects for export, and UpdateCore turns
 * imported transfer objects back into patterns and saves them. The item name strings must match
 * exactly across the schema and both switches; an unmatched name is exported as null and ignored
 * on import.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.TextFileTools;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 受入仕訳パターン情報の実際の転送作業を行うクラスです。
    /// </summary>
    internal class TransferDetailReceivedJournalPattern : SimpleTransferDetailBase<BEReceivedJournalPatternTransfer>
    {
        #region CSVファイルへの転送時に表示される進捗メッセージ

        /// <summary>
        /// 「受入仕訳設定」の転送時に表示される進捗メッセージを取得します。
        /// </summary>
        public override string ProgressDetails
        {
            get { return "マスターデータ(受入仕訳設定)を登録中..."; }
        }
        #endregion
        #region 転送システムで使用する固有の定数

        /// <summary>
        /// 受入仕訳パターン情報の転送先のテーブル名
        /// </summary>
        protected override string TargetTableName
        {
            // Names the destination table for this transfer, supplied to the base class through
            // this override.
            get { return "ReceivedJournalPattern"; }
        }
        #endregion

        #region 書式設定クラスの構成に従って、テキストファイル書式情報を登録します。
        /// <summary>
        /// 書式設定クラスの構成に従って、テキストファイル書式情報を登録します。
        /// </summary>
        protected override void SetTextFileSchema()
        {
            // One variable is reused for every column, but each step creates a new TextItemSchema,
            // so entries already added to SchemaList are not touched by later assignments.
            TextItemSchema schema;

            // 対象データを識別するキー値
            schema = new TextItemSchema("KeyId", TextItemType.Integer);
            // Symbol is set equal to the item name for every column here, so the two never differ
            // in this class.
            schema.Symbol = "KeyId";
            SchemaList.Add(schema);

            schema = new TextItemSchema("MainBuId", TextItemType.Integer);
            schema.Symbol = "MainBuId";
            SchemaList.Add(schema);

            // 受入仕訳パターン．仕訳明細サブクラスのプロパティ
            schema = new TextItemSchema("MatchKmkId", TextItemType.Integer);
            // The five Match columns map one-to-one onto MatchElements members. The TaxCalcMode
            // enum travels as an integer and is cast back on import.
            schema.Symbol = "MatchKmkId";
            SchemaList.Add(schema);

            schema = new TextItemSchema("MatchHojoId", TextItemType.Integer);
            schema.Symbol = "MatchHojoId";
            SchemaList.Add(schema);

            schema = new TextItemSchema("MatchTaxClassId", TextItemType.Integer);
            schema.Symbol = "MatchTaxClassId";
            SchemaList.Add(schema);

            schema = new TextItemSchema("MatchTaxCalcMode", TextItemType.Integer);
            schema.Symbol = "MatchTaxCalcMode";
            SchemaList.Add(schema);

            schema = new TextItemSchema("MatchBuId", TextItemType.Integer);
            schema.Symbol = "MatchBuId";
            SchemaList.Add(schema);

            // 受入仕訳パターン．回収手数料情報サブクラスのプロパティ
            schema = new TextItemSchema("FeeKmkId", TextItemType.Integer);
            // Fee columns map onto FeeElements the same way, and FeeType carries the
            // SelectedFeeType enum as an integer.
            schema.Symbol = "FeeKmkId";
            SchemaList.Add(schema);

            schema = new TextItemSchema("FeeHojoId", TextItemType.Integer);
            schema.Symbol = "FeeHojoId";
            SchemaList.Add(schema);

            schema = new TextItemSchema("FeeTaxClassId", TextItemType.Integer);
            schema.Symbol = "FeeTaxClassId";
            SchemaList.Add(schema);

            schema = new TextItemSchema("FeeTaxCalcMode", TextItemType.Integer);
            schema.Symbol = "FeeTaxCalcMode";
            SchemaList.Add(schema);

            schema = new TextItemSchema("FeeBuId", TextItemType.Integer);
            schema.Symbol = "FeeBuId";
            SchemaList.Add(schema);

            schema = new TextItemSchema("FeeType", TextItemType.Integer);
            schema.Symbol = "FeeType";
            SchemaList.Add(schema);

            schema = new TextItemSchema("FeeId", TextItemType.Integer);
            schema.Symbol = "FeeId";
            SchemaList.Add(schema);

            // FixedFeeValue is the only decimal column. It is read back with decimal.Parse, which
            // follows the current culture's number format.
            schema = new TextItemSchema("FixedFeeValue", TextItemType.Decimal);
            schema.Symbol = "FixedFeeValue";
            SchemaList.Add(schema);

            // The two summary columns are the only ones that set TrimStartSpace to false. On
            // import, SetValueToEntity calls TrimEnd, which removes trailing whitespace and leaves
            // leading spaces in the text.
            schema = new TextItemSchema("Summary", TextItemType.String);
            schema.Symbol = "Summary";
            schema.TrimStartSpace = false;
            SchemaList.Add(schema);

            schema = new TextItemSchema("FeeSummary", TextItemType.String);
            schema.Symbol = "FeeSummary";
            schema.TrimStartSpace = false;
            SchemaList.Add(schema);
        }
        #endregion

        #region 書式設定クラスの構成に従って、対象値を取得します。
        /// <summary>
        /// 書式設定クラスの構成に従って、対象値を取得します。
        /// </summary>
        /// <param name="schema">スキーマ情報</param>
        /// <param name="targetData">書出元のデータ</param>
        /// <returns></returns>
        protected override object GetTargetItemValue(TextItemSchema schema, BEReceivedJournalPatternTransfer targetData)
        {
            // Each case reads one member of the transfer object, and value types come back boxed
            // as object. For example, the column FixedFeeValue returns FeeElements.FixedFeeValue
            // as a boxed decimal.
            switch (schema.ItemName)
            {
                case "KeyId": return targetData.KeyId;
                case "MainBuId": return targetData.MainBuId;
                case "MatchKmkId": return targetData.MatchElements.KmkId;
                case "MatchHojoId": return targetData.MatchElements.HojoId;
                case "MatchTaxClassId": return targetData.MatchElements.TaxClassId;
                case "MatchTaxCalcMode": return targetData.MatchElements.TaxCalcMode;
                case "MatchBuId": return targetData.MatchElements.BuId;
                case "FeeKmkId": return targetData.FeeElements.KmkId;
                case "FeeHojoId": return targetData.FeeElements.HojoId;
                case "FeeTaxClassId": return targetData.FeeElements.TaxClassId;
                case "FeeTaxCalcMode": return targetData.FeeElements.TaxCalcMode;
                case "FeeBuId": return targetData.FeeElements.BuId;
                case "FeeType": return targetData.FeeElements.SelectedFeeType;
                case "FeeId": return targetData.FeeElements.FeeId;
                case "FixedFeeValue": return targetData.FeeElements.FixedFeeValue;
                case "Summary": return targetData.SummaryText;
                case "FeeSummary": return targetData.FeeSummaryText;
            }
            // Any item name not handled above yields null rather than an exception.
            return null;
        }
        #endregion
        #region データベースから対象値を取得し、指定したリストに登録します。
        /// <summary>
        /// データベースから対象値を取得し、指定したリストに登録します。
        /// </summary>
        /// <returns></returns>
        protected override BusinessEntityResult<List<BEReceivedJournalPatternTransfer>> ReadTargetDataForDatabase()
        {
            // Find_Internal is called once with a null argument, and whatever list it returns is
            // converted in full.
            BusinessEntityResult<List<BEReceivedJournalPattern>> result = BCFactory.Instance.CreateBCReceivedJournalPatternInternal().Find_Internal(null);
            BusinessEntityResult<List<BEReceivedJournalPatternTransfer>> returnResult = new BusinessEntityResult<List<BEReceivedJournalPatternTransfer>>();
            // On error, only the error code and message are copied to the result, and Target is
            // left unset. Callers must check Status before using Target.
            if (result.Status == BusinessStatus.Error)
            {
                returnResult.SetErrorInfo(result.ErrorCode, result.ErrorMessage);
                return returnResult;
            }

            // ConvertAll keeps order and count: three patterns in give three transfer objects in
            // the same order. MatchElements and FeeElements are assigned as the pattern returns
            // them, not rebuilt field by field.
            returnResult.Target = result.Target.ConvertAll<BEReceivedJournalPatternTransfer>(
                delegate(BEReceivedJournalPattern target)
                {
                    return new BEReceivedJournalPatternTransfer()
                    {
                        KeyId = target.KeyId,
                        MainBuId = target.MainBuId,
                        MatchElements = target.MatchElements,
                        FeeElements = target.FeeElements,
                        SummaryText = target.SummaryText,
                        FeeSummaryText = target.FeeSummaryText
                    };
                }
            );
            return returnResult;
        }
        #endregion
        #region 転送対象データにテキスト値を設定します。
        /// <summary>
        /// 転送対象データにテキスト値を設定します。
        /// </summary>
        /// <param name="textItem">テキスト書出項目データ</param>
        /// <param name="targetEntity">転送データ</param>
        protected override void SetValueToEntity(TextItem textItem, BEReceivedJournalPatternTransfer targetEntity)
        {
            // Trailing whitespace is removed before the switch, so a padded field such as "12   "
            // parses to 12.
            string value = textItem.Text.TrimEnd();
            switch (textItem.Schema.ItemName)
            {
                case "KeyId":
                    // int.Parse throws a FormatException when the text isn't an integer and an
                    // OverflowException when it is outside the Int32 range; nothing in this method
                    // catches either.
                    targetEntity.KeyId = int.Parse(value);
                    break;
                case "MainBuId":
                    targetEntity.MainBuId = int.Parse(value);
                    break;
                case "MatchKmkId":
                    targetEntity.MatchElements.KmkId = int.Parse(value);
                    break;
                case "MatchHojoId":
                    targetEntity.MatchElements.HojoId = int.Parse(value);
                    break;
                case "MatchTaxClassId":
                    targetEntity.MatchElements.TaxClassId = int.Parse(value);
                    break;
                case "MatchTaxCalcMode":
                    // The parsed integer is cast straight to the enum, so it round-trips the
                    // number that GetTargetItemValue wrote for TaxCalcMode.
                    targetEntity.MatchElements.TaxCalcMode = (TaxCalcMode)int.Parse(value);
                    break;
                case "MatchBuId":
                    targetEntity.MatchElements.BuId = int.Parse(value);
                    break;
                case "FeeKmkId":
                    targetEntity.FeeElements.KmkId = int.Parse(value);
                    break;
                case "FeeHojoId":
                    targetEntity.FeeElements.HojoId = int.Parse(value);
                    break;
                case "FeeTaxClassId":
                    targetEntity.FeeElements.TaxClassId = int.Parse(value);
                    break;
                case "FeeTaxCalcMode":
                    targetEntity.FeeElements.TaxCalcMode = (TaxCalcMode)int.Parse(value);
                    break;
                case "FeeBuId":
                    targetEntity.FeeElements.BuId = int.Parse(value);
                    break;
                case "FeeType":
                    targetEntity.FeeElements.SelectedFeeType = (FeeType)int.Parse(value);
                    break;
                case "FeeId":
                    targetEntity.FeeElements.FeeId = int.Parse(value);
                    break;
                case "FixedFeeValue":
                    targetEntity.FeeElements.FixedFeeValue = decimal.Parse(value);
                    break;
                case "Summary":
                    // Summary text is stored after TrimEnd only, so trailing spaces are lost while
                    // leading ones remain.
                    targetEntity.SummaryText = value;
                    break;
                case "FeeSummary":
                    targetEntity.FeeSummaryText = value;
                    break;
            }
        }
        #endregion
        #region データベースに値を格納します。
        /// <summary>
        /// データベースに値を格納します。
        /// </summary>
        /// <returns></returns>
        protected override BusinessResult UpdateCore(List<BEReceivedJournalPatternTransfer> targetEntityList, BCTransferMethodContextBase methodContext)
        {
            // Each imported transfer object becomes a BEReceivedJournalPattern constructed with
            // its KeyId. The same KeyId is also set as the Id of a new transaction detail key.
            List<BEReceivedJournalPattern> beList = targetEntityList.ConvertAll(delegate (BEReceivedJournalPatternTransfer target)
            {
                return new BEReceivedJournalPattern(target.KeyId)
                {
                    MainBuId = target.MainBuId,
                    MatchElements = target.MatchElements,
                    FeeElements = target.FeeElements,
                    SummaryText = target.SummaryText,
                    FeeSummaryText = target.FeeSummaryText,
                    Key = new BETransactionDetailKey(new TransactionDetailKey(
                        new TransactionDetailKeyKind(default(KeyCreatorType), default(AccountActivityType), default(SourceDetailType)),
                        null, null, null)
                    {
                        // The key kind is built from the default value of each of its three enums,
                        // and the other three key parts are null. Only Id carries data from the
                        // file.
                        Id = target.KeyId
                    })
                };
            }
            );
            // The converted list is saved through UpdateAnnual_Internal together with
            // UpdateAreaKmkList, UpdateAreaHojoList and UpdateAreaBuList from methodContext, and
            // its BusinessResult is returned unchanged.
            return BCFactory.Instance.CreateBCReceivedJournalPatternInternal().UpdateAnnual_Internal(beList, methodContext.UpdateAreaKmkList, methodContext.UpdateAreaHojoList, methodContext.UpdateAreaBuList);
        }
        #endregion
    }
}
