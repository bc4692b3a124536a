/*
 * Transfers the Hojo master table during an annual update, as one typed step of
 * SimpleTransferDetailBase<BEHojo>. SetTextFileSchema declares thirty-one text columns.
 * GetTargetItemValue turns an entity's fields into column values, and SetValueToEntity parses text
 * columns back, with the enums written as integers and read back by casting. UpdateCore hands the
 * list to the internal Hojo component, together with account, cash-flow, tax-class and Hs data
 * already held on the shared context, and then stores the updated list back on that context.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework.TextFileTools;
using TORMETO.Acc.MasterMaintenance;

namespace TORMETO.Acc.BusinessComponent
{
    class TransferDetailHojo : SimpleTransferDetailBase<BEHojo>
    {
        #region ITransferDetail メンバ


        public override string ProgressDetails
        {
            get 
            {
                return "マスターデータ(補助科目)を登録中...";
            }
        }

        /// <summary>
        /// Names Hojo as the table for this step, in the same way the department step returns Bu.
        /// </summary>
        protected override string TargetTableName
        {
            get
            {
                return "Hojo";
            }
        }

        /// <summary>
        /// The first argument of each schema is the key matched by the case labels in
        /// GetTargetItemValue and SetValueToEntity, so all three lists have to keep the same
        /// thirty-one names. A name missing from a switch is written as null, or skipped without
        /// notice on reading.
        /// </summary>
        protected override void SetTextFileSchema()
        {
            // The numeric columns come first: ids, tax settings, the Hs id, the cash-flow ids and
            // the reserve fields.
            SchemaList.Add(new TextItemSchema("Id", TextItemType.Integer) { Symbol = "Id" });
            SchemaList.Add(new TextItemSchema("HojoUnionId", TextItemType.Integer) { Symbol = "HojoUnionId" });
            SchemaList.Add(new TextItemSchema("KmkId", TextItemType.Integer) { Symbol = "KmkId" });
            SchemaList.Add(new TextItemSchema("DrTaxClassId", TextItemType.Integer) { Symbol = "DrTaxClassId" });
            SchemaList.Add(new TextItemSchema("CrTaxClassId", TextItemType.Integer) { Symbol = "CrTaxClassId" });
            // TaxCalcMode, TaxRoundMode and BankTransferMode are enums stored as Integer columns.
            // Their integer values, not their member names, travel through the text.
            SchemaList.Add(new TextItemSchema("TaxCalcMode", TextItemType.Integer) { Symbol = "TaxCalcMode" });
            SchemaList.Add(new TextItemSchema("TaxRoundMode", TextItemType.Integer) { Symbol = "TaxRoundMode" });
            SchemaList.Add(new TextItemSchema("BankTransferMode", TextItemType.Integer) { Symbol = "BankTransferMode" });
            SchemaList.Add(new TextItemSchema("HsId", TextItemType.Integer) { Symbol = "HsId" });
            SchemaList.Add(new TextItemSchema("DrCfDirectId", TextItemType.Integer) { Symbol = "DrCfDirectId" });
            SchemaList.Add(new TextItemSchema("CrCfDirectId", TextItemType.Integer) { Symbol = "CrCfDirectId" });
            SchemaList.Add(new TextItemSchema("DrCfIndirectId", TextItemType.Integer) { Symbol = "DrCfIndirectId" });
            SchemaList.Add(new TextItemSchema("CrCfIndirectId", TextItemType.Integer) { Symbol = "CrCfIndirectId" });
            SchemaList.Add(new TextItemSchema("PlCfIndirectId", TextItemType.Integer) { Symbol = "PlCfIndirectId" });
            SchemaList.Add(new TextItemSchema("Reserve1", TextItemType.Integer) { Symbol = "Reserve1" });
            SchemaList.Add(new TextItemSchema("Reserve2", TextItemType.Integer) { Symbol = "Reserve2" });
            SchemaList.Add(new TextItemSchema("Reserve3", TextItemType.Integer) { Symbol = "Reserve3" });
            // String columns set TrimStartSpace to false. SetValueToEntity trims only trailing
            // whitespace, so it does not remove leading characters of codes, names or addresses.
            SchemaList.Add(new TextItemSchema("Code", TextItemType.String) { Symbol = "Code", TrimStartSpace = false });
            SchemaList.Add(new TextItemSchema("ExtendedCode", TextItemType.String) { Symbol = "ExtendedCode", TrimStartSpace = false });
            SchemaList.Add(new TextItemSchema("Name", TextItemType.String) { Symbol = "Name", TrimStartSpace = false });
            SchemaList.Add(new TextItemSchema("Kana", TextItemType.String) { Symbol = "Kana", TrimStartSpace = false });
            SchemaList.Add(new TextItemSchema("FormalName", TextItemType.String) { Symbol = "FormalName", TrimStartSpace = false });
            SchemaList.Add(new TextItemSchema("FormalKana", TextItemType.String) { Symbol = "FormalKana", TrimStartSpace = false });
            SchemaList.Add(new TextItemSchema("ZipCode", TextItemType.String) { Symbol = "ZipCode", TrimStartSpace = false });
            SchemaList.Add(new TextItemSchema("Address1", TextItemType.String) { Symbol = "Address1", TrimStartSpace = false });
            SchemaList.Add(new TextItemSchema("Address2", TextItemType.String) { Symbol = "Address2", TrimStartSpace = false });
            SchemaList.Add(new TextItemSchema("Tel", TextItemType.String) { Symbol = "Tel", TrimStartSpace = false });
            SchemaList.Add(new TextItemSchema("Fax", TextItemType.String) { Symbol = "Fax", TrimStartSpace = false });
            // CloseDay and PayDay are declared Integer even though they sit among the string
            // columns, and they are parsed with int.Parse on reading.
            SchemaList.Add(new TextItemSchema("CloseDay", TextItemType.Integer) { Symbol = "CloseDay" });
            SchemaList.Add(new TextItemSchema("PayDay", TextItemType.Integer) { Symbol = "PayDay" });
            // CorporateMyNumber is a String column, so it is assigned as text rather than parsed,
            // and leading zeros in it are not lost in SetValueToEntity.
            SchemaList.Add(new TextItemSchema("CorporateMyNumber", TextItemType.String) { Symbol = "CorporateMyNumber", TrimStartSpace = false });
        }

        /// <summary>
        /// Maps one schema item to the entity value for output. The three enum fields are cast to
        /// int so they match what SetValueToEntity casts back, and a name without a case returns
        /// null.
        /// </summary>
        protected override object GetTargetItemValue(TextItemSchema schema, BEHojo targetData)
        {
            switch (schema.ItemName)
            {
                case "Id":
                    return targetData.Id;

                case "HojoUnionId":
                    return targetData.HojoUnionId;

                case "KmkId":
                    return targetData.KmkId;

                case "DrTaxClassId":
                    return targetData.DrTaxClassId;

                case "CrTaxClassId":
                    return targetData.CrTaxClassId;

                case "TaxCalcMode":
                    return (int)targetData.TaxCalcMode;

                case "TaxRoundMode":
                    return (int)targetData.TaxRoundMode;

                case "BankTransferMode":
                    return (int)targetData.BankTransferMode;

                case "HsId":
                    return targetData.HsId;

                case "DrCfDirectId":
                    return targetData.DrCfDirectId;

                case "CrCfDirectId":
                    return targetData.CrCfDirectId;

                case "DrCfIndirectId":
                    return targetData.DrCfIndirectId;

                case "CrCfIndirectId":
                    return targetData.CrCfIndirectId;

                case "PlCfIndirectId":
                    return targetData.PlCfIndirectId;

                case "Reserve1":
                    return targetData.Reserve1;

                case "Reserve2":
                    return targetData.Reserve2;

                case "Reserve3":
                    return targetData.Reserve3;

                case "Code":
                    return targetData.Code;

                case "ExtendedCode":
                    return targetData.ExtendedCode;

                case "Name":
                    return targetData.Name;

                case "Kana":
                    return targetData.Kana;

                case "FormalName":
                    return targetData.FormalName;

                case "FormalKana":
                    return targetData.FormalKana;

                case "ZipCode":
                    return targetData.ZipCode;

                case "Address1":
                    return targetData.Address1;

                case "Address2":
                    return targetData.Address2;

                case "Tel":
                    return targetData.Tel;

                case "Fax":
                    return targetData.Fax;

                case "CloseDay":
                    return targetData.CloseDay;

                case "PayDay":
                    return targetData.PayDay;

                case "CorporateMyNumber":
                    return targetData.CorporateMyNumber;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Reads the Hojo records by calling Find on the component with a null argument, and
        /// returns its result wrapper unchanged, errors included.
        /// </summary>
        protected override BusinessEntityResult<List<BEHojo>> ReadTargetDataForDatabase()
        {
            return BCFactory.Instance.CreateBCHojo().Find(null);
        }

        #endregion

        /// <summary>
        /// Fills one entity field from one parsed text item, with the text trimmed at the end only.
        /// Numeric fields use int.Parse, which throws on blank or non-numeric text and on values
        /// outside Int32, so one bad value ends the conversion. Unknown item names fall through
        /// with no effect.
        /// </summary>
        protected override void SetValueToEntity(TextItem textItem, BEHojo targetEntity)
        {
            string text = textItem.Text.TrimEnd();
            switch (textItem.Schema.ItemName)
            {
                case "Id":
                    targetEntity.Id = int.Parse(text);
                    break;
                case "HojoUnionId":
                    targetEntity.HojoUnionId = int.Parse(text);
                    break;
                case "KmkId":
                    targetEntity.KmkId = int.Parse(text);
                    break;
                case "DrTaxClassId":
                    targetEntity.DrTaxClassId = int.Parse(text);
                    break;
                case "CrTaxClassId":
                    targetEntity.CrTaxClassId = int.Parse(text);
                    break;
                case "TaxCalcMode":
                    // The enum casts check nothing: an integer with no defined member, for example
                    // 99, is stored as it is.
                    targetEntity.TaxCalcMode = (TaxCalcMode)int.Parse(text);
                    break;
                case "TaxRoundMode":
                    // The TaxRoundMode column is read into the TaxRoundType enum. The column name
                    // and the enum name differ, and the write side casts the same property back to
                    // int.
                    targetEntity.TaxRoundMode = (TaxRoundType)int.Parse(text);
                    break;
                case "BankTransferMode":
                    targetEntity.BankTransferMode = (BankTransferMode)int.Parse(text);
                    break;
                case "HsId":
                    targetEntity.HsId = int.Parse(text);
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
                case "Reserve1":
                    targetEntity.Reserve1 = int.Parse(text);
                    break;
                case "Reserve2":
                    targetEntity.Reserve2 = int.Parse(text);
                    break;
                case "Reserve3":
                    targetEntity.Reserve3 = int.Parse(text);
                    break;
                // String fields take the trimmed text directly, so an all-blank value becomes an
                // empty string after TrimEnd.
                case "Code":
                    targetEntity.Code = text;
                    break;
                case "ExtendedCode":
                    targetEntity.ExtendedCode = text;
                    break;
                case "Name":
                    targetEntity.Name = text;
                    break;
                case "Kana":
                    targetEntity.Kana = text;
                    break;
                case "FormalName":
                    targetEntity.FormalName = text;
                    break;
                case "FormalKana":
                    targetEntity.FormalKana = text;
                    break;
                case "ZipCode":
                    targetEntity.ZipCode = text;
                    break;
                case "Address1":
                    targetEntity.Address1 = text;
                    break;
                case "Address2":
                    targetEntity.Address2 = text;
                    break;
                case "Tel":
                    targetEntity.Tel = text;
                    break;
                case "Fax":
                    targetEntity.Fax = text;
                    break;
                case "CloseDay":
                    // CloseDay and PayDay are parsed as plain integers, with no range check on the
                    // day value.
                    targetEntity.CloseDay = int.Parse(text);
                    break;
                case "PayDay":
                    targetEntity.PayDay = int.Parse(text);
                    break;
                case "CorporateMyNumber":
                    targetEntity.CorporateMyNumber = text;
                    break;
            }
        }

        /// <summary>
        /// The second argument is true when methodContext.NewDataArea is false. The account,
        /// cash-flow, origin-area account, tax-class and Hs data are all read from the shared
        /// context at this point, so the steps that fill them have to run before this one for the
        /// call to see their results.
        /// </summary>
        protected override BusinessResult UpdateCore(List<BEHojo> targetEntityList, BCTransferMethodContextBase methodContext)
        {
            var result = BCFactory.Instance.CreateBCHojoInternal().UpdateAnnual_Internal(
                targetEntityList,
                !methodContext.NewDataArea,
                methodContext.UpdateDataAreaComp,
                methodContext.UpdateAreaKmkList,
                methodContext.UpdateAreaCashFlowItemList,
                methodContext.OriginAreaKmkList,
                methodContext.GetUpdateMasterTaxClass(),
                methodContext.UpdateTaxClassDictionary,
                methodContext.UpdateAreaHsList);

            // Target replaces UpdateAreaHojoList with no status check here, and the result is then
            // returned as is for the caller to judge.
            methodContext.UpdateAreaHojoList = result.Target;
            return result;
        }
    }
}
