/*
 * Transfers PastZan data for this step through SimpleTransferDetailBase<BEPastZan>, in the same
 * pattern as the DateZan steps but with its own eleven-item schema. ReadTargetDataForDatabase
 * loads the rows with Find_Internal. GetTargetItemValue and SetValueToEntity convert between
 * BEPastZan fields and text items keyed by ItemName. UpdateCore casts its context to
 * BCAnnualUpdateMethodContext to read the tax account mode, then passes the rows to
 * UpdateAnnual_Internal.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.TextFileTools;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 前年度更新中の過年度情報(PastZan)登録クラスです。
    /// ※他の建設PJ系アプリに展開する場合は、<see cref="BCAnnualUpdate"/>とあわせて、別クラスに移植してください。
    /// </summary>
    internal class TransferDetailPastZan : SimpleTransferDetailBase<BEPastZan>
    {
        /// <summary>
        /// 進捗状況に表示する内容を取得します。
        /// </summary>
        public override string ProgressDetails
        {
            get { return "残高設定(過年度実績データ)を登録中..."; }
        }

        /// <summary>
        /// 移行先テーブル名(英語)を取得します。
        /// </summary>
        protected override string TargetTableName
        {
            // This class has no shared base for its schema and conversions, so this name and the
            // methods below must stay in step with each other by hand.
            get { return "PastZan"; }
        }

        /// <summary>
        /// 対象ゼロ更新処理の使用有無を返す。
        /// </summary>
        /// <returns>判定結果( true:使用する、false:使用しない )</returns>
        protected override bool IsTargetCountZeroUpdate
        {
            // Fixed at true, as in TransferDetailBeginningBalance, so the base class always uses
            // the zero-target-count update for this step.
            get { return true; }
        }

        /// <summary>
        /// 移行先スキーマ情報を設定します。
        /// </summary>
        protected override void SetTextFileSchema()
        {
            // Only Money and TaxMoney are Decimal. The other nine items are Integer, which matches
            // the int.Parse and decimal.Parse calls in SetValueToEntity.
            this.SchemaList.Add(new TextItemSchema("YearBefore", TextItemType.Integer) { Symbol = "YearBefore" });
            this.SchemaList.Add(new TextItemSchema("Month", TextItemType.Integer) { Symbol = "Month" });
            this.SchemaList.Add(new TextItemSchema("JournalClass", TextItemType.Integer) { Symbol = "JournalClass" });
            this.SchemaList.Add(new TextItemSchema("ManageClass", TextItemType.Integer) { Symbol = "ManageClass" });
            this.SchemaList.Add(new TextItemSchema("TaxCalcMode", TextItemType.Integer) { Symbol = "TaxCalcMode" });
            this.SchemaList.Add(new TextItemSchema("BuId", TextItemType.Integer) { Symbol = "BuId" });
            this.SchemaList.Add(new TextItemSchema("KmkId", TextItemType.Integer) { Symbol = "KmkId" });
            this.SchemaList.Add(new TextItemSchema("HojoId", TextItemType.Integer) { Symbol = "HojoId" });
            this.SchemaList.Add(new TextItemSchema("DrCrMode", TextItemType.Integer) { Symbol = "DrCrMode" });
            this.SchemaList.Add(new TextItemSchema("Money", TextItemType.Decimal) { Symbol = "Money" });
            this.SchemaList.Add(new TextItemSchema("TaxMoney", TextItemType.Decimal) { Symbol = "TaxMoney" });
        }

        /// <summary>
        /// 登録対象データに紐づく連携ファイルの値情報を設定します。
        /// </summary>
        /// <param name="schema">スキーマ情報</param>
        /// <param name="targetData">登録対象データ</param>
        /// <returns>値情報</returns>
        protected override object GetTargetItemValue(TextItemSchema schema, BEPastZan targetData)
        {
            // YearBefore, ManageClass, TaxCalcMode and DrCrMode are cast to int before being
            // returned. Month, BuId, KmkId, HojoId and the two money fields are returned as they
            // are.
            switch (schema.ItemName)
            {
                case "YearBefore":
                    return (int)targetData.YearBefore;

                case "Month":
                    return targetData.Month;

                case "JournalClass":
                    return targetData.JournalClass;

                case "ManageClass":
                    return (int)targetData.ManageClass;

                case "TaxCalcMode":
                    return (int)targetData.TaxCalcMode;

                case "BuId":
                    return targetData.BuId;

                case "KmkId":
                    return targetData.KmkId;

                case "HojoId":
                    return targetData.HojoId;

                case "DrCrMode":
                    return (int)targetData.DrCrMode;

                case "Money":
                    return targetData.Money;

                case "TaxMoney":
                    return targetData.TaxMoney;

                // Every item added in SetTextFileSchema has a case, so null comes back only for a
                // name outside that list.
                default:
                    return null;
            }
        }

        /// <summary>
        /// 更新対象データの読み込みを行います。
        /// </summary>
        /// <returns>更新対象データ</returns>
        protected override BusinessEntityResult<List<BEPastZan>> ReadTargetDataForDatabase()
        {
            // The arguments null, 0 and 0 are passed as given. The result, including an error
            // status, goes back to the base class unchanged.
            return BCFactory.Instance.CreateBCPastZanInternal().Find_Internal(null, 0, 0);
        }

        /// <summary>
        /// 連携レコードの値情報を取得し、
        /// 更新対象データに値を設定します。
        /// </summary>
        /// <param name="textItem">連携情報</param>
        /// <param name="targetEntity">更新対象データ</param>
        protected override void SetValueToEntity(TextItem textItem, BEPastZan targetEntity)
        {
            // Only trailing whitespace is removed before parsing. An empty or non-numeric text
            // makes int.Parse or decimal.Parse throw FormatException, which is not caught here.
            var value = textItem.Text.TrimEnd();
            switch (textItem.Schema.ItemName)
            {
                case "YearBefore":
                    // An enum cast accepts any integer, so a value with no named YearBefore,
                    // JournalClass, ManageClass, TaxCalcMode or DrCrMode member is stored without
                    // error.
                    targetEntity.YearBefore = (YearBefore)int.Parse(value);
                    break;

                case "Month":
                    targetEntity.Month = int.Parse(value);
                    break;

                case "JournalClass":
                    targetEntity.JournalClass = (JournalClass)int.Parse(value);
                    break;

                case "ManageClass":
                    targetEntity.ManageClass = (ManageClass)int.Parse(value);
                    break;
                case "TaxCalcMode":
                    targetEntity.TaxCalcMode = (TaxCalcMode)int.Parse(value);
                    break;

                case "BuId":
                    targetEntity.BuId = int.Parse(value);
                    break;

                case "KmkId":
                    targetEntity.KmkId = int.Parse(value);
                    break;

                case "HojoId":
                    targetEntity.HojoId = int.Parse(value);
                    break;

                case "DrCrMode":
                    targetEntity.DrCrMode = (DrCrMode)int.Parse(value);
                    break;

                case "Money":
                    // decimal.Parse follows the current culture, so the decimal separator in the
                    // text must match that culture.
                    targetEntity.Money =  decimal.Parse(value);
                    break;
                case "TaxMoney":
                    targetEntity.TaxMoney = decimal.Parse(value);
                    break;

                // An item name that is not handled leaves the entity as it was.
                default:
                    break;
            }
        }

        /// <summary>
        /// 取得済みデータに対し、更新処理を行います。
        /// </summary>
        /// <param name="targetEntityList">更新対象となるレコードの情報</param>
        /// <param name="methodContext">メソッドコンテキスト情報</param>
        /// <returns>表示情報</returns>
        protected override BusinessResult UpdateCore(List<BEPastZan> targetEntityList, BCTransferMethodContextBase methodContext)
        {
            // A context of any other type makes this cast throw InvalidCastException before any
            // update runs. As in the DateZan steps, NewDataArea is negated, and XComp from the
            // context is passed as the last argument.
            BCAnnualUpdateMethodContext context = (BCAnnualUpdateMethodContext)methodContext;
            // The second argument is true only when the tax account mode is Include, so every other
            // mode is treated the same way.
            return BCFactory.Instance.CreateBCPastZanInternal().UpdateAnnual_Internal(
                targetEntityList,
                (context.Condition.TaxAccountMode == TaxAccountMode.Include),
                !methodContext.NewDataArea,
                methodContext.UpdateAreaKmkList,
                methodContext.UpdateAreaHojoList,
                methodContext.UpdateAreaBuList,
                methodContext.XComp);
        }
    }
}
