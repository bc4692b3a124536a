/*
 * Maps the header rows of financial statement patterns to and from text file rows through the
 * non-generic handler base. Because that base works with BusinessEntityBase and IList, each
 * override casts to the header entity or to the bundle list type. CreateEntity supplies the
 * BEFinancialStatementsHeader that the cast in SetValueToEntity expects. ComvertList picks the
 * header list from element 0 of the bundle list, and MergeXEntity appends a new bundle holding the
 * parsed headers.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.TextFileTools;
using System.Collections;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 日本標準貸借対照表パターン登録処理（ヘッダー情報）
    /// </summary>
    internal class TransferDetailCoreFinancialStatementsHeader : XTransferDetailCoreBase
    {
        protected override string TargetTableName
        {
            get { return "FinancialStatementsHeader"; }
        }

        protected override void SetTextFileSchema()
        {
            SchemaList.Add(new TextItemSchema("Id", TextItemType.Integer) { Symbol = "Id" });
            SchemaList.Add(new TextItemSchema("Name", TextItemType.FixedString) { Symbol = "Name", TrimStartSpace = false});
            //業務的なカラム移行対象
            SchemaList.Add(new TextItemSchema("TitleSetId", TextItemType.Integer) { Symbol = "TitleSetId" });
            SchemaList.Add(new TextItemSchema("Pattern", TextItemType.Integer) { Symbol = "Pattern" });
            SchemaList.Add(new TextItemSchema("Version", TextItemType.Integer) { Symbol = "Version" });
        }

        protected override object GetTargetItemValue(TextItemSchema schema, BusinessEntityBase targetData)
        {
            // Any entity other than BEFinancialStatementsHeader throws InvalidCastException here.
            var entity = (BEFinancialStatementsHeader)targetData;

            switch (schema.ItemName)
            {
                case "Id": return entity.Id;
                case "Name": return entity.Name;
                //業務的なカラム移行対象
                case "TitleSetId": return entity.TitleSetId;
                case "Pattern": return entity.Pattern;
                case "Version": return entity.Version;
            }
            // Reached only for an item name with no case above.
            return null;
        }

        protected override IList ComvertList(IList collection)
        {
            // Reads element 0 of the bundle list, so an empty list throws
            // ArgumentOutOfRangeException.
            return ((List<TransferDetailFinancialStatementsPattern.BEXFinancialStatements>)collection)[0].HeaderList;
        }

        protected override void SetValueToEntity(TextItem textItem, BusinessEntityBase targetEntity)
        {
            var entity = (BEFinancialStatementsHeader)targetEntity;

            // Only trailing white space is removed; int.Parse then throws on a blank or
            // non-numeric value in any Integer column.
            string rtrimChars = textItem.Text.TrimEnd(System.Array.Empty<char>());

            string itemName = textItem.Schema.ItemName;
            switch (itemName)
            {
                case "Id": entity.Id = int.Parse(rtrimChars); break;
                case "Name": entity.Name = rtrimChars; break;
                //業務的なカラム移行対象
                case "TitleSetId": entity.TitleSetId = int.Parse(rtrimChars); break;
                case "Pattern": entity.Pattern = int.Parse(rtrimChars); break;
                case "Version": entity.Version = int.Parse(rtrimChars); break;
            }
        }
        
        /// <summary>
        /// Adds a new bundle that carries only the header list and leaves any existing bundles
        /// untouched.
        /// </summary>
        protected override void MergeXEntity(IList targetEntityList, IList beXEntityList)
        {
            var newData = new TransferDetailFinancialStatementsPattern.BEXFinancialStatements
            {
                HeaderList = targetEntityList
            };

            beXEntityList.Add(newData);
        }

        protected override BusinessEntityBase CreateEntity()
        {
            return new BEFinancialStatementsHeader();
        }
    }
}
