/*
 * Moves cash-flow item master records between the database and a text file through
 * SimpleTransferDetailBase<BECashFlowItem>. SetTextFileSchema declares six columns.
 * GetTargetItemValue and SetValueToEntity convert between those columns and BECashFlowItem
 * properties, one in each direction. ReadTargetDataForDatabase loads the records with Find, and
 * UpdateCore writes the parsed list back and stores the returned list on the transfer context.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.TextFileTools;
using System;
using System.Collections.Generic;



namespace TORMETO.Acc.BusinessComponent
{
    internal class TransferDetailCashFlowItem : SimpleTransferDetailBase<BECashFlowItem>
    {
        #region TransferDetailBase メンバ

        public override string ProgressDetails 
        {
            get { return "マスターデータ(キャッシュ・フロー項目)を登録中..."; }
        }

        protected override string TargetTableName
        {
            get { return "CashFlowItem"; }
        }

        protected override void SetTextFileSchema()
        {
            // Code and Name set TrimStartSpace to false so their leading spaces are kept. The
            // other columns keep the schema's default.
            SchemaList.Add(new TextItemSchema("Id", TextItemType.Integer) { Symbol = "Id" });
            SchemaList.Add(new TextItemSchema("Code", TextItemType.String) { Symbol = "Code", TrimStartSpace = false });
            SchemaList.Add(new TextItemSchema("Name", TextItemType.String) { Symbol = "Name", TrimStartSpace = false });
            SchemaList.Add(new TextItemSchema("AttributeType", TextItemType.Integer) { Symbol = "AttributeType" });
            SchemaList.Add(new TextItemSchema("UniqueItemType", TextItemType.Integer) { Symbol = "UniqueItemType" });
            SchemaList.Add(new TextItemSchema("Deletable", TextItemType.Integer) { Symbol = "Deletable" });
        }

        protected override object GetTargetItemValue(TextItemSchema schema, BECashFlowItem targetData)
        {
            switch (schema.ItemName)
            {
                case "Id":
                    return targetData.Id;
                case "Code":
                    return targetData.Code;
                case "Name":
                    return targetData.Name;
                case "AttributeType":
                    return targetData.AttributeType;
                case "UniqueItemType":
                    return targetData.UniqueItemType;
                case "Deletable":
                    // Deletable is written as 1 or 0 to fit its Integer column, and
                    // SetValueToEntity turns it back into a bool.
                    if (targetData.Deletable) { return 1; } else { return 0; }
                default:
                    break;
            }

            // Any column name not handled above yields null.
            return null;
        }

        protected override BusinessEntityResult<List<BECashFlowItem>> ReadTargetDataForDatabase()
        {
            return BCFactory.Instance.CreateBCCashFlowItem().Find();
        }

        protected override void SetValueToEntity(TextItem textItem, BECashFlowItem targetEntity)
        {
            // An empty trim array makes TrimEnd remove trailing white space only, so leading
            // spaces kept by the schema survive. For example, "  A1  " becomes "  A1".
            string strText = textItem.Text.TrimEnd(new char[] { });
            switch (textItem.Schema.ItemName)
            {
                case "Id":
                    targetEntity.Id = Int32.Parse(strText);
                    break;
                case "Code":
                    targetEntity.Code = strText;
                    break;
                case "Name":
                    targetEntity.Name = strText;
                    break;
                case "AttributeType":
                    // Int32.Parse throws on empty or non-numeric text, and the cast does not check
                    // that the number is a defined CfAttributeType value.
                    targetEntity.AttributeType = (CfAttributeType)Int32.Parse(strText);
                    break;
                case "UniqueItemType":
                    targetEntity.UniqueItemType = (CfUniqueItemType)Int32.Parse(strText);
                    break;
                case "Deletable":
                    // Any nonzero number reads as true, so "1" and "2" both set Deletable, and
                    // only "0" clears it.
                    if (Int32.Parse(strText) == 0) { targetEntity.Deletable = false; } else { targetEntity.Deletable = true; }
                    break;
                default:
                    break;
            }
        }

        protected override TORMETO.BaseFramework.BusinessResult UpdateCore(List<BECashFlowItem> targetEntityList, BCTransferMethodContextBase methodContext)
        {
            // The second argument is the negation of NewDataArea, so it is true when the context
            // is not a new data area.
            BusinessEntityResult<List<BECashFlowItem>> result = BCFactory.Instance.CreateBCCashFlowItemInternal()
                .UpdateAnnual_Internal(targetEntityList, !methodContext.NewDataArea);
            // The list returned by the update replaces UpdateAreaCashFlowItemList on the shared
            // context, so other code holding this context sees the updated records.
            methodContext.UpdateAreaCashFlowItemList = result.Target;
            return result;
        }

        #endregion
    }
}
