/*
 * Maps BEKmk entities to and from text records for the Kmk table and reads the source rows from
 * the database. SetTextFileSchema builds the ordered list of 33 items. GetTargetItemValue turns
 * one entity field into the value for an item, and SetValueToEntity parses an item's text back
 * into the matching field. Each of these steps finds the field by the item's name.
 * ReadTargetDataForDatabase loads the entities filtered by the Pattern given to the constructor.
 * Derived classes supply only UpdateCore, so every one of them shares this layout, table name and
 * database filter.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.TextFileTools;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 勘定科目のデータ移行クラス 基底クラス
    /// </summary>
    abstract class TransferDetailKmkBase
        : SimpleTransferDetailBase<BEKmk>
    {
        /// <summary>
        /// Fixed progress text for this step, the same for every derived class because none of them
        /// overrides it.
        /// </summary>
        public override string ProgressDetails { get { return "マスターデータ(勘定科目)を登録中..."; } }

        /// <summary>
        /// Private, so derived classes cannot read it. It is set only by the constructor and used
        /// only as the filter in ReadTargetDataForDatabase.
        /// </summary>
        int Pattern { get; set; }

        public TransferDetailKmkBase(int pattern)
        {
            this.Pattern = pattern;
        }

        /// <summary>
        /// Fixed table name handed to the base class, shared by every derived class.
        /// </summary>
        protected override string TargetTableName
        {
            get { return "Kmk"; }
        }


        /// <summary>
        /// Items are added in the order listed, and SchemaList keeps that order. Each item name
        /// also has to appear as a case label in GetTargetItemValue and SetValueToEntity. An item
        /// without a case there is written as null and skipped on read. The five String items set
        /// TrimStartSpace to false. Because SetValueToEntity trims only the end of the text, any
        /// leading spaces that reach it in Code, ExtendedCode, Kana, Name or FormalName are kept.
        /// </summary>
        protected override void SetTextFileSchema()
        {
            this.SchemaList.Add(new TextItemSchema("Id", TextItemType.Integer) { Symbol = "Id" });
            this.SchemaList.Add(new TextItemSchema("KmkAttributeLinkNumber", TextItemType.Integer) { Symbol = "KmkAttributeLinkNumber" });
            this.SchemaList.Add(new TextItemSchema("Code", TextItemType.String) { Symbol = "Code", TrimStartSpace = false });
            this.SchemaList.Add(new TextItemSchema("ExtendedCode", TextItemType.String) { Symbol = "ExtendedCode", TrimStartSpace = false });
            this.SchemaList.Add(new TextItemSchema("IncomeType", TextItemType.Integer) { Symbol = "IncomeType" });
            this.SchemaList.Add(new TextItemSchema("Deletable", TextItemType.Integer) { Symbol = "Deletable" });
            this.SchemaList.Add(new TextItemSchema("Kana", TextItemType.String) { Symbol = "Kana", TrimStartSpace = false });
            this.SchemaList.Add(new TextItemSchema("Name", TextItemType.String) { Symbol = "Name", TrimStartSpace = false });
            this.SchemaList.Add(new TextItemSchema("FormalName", TextItemType.String) { Symbol = "FormalName", TrimStartSpace = false });
            this.SchemaList.Add(new TextItemSchema("DrCrMode", TextItemType.Integer) { Symbol = "DrCrMode" });
            this.SchemaList.Add(new TextItemSchema("DrTaxClassId", TextItemType.Integer) { Symbol = "DrTaxClassId" });
            this.SchemaList.Add(new TextItemSchema("CrTaxClassId", TextItemType.Integer) { Symbol = "CrTaxClassId" });
            this.SchemaList.Add(new TextItemSchema("ConnectionKmkId", TextItemType.Integer) { Symbol = "ConnectionKmkId" });
            this.SchemaList.Add(new TextItemSchema("UseMode", TextItemType.Integer) { Symbol = "UseMode" });
            this.SchemaList.Add(new TextItemSchema("DisplayMode", TextItemType.Integer) { Symbol = "DisplayMode" });
            this.SchemaList.Add(new TextItemSchema("TaxCalcMode", TextItemType.Integer) { Symbol = "TaxCalcMode" });
            this.SchemaList.Add(new TextItemSchema("TaxRoundMode", TextItemType.Integer) { Symbol = "TaxRoundMode" });
            this.SchemaList.Add(new TextItemSchema("ConstantVariableCostMode", TextItemType.Integer) { Symbol = "ConstantVariableCostMode" });
            // FixedCostRatio is the only Decimal item; every other non-string item is an integer,
            // including the converted enums and booleans.
            this.SchemaList.Add(new TextItemSchema("FixedCostRatio", TextItemType.Decimal) { Symbol = "FixedCostRatio" });
            this.SchemaList.Add(new TextItemSchema("TaxCategory", TextItemType.Integer) { Symbol = "TaxCategory" });
            this.SchemaList.Add(new TextItemSchema("HsId", TextItemType.Integer) { Symbol = "HsId" });
            this.SchemaList.Add(new TextItemSchema("CfPriorityMode", TextItemType.Integer) { Symbol = "CfPriorityMode" });
            this.SchemaList.Add(new TextItemSchema("DrCfDirectId", TextItemType.Integer) { Symbol = "DrCfDirectId" });
            this.SchemaList.Add(new TextItemSchema("CrCfDirectId", TextItemType.Integer) { Symbol = "CrCfDirectId" });
            this.SchemaList.Add(new TextItemSchema("DrCfIndirectId", TextItemType.Integer) { Symbol = "DrCfIndirectId" });
            this.SchemaList.Add(new TextItemSchema("CrCfIndirectId", TextItemType.Integer) { Symbol = "CrCfIndirectId" });
            this.SchemaList.Add(new TextItemSchema("PlCfIndirectId", TextItemType.Integer) { Symbol = "PlCfIndirectId" });
            this.SchemaList.Add(new TextItemSchema("DrFinancingId", TextItemType.Integer) { Symbol = "DrFinancingId" });
            this.SchemaList.Add(new TextItemSchema("CrFinancingId", TextItemType.Integer) { Symbol = "CrFinancingId" });
            this.SchemaList.Add(new TextItemSchema("VanishMode", TextItemType.Integer) { Symbol = "VanishMode" });

            // The three reserve items are read and written like any other integer field, so they
            // survive a round trip unchanged.
            this.SchemaList.Add(new TextItemSchema("Reserve1", TextItemType.Integer) { Symbol = "Reserve1" });
            this.SchemaList.Add(new TextItemSchema("Reserve2", TextItemType.Integer) { Symbol = "Reserve2" });
            this.SchemaList.Add(new TextItemSchema("Reserve3", TextItemType.Integer) { Symbol = "Reserve3" });
        }


        /// <summary>
        /// Returns the value to write for one item, found by the schema's ItemName. Enum fields are
        /// cast to int, and bool fields become 1 or 0, which are the integer forms SetValueToEntity
        /// expects back. Other fields are returned as they are.
        /// </summary>
        protected override object GetTargetItemValue(TextItemSchema schema, BEKmk targetData)
        {
          
            switch (schema.ItemName)
            {
                case "Id": return targetData.Id;
                case "KmkAttributeLinkNumber": return targetData.KmkAttributeLinkNumber;
                case "Code": return targetData.Code;
                case "ExtendedCode": return targetData.ExtendedCode;
                // IncomeType is read back as IncomeTypeFlags, so any combination of flag bits is
                // carried as a single integer and restored by the cast in SetValueToEntity.
                case "IncomeType": return (int)(targetData.IncomeType);
                // For example, a deletable entity writes 1, and a non-deletable one writes 0.
                case "Deletable": return targetData.Deletable ? 1 : 0;
                case "Kana": return targetData.Kana;
                case "Name": return targetData.Name;
                case "FormalName": return targetData.FormalName;
                case "DrCrMode": return (int)targetData.DrCrMode;
                case "DrTaxClassId": return targetData.DrTaxClassId;
                case "CrTaxClassId": return targetData.CrTaxClassId;
                case "ConnectionKmkId": return targetData.ConnectionKmkId;

                // The read side treats any nonzero value as true. A text value of 2 therefore
                // reads back as true and is written out again as 1.
                case "UseMode": return targetData.UseMode ? 1 : 0;
                case "DisplayMode": return targetData.DisplayMode ? 1 : 0;

                case "TaxCalcMode": return (int)targetData.TaxCalcMode;
                case "TaxRoundMode": return (int)targetData.TaxRoundMode;
                case "ConstantVariableCostMode": return (int)targetData.ConstantVariableCostMode;
                // Returned as decimal with no conversion. Its text form on read is parsed by
                // decimal.Parse.
                case "FixedCostRatio": return targetData.FixedCostRatio;
                case "TaxCategory": return (int)targetData.TaxCategory;
                case "HsId": return targetData.HsId;
                case "CfPriorityMode": return (int)targetData.CfPriorityMode;

                case "DrCfDirectId": return targetData.DrCfDirectId;
                case "CrCfDirectId": return targetData.CrCfDirectId;
                case "DrCfIndirectId": return targetData.DrCfIndirectId;
                case "CrCfIndirectId": return targetData.CrCfIndirectId;
                case "PlCfIndirectId": return targetData.PlCfIndirectId;

                case "DrFinancingId": return targetData.DrFinancingId;
                case "CrFinancingId": return targetData.CrFinancingId;
                case "VanishMode": return (int)targetData.VanishMode;

                case "Reserve1": return targetData.Reserve1;
                case "Reserve2": return targetData.Reserve2;
                case "Reserve3": return targetData.Reserve3;

            }
            // Reached only for an item name with no case above.
            return null;
        }


        /// <summary>
        /// Parses one item's text into the matching field of the entity. Integer and enum items go
        /// through int.Parse. Empty text, such as a blank field trimmed to "", throws a
        /// FormatException, and a number outside the int range throws an OverflowException. Either
        /// exception propagates to the caller. Enum casts do not check the number, so an integer
        /// with no named member is stored as it is. An item name with no case leaves the entity
        /// unchanged.
        /// </summary>
        protected override void SetValueToEntity(TextItem textItem, Acc.BusinessEntity.BEKmk targetEntity)
        {
            // Only trailing white space is removed. int.Parse still accepts leading white space,
            // so " 12" reads as 12 for Id. A Code of " A01  " is stored as " A01".
            string text = textItem.Text.TrimEnd();
            switch (textItem.Schema.ItemName)
            {
                case "Id":
                    targetEntity.Id = int.Parse(text);
                    break;

                case "KmkAttributeLinkNumber":
                    targetEntity.KmkAttributeLinkNumber = int.Parse(text);
                    break;


                case "Code":
                    targetEntity.Code = text;
                    break;
                case "ExtendedCode":
                    targetEntity.ExtendedCode = text;
                    break;
                case "IncomeType":
                    targetEntity.IncomeType = (IncomeTypeFlags)(int.Parse(text));
                    break;
                case "Deletable":
                    // Any nonzero number counts as true, and only 0 gives false.
                    targetEntity.Deletable = int.Parse(text) != 0;
                    break;
                case "Name":
                    targetEntity.Name = text;
                    break;
                case "FormalName":
                    targetEntity.FormalName = text;
                    break;
                case "Kana":
                    targetEntity.Kana = text;
                    break;
                case "DrCrMode":
                    // The cast is unchecked, so the parsed number is stored even if DrCrMode has
                    // no member with that value; the same holds for the other enum fields below.
                    targetEntity.DrCrMode = (DrCrMode)(int.Parse(text));
                    break;
                case "DrTaxClassId":
                    targetEntity.DrTaxClassId = int.Parse(text);
                    break;
                case "CrTaxClassId":
                    targetEntity.CrTaxClassId = int.Parse(text);
                    break;
                case "ConnectionKmkId":
                    targetEntity.ConnectionKmkId = int.Parse(text);
                    break;

                case "UseMode":
                    // The same nonzero rule as Deletable applies to UseMode and DisplayMode.
                    targetEntity.UseMode = int.Parse(text) != 0;
                    break;
                case "DisplayMode":
                    targetEntity.DisplayMode = int.Parse(text) != 0;
                    break;
                case "TaxCalcMode":
                    targetEntity.TaxCalcMode = (TaxCalcMode)(int.Parse(text));
                    break;
                case "TaxRoundMode":
                    targetEntity.TaxRoundMode = (TaxRoundType)(int.Parse(text));
                    break;
                case "ConstantVariableCostMode":
                    targetEntity.ConstantVariableCostMode = (ConstantVariableCostMode)(int.Parse(text));
                    break;
                case "FixedCostRatio":
                    // decimal.Parse uses the current culture, so the decimal separator it accepts
                    // depends on the culture of the running thread.
                    targetEntity.FixedCostRatio = decimal.Parse(text);
                    break;
                case "TaxCategory":
                    targetEntity.TaxCategory = (TaxCategory)(int.Parse(text));
                    break;
                case "HsId":
                    targetEntity.HsId = int.Parse(text);
                    break;
                case "CfPriorityMode":
                    targetEntity.CfPriorityMode = (CfPriorityMode)(int.Parse(text));
                    break;
                case "DrCfDirectId":
                    targetEntity.DrCfDirectId = int.Parse(text);
                    break;
                case "CrCfDirectId":
                    targetEntity.CrCfDirectId = int.Parse(text);
                    break;
                case "DrCfIndirectId":
                    targetEntity.DrCfIndirectId = int.Parse(text);
                    break;
                case "CrCfIndirectId":
                    targetEntity.CrCfIndirectId = int.Parse(text);
                    break;
                case "PlCfIndirectId":
                    targetEntity.PlCfIndirectId = int.Parse(text);
                    break;
                case "DrFinancingId":
                    targetEntity.DrFinancingId = int.Parse(text);
                    break;
                case "CrFinancingId":
                    targetEntity.CrFinancingId = int.Parse(text);
                    break;
                case "VanishMode":
                    targetEntity.VanishMode = (VanishMode)(int.Parse(text));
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
            }
        }

        /// <summary>
        /// Loads the entities to transfer by passing a condition that holds only this instance's
        /// Pattern to Find. The result is returned as is, with no checks of its own.
        /// </summary>
        protected override BusinessEntityResult<List<BEKmk>> ReadTargetDataForDatabase()
        {
            var Condition = new BEKmkCondition();
            Condition.Pattern = this.Pattern;
            return BCFactory.Instance.CreateBCKmk().Find(Condition);
        }
    }
}
