/*
 * Moves department master rows (table Bu) between the database and a text file during an annual
 * update, as one typed step of SimpleTransferDetailBase<BEBu>. SetTextFileSchema declares twelve
 * text columns. GetTargetItemValue turns an entity into column values, and SetValueToEntity turns
 * parsed text back into one, using matching conversions for the boolean and the enum. UpdateCore
 * writes the list into the target data area and leaves the result on the shared method context for
 * later steps.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework.TextFileTools;
using TORMETO.Acc.MasterMaintenance;

namespace TORMETO.Acc.BusinessComponent
{
    class TransferDetailBuAnnualUpdate : SimpleTransferDetailBase<BEBu>
    {
        #region ITransferDetail メンバ

        public override string ProgressDetails
        {
            get 
            {
                return "マスターデータ(部門)を登録中...";
            }
        }

        protected override string TargetTableName
        {
            get
            {
                return "Bu";
            }
        }

        /// <summary>
        /// The first argument of each schema is the name that the case labels in GetTargetItemValue
        /// and SetValueToEntity match on. Renaming it here without renaming those labels leaves the
        /// column written as null and ignored on reading.
        /// </summary>
        protected override void SetTextFileSchema()
        {
            SchemaList.Add(new TextItemSchema("Id", TextItemType.Integer) { Symbol = "Id" });
            SchemaList.Add(new TextItemSchema("Code", TextItemType.String) { Symbol = "Code", TrimStartSpace = false });
            SchemaList.Add(new TextItemSchema("ExtendedCode", TextItemType.String) { Symbol = "ExtendedCode", TrimStartSpace = false });
            SchemaList.Add(new TextItemSchema("Kana", TextItemType.String) { Symbol = "Kana", TrimStartSpace = false });
            SchemaList.Add(new TextItemSchema("Name", TextItemType.String) { Symbol = "Name", TrimStartSpace = false });
            SchemaList.Add(new TextItemSchema("Deletable", TextItemType.Integer) { Symbol = "Deletable" });
            SchemaList.Add(new TextItemSchema("TaxCategory", TextItemType.Integer) { Symbol = "TaxCategory" });
            SchemaList.Add(new TextItemSchema("HsId", TextItemType.Integer) { Symbol = "HsId" });
            SchemaList.Add(new TextItemSchema("Reserve1", TextItemType.Integer) { Symbol = "Reserve1" });
            SchemaList.Add(new TextItemSchema("Reserve2", TextItemType.Integer) { Symbol = "Reserve2" });
            SchemaList.Add(new TextItemSchema("Reserve3", TextItemType.Integer) { Symbol = "Reserve3" });
            SchemaList.Add(new TextItemSchema("Operation", TextItemType.Integer) { Symbol = "Operation" });
        }

        /// <summary>
        /// Returns the raw value for one column, or null for a name with no case. Deletable is
        /// written as 1 or 0 and TaxCategory as its integer, which are the forms SetValueToEntity
        /// parses back.
        /// </summary>
        protected override object GetTargetItemValue(TextItemSchema schema, BEBu targetData)
        {
            switch (schema.ItemName)
            {
                case "Id":
                    return targetData.Id;

                case "Code":
                    return targetData.Code;

                case "ExtendedCode":
                    return targetData.ExtendedCode;

                case "Kana":
                    return targetData.Kana;

                case "Name":
                    return targetData.Name;

                case "Deletable":
                    return (targetData.Deletable ? 1 : 0);

                case "TaxCategory":
                    return (int)targetData.TaxCategory;

                case "HsId":
                    return targetData.HsId;

                case "Reserve1":
                    return targetData.Reserve1;

                case "Reserve2":
                    return targetData.Reserve2;

                case "Reserve3":
                    return targetData.Reserve3;

                case "Operation":
                    return targetData.Operation;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Reads the departments by calling Find on the Bu component with a null argument, and
        /// returns the result wrapper unchanged, errors included.
        /// </summary>
        protected override BusinessEntityResult<List<BEBu>> ReadTargetDataForDatabase()
        {
            return BCFactory.Instance.CreateBCBu().Find(null);
        }

        #endregion

        /// <summary>
        /// Only trailing whitespace is removed before conversion. int.Parse throws on blank or
        /// non-numeric text and on values outside Int32, so one bad numeric column ends the
        /// conversion. Item names with no matching case are ignored.
        /// </summary>
        protected override void SetValueToEntity(TextItem textItem, BEBu targetEntity)
        {
            string text = textItem.Text.TrimEnd();
            switch (textItem.Schema.ItemName)
            {
                case "Id":
                    targetEntity.Id = int.Parse(text);
                    break;
                case "Code":
                    targetEntity.Code = text;
                    break;
                case "ExtendedCode":
                    targetEntity.ExtendedCode = text;
                    break;
                case "Kana":
                    targetEntity.Kana = text;
                    break;
                case "Name":
                    targetEntity.Name = text;
                    break;
                case "Deletable":
                    // Any nonzero value counts as deletable: "1" and "2" both give true and only
                    // "0" gives false, so a row written as 1 reads back unchanged.
                    targetEntity.Deletable = (int.Parse(text) == 0 ? false : true);
                    break;
                case "TaxCategory":
                    targetEntity.TaxCategory = (TaxCategory)int.Parse(text);
                    break;
                case "HsId":
                    targetEntity.HsId = int.Parse(text);
                    break;
                case "Reserve1":
                    targetEntity.Reserve1 = int.Parse(text);
                    break;
                case "Reserve2":
                    targetEntity.Reserve2 = int.Parse(text);
                    break;
                case "Reserve3":
                    targetEntity.Reserve3 = int.Parse(text);
                    break;
                case "Operation":
                    targetEntity.Operation = (OperationScopeFlags)int.Parse(text);
                    break;
            }
        }

        /// <summary>
        /// The second argument is true when methodContext.NewDataArea is false. UpdateAreaHsList is
        /// read from the context at this point, so whatever fills it has to run before this step.
        /// </summary>
        protected override BusinessResult UpdateCore(List<BEBu> targetEntityList, BCTransferMethodContextBase methodContext)
        {
            var result = BCFactory.Instance.CreateBCBuInternal().UpdateAnnual_Internal(
                targetEntityList,
                !methodContext.NewDataArea,
                methodContext.UpdateDataAreaComp, 
                methodContext.UpdateAreaHsList);
            // Target replaces UpdateAreaBuList with no status check here, and the result is then
            // returned as is.
            methodContext.UpdateAreaBuList = result.Target;
            return result;
        }
    }
}
