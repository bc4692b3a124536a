/*
 * Moves the linked-account settings (連携科目) between the database, a fixed-column text file and a
 * target data area. Six columns are declared by item name. GetTargetItemValue and SetValueToEntity
 * switch on those names to read fields on export or parse text on import. Rows are read through
 * the ForeignKmkSetting component. UpdateCore passes them to the internal annual update along with
 * UpdateAreaKmkList from the method context, so that list must already be set on the context when
 * this detail writes.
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

using ForeignKmkSetting = TORMETO.Acc.BusinessEntity.BEForeignKmkSetting;


/**************************************************
* 
* 連携科目の設定データの転送明細項目クラスです。
* 
* @class TransferDetailForeignKmkSetting
* @extends SimpleTransferDetailBase
* 
**************************************************/

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 連携科目の設定の転送データを管理するクラスです。
    /// </summary>
    internal class TransferDetailForeignKmkSetting : SimpleTransferDetailBase<ForeignKmkSetting>
    {
        #region プロパティ

        /// <summary>
        /// 連携科目の設定データの進捗処理詳細文字列を取得します。
        /// </summary>
        public override string ProgressDetails
        {
            get
            {
                // A fixed label for progress output.
                return "マスターデータ(連携科目の設定)を登録中...";
            }
        }

        /// <summary>
        /// 転送対象のテーブル名を取得します。
        /// </summary>
        protected override string TargetTableName
        {
            get
            {
                // The other overrides here assume that rows of this table map to ForeignKmkSetting
                // entities.
                return "ForeignKmkSetting";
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

            // 連携科目コード
            this.SchemaList.Add(new TextItemSchema("ForeignKmkCode", TextItemType.String) { Symbol = "ForeignKmkCode", TrimStartSpace = false });

            // 連携科目名称
            this.SchemaList.Add(new TextItemSchema("ForeignKmkName", TextItemType.String) { Symbol = "ForeignKmkName", TrimStartSpace = false });

            // 摘要
            this.SchemaList.Add(new TextItemSchema("Remarks", TextItemType.String) { Symbol = "Remarks", TrimStartSpace = false });

            // 区分（科目ID）
            this.SchemaList.Add(new TextItemSchema("KmkId", TextItemType.Integer) { Symbol = "KmkId" });

            // 補助ID
            this.SchemaList.Add(new TextItemSchema("HojoId", TextItemType.Integer) { Symbol = "HojoId" });

        }// TransferDetail.SetTextFileSchema

        /// <summary>
        /// 対象のデータからスキーマに対応した値を取得します。
        /// </summary>
        /// <param name="schema">テキストファイルのスキーマ</param>
        /// <param name="targetData">対象のビジネスエンティティ</param>
        /// <returns>対象のデータからスキーマに対応した値</returns>
        protected override object GetTargetItemValue(TextItemSchema schema, ForeignKmkSetting targetData)
        {
            // The case labels must match SetTextFileSchema's item names exactly; any other name
            // reaches the null return.
            switch (schema.ItemName)
            {
                case "Id":
                    return targetData.Id;  // ID

                case "ForeignKmkCode":
                    return targetData.ForeignKmkCode;  // 連携科目コード

                case "ForeignKmkName":
                    return targetData.ForeignKmkName;  // 連携科目名称

                case "Remarks":
                    return targetData.Remarks;  // 摘要

                case "KmkId":
                    // Exported as the stored account ID, which the schema comment calls the
                    // category.
                    return targetData.KmkId;            // 区分（科目ID）

                case "HojoId":
                    return targetData.HojoId;           // 補助ID
            }
            // Reached only for an item name that none of the cases handles.
            return null;

        }// TransferDetail.GetTargetItemValue

        /// <summary>
        /// データベースから転送対象データを取得します。
        /// </summary>
        /// <returns>ビジネスエンティティ及びビジネス結果を含んだビジネスエンティティのリスト</returns>
        protected override BusinessEntityResult<List<ForeignKmkSetting>> ReadTargetDataForDatabase()
        {
            // Calls Find with null and returns the result unchanged, so the status travels with
            // the rows.
            return BCFactory.Instance.CreateBCForeignKmkSetting().Find(null);
        }// TransferDetail.ReadTargetDataForDatabase

        /// <summary>
        /// テキストアイテムからビジネスエンティティのデータを設定します。
        /// </summary>
        /// <param name="textItem">設定元のテキストのイテム</param>
        /// <param name="targetEntity">設定先のビジネスエンティティ</param>
        protected override void SetValueToEntity(TextItem textItem, ForeignKmkSetting targetEntity)
        {
            // Trailing padding is dropped. Code, name and remarks keep leading spaces because
            // their schemas set TrimStartSpace to false, so " A01 " is stored as " A01".
            string textItemContent = textItem.Text.TrimEnd();
            switch (textItem.Schema.ItemName)
            {
                case "Id":  // ID
                    targetEntity.Id = int.Parse(textItemContent);
                    break;

                case "ForeignKmkCode":  // 連携科目コード
                    targetEntity.ForeignKmkCode = textItemContent;
                    break;

                case "ForeignKmkName":  // 連携科目名称
                    // The name is stored as read, with no length check.
                    targetEntity.ForeignKmkName  = textItemContent;
                    break;

                case "Remarks":  // 摘要
                    targetEntity.Remarks = textItemContent;
                    break;

                case "KmkId":   // 区分（科目ID）
                    // An empty or non-numeric column makes int.Parse throw FormatException.
                    targetEntity.KmkId = int.Parse(textItemContent);
                    break;

                case "HojoId":  // 補助ID
                    // HojoId is parsed the same way, so an empty column throws here too rather
                    // than defaulting to 0.
                    targetEntity.HojoId = int.Parse(textItemContent);
                    break;


            }

        }// TransferDetail.SetValueToEntity

        /// <summary>
        /// 取込先にデータを作成します。
        /// </summary>
        /// <param name="targetEntityList">作成対象のビジネスエンティティリスト</param>
        /// <param name="methodContext">転送メソッド向けのコンテキスト</param>
        /// <returns>ビジネス結果</returns>
        protected override BaseFramework.BusinessResult UpdateCore(List<ForeignKmkSetting> targetEntityList, BCTransferMethodContextBase methodContext)
        {
            // The flag argument is true exactly when NewDataArea is false. The account list from
            // the context is passed through unchanged.
            return BCFactory.Instance.CreateBCForeignKmkSettingInternal()
                .UpdateAnnual_Internal(
                    targetEntityList,
                    !methodContext.NewDataArea,
                    methodContext.UpdateAreaKmkList
                );

        }// TransferDetailForeignKmkSetting.UpdateCore

        #endregion

    }// Acc.BusinessComponent.TransferDetailForeignKmkSetting {class}

}// TORMETO.Acc.BusinessComponent {namespace}
