/*
 * Shared read and parse logic for foreign-currency account/sub-account settings, with the write
 * step left to subclasses. Three integer columns, KmkId, HojoId and HsId, are declared by item
 * name, and both the export and import switches key on those names. The export side reads the
 * current rows through the FCManageKmkHojo component. The import side parses trimmed text into the
 * entity. TransferDetailFCManageKmkHojoAnnualUpdate and
 * TransferDetailFCManageKmkHojoCombinationArea each override UpdateCore to write the result in
 * their own way.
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

using FCManageKmkHojo = TORMETO.Acc.BusinessEntity.BEFCManageKmkHojo;


/**************************************************
* 
* 外貨管理科目・補助データの転送明細項目クラスです。
* 
* @class TransferDetailFCManageKmkHojoBase
* @extends SimpleTransferDetailBase
* 
**************************************************/

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 外貨管理科目・補助データの転送データを管理するクラスです。
    /// </summary>
    internal abstract class TransferDetailFCManageKmkHojoBase : SimpleTransferDetailBase<FCManageKmkHojo>
    {
        #region プロパティ

        /// <summary>
        /// 外貨管理科目・補助データの進捗処理詳細文字列を取得します。
        /// </summary>
        public override string ProgressDetails
        {
            get
            {
                // A fixed label shared by both subclasses, since neither overrides it.
                return "マスターデータ(外貨管理科目・補助)を登録中...";
            }
        }

        /// <summary>
        /// 転送対象のテーブル名を取得します。
        /// </summary>
        protected override string TargetTableName
        {
            get
            {
                // Both subclasses transfer this same table; only their write step differs.
                return "FCManageKmkHojo";
            }
        }

        #endregion

        #region パブリック メソッド

        /// <summary>
        /// テキストデータのスキーマを設定します。
        /// </summary>
        protected override void SetTextFileSchema()
        {
            // 科目ID
            this.SchemaList.Add(new TextItemSchema("KmkId", TextItemType.Integer) { Symbol = "KmkId" });

            // 補助科目ID
            this.SchemaList.Add(new TextItemSchema("HojoId", TextItemType.Integer) { Symbol = "HojoId" });

            // ハンドルID
            this.SchemaList.Add(new TextItemSchema("HsId", TextItemType.Integer) { Symbol = "HsId" });

        }// TransferDetail.SetTextFileSchema

        /// <summary>
        /// 対象のデータからスキーマに対応した値を取得します。
        /// </summary>
        /// <param name="schema">テキストファイルのスキーマ</param>
        /// <param name="targetData">対象のビジネスエンティティ</param>
        /// <returns>対象のデータからスキーマに対応した値</returns>
        protected override object GetTargetItemValue(TextItemSchema schema, FCManageKmkHojo targetData)
        {
            // The case labels must match SetTextFileSchema's item names exactly; any other name
            // yields null.
            switch (schema.ItemName)
            {
                case "KmkId":
                    return targetData.KmkId;  // 科目ID

                case "HojoId":
                    return targetData.HojoId;  // 補助科目ID

                case "HsId":
                    return targetData.HsId;  // ハンドルID
            }
            // Reached only for an item name that none of the three cases handles.
            return null;

        }// TransferDetail.GetTargetItemValue

        /// <summary>
        /// データベースから転送対象データを取得します。
        /// </summary>
        /// <returns>ビジネスエンティティ及びビジネス結果を含んだビジネスエンティティのリスト</returns>
        protected override BusinessEntityResult<List<FCManageKmkHojo>> ReadTargetDataForDatabase()
        {
            // Calls Find with null and returns the result as it is, so the status stays attached
            // to the rows.
            return BCFactory.Instance.CreateBCFCManageKmkHojo().Find(null);
        }// TransferDetail.ReadTargetDataForDatabase

        /// <summary>
        /// テキストアイテムからビジネスエンティティのデータを設定します。
        /// </summary>
        /// <param name="textItem">設定元のテキストのイテム</param>
        /// <param name="targetEntity">設定先のビジネスエンティティ</param>
        protected override void SetValueToEntity(TextItem textItem, FCManageKmkHojo targetEntity)
        {
            // Only trailing padding goes: "5  " parses as 5, while an empty column makes int.Parse
            // throw FormatException.
            string textItemContent = textItem.Text.TrimEnd();
            switch (textItem.Schema.ItemName)
            {
                case "KmkId":  // 科目ID
                    targetEntity.KmkId = int.Parse(textItemContent);
                    break;

                case "HojoId":  // 補助科目ID
                    targetEntity.HojoId = int.Parse(textItemContent);
                    break;

                case "HsId":  // ハンドルID
                    // The parsed value is kept here; unlike the budget detail, HsId is not forced
                    // to 0.
                    targetEntity.HsId = int.Parse(textItemContent);
                    break;


            }

        }// TransferDetail.SetValueToEntity

        #endregion

    }// Acc.BusinessComponent.TransferDetailFCManageKmkHojoBase {class}


}// TORMETO.Acc.BusinessComponent {namespace}
