/*
 * Moves budget rows between the database, a fixed-column text file and a target data area.
 * SetTextFileSchema lists ten columns by item name, and GetTargetItemValue and SetValueToEntity
 * switch on those same names to read a BudgetCore field on export or parse text back into one on
 * import. ReadTargetDataForDatabase loads the budget table through the internal budget component.
 * UpdateCore splits the parsed entities by whether they carry a summary and registers both groups
 * in one batch call. The base class is not generic, so each override casts BusinessEntityBase to
 * BudgetCore, the type that CreateEntity produces.
 */
using System;
using System.Collections;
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

using Budget = TORMETO.Acc.BusinessEntity.BEBudget;
using BudgetCore = TORMETO.Acc.BusinessEntity.BEBudgetCore;
using BudgetRemItem = TORMETO.Acc.BusinessEntity.BEBudgetRemItem;
using TORMETO.Acc.BusinessEntity;


/**************************************************
* 
* 予算データの転送明細項目クラスです。
* 
* @class TransferDetailBudget
* @extends SimpleTransferDetailBase
* 
**************************************************/

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 予算データの転送データを管理するクラスです。
    /// </summary>
    internal class TransferDetailBudget : SimpleTransferDetailBase
    {
        #region プロパティ

        /// <summary>
        /// 予算データの進捗処理詳細文字列を取得します。
        /// </summary>
        public override string ProgressDetails
        {
            get
            {
                // A fixed label for progress output; it does not change with the number of rows
                // being registered.
                return "マスターデータ(予算データ)を登録中...";
            }
        }

        /// <summary>
        /// 転送対象のテーブル名を取得します。
        /// </summary>
        protected override string TargetTableName
        {
            get
            {
                // The other overrides here assume that rows of this table are BudgetCore entities.
                return "Budget";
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

            // 予算種別
            this.SchemaList.Add(new TextItemSchema("BudgetType", TextItemType.Integer) { Symbol = "BudgetType" });

            // 対象月
            this.SchemaList.Add(new TextItemSchema("Month", TextItemType.Integer) { Symbol = "Month" });

            // 配賦区分
            this.SchemaList.Add(new TextItemSchema("DistributionMode", TextItemType.Integer) { Symbol = "DistributionMode" });

            // 部門ID
            this.SchemaList.Add(new TextItemSchema("BuId", TextItemType.Integer) { Symbol = "BuId" });

            // 科目ID
            this.SchemaList.Add(new TextItemSchema("KmkId", TextItemType.Integer) { Symbol = "KmkId" });

            // 補助科目ID
            this.SchemaList.Add(new TextItemSchema("HojoId", TextItemType.Integer) { Symbol = "HojoId" });

            // 補足説明（予算で利用するのはBMだけ）
            this.SchemaList.Add(new TextItemSchema("Summary", TextItemType.String) { Symbol = "Summary", TrimStartSpace = false });

            // 補足説明区分
            this.SchemaList.Add(new TextItemSchema("SummaryOrder", TextItemType.Integer) { Symbol = "SummaryOrder" });

            // 最終更新日
            this.SchemaList.Add(new TextItemSchema("HsId", TextItemType.Integer) { Symbol = "HsId" });

        }// TransferDetail.SetTextFileSchema

        /// <summary>
        /// 対象のデータからスキーマに対応した値を取得します。
        /// </summary>
        /// <param name="schema">テキストファイルのスキーマ</param>
        /// <param name="targetData">対象のビジネスエンティティ</param>
        /// <returns>対象のデータからスキーマに対応した値</returns>
        protected override object GetTargetItemValue(TextItemSchema schema, BusinessEntityBase targetData)
        {
            // A direct cast, so an entity of any other type throws InvalidCastException instead of
            // returning null.
            BudgetCore targetEntity = (BudgetCore)targetData;

            // Each case label must match, case for case, an item name added in SetTextFileSchema,
            // or that column falls through to the null return below.
            switch (schema.ItemName) 
            {
                case "Id":
                    return targetEntity.Id;        // ID

                case "BudgetType":
                    // Returned as the enum value itself, while Month just below is cast to int
                    // before it goes out.
                    return targetEntity.BudgetType;  // 予算種別

                case "Month":
                    // Month is an IntDate and is cast to int for the Integer column;
                    // SetValueToEntity casts the parsed int back to IntDate, so the value survives
                    // the round trip.
                    return (int)targetEntity.Month;        // 対象月

                case "DistributionMode":
                    return targetEntity.DistributionMode;  // 配賦区分

                case "BuId":
                    return targetEntity.BuId;      // 部門ID

                case "KmkId":
                    return targetEntity.KmkId;     // 科目ID

                case "HojoId":
                    return targetEntity.HojoId;    // 補助科目ID

                case "Summary":
                    return targetEntity.Summary;       // 補足説明（予算で利用するのはBMだけ）

                case "SummaryOrder":
                    return targetEntity.SummaryOrder;  // 補足説明区分

                case "HsId":
                    // The entity's HsId is ignored, and every exported row carries 0 in this
                    // column.
                    return 0;          // 最終更新日（データベースでは利用していないので、固定値をセット）
            }
            // Reached only for an item name that none of the cases handles.
            return null;

        }// TransferDetail.GetTargetItemValue

        /// <summary>
        /// データベースから転送対象データを取得します。
        /// </summary>
        /// <param name="businessResult">ビジネス結果</param>
        /// <returns>データベースから取得した転送対象データ</returns>
        protected override IList ReadTargetDataForDatabase(out BaseFramework.BusinessResult businessResult)
        {
            // Reads the budget table through the internal component; the rows come back already
            // typed as BudgetCore.
            BusinessEntityResult<List<BudgetCore>> result = BCFactory.Instance.CreateBCBudgetInternal().GetBudgetTable_Internal();
            // The same result object is handed out, so the caller receives the status of the read
            // that produced the list.
            businessResult = result;
            // The typed List<BudgetCore> is returned through the non-generic IList the base
            // signature requires.
            return result.Target;
        }// TransferDetail.ReadTargetDataForDatabase

        /// <summary>
        /// テキストアイテムからビジネスエンティティのデータを設定します。
        /// </summary>
        /// <param name="textItem">設定元のテキストのイテム</param>
        /// <param name="targetEntity">設定先のビジネスエンティティ</param>
        protected override void SetValueToEntity(TextItem textItem, BusinessEntityBase targetEntity)
        {
            BudgetCore entity = (BudgetCore)targetEntity;
            // Only trailing padding is removed, so "12   " parses as 12, while a Summary that
            // starts with spaces keeps them (its schema sets TrimStartSpace to false). An empty
            // integer column makes int.Parse throw FormatException.
            string textItemContent = textItem.Text.TrimEnd();
            switch (textItem.Schema.ItemName)
            {
                case "Id":  // ID
                    entity.Id = int.Parse(textItemContent);
                    break;

                case "BudgetType":  // 予算種別
                    // An int cast to an enum is not range-checked, so a value with no named member
                    // is stored as it is.
                    entity.BudgetType = (BudgetType)int.Parse(textItemContent);
                    break;

                case "Month":  // 対象月
                    // The file holds the month as a plain integer, which is cast straight to
                    // IntDate with no check.
                    entity.Month = (IntDate)int.Parse(textItemContent);
                    break;

                case "DistributionMode":  // 配賦区分
                    entity.DistributionMode = (DistributionMode)int.Parse(textItemContent);
                    break;

                case "BuId":  // 部門ID
                    entity.BuId = int.Parse(textItemContent);
                    break;

                case "KmkId":  // 科目ID
                    entity.KmkId = int.Parse(textItemContent);
                    break;

                case "HojoId":  // 補助科目ID
                    entity.HojoId = int.Parse(textItemContent);
                    break;

                case "Summary":  // 補足説明（予算で利用するのはBMだけ）
                    // After TrimEnd, a summary made only of spaces becomes "", and UpdateCore then
                    // treats that row as a budget rather than a remark item.
                    entity.Summary = textItemContent;
                    break;

                case "SummaryOrder":  // 補足説明区分
                    entity.SummaryOrder = int.Parse(textItemContent);
                    break;

                case "HsId":        // 最終更新日（データベースでは利用していないので、固定値をセット）
                    // Whatever the file holds, HsId is set to 0, matching the constant that
                    // GetTargetItemValue exports.
                    entity.HsId = 0;
                    break;
            }

        }// TransferDetail.SetValueToEntity

        /// <summary>
        /// 取込先にデータを作成します。
        /// </summary>
        /// <param name="targetEntityList">作成対象のビジネスエンティティリスト</param>
        /// <param name="methodContext">転送メソッド向けのコンテキスト</param>
        /// <returns>ビジネス結果</returns>
        protected override BaseFramework.BusinessResult UpdateCore(List<BusinessEntityBase> targetEntityList, BCTransferMethodContextBase methodContext)
        {
            // 汎用に作成されたビジネスエンティティのリストを
            // 予算向けビジネスエンティティのリストに変更する
            List<BudgetCore> budgetCoreList
                = targetEntityList.ConvertAll<BudgetCore>(target => (BudgetCore)target);

            // まとめて登録する用の補足説明予算項目の配列
            List<BudgetRemItem> remItemList = new List<BudgetRemItem>();

            // まとめて登録する用の予算の配列
            List<Budget> budgetList = new List<Budget>();

            // Each entity goes to exactly one of the two lists, and both lists go to BatchCreate
            // together with the comp from methodContext.
            budgetCoreList.ForEach(target =>
            {
                // This writes to the caller's entity object itself, not to a copy.
                target.HsId = 0;

                // null and "" both count as no summary. For example, Summary "Ad costs" becomes a
                // remark item, while Summary "" becomes a budget row.
                if (String.IsNullOrEmpty(target.Summary))
                {
                    // 補足説明が無い場合は、予算として扱う。
                    Budget beBudget = new Budget();
                    beBudget.BudgetType = target.BudgetType;
                    beBudget.BuId = target.BuId;
                    beBudget.DistributionMode = target.DistributionMode;
                    beBudget.KmkId = target.KmkId;
                    beBudget.HojoId = target.HojoId;
                    beBudget.HsId = 0;
                    // In this branch Summary is always null or empty, so the budget receives
                    // whichever of the two the entity held.
                    beBudget.Summary = target.Summary;
                    budgetList.Add(beBudget);

                }
                else
                {
                    // 補足説明が有る場合は、補足説明予算項目として転送する。
                    BudgetRemItem item = new BudgetRemItem();
                    item.BudgetType = target.BudgetType;
                    item.BuId = target.BuId;
                    item.KmkId = target.KmkId;
                    item.Summary = target.Summary;
                    item.SummaryOrder = target.SummaryOrder;
                    // SummaryOrder is carried over only on remark items; the budget branch above
                    // does not set it.
                    remItemList.Add(item);
                }

            });

            // まとめて登録する。
            return BCFactory.Instance.CreateBCBudget().BatchCreate(methodContext.UpdateDataAreaComp, remItemList, budgetList);

        }// TransferDetail.UpdateCore

        /// <summary>
        /// プライマリキーのみを持つビジネスエンティティを作成します。
        /// </summary>
        /// <returns>プライマリキーのみを持つビジネスエンティティ</returns>
        protected override BaseFramework.BusinessEntityBase CreateEntity()
        {
            // A fresh, empty BudgetCore, the only type the casts in this class accept.
            return new BudgetCore();
        }// TransferDetail.CreateEntity

        #endregion

    }// Acc.BusinessComponent.TransferDetailBudget {class}

}// TORMETO.Acc.BusinessComponent {namespace}
