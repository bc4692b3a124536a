/*
 * Three handlers map the header, layout and edit lists of a cash-flow pattern to and from text
 * file rows. Each one declares its column schema and reads a column's value off an entity for
 * output. It parses a right-trimmed text field back into an entity, picks its own list out of the
 * shared BEXCashFlow bundle list, and merges parsed rows back into that list. The header handler
 * appends a new bundle that holds only its header list, while the layout and edit handlers assign
 * into element 0. Because of that, the header merge must already have run before theirs, or they
 * throw.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.TextFileTools;
using System.Collections;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// キャッシュ・フローパターン登録処理（ヘッダー情報）
    /// </summary>
    internal class TransferDetailCoreCashFlowHeader : XTransferDetailCoreBase<BECashFlowHeader>
    {

        protected override string TargetTableName
        {
            get { return "CashFlowHeader"; }
        }
        
        /// <summary>
        /// Item names must match the case labels in GetTargetItemValue and SetValueToEntity,
        /// because a name with no matching case yields null on output and is ignored on input.
        /// </summary>
        protected override void SetTextFileSchema()
        {
            SchemaList.Add(new TextItemSchema("Id", TextItemType.Integer) { Symbol = "Id" });
            // Name is the only text column of the header; TrimStartSpace is turned off for it, and
            // SetValueToEntity trims only its end.
            SchemaList.Add(new TextItemSchema("Name", TextItemType.FixedString) { Symbol = "Name", TrimStartSpace = false });
            //業務的なカラム移行対象
            SchemaList.Add(new TextItemSchema("TitleSetId", TextItemType.Integer) { Symbol = "TitleSetId" });
            SchemaList.Add(new TextItemSchema("Pattern", TextItemType.Integer) { Symbol = "Pattern" });
            SchemaList.Add(new TextItemSchema("Version", TextItemType.Integer) { Symbol = "Version" });
        }

        protected override object GetTargetItemValue(TextItemSchema schema, BECashFlowHeader targetData)
        {
            switch (schema.ItemName)
            {
                case "Id": return targetData.Id;
                case "Name": return targetData.Name;
                //業務的なカラム移行対象
                case "TitleSetId": return targetData.TitleSetId;
                case "Pattern": return targetData.Pattern;
                case "Version": return targetData.Version;
            }
            // Reached only for an item name with no case above.
            return null;
        }

        /// <summary>
        /// Casts the shared collection to the bundle list and returns element 0's header list;
        /// another list type throws InvalidCastException and an empty list throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        protected override List<BECashFlowHeader> ComvertList(IList collection)
        {
            return ((List<TransferDetailCashFlowPattern.BEXCashFlow>)collection)[0].HeaderList;
        }
        
        protected override void SetValueToEntity(TextItem textItem, BECashFlowHeader targetEntity)
        {
            // TrimEnd with an empty array removes trailing white space only, so a padded field
            // such as "12   " becomes "12", while leading spaces in a text column stay.
            string rtrimChars = textItem.Text.TrimEnd(System.Array.Empty<char>());

            string itemName = textItem.Schema.ItemName;
            switch (itemName)
            {
                // int.Parse throws FormatException for a blank or non-numeric field and
                // OverflowException for a value outside the int range.
                case "Id": targetEntity.Id = int.Parse(rtrimChars); break;
                case "Name": targetEntity.Name = rtrimChars; break;
                //業務的なカラム移行対象
                case "TitleSetId": targetEntity.TitleSetId = int.Parse(rtrimChars); break;
                case "Pattern": targetEntity.Pattern = int.Parse(rtrimChars); break;
                case "Version": targetEntity.Version = int.Parse(rtrimChars); break;
            }
        }

        protected override void MergeXEntity(List<BECashFlowHeader> targetEntityList, IList beXEntityList)
        {
            // LayoutList and EditList start out null in this new bundle and are filled only by the
            // other two handlers' MergeXEntity.
            var list = (List<TransferDetailCashFlowPattern.BEXCashFlow>)beXEntityList;

            var newData = new TransferDetailCashFlowPattern.BEXCashFlow()
                {
                    HeaderList = targetEntityList
                };
            // Appends rather than replacing, so each call adds another bundle, while the other
            // handlers and UpdateCore look only at index 0.
            list.Add(newData);
        }
    }

    /// <summary>
    /// キャッシュ・フローパターン登録処理（レイアウト）
    /// </summary>
    internal class TransferDetailCoreCashFlowLayout : XTransferDetailCoreBase<BECashFlowLayout>
    {

        protected override string TargetTableName
        {
            get { return "CashFlowLayout"; }
        }

        protected override void SetTextFileSchema()
        {
            SchemaList.Add(new TextItemSchema("Id", TextItemType.Integer) { Symbol = "Id" });
            SchemaList.Add(new TextItemSchema("CashFlowHeaderId", TextItemType.Integer) { Symbol = "CashFlowHeaderId" });
            SchemaList.Add(new TextItemSchema("OrderNumber", TextItemType.Integer) { Symbol = "OrderNumber" });
            SchemaList.Add(new TextItemSchema("AttributeType", TextItemType.Integer) { Symbol = "AttributeType" });
            SchemaList.Add(new TextItemSchema("DisplayItemType", TextItemType.Integer) { Symbol = "DisplayItemType" });
            SchemaList.Add(new TextItemSchema("ItemName", TextItemType.FixedString) { Symbol = "ItemName", TrimStartSpace = false });
            SchemaList.Add(new TextItemSchema("Indent", TextItemType.Integer) { Symbol = "Indent" });
            SchemaList.Add(new TextItemSchema("Pattern", TextItemType.Integer) { Symbol = "Pattern" });
            SchemaList.Add(new TextItemSchema("Version", TextItemType.Integer) { Symbol = "Version" });
        }

        protected override object GetTargetItemValue(TextItemSchema schema, BECashFlowLayout targetData)
        {
            switch (schema.ItemName)
            {
                case "Id": return targetData.Id;
                case "CashFlowHeaderId": return targetData.CashFlowHeaderId;
                case "OrderNumber": return targetData.OrderNumber;
                // Enum properties are written as their integer values to fit the Integer schema
                // type, and SetValueToEntity casts them back.
                case "AttributeType": return (int)targetData.AttributeType;
                case "DisplayItemType": return (int)targetData.DisplayItemType;
                case "ItemName": return targetData.ItemName;
                case "Indent": return (int)targetData.Indent;
                case "Pattern": return targetData.Pattern;
                case "Version": return targetData.Version;
            }
            return null;
        }

        protected override List<BECashFlowLayout> ComvertList(IList collection)
        {
            // Same element 0 lookup as the header handler, returning the layout list instead.
            return ((List<TransferDetailCashFlowPattern.BEXCashFlow>)collection)[0].LayoutList;
        }

        protected override void SetValueToEntity(TextItem textItem, BECashFlowLayout targetEntity)
        {
            string rtrimChars = textItem.Text.TrimEnd(System.Array.Empty<char>());

            string itemName = textItem.Schema.ItemName;
            switch (itemName)
            {
                case "Id": targetEntity.Id = int.Parse(rtrimChars); break;
                case "CashFlowHeaderId": targetEntity.CashFlowHeaderId = int.Parse(rtrimChars); break;
                case "OrderNumber": targetEntity.OrderNumber = int.Parse(rtrimChars); break;
                // The enum casts accept any int, including one with no named member, so for
                // example a field of "99" is stored unchecked.
                case "AttributeType": targetEntity.AttributeType = (CfAttributeType)int.Parse(rtrimChars); break;
                case "DisplayItemType": targetEntity.DisplayItemType = (FundsDisplayItemType)int.Parse(rtrimChars); break;
                case "ItemName": targetEntity.ItemName = rtrimChars; break;
                case "Indent": targetEntity.Indent = (IndentCount)int.Parse(rtrimChars); break;
                case "Pattern": targetEntity.Pattern = int.Parse(rtrimChars); break;
                case "Version": targetEntity.Version = int.Parse(rtrimChars); break;
            }
        }

        /// <summary>
        /// Assigns into element 0 instead of adding, so the list must already hold the bundle the
        /// header merge appended; an empty list throws ArgumentOutOfRangeException.
        /// </summary>
        protected override void MergeXEntity(List<BECashFlowLayout> targetEntityList, IList beXEntityList)
        {
            ((List<TransferDetailCashFlowPattern.BEXCashFlow>)beXEntityList)[0].LayoutList = targetEntityList;
        }
    }

    /// <summary>
    /// キャッシュ・フローパターン登録処理（編集）
    /// </summary>
    internal class TransferDetailCoreCashFlowEdit : XTransferDetailCoreBase<BECashFlowEdit>
    {

        protected override string TargetTableName
        {
            get { return "CashFlowEdit"; }
        }

        protected override void SetTextFileSchema()
        {
            SchemaList.Add(new TextItemSchema("Id", TextItemType.Integer) { Symbol = "Id" });
            SchemaList.Add(new TextItemSchema("CashFlowHeaderId", TextItemType.Integer) { Symbol = "CashFlowHeaderId" });
            SchemaList.Add(new TextItemSchema("CashFlowLayoutId", TextItemType.Integer) { Symbol = "CashFlowLayoutId" });
            SchemaList.Add(new TextItemSchema("OrderNumber", TextItemType.Integer) { Symbol = "OrderNumber" });
            SchemaList.Add(new TextItemSchema("EditItemType", TextItemType.Integer) { Symbol = "EditItemType" });
            SchemaList.Add(new TextItemSchema("ItemName", TextItemType.FixedString) { Symbol = "ItemName", TrimStartSpace = false });
            // InsertPositionCode is kept as text, unlike the id and order columns, so it is only
            // right-trimmed and never parsed as a number.
            SchemaList.Add(new TextItemSchema("InsertPositionCode", TextItemType.FixedString) { Symbol = "InsertPositionCode", TrimStartSpace = false });
        }

        protected override object GetTargetItemValue(TextItemSchema schema, BECashFlowEdit targetData)
        {
            switch (schema.ItemName)
            {
                case "Id": return targetData.Id;
                case "CashFlowHeaderId": return targetData.CashFlowHeaderId;
                case "CashFlowLayoutId": return targetData.CashFlowLayoutId;
                case "OrderNumber": return targetData.OrderNumber;
                case "EditItemType": return (int)targetData.EditItemType;
                case "ItemName": return targetData.ItemName;
                case "InsertPositionCode": return targetData.InsertPositionCode;
            }
            return null;
        }

        protected override List<BECashFlowEdit> ComvertList(IList collection)
        {
            // Returns the edit list of element 0, under the same cast and non-empty conditions as
            // the other handlers.
            return ((List<TransferDetailCashFlowPattern.BEXCashFlow>)collection)[0].EditList;
        }

        protected override void SetValueToEntity(TextItem textItem, BECashFlowEdit targetEntity)
        {
            string rtrimChars = textItem.Text.TrimEnd(System.Array.Empty<char>());

            string itemName = textItem.Schema.ItemName;
            switch (itemName)
            {
                case "Id": targetEntity.Id = int.Parse(rtrimChars); break;
                case "CashFlowHeaderId": targetEntity.CashFlowHeaderId = int.Parse(rtrimChars); break;
                case "CashFlowLayoutId": targetEntity.CashFlowLayoutId = int.Parse(rtrimChars); break;
                case "OrderNumber": targetEntity.OrderNumber = int.Parse(rtrimChars); break;
                // EditItemType is the only enum column here, written as int by GetTargetItemValue
                // and cast back without a range check.
                case "EditItemType": targetEntity.EditItemType = (CfEditItemType)int.Parse(rtrimChars); break;
                case "ItemName": targetEntity.ItemName = rtrimChars; break;
                case "InsertPositionCode": targetEntity.InsertPositionCode = rtrimChars; break;
            }
        }

        /// <summary>
        /// Replaces EditList of the bundle at index 0, under the same existing-element rule as the
        /// layout merge.
        /// </summary>
        protected override void MergeXEntity(List<BECashFlowEdit> targetEntityList, IList beXEntityList)
        {
            ((List<TransferDetailCashFlowPattern.BEXCashFlow>)beXEntityList)[0].EditList = targetEntityList;
        }
    }
}
