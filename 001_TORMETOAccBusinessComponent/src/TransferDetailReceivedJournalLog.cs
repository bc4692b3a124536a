/*
 * Moves received journal log records between the database and a flat text layout of 28 items for
 * the ReceivedJournalLog table, on top of SimpleTransferDetailBase<BEReceivedJournalLogTransfer>.
 * ReadTargetDataForDatabase fetches logs through FindLatestEachKey_Internal and flattens each
 * composite id into TransactionDetailKeyId, DetailType, DetailId and AccountId. GetTargetItemValue
 * then serves values by item name, reaching into the Main, Match and Fee element groups and the
 * two summaries. On the way back, SetValueToEntity parses each trimmed text item into those same
 * nested objects, and UpdateCore rebuilds the composite ids and passes the list to
 * UpdateAnnual_Internal.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.TextFileTools;
using System;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{
    internal class TransferDetailReceivedJournalLog
        : SimpleTransferDetailBase<BEReceivedJournalLogTransfer>
    {
        public override string ProgressDetails
        {
            // This is fixed progress text and does not vary with the rows being transferred.
            get { return "マスターデータ(受入仕訳ログ)を登録中..."; }
        }

        /// <summary>
        /// 転送対象のテーブル名を取得。
        /// </summary>
        protected override string TargetTableName
        {
            get { return "ReceivedJournalLog"; }
        }

        /// <summary>
        /// テキストファイルのスキーマを設定する。
        /// </summary>
        protected override void SetTextFileSchema()
        {
            // TransactionDetailKeyId carries the log's KeyId. Together with the next three items,
            // it holds everything UpdateCore needs to rebuild the MLTransactionDetailId and the
            // key.
            this.SchemaList.Add(new TextItemSchema("TransactionDetailKeyId", TextItemType.Integer) { Symbol = "TransactionDetailKeyId" });

            this.SchemaList.Add(new TextItemSchema("DetailType", TextItemType.Integer) { Symbol = "DetailType" });
            this.SchemaList.Add(new TextItemSchema("DetailId", TextItemType.Integer) { Symbol = "DetailId" });
            this.SchemaList.Add(new TextItemSchema("AccountId", TextItemType.Integer) { Symbol = "AccountId" });

            // The Main, Match and Fee groups each use the same five fields, mapped to
            // MainElements, MatchElements and FeeElements. A field added to a group needs an entry
            // here plus a case in both switch statements below.
            this.SchemaList.Add(new TextItemSchema("MainKmkId", TextItemType.Integer) { Symbol = "MainKmkId" });
            this.SchemaList.Add(new TextItemSchema("MainHojoId", TextItemType.Integer) { Symbol = "MainHojoId" });
            this.SchemaList.Add(new TextItemSchema("MainTaxClassId", TextItemType.Integer) { Symbol = "MainTaxClassId" });
            this.SchemaList.Add(new TextItemSchema("MainTaxCalcMode", TextItemType.Integer) { Symbol = "MainTaxCalcMode" });
            this.SchemaList.Add(new TextItemSchema("MainBuId", TextItemType.Integer) { Symbol = "MainBuId" });

            this.SchemaList.Add(new TextItemSchema("MatchKmkId", TextItemType.Integer) { Symbol = "MatchKmkId" });
            this.SchemaList.Add(new TextItemSchema("MatchHojoId", TextItemType.Integer) { Symbol = "MatchHojoId" });
            this.SchemaList.Add(new TextItemSchema("MatchTaxClassId", TextItemType.Integer) { Symbol = "MatchTaxClassId" });
            this.SchemaList.Add(new TextItemSchema("MatchTaxCalcMode", TextItemType.Integer) { Symbol = "MatchTaxCalcMode" });
            this.SchemaList.Add(new TextItemSchema("MatchBuId", TextItemType.Integer) { Symbol = "MatchBuId" });

            this.SchemaList.Add(new TextItemSchema("FeeKmkId", TextItemType.Integer) { Symbol = "FeeKmkId" });
            this.SchemaList.Add(new TextItemSchema("FeeHojoId", TextItemType.Integer) { Symbol = "FeeHojoId" });
            this.SchemaList.Add(new TextItemSchema("FeeTaxClassId", TextItemType.Integer) { Symbol = "FeeTaxClassId" });
            this.SchemaList.Add(new TextItemSchema("FeeTaxCalcMode", TextItemType.Integer) { Symbol = "FeeTaxCalcMode" });
            this.SchemaList.Add(new TextItemSchema("FeeBuId", TextItemType.Integer) { Symbol = "FeeBuId" });

            this.SchemaList.Add(new TextItemSchema("FeeType", TextItemType.Integer) { Symbol = "FeeType" });
            this.SchemaList.Add(new TextItemSchema("FeeId", TextItemType.Integer) { Symbol = "FeeId" });
            // FeeMoney is the only Decimal item, and SetValueToEntity reads it with Decimal.Parse,
            // which follows the current culture's number format. For example, "1,500" reads as
            // 1500 under en-US but as 1.5 under de-DE.
            this.SchemaList.Add(new TextItemSchema("FeeMoney", TextItemType.Decimal) { Symbol = "FeeMoney" });

            // Summary and fee-summary texts keep their leading spaces because TrimStartSpace is
            // false. They lose trailing spaces through the TrimEnd in SetValueToEntity.
            this.SchemaList.Add(new TextItemSchema("Summary", TextItemType.String) { Symbol = "Summary", TrimStartSpace = false });
            this.SchemaList.Add(new TextItemSchema("Number1", TextItemType.String) { Symbol = "Number1", TrimStartSpace = false });
            this.SchemaList.Add(new TextItemSchema("Number2", TextItemType.String) { Symbol = "Number2", TrimStartSpace = false });
            this.SchemaList.Add(new TextItemSchema("FeeSummary", TextItemType.String) { Symbol = "FeeSummary", TrimStartSpace = false });
            this.SchemaList.Add(new TextItemSchema("FeeNumber1", TextItemType.String) { Symbol = "FeeNumber1", TrimStartSpace = false });
            this.SchemaList.Add(new TextItemSchema("FeeNumber2", TextItemType.String) { Symbol = "FeeNumber2", TrimStartSpace = false });
        }

        /// <summary>
        /// テキストファイル書き込みのための文字列を取得する。
        /// </summary>
        /// <param name="schema"></param>
        /// <param name="targetData"></param>
        /// <returns></returns>
        protected override Object GetTargetItemValue(TextItemSchema schema, BEReceivedJournalLogTransfer targetData)
        {
            // Most cases dereference a nested object, so MainElements, MatchElements, FeeElements,
            // Summary and FeeSummary must be non-null on targetData, or the lookup throws
            // NullReferenceException. Enum-typed items come back boxed as their enum type rather
            // than cast to Int32.
            switch (schema.ItemName)
            {
                case "TransactionDetailKeyId":
                    return targetData.TransactionDetailKeyId;
                case "DetailType":
                    return targetData.DetailType;
                case "DetailId":
                    return targetData.DetailId;
                case "AccountId":
                    return targetData.AccountId;
                case "MainKmkId":
                    return targetData.MainElements.KmkId;
                case "MainHojoId":
                    return targetData.MainElements.HojoId;
                case "MainTaxClassId":
                    return targetData.MainElements.TaxClassId;
                case "MainTaxCalcMode":
                    return targetData.MainElements.TaxCalcMode;
                case "MainBuId":
                    return targetData.MainElements.BuId;
                case "MatchKmkId":
                    return targetData.MatchElements.KmkId;
                case "MatchHojoId":
                    return targetData.MatchElements.HojoId;
                case "MatchTaxClassId":
                    return targetData.MatchElements.TaxClassId;
                case "MatchTaxCalcMode":
                    return targetData.MatchElements.TaxCalcMode;
                case "MatchBuId":
                    return targetData.MatchElements.BuId;
                case "FeeKmkId":
                    return targetData.FeeElements.KmkId;
                case "FeeHojoId":
                    return targetData.FeeElements.HojoId;
                case "FeeTaxClassId":
                    return targetData.FeeElements.TaxClassId;
                case "FeeTaxCalcMode":
                    return targetData.FeeElements.TaxCalcMode;
                case "FeeBuId":
                    return targetData.FeeElements.BuId;
                case "FeeType":
                    return targetData.FeeElements.SelectedFeeType;
                case "FeeId":
                    return targetData.FeeElements.FeeId;
                case "FeeMoney":
                    return targetData.FeeElements.FixedFeeValue;
                case "Summary":
                    return targetData.Summary.SummaryText;
                case "Number1":
                    return targetData.Summary.Number1;
                case "Number2":
                    return targetData.Summary.Number2;
                case "FeeSummary":
                    return targetData.FeeSummary.SummaryText;
                case "FeeNumber1":
                    return targetData.FeeSummary.Number1;
                case "FeeNumber2":
                    return targetData.FeeSummary.Number2;
            }

            // A name without a case yields null, and all 28 names registered in SetTextFileSchema
            // have a case above.
            return null;
        }

        /// <summary>
        /// 読み込んだ文字列を適切な型に変換して、エンティティに格納する。
        /// </summary>
        /// <param name="textItem"></param>
        /// <param name="targetEntity"></param>
        protected override void SetValueToEntity(TextItem textItem, BEReceivedJournalLogTransfer targetEntity)
        {
            // Trailing whitespace is cut for every item, and leading spaces remain, which
            // Int32.Parse and Decimal.Parse accept by default. Empty text in a numeric item makes
            // the parse throw FormatException out of this method.
            string value = textItem.Text.TrimEnd();

            // The method writes into the nested objects rather than replacing them, so
            // targetEntity must arrive with MainElements, MatchElements, FeeElements, Summary and
            // FeeSummary already created. Each call sets only the single field named by the item.
            switch (textItem.Schema.ItemName)
            {
                case "TransactionDetailKeyId":
                    targetEntity.TransactionDetailKeyId = Int32.Parse(value);
                    break;

                case "DetailType":
                    // Enum items are parsed as Int32 and then cast, and C# allows any integer in
                    // such a cast. So the text "99" becomes (MLIndustryType)99 without error even
                    // when no member has that value.
                    targetEntity.DetailType = (MLIndustryType)Int32.Parse(value);
                    break;
                case "DetailId":
                    targetEntity.DetailId = Int32.Parse(value);
                    break;
                case "AccountId":
                    targetEntity.AccountId = Int32.Parse(value);
                    break;

                case "MainKmkId":
                    targetEntity.MainElements.KmkId = Int32.Parse(value);
                    break;
                case "MainHojoId":
                    targetEntity.MainElements.HojoId = Int32.Parse(value);
                    break;
                case "MainTaxClassId":
                    targetEntity.MainElements.TaxClassId = Int32.Parse(value);
                    break;
                case "MainTaxCalcMode":
                    targetEntity.MainElements.TaxCalcMode = (TaxCalcMode)Int32.Parse(value);
                    break;
                case "MainBuId":
                    targetEntity.MainElements.BuId = Int32.Parse(value);
                    break;

                case "MatchKmkId":
                    targetEntity.MatchElements.KmkId = Int32.Parse(value);
                    break;
                case "MatchHojoId":
                    targetEntity.MatchElements.HojoId = Int32.Parse(value);
                    break;
                case "MatchTaxClassId":
                    targetEntity.MatchElements.TaxClassId = Int32.Parse(value);
                    break;
                case "MatchTaxCalcMode":
                    targetEntity.MatchElements.TaxCalcMode = (TaxCalcMode)Int32.Parse(value);
                    break;
                case "MatchBuId":
                    targetEntity.MatchElements.BuId = Int32.Parse(value);
                    break;

                case "FeeKmkId":
                    targetEntity.FeeElements.KmkId = Int32.Parse(value);
                    break;
                case "FeeHojoId":
                    targetEntity.FeeElements.HojoId = Int32.Parse(value);
                    break;
                case "FeeTaxClassId":
                    targetEntity.FeeElements.TaxClassId = Int32.Parse(value);
                    break;
                case "FeeTaxCalcMode":
                    targetEntity.FeeElements.TaxCalcMode = (TaxCalcMode)Int32.Parse(value);
                    break;
                case "FeeBuId":
                    targetEntity.FeeElements.BuId = Int32.Parse(value);
                    break;

                case "FeeType":
                    targetEntity.FeeElements.SelectedFeeType = (FeeType)Int32.Parse(value);
                    break;
                case "FeeId":
                    targetEntity.FeeElements.FeeId = Int32.Parse(value);
                    break;
                case "FeeMoney":
                    targetEntity.FeeElements.FixedFeeValue = Decimal.Parse(value);
                    break;

                case "Summary":
                    targetEntity.Summary.SummaryText = value;
                    break;
                case "Number1":
                    targetEntity.Summary.Number1 = value;
                    break;
                case "Number2":
                    targetEntity.Summary.Number2 = value;
                    break;
                case "FeeSummary":
                    targetEntity.FeeSummary.SummaryText = value;
                    break;
                case "FeeNumber1":
                    targetEntity.FeeSummary.Number1 = value;
                    break;
                case "FeeNumber2":
                    targetEntity.FeeSummary.Number2 = value;
                    break;
            }
        }

        /// <summary>
        /// テーブルやビューから読み込む元になる情報を取得する。
        /// </summary>
        /// <returns></returns>
        protected override BusinessEntityResult<List<BEReceivedJournalLogTransfer>> ReadTargetDataForDatabase()
        {
            // The result carries Status, ErrorCode, ErrorMessage and Target, and the code below
            // checks Status before it touches Target.
            var transferedEntityList = BCFactory.Instance.CreateBCReceivedJournalLog().FindLatestEachKey_Internal(null);

            BusinessEntityResult<List<BEReceivedJournalLogTransfer>> result
                = new BusinessEntityResult<List<BEReceivedJournalLogTransfer>>();

            if (transferedEntityList.Status == BusinessStatus.Error)
            {
                // On error only the code and message are copied, and Target is never assigned on
                // this path, so callers must check the status before reading it.
                result.SetErrorInfo(transferedEntityList.ErrorCode, transferedEntityList.ErrorMessage);
                return result;
            }

            // Each log is flattened one to one, so the output keeps the source order and count.
            // KeyId becomes TransactionDetailKeyId, and Id splits into DetailType (from
            // AccountId.IndustryType), DetailId and AccountId (from AccountId.SystemId). The
            // element groups and summaries are assigned as they are.
            result.Target =transferedEntityList.Target.ConvertAll(delegate (BEReceivedJournalLog target)
            {
                return new BEReceivedJournalLogTransfer()
                {
                    TransactionDetailKeyId = target.KeyId,

                    DetailType = target.Id.AccountId.IndustryType,
                    DetailId = target.Id.DetailId,
                    AccountId = target.Id.AccountId.SystemId,

                    MainElements = target.MainElements,
                    MatchElements = target.MatchElements,
                    FeeElements = target.FeeElements,
                    Summary = target.JournalSummary,
                    FeeSummary = target.FeeJournalSummary,
                };
            });

            return result;
        }


        /// <summary>
        /// This reverses the split done in ReadTargetDataForDatabase. DetailType and AccountId
        /// rebuild the MLAccountId, which forms the MLTransactionDetailId together with DetailId,
        /// and TransactionDetailKeyId goes back in as the key. For example, DetailType 1, AccountId
        /// 20, DetailId 300 and key 5 give new BEReceivedJournalLog(new MLTransactionDetailId(300,
        /// new MLAccountId((MLIndustryType)1, 20)), 5).
        /// </summary>
        protected override BusinessResult UpdateCore(List<BEReceivedJournalLogTransfer> targetEntityList, BCTransferMethodContextBase methodContext)
        {
            // BEReceivedJournalLogに変換。
            List<BEReceivedJournalLog> reveivedJournalLogList = targetEntityList.ConvertAll(delegate (BEReceivedJournalLogTransfer target)
            {
                MLAccountId id = new MLAccountId(target.DetailType, target.AccountId);

                return new BEReceivedJournalLog(new MLTransactionDetailId(target.DetailId, id), target.TransactionDetailKeyId)
                {
                    MainElements = target.MainElements,
                    MatchElements = target.MatchElements,
                    FeeElements = target.FeeElements,
                    JournalSummary = target.Summary,
                    FeeJournalSummary =  target.FeeSummary
                };
            });

            // The converted list is saved together with the context's UpdateAreaKmkList,
            // UpdateAreaHojoList and UpdateAreaBuList. That call's BusinessResult is returned
            // unchanged, so its status reaches the caller exactly as reported.
            return BCFactory.Instance.CreateBCReceivedJournalLog().UpdateAnnual_Internal(reveivedJournalLogList, methodContext.UpdateAreaKmkList, methodContext.UpdateAreaHojoList, methodContext.UpdateAreaBuList);
        }
    }
}
