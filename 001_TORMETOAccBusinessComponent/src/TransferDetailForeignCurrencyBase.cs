/*
 * Shared read and parse logic for foreign-currency master rows, with the write step left to
 * subclasses. Seven columns are declared by item name, and the export and import switches key on
 * those same names. The export side reads rows through the foreign-currency component. The import
 * side turns trimmed text into the entity's string, short and int fields.
 * TransferDetailForeignCurrencyAnnualUpdate and TransferDetailForeignCurrencyCombinationArea
 * override UpdateCore to write the result in their own way.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.Tools;
using TORMETO.BaseFramework.TextFileTools;
using TORMETO.BusinessComponent;
using TORMETO.BusinessComponent.Cooperation;
using TORMETO.BusinessComponent.Financial;
using TORMETO.BusinessComponent.FinancialAnalysis;
using TORMETO.BusinessComponent.Master;
using TORMETO.BusinessComponent.Tools;
using TORMETO.TSOne;

using ForeignCurrency = TORMETO.Acc.BusinessEntity.BEForeignCurrency;


/**************************************************
* 
* 外貨データの転送明細項目クラスです。
* 
* @class TransferDetailForeignCurrencyBase
* @extends SimpleTransferDetailBase
* 
**************************************************/

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 外貨データの転送データを管理するクラスです。
    /// </summary>
    internal abstract class TransferDetailForeignCurrencyBase : SimpleTransferDetailBase<ForeignCurrency>
    {
        #region プロパティ

        /// <summary>
        /// 外貨データの進捗処理詳細文字列を取得します。
        /// </summary>
        public override string ProgressDetails
        {
            get
            {
                // A fixed label shared by both subclasses.
                return "マスターデータ(外貨)を登録中...";
            }
        }

        /// <summary>
        /// 転送対象のテーブル名を取得します。
        /// </summary>
        protected override string TargetTableName
        {
            get
            {
                // Both subclasses transfer this same table; only UpdateCore differs between them.
                return "ForeignCurrency";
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

            // 外貨コード
            this.SchemaList.Add(new TextItemSchema("Code", TextItemType.String) { Symbol = "Code", TrimStartSpace = false });

            // 外貨名称
            this.SchemaList.Add(new TextItemSchema("Name", TextItemType.String) { Symbol = "Name", TrimStartSpace = false });

            // 外貨名称カナ
            this.SchemaList.Add(new TextItemSchema("Kana", TextItemType.String) { Symbol = "Kana", TrimStartSpace = false });

            // 外貨通貨単位コード
            this.SchemaList.Add(new TextItemSchema("ISOCurrencyCode", TextItemType.String) { Symbol = "ISOCurrencyCode", TrimStartSpace = false });

            // 外貨小数桁数
            this.SchemaList.Add(new TextItemSchema("DecimalPlaces", TextItemType.Decimal) { Symbol = "DecimalPlaces" });

            // 最終更新日
            this.SchemaList.Add(new TextItemSchema("HsId", TextItemType.Integer) { Symbol = "HsId" });

        }// TransferDetail.SetTextFileSchema

        /// <summary>
        /// 対象のデータからスキーマに対応した値を取得します。
        /// </summary>
        /// <param name="schema">テキストファイルのスキーマ</param>
        /// <param name="targetData">対象のビジネスエンティティ</param>
        /// <returns>対象のデータからスキーマに対応した値</returns>
        protected override object GetTargetItemValue(TextItemSchema schema, ForeignCurrency targetData)
        {
            // The case labels must match SetTextFileSchema's item names exactly; any other name
            // yields null.
            switch (schema.ItemName)
            {
                case "Id":
                    return targetData.Id;  // ID

                case "Code":
                    return targetData.Code;  // 外貨コード

                case "Name":
                    return targetData.Name;  // 外貨名称

                case "Kana":
                    return targetData.Kana;  // 外貨名称カナ

                case "ISOCurrencyCode":
                    return targetData.ISOCurrencyCode;  // 外貨通貨単位コード

                case "DecimalPlaces":
                    // The schema declares this column as Decimal, yet the import side parses it
                    // with short.Parse.
                    return targetData.DecimalPlaces;  // 外貨小数桁数

                case "HsId":
                    // Exported as stored; this detail does not replace HsId with a constant.
                    return targetData.HsId;  // 最終更新日
            }
            // Reached only for an item name that none of the cases handles.
            return null;

        }// TransferDetail.GetTargetItemValue

        /// <summary>
        /// データベースから転送対象データを取得します。
        /// </summary>
        /// <returns>ビジネスエンティティ及びビジネス結果を含んだビジネスエンティティのリスト</returns>
        protected override BusinessEntityResult<List<ForeignCurrency>> ReadTargetDataForDatabase()
        {
            // Calls Find with null and returns its result unchanged, list and status together.
            return BCFactory.Instance.CreateBCForeignCurrency().Find(null);
        }// TransferDetail.ReadTargetDataForDatabase

        /// <summary>
        /// テキストアイテムからビジネスエンティティのデータを設定します。
        /// </summary>
        /// <param name="textItem">設定元のテキストのイテム</param>
        /// <param name="targetEntity">設定先のビジネスエンティティ</param>
        protected override void SetValueToEntity(TextItem textItem, ForeignCurrency targetEntity)
        {
            // Only trailing padding is removed. String columns keep leading spaces because their
            // schemas set TrimStartSpace to false.
            string textItemContent = textItem.Text.TrimEnd();
            switch (textItem.Schema.ItemName)
            {
                case "Id":  // ID
                    targetEntity.Id = int.Parse(textItemContent);
                    break;

                case "Code":  // 外貨コード
                    // The code text is stored as read, with no check for length or duplicates.
                    targetEntity.Code = textItemContent;
                    break;

                case "Name":  // 外貨名称
                    targetEntity.Name = textItemContent;
                    break;

                case "Kana":  // 外貨名称カナ
                    targetEntity.Kana = textItemContent;
                    break;

                case "ISOCurrencyCode":  // 外貨通貨単位コード
                    targetEntity.ISOCurrencyCode = textItemContent;
                    break;

                case "DecimalPlaces":  // 外貨小数桁数
                    // short.Parse with default styles accepts "2" but throws FormatException on
                    // "2.0" and OverflowException above 32767.
                    targetEntity.DecimalPlaces = short.Parse(textItemContent);
                    break;

                case "HsId":            // 最終更新日
                    // An empty column makes int.Parse throw FormatException.
                    targetEntity.HsId = int.Parse(textItemContent);
                    break;


            }

        }// TransferDetail.SetValueToEntity

        #endregion

    }// Acc.BusinessComponent.TransferDetailForeignCurrencyBase {class}


}// TORMETO.Acc.BusinessComponent {namespace}
