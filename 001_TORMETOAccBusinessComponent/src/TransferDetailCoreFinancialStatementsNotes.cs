/*
 * Converts financial-statement note rows between BEFinancialStatementsNotes entities and
 * six-column text records through the XTransferDetailCoreBase hooks. Values are read off entities
 * by GetTargetItemValue and parsed back by SetValueToEntity into entities from CreateEntity. The
 * NotesList of the first BEXFinancialStatements wrapper is the exchange point: ComvertList reads
 * it and MergeXEntity replaces it. The boolean DisplayMode is carried as an Integer column.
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
    /// 決算書注記
    /// </summary>
    class TransferDetailCoreFinancialStatementsNotes : XTransferDetailCoreBase
    {

        protected override string TargetTableName
        {
            get { return "FinancialStatementsNotes"; }
        }

        /// <summary>
        /// The six item names are the switch keys used in GetTargetItemValue and SetValueToEntity,
        /// so the schema and both switches must list the same names.
        /// </summary>
        protected override void SetTextFileSchema()
        {
			SchemaList.Add(new TORMETO.BaseFramework.TextFileTools.TextItemSchema("Id", TORMETO.BaseFramework.TextFileTools.TextItemType.Integer) { Symbol = "Id" });
			SchemaList.Add(new TORMETO.BaseFramework.TextFileTools.TextItemSchema("FinancialStatementsHeaderId", TORMETO.BaseFramework.TextFileTools.TextItemType.Integer) { Symbol = "FinancialStatementsHeaderId" });
			SchemaList.Add(new TORMETO.BaseFramework.TextFileTools.TextItemSchema("OrderNumber", TORMETO.BaseFramework.TextFileTools.TextItemType.Integer) { Symbol = "OrderNumber" });
			SchemaList.Add(new TORMETO.BaseFramework.TextFileTools.TextItemSchema("DisplayMode", TORMETO.BaseFramework.TextFileTools.TextItemType.Integer) { Symbol = "DisplayMode" });
			SchemaList.Add(new TORMETO.BaseFramework.TextFileTools.TextItemSchema("ItemName", TORMETO.BaseFramework.TextFileTools.TextItemType.String) { Symbol = "ItemName", TrimStartSpace = false });
			SchemaList.Add(new TORMETO.BaseFramework.TextFileTools.TextItemSchema("Text", TORMETO.BaseFramework.TextFileTools.TextItemType.String) { Symbol = "Text", TrimStartSpace = false });
        }

        /// <summary>
        /// Returns the property for schema.ItemName, or null for an unknown name. targetData must
        /// be a BEFinancialStatementsNotes, or the as-cast gives null and the first read throws.
        /// </summary>
        protected override object GetTargetItemValue(TORMETO.BaseFramework.TextFileTools.TextItemSchema schema, BusinessEntityBase targetData)
        {
			BEFinancialStatementsNotes entity = targetData as BEFinancialStatementsNotes;

            switch (schema.ItemName)
            {
case "Id": 
return entity.Id;
case "FinancialStatementsHeaderId": 
return entity.FinancialStatementsHeaderId;
case "OrderNumber": 
return entity.OrderNumber;
case "DisplayMode": 
// The bool is written as 1 or 0 to fit the Integer column.
return entity.DisplayMode == true ? 1 : 0;
case "ItemName": 
return entity.ItemName;
case "Text": 
return entity.Text;
default : break;
            }

            return null;
        }

        /// <summary>
        /// collection must be a List of BEXFinancialStatements with at least one element. Only the
        /// NotesList of element 0 is used.
        /// </summary>
        protected override IList ComvertList(IList collection)
        {
            List<TransferDetailFinancialStatementsPattern.BEXFinancialStatements> tmpCollection = collection as List<TransferDetailFinancialStatementsPattern.BEXFinancialStatements>;

            return tmpCollection[0].NotesList;
        }

        /// <summary>
        /// Parses one text item after trimming trailing whitespace. int.Parse throws on empty or
        /// non-numeric text in the Integer columns.
        /// </summary>
        protected override void SetValueToEntity(TORMETO.BaseFramework.TextFileTools.TextItem textItem, TORMETO.BaseFramework.BusinessEntityBase targetEntity)
        {
            BEFinancialStatementsNotes te = targetEntity as BEFinancialStatementsNotes;
            String s = textItem.Text.TrimEnd();

			switch (textItem.Schema.ItemName)
			{
case "Id": 
te.Id = int.Parse(s); break;
case "FinancialStatementsHeaderId": 
te.FinancialStatementsHeaderId = int.Parse(s); break;
case "OrderNumber": 
te.OrderNumber = int.Parse(s); break;
case "DisplayMode": 
// Any non-zero value reads as true, so "2" becomes true and is written back as 1 by
// GetTargetItemValue.
te.DisplayMode = int.Parse(s) == 0 ? false : true; break;
case "ItemName": 
te.ItemName = s; break;
case "Text": 
te.Text = s; break;
			}

        }

        /// <summary>
        /// Replaces the NotesList of element 0, the same wrapper that ComvertList reads.
        /// </summary>
        protected override void MergeXEntity(IList targetEntityList, IList beXEntityList)
        {
            TransferDetailFinancialStatementsPattern.BEXFinancialStatements xEntity = beXEntityList[0] as TransferDetailFinancialStatementsPattern.BEXFinancialStatements;

            xEntity.NotesList = targetEntityList;
        }

        protected override BusinessEntityBase CreateEntity()
        {
            return new BEFinancialStatementsNotes();
        }

    }

}
