/*
 * Converts financial-statement layout rows between BEFinancialStatementsLayout entities and
 * text-file records through the XTransferDetailCoreBase hooks. SetTextFileSchema lists twenty-two
 * columns. GetTargetItemValue turns each entity property into a value for those columns, and
 * SetValueToEntity parses trimmed text back into a fresh entity from CreateEntity. ComvertList and
 * MergeXEntity exchange the LayoutList on the first BEXFinancialStatements wrapper of a
 * collection, so that wrapper is the shared state between reading and storing. GroupType and
 * GroupType2 are declared as String columns but are held on the entity as long values.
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
    /// 決算書レイアウト
    /// </summary>
    class TransferDetailCoreFinancialStatementsLayout : XTransferDetailCoreBase
    {

        /// <summary>
        /// A fixed literal, so every instance of this class targets the same table.
        /// </summary>
        protected override string TargetTableName
        {
            get { return "FinancialStatementsLayout"; }
        }

        /// <summary>
        /// Registers twenty-two entries whose item names are the keys for both switch statements. A
        /// new column needs a schema entry plus case labels in GetTargetItemValue and
        /// SetValueToEntity, or it is written as null and ignored on input.
        /// </summary>
        protected override void SetTextFileSchema()
        {
			SchemaList.Add(new TORMETO.BaseFramework.TextFileTools.TextItemSchema("Id", TORMETO.BaseFramework.TextFileTools.TextItemType.Integer) { Symbol = "Id" });
			SchemaList.Add(new TORMETO.BaseFramework.TextFileTools.TextItemSchema("FinancialStatementsHeaderId", TORMETO.BaseFramework.TextFileTools.TextItemType.Integer) { Symbol = "FinancialStatementsHeaderId" });
			SchemaList.Add(new TORMETO.BaseFramework.TextFileTools.TextItemSchema("ReportType", TORMETO.BaseFramework.TextFileTools.TextItemType.Integer) { Symbol = "ReportType" });
			SchemaList.Add(new TORMETO.BaseFramework.TextFileTools.TextItemSchema("OrderNumber", TORMETO.BaseFramework.TextFileTools.TextItemType.Integer) { Symbol = "OrderNumber" });
			SchemaList.Add(new TORMETO.BaseFramework.TextFileTools.TextItemSchema("PaperType", TORMETO.BaseFramework.TextFileTools.TextItemType.Integer) { Symbol = "PaperType" });
			SchemaList.Add(new TORMETO.BaseFramework.TextFileTools.TextItemSchema("DisplayItemType", TORMETO.BaseFramework.TextFileTools.TextItemType.Integer) { Symbol = "DisplayItemType" });
			SchemaList.Add(new TORMETO.BaseFramework.TextFileTools.TextItemSchema("DisplayMode", TORMETO.BaseFramework.TextFileTools.TextItemType.Integer) { Symbol = "DisplayMode" });
			SchemaList.Add(new TORMETO.BaseFramework.TextFileTools.TextItemSchema("Indent", TORMETO.BaseFramework.TextFileTools.TextItemType.Integer) { Symbol = "Indent" });
			SchemaList.Add(new TORMETO.BaseFramework.TextFileTools.TextItemSchema("MoneyDisplayMode", TORMETO.BaseFramework.TextFileTools.TextItemType.Integer) { Symbol = "MoneyDisplayMode" });
			SchemaList.Add(new TORMETO.BaseFramework.TextFileTools.TextItemSchema("Layer", TORMETO.BaseFramework.TextFileTools.TextItemType.Integer) { Symbol = "Layer" });
			SchemaList.Add(new TORMETO.BaseFramework.TextFileTools.TextItemSchema("CustomCalc", TORMETO.BaseFramework.TextFileTools.TextItemType.Integer) { Symbol = "CustomCalc" });
			SchemaList.Add(new TORMETO.BaseFramework.TextFileTools.TextItemSchema("GroupCategory", TORMETO.BaseFramework.TextFileTools.TextItemType.Integer) { Symbol = "GroupCategory" });
			// GroupType is a String column even though the entity property is a long, and it is
			// converted with ToString and long.Parse below.
			SchemaList.Add(new TORMETO.BaseFramework.TextFileTools.TextItemSchema("GroupType", TORMETO.BaseFramework.TextFileTools.TextItemType.String) { Symbol = "GroupType", TrimStartSpace = false });
			SchemaList.Add(new TORMETO.BaseFramework.TextFileTools.TextItemSchema("DrCrMode", TORMETO.BaseFramework.TextFileTools.TextItemType.Integer) { Symbol = "DrCrMode" });
			SchemaList.Add(new TORMETO.BaseFramework.TextFileTools.TextItemSchema("ItemName", TORMETO.BaseFramework.TextFileTools.TextItemType.String) { Symbol = "ItemName", TrimStartSpace = false });
			SchemaList.Add(new TORMETO.BaseFramework.TextFileTools.TextItemSchema("GroupCategory2", TORMETO.BaseFramework.TextFileTools.TextItemType.Integer) { Symbol = "GroupCategory2" });
			SchemaList.Add(new TORMETO.BaseFramework.TextFileTools.TextItemSchema("GroupType2", TORMETO.BaseFramework.TextFileTools.TextItemType.String) { Symbol = "GroupType2", TrimStartSpace = false });
			SchemaList.Add(new TORMETO.BaseFramework.TextFileTools.TextItemSchema("ItemName2", TORMETO.BaseFramework.TextFileTools.TextItemType.String) { Symbol = "ItemName2", TrimStartSpace = false });
			SchemaList.Add(new TORMETO.BaseFramework.TextFileTools.TextItemSchema("ReflectId", TORMETO.BaseFramework.TextFileTools.TextItemType.Integer) { Symbol = "ReflectId" });
			SchemaList.Add(new TORMETO.BaseFramework.TextFileTools.TextItemSchema("GridNode", TORMETO.BaseFramework.TextFileTools.TextItemType.Integer) { Symbol = "GridNode" });
			SchemaList.Add(new TORMETO.BaseFramework.TextFileTools.TextItemSchema("Pattern", TORMETO.BaseFramework.TextFileTools.TextItemType.Integer) { Symbol = "Pattern" });
			SchemaList.Add(new TORMETO.BaseFramework.TextFileTools.TextItemSchema("Version", TORMETO.BaseFramework.TextFileTools.TextItemType.Integer) { Symbol = "Version" });
        }

        /// <summary>
        /// Returns the property named by schema.ItemName, or null for an unknown name. Enum-typed
        /// properties are cast to int for the Integer columns. targetData must be a
        /// BEFinancialStatementsLayout, since the as-cast yields null otherwise and the first
        /// property read throws.
        /// </summary>
        protected override object GetTargetItemValue(TORMETO.BaseFramework.TextFileTools.TextItemSchema schema, BusinessEntityBase targetData)
        {
			BEFinancialStatementsLayout entity = targetData as BEFinancialStatementsLayout;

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
case "DisplayItemType": 
return (int)entity.DisplayItemType;
case "DisplayMode": 
return (int)entity.DisplayMode;
case "Indent": 
return (int)entity.Indent;
case "MoneyDisplayMode": 
return (int)entity.MoneyDisplayMode;
case "Layer": 
return entity.Layer;
case "CustomCalc": 
return (int)entity.CustomCalc;
case "GroupCategory": 
return (int)entity.GroupCategory;
// ToString produces the decimal digits of the long value, for example 12 becomes "12", which
// long.Parse in SetValueToEntity turns back into 12.
case "GroupType": 
return entity.GroupType.ToString();
case "DrCrMode": 
return (int)entity.DrCrMode;
case "ItemName": 
return entity.ItemName;
case "GroupCategory2": 
return (int)entity.GroupCategory2;
case "GroupType2": 
return entity.GroupType2.ToString();
case "ItemName2": 
return entity.ItemName2;
case "ReflectId": 
return entity.ReflectId;
case "GridNode": 
return (int)entity.GridNode;
case "Pattern": 
return entity.Pattern;
case "Version": 
return entity.Version;
default : break;
            }

            return null;
        }

        /// <summary>
        /// collection must be a List of BEXFinancialStatements with at least one element. Only the
        /// LayoutList of element 0 is returned.
        /// </summary>
        protected override IList ComvertList(IList collection)
        {
            List<TransferDetailFinancialStatementsPattern.BEXFinancialStatements> tmpCollection = collection as List<TransferDetailFinancialStatementsPattern.BEXFinancialStatements>;

            return tmpCollection[0].LayoutList;
        }

        /// <summary>
        /// Parses one text item into the layout entity after removing trailing whitespace.
        /// int.Parse and long.Parse throw on empty or non-numeric text, so every numeric column,
        /// GroupType and GroupType2 included, needs digits.
        /// </summary>
        protected override void SetValueToEntity(TORMETO.BaseFramework.TextFileTools.TextItem textItem, TORMETO.BaseFramework.BusinessEntityBase targetEntity)
        {
            BEFinancialStatementsLayout te = targetEntity as BEFinancialStatementsLayout;
            String s = textItem.Text.TrimEnd();

			// Unknown item names fall through with no change. Enum casts such as IndentCount or
			// GridNode accept any integer, including undefined values.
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
case "DisplayItemType": 
te.DisplayItemType = (FsDisplayItemType)int.Parse(s); break;
case "DisplayMode": 
te.DisplayMode = (DisplayMode)int.Parse(s); break;
case "Indent": 
te.Indent = (IndentCount)int.Parse(s); break;
case "MoneyDisplayMode": 
te.MoneyDisplayMode = (MoneyDisplayMode)int.Parse(s); break;
case "Layer": 
te.Layer = int.Parse(s); break;
case "CustomCalc": 
te.CustomCalc = (FsCustomCalc)int.Parse(s); break;
case "GroupCategory": 
te.GroupCategory = (GroupCategory)int.Parse(s); break;
case "GroupType": 
// long.Parse allows group values above the int range, which int.Parse would reject with an
// overflow.
te.GroupType = long.Parse(s); break;
case "DrCrMode": 
te.DrCrMode = (DrCrMode)int.Parse(s); break;
case "ItemName": 
te.ItemName = s; break;
case "GroupCategory2": 
te.GroupCategory2 = (GroupCategory)int.Parse(s); break;
case "GroupType2": 
te.GroupType2 = long.Parse(s); break;
case "ItemName2": 
te.ItemName2 = s; break;
case "ReflectId": 
te.ReflectId = int.Parse(s); break;
case "GridNode": 
te.GridNode = (GridNode)int.Parse(s); break;
case "Pattern": 
te.Pattern = int.Parse(s); break;
case "Version": 
te.Version = int.Parse(s); break;
			}

        }

        /// <summary>
        /// Stores into element 0, the same wrapper that ComvertList reads from. The LayoutList
        /// reference is replaced as a whole.
        /// </summary>
        protected override void MergeXEntity(IList targetEntityList, IList beXEntityList)
        {
            TransferDetailFinancialStatementsPattern.BEXFinancialStatements xEntity = beXEntityList[0] as TransferDetailFinancialStatementsPattern.BEXFinancialStatements;

            xEntity.LayoutList = targetEntityList;
        }

        /// <summary>
        /// The returned type must match the as-casts in GetTargetItemValue and SetValueToEntity, or
        /// those methods get null.
        /// </summary>
        protected override BusinessEntityBase CreateEntity()
        {
            return new BEFinancialStatementsLayout();
        }

    }

}
