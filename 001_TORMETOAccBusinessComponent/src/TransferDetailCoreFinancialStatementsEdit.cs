/*
 * Converts financial-statement edit items between BEFinancialStatementsEdit entities and text-file
 * records by overriding the hooks of XTransferDetailCoreBase. SetTextFileSchema declares the
 * columns. For output, GetTargetItemValue reads one entity property per schema item. For input,
 * SetValueToEntity parses each text item back into an entity that CreateEntity supplies. Entities
 * do not travel alone: ComvertList takes the EditList from the first BEXFinancialStatements in a
 * collection, and MergeXEntity puts a list back on the first wrapper. Those two methods therefore
 * share one wrapper object as their exchange point.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using TORMETO.BusinessComponent;
using TORMETO.BusinessComponent.HQMstBMgr;
using TORMETO.BusinessComponent.BMCommon;
using TORMETO.BaseFramework;

using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 決算書編集項目
    /// </summary>
    class TransferDetailCoreFinancialStatementsEdit : XTransferDetailCoreBase
    {

        /// <summary>
        /// A fixed literal, so every instance of this class targets the same table.
        /// </summary>
        protected override string TargetTableName
        {
            get { return "FinancialStatementsEdit"; }
        }

        /// <summary>
        /// Registers fourteen entries, each with Symbol equal to its item name. That name is the
        /// key both switch statements match on, so adding or renaming an entry needs a matching
        /// case label in GetTargetItemValue and in SetValueToEntity.
        /// </summary>
        protected override void SetTextFileSchema()
        {
			SchemaList.Add(new TORMETO.BaseFramework.TextFileTools.TextItemSchema("Id", TORMETO.BaseFramework.TextFileTools.TextItemType.Integer) { Symbol = "Id" });
			SchemaList.Add(new TORMETO.BaseFramework.TextFileTools.TextItemSchema("FinancialStatementsHeaderId", TORMETO.BaseFramework.TextFileTools.TextItemType.Integer) { Symbol = "FinancialStatementsHeaderId" });
			SchemaList.Add(new TORMETO.BaseFramework.TextFileTools.TextItemSchema("ReportType", TORMETO.BaseFramework.TextFileTools.TextItemType.Integer) { Symbol = "ReportType" });
			SchemaList.Add(new TORMETO.BaseFramework.TextFileTools.TextItemSchema("OrderNumber", TORMETO.BaseFramework.TextFileTools.TextItemType.Integer) { Symbol = "OrderNumber" });
			SchemaList.Add(new TORMETO.BaseFramework.TextFileTools.TextItemSchema("PaperType", TORMETO.BaseFramework.TextFileTools.TextItemType.Integer) { Symbol = "PaperType" });
			SchemaList.Add(new TORMETO.BaseFramework.TextFileTools.TextItemSchema("EditItemType", TORMETO.BaseFramework.TextFileTools.TextItemType.Integer) { Symbol = "EditItemType" });
			SchemaList.Add(new TORMETO.BaseFramework.TextFileTools.TextItemSchema("MoneyDisplayMode", TORMETO.BaseFramework.TextFileTools.TextItemType.Integer) { Symbol = "MoneyDisplayMode" });
			// String entries set TrimStartSpace to false, while the Integer entries leave it at
			// the schema default.
			SchemaList.Add(new TORMETO.BaseFramework.TextFileTools.TextItemSchema("InsertPositionKmkCode", TORMETO.BaseFramework.TextFileTools.TextItemType.String) { Symbol = "InsertPositionKmkCode", TrimStartSpace = false });
			SchemaList.Add(new TORMETO.BaseFramework.TextFileTools.TextItemSchema("CalcStartKmkCode", TORMETO.BaseFramework.TextFileTools.TextItemType.String) { Symbol = "CalcStartKmkCode", TrimStartSpace = false });
			SchemaList.Add(new TORMETO.BaseFramework.TextFileTools.TextItemSchema("CalcEndKmkCode", TORMETO.BaseFramework.TextFileTools.TextItemType.String) { Symbol = "CalcEndKmkCode", TrimStartSpace = false });
			SchemaList.Add(new TORMETO.BaseFramework.TextFileTools.TextItemSchema("FinancialStatementsLayoutId", TORMETO.BaseFramework.TextFileTools.TextItemType.Integer) { Symbol = "FinancialStatementsLayoutId" });
			SchemaList.Add(new TORMETO.BaseFramework.TextFileTools.TextItemSchema("Text", TORMETO.BaseFramework.TextFileTools.TextItemType.String) { Symbol = "Text", TrimStartSpace = false });
			SchemaList.Add(new TORMETO.BaseFramework.TextFileTools.TextItemSchema("ItemName", TORMETO.BaseFramework.TextFileTools.TextItemType.String) { Symbol = "ItemName", TrimStartSpace = false });
			SchemaList.Add(new TORMETO.BaseFramework.TextFileTools.TextItemSchema("ItemName2", TORMETO.BaseFramework.TextFileTools.TextItemType.String) { Symbol = "ItemName2", TrimStartSpace = false });
        }

        /// <summary>
        /// Returns the property named by schema.ItemName. The enum properties are cast to int so
        /// they fit their Integer schema entries, and a name with no case label returns null.
        /// targetData must be a BEFinancialStatementsEdit, because the as-cast yields null
        /// otherwise and the first property read then throws.
        /// </summary>
        protected override object GetTargetItemValue(TORMETO.BaseFramework.TextFileTools.TextItemSchema schema, BusinessEntityBase targetData)
        {
			BEFinancialStatementsEdit entity = targetData as BEFinancialStatementsEdit;

            switch (schema.ItemName)
            {
case "Id": 
return entity.Id;
case "FinancialStatementsHeaderId": 
return entity.FinancialStatementsHeaderId;
case "ReportType": 
return (int)entity.ReportType;
case "OrderNumber": 
return entity.OrderNumber;
case "PaperType": 
return (int)entity.PaperType;
case "EditItemType": 
return (int)entity.EditItemType;
case "MoneyDisplayMode": 
return (int)entity.MoneyDisplayMode;
case "InsertPositionKmkCode": 
return entity.InsertPositionKmkCode;
case "CalcStartKmkCode": 
return entity.CalcStartKmkCode;
case "CalcEndKmkCode": 
return entity.CalcEndKmkCode;
case "FinancialStatementsLayoutId": 
return entity.FinancialStatementsLayoutId;
case "Text": 
return entity.Text;
case "ItemName": 
return entity.ItemName;
case "ItemName2": 
return entity.ItemName2;
default : break;
            }

            return null;
        }

        /// <summary>
        /// collection must be a List of BEXFinancialStatements with at least one element. Only the
        /// EditList of element 0 is returned, and any later elements are ignored.
        /// </summary>
        protected override IList ComvertList(IList collection)
        {
            List<TransferDetailFinancialStatementsPattern.BEXFinancialStatements> tmpCollection = collection as List<TransferDetailFinancialStatementsPattern.BEXFinancialStatements>;

            return tmpCollection[0].EditList;
        }

        /// <summary>
        /// Parses one text item into the entity. Trailing whitespace is removed first, so "12   "
        /// parses to 12. int.Parse throws on empty or non-numeric text, so every Integer column
        /// needs digits.
        /// </summary>
        protected override void SetValueToEntity(TORMETO.BaseFramework.TextFileTools.TextItem textItem, TORMETO.BaseFramework.BusinessEntityBase targetEntity)
        {
            BEFinancialStatementsEdit te = targetEntity as BEFinancialStatementsEdit;
            String s = textItem.Text.TrimEnd();

			// An item name with no case label leaves the entity unchanged. Each enum cast accepts
			// any parsed integer, including values the enum does not define.
			switch (textItem.Schema.ItemName)
			{
case "Id": 
te.Id = int.Parse(s); break;
case "FinancialStatementsHeaderId": 
te.FinancialStatementsHeaderId = int.Parse(s); break;
case "ReportType": 
te.ReportType = (BookType)int.Parse(s); break;
case "OrderNumber": 
te.OrderNumber = int.Parse(s); break;
case "PaperType": 
te.PaperType = (PaperType)int.Parse(s); break;
case "EditItemType": 
te.EditItemType = (FsEditItemType)int.Parse(s); break;
case "MoneyDisplayMode": 
te.MoneyDisplayMode = (MoneyDisplayMode)int.Parse(s); break;
case "InsertPositionKmkCode": 
te.InsertPositionKmkCode = s; break;
case "CalcStartKmkCode": 
te.CalcStartKmkCode = s; break;
case "CalcEndKmkCode": 
te.CalcEndKmkCode = s; break;
case "FinancialStatementsLayoutId": 
te.FinancialStatementsLayoutId = int.Parse(s); break;
case "Text": 
te.Text = s; break;
case "ItemName": 
te.ItemName = s; break;
case "ItemName2": 
te.ItemName2 = s; break;
			}

        }

        /// <summary>
        /// Writes to element 0, the same wrapper that ComvertList reads, so a list read from it can
        /// later be stored back. The whole EditList reference is replaced, not merged item by item.
        /// </summary>
        protected override void MergeXEntity(IList targetEntityList, IList beXEntityList)
        {
            TransferDetailFinancialStatementsPattern.BEXFinancialStatements xEntity = beXEntityList[0] as TransferDetailFinancialStatementsPattern.BEXFinancialStatements;

            xEntity.EditList = targetEntityList;
        }

        /// <summary>
        /// Must return the type that GetTargetItemValue and SetValueToEntity cast to, or their
        /// as-casts yield null.
        /// </summary>
        protected override BusinessEntityBase CreateEntity()
        {
            return new BEFinancialStatementsEdit();
        }

    }

}
