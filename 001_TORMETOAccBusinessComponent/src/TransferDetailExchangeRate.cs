/*
 * Moves exchange-rate rows between the database, a fixed-column text file and a target data area.
 * The generic base is typed to ExchangeRate, so unlike the budget detail no casts are needed. Six
 * columns are declared by item name, and the export and import switches key on those same names.
 * UpdateCore hands the parsed rows to the internal annual update together with
 * UpdateAreaForeignCurrencyList from the method context. In this document that list is filled by
 * TransferDetailForeignCurrencyAnnualUpdate.UpdateCore, so this detail relies on that one having
 * run earlier with the same context.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.TextFileTools;
using TORMETO.BusinessComponent;
using TORMETO.BusinessComponent.Cooperation;
using TORMETO.BusinessComponent.Financial;
using TORMETO.BusinessComponent.FinancialAnalysis;
using TORMETO.BusinessComponent.Master;
using TORMETO.BusinessComponent.Tools;
using TORMETO.TSOne;

using ExchangeRate = TORMETO.Acc.BusinessEntity.BEExchangeRate;
using TORMETO.Acc.BusinessEntity;


/**************************************************
* 
* 外貨為替レートデータの転送明細項目クラスです。
* 
* @class TransferDetailExchangeRate
* @extends SimpleTransferDetailBase
* 
**************************************************/

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 外貨為替レートデータの転送データを管理するクラスです。
    /// </summary>
    internal class TransferDetailExchangeRate : SimpleTransferDetailBase<ExchangeRate>
    {
        #region プロパティ

        /// <summary>
        /// 外貨為替レートデータの進捗処理詳細文字列を取得します。
        /// </summary>
        public override string ProgressDetails
        {
            get
            {
                // A fixed label for progress output.
                return "マスターデータ(為替レート)を登録中...";
            }
        }

        /// <summary>
        /// 転送対象のテーブル名を取得します。
        /// </summary>
        protected override string TargetTableName
        {
            get
            {
                // The other overrides here assume that rows of this table map to ExchangeRate
                // entities.
                return "ExchangeRate";
            }
        }

        #endregion

        #region パブリック メソッド

        /// <summary>
        /// テキストデータのスキーマを設定します。
        /// </summary>
        protected override void SetTextFileSchema()
        {
            // ID
            this.SchemaList.Add(new TextItemSchema("Id", TextItemType.Integer) { Symbol = "Id" });

            // 通貨コード
            this.SchemaList.Add(new TextItemSchema("Code", TextItemType.String) { Symbol = "Code", TrimStartSpace = false });

            // 通貨名称
            this.SchemaList.Add(new TextItemSchema("Name", TextItemType.String) { Symbol = "Name", TrimStartSpace = false });

            // 通貨正式名称
            this.SchemaList.Add(new TextItemSchema("FormalName", TextItemType.String) { Symbol = "FormalName", TrimStartSpace = false });

            // 通貨名称カナ
            this.SchemaList.Add(new TextItemSchema("Kana", TextItemType.String) { Symbol = "Kana", TrimStartSpace = false });

            // 通貨単位
            this.SchemaList.Add(new TextItemSchema("Unit", TextItemType.Integer) { Symbol = "Unit" });

        }// TransferDetail.SetTextFileSchema

        /// <summary>
        /// 対象のデータからスキーマに対応した値を取得します。
        /// </summary>
        /// <param name="schema">テキストファイルのスキーマ</param>
        /// <param name="targetData">対象のビジネスエンティティ</param>
        /// <returns>対象のデータからスキーマに対応した値</returns>
        protected override object GetTargetItemValue(TextItemSchema schema, ExchangeRate targetData)
        {
            // The case labels must match the item names in SetTextFileSchema exactly; an unmatched
            // name reaches the null return.
            switch (schema.ItemName)
            {
                case "Id":
                    return targetData.Id;  // ID

                case "Code":
                    return targetData.Code;  // 通貨コード

                case "Name":
                    return targetData.Name;  // 通貨名称

                case "FormalName":
                    return targetData.FormalName;  // 通貨正式名称

                case "Kana":
                    return targetData.Kana;  // 通貨名称カナ

                case "Unit":
                    // Unit is an ExchangeRateUnit enum and is cast to int for its Integer column;
                    // SetValueToEntity casts it back.
                    return (int)targetData.Unit;  // 通貨単位
            }
            // Reached only for an item name that none of the cases handles.
            return null;

        }// TransferDetail.GetTargetItemValue

        /// <summary>
        /// データベースから転送対象データを取得します。
        /// </summary>
        /// <returns>ビジネスエンティティ及びビジネス結果を含んだビジネスエンティティのリスト</returns>
        protected override BusinessEntityResult<List<ExchangeRate>> ReadTargetDataForDatabase()
        {
            // Calls Find with a null argument and returns its result unchanged, so the list and
            // its status travel together.
            return BCFactory.Instance.CreateBCExchangeRate().Find(null);
        }// TransferDetail.ReadTargetDataForDatabase

        /// <summary>
        /// テキストアイテムからビジネスエンティティのデータを設定します。
        /// </summary>
        /// <param name="textItem">設定元のテキストのイテム</param>
        /// <param name="targetEntity">設定先のビジネスエンティティ</param>
        protected override void SetValueToEntity(TextItem textItem, ExchangeRate targetEntity)
        {
            // Trailing padding is dropped. String columns keep any leading spaces because their
            // schemas set TrimStartSpace to false, so " USD  " is stored as " USD".
            string textItemContent = textItem.Text.TrimEnd();
            switch (textItem.Schema.ItemName)
            {
                case "Id":  // ID
                    // An empty or non-numeric Id throws FormatException, which ends the import of
                    // this row.
                    targetEntity.Id = int.Parse(textItemContent);
                    break;

                case "Code":  // 通貨コード
                    targetEntity.Code = textItemContent;
                    break;

                case "Name":  // 通貨名称
                    targetEntity.Name = textItemContent;
                    break;

                case "FormalName":  // 通貨正式名称
                    targetEntity.FormalName = textItemContent;
                    break;

                case "Kana":  // 通貨名称カナ
                    targetEntity.Kana = textItemContent;
                    break;

                case "Unit":  // 通貨単位
                    // The enum cast is not range-checked, so any integer that parses is stored,
                    // even one with no named member.
                    targetEntity.Unit = (ExchangeRateUnit)int.Parse(textItemContent);
                    break;
            }

        }// TransferDetail.SetValueToEntity

        /// <summary>
        /// 取込先にデータを作成します。
        /// </summary>
        /// <param name="targetEntityList">作成対象のビジネスエンティティリスト</param>
        /// <param name="methodContext">転送メソッド向けのコンテキスト</param>
        /// <returns>ビジネス結果</returns>
        protected override BaseFramework.BusinessResult UpdateCore(List<ExchangeRate> targetEntityList, BCTransferMethodContextBase methodContext)
        {
            // The second argument is true exactly when NewDataArea is false. The comp and the
            // month ranges come from the context, the latter through XComp.
            return BCFactory.Instance.CreateBCExchangeRateInternal()
                .UpdateAnnual_Internal(
                    methodContext.UpdateAreaForeignCurrencyList,
                    targetEntityList,
                    !methodContext.NewDataArea,
                    methodContext.UpdateDataAreaComp,
                    methodContext.XComp.MonthRanges
                );

        }// TransferDetailExchangeRate.UpdateCore

        #endregion

    }// Acc.BusinessComponent.TransferDetailExchangeRate {class}

}// TORMETO.Acc.BusinessComponent {namespace}
