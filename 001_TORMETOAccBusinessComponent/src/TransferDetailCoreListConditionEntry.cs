/*
 * Handles the detail rows of list output pattern conditions. In the text file they are a table of
 * their own, but in memory each belongs to a condition's ListConditionEntryList. When writing,
 * ComvertList flattens the entry lists of all conditions into one list, and GetTargetItemValue
 * turns each row into seven columns. When reading, SetValueToEntity parses each column, and
 * MergeXEntity regroups the parsed rows under their parent conditions by ListConditionId. The
 * merge can only attach rows to conditions already in the shared list, and
 * TransferDetailListCondition registers the condition core before this one.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.TextFileTools;
using TORMETO.BusinessComponent;
using TORMETO.BusinessComponent.BCFramework;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// 集計設定(一覧表出力パターン明細)の中核引継ぎ処理を定義します。
	/// </summary>
	internal class TransferDetailCoreListConditionEntry : XTransferDetailCoreBase<BEListConditionEntry> {

		protected override string TargetTableName {
			get {
				return BEListConditionEntry.Schema.TableName;
			}
		}

		#region Private Methods

		protected override void SetTextFileSchema() {
			// Every column uses its column name as both item name and Symbol. EntryRemString is
			// the only string column and the only one that sets TrimStartSpace to false.
			SchemaList.Add( new TextItemSchema( BEListConditionEntry.Schema.ColName.ListConditionId, TextItemType.Integer ) { Symbol = BEListConditionEntry.Schema.ColName.ListConditionId } );
			SchemaList.Add( new TextItemSchema( BEListConditionEntry.Schema.ColName.PageNumber, TextItemType.Integer ) { Symbol = BEListConditionEntry.Schema.ColName.PageNumber } );
			SchemaList.Add( new TextItemSchema( BEListConditionEntry.Schema.ColName.ColumnNumber, TextItemType.Integer ) { Symbol = BEListConditionEntry.Schema.ColName.ColumnNumber } );
			SchemaList.Add( new TextItemSchema( BEListConditionEntry.Schema.ColName.EntryBuId, TextItemType.Integer ) { Symbol = BEListConditionEntry.Schema.ColName.EntryBuId } );
			SchemaList.Add( new TextItemSchema( BEListConditionEntry.Schema.ColName.EntryBuGroupId, TextItemType.Integer ) { Symbol = BEListConditionEntry.Schema.ColName.EntryBuGroupId } );
			SchemaList.Add( new TextItemSchema( BEListConditionEntry.Schema.ColName.EntryRemString, TextItemType.String ) { Symbol = BEListConditionEntry.Schema.ColName.EntryRemString, TrimStartSpace = false } );
			SchemaList.Add( new TextItemSchema( BEListConditionEntry.Schema.ColName.EntryHojoUnionId, TextItemType.Integer ) { Symbol = BEListConditionEntry.Schema.ColName.EntryHojoUnionId } );

		}

		protected override object GetTargetItemValue( TextItemSchema schema, BEListConditionEntry targetData ) {
			switch ( schema.ItemName ) {
				case BEListConditionEntry.Schema.ColName.ListConditionId:
					return targetData.ListConditionId;
				case BEListConditionEntry.Schema.ColName.PageNumber:
					return targetData.PageNumber;
				case BEListConditionEntry.Schema.ColName.ColumnNumber:
					return targetData.ColumnNumber;
				case BEListConditionEntry.Schema.ColName.EntryBuId:
					return targetData.EntryBuId;
				case BEListConditionEntry.Schema.ColName.EntryBuGroupId:
					return targetData.EntryBuGroupId;
				case BEListConditionEntry.Schema.ColName.EntryRemString:
					return targetData.EntryRemString;
				case BEListConditionEntry.Schema.ColName.EntryHojoUnionId:
					return targetData.EntryHojoUnionId;
				default:
					return null;
			}
		}

		protected override List<BEListConditionEntry> ComvertList( System.Collections.IList collection ) {
			// The shared collection holds parent conditions, not entries, so it is cast to the
			// condition list type.
			List<BEListCondition> tagetList = (List<BEListCondition>) collection;
			List<BEListConditionEntry> entryList = new List<BEListConditionEntry>();
			// Entries keep their parents' order, then their own order within each parent. For
			// example, condition A with a1 and a2 followed by condition B with b1 yields a1, a2,
			// b1.
			tagetList.ForEach( target => { entryList.AddRange( target.ListConditionEntryList ); } );
			return entryList;
		}

		protected override void SetValueToEntity( TextItem textItem, BEListConditionEntry targetEntity ) {
			// Trailing whitespace is trimmed before parsing, so a padded field such as "3   "
			// parses to 3. Empty text makes int.Parse throw.
			string textString = textItem.Text.TrimEnd();
			switch ( textItem.Schema.ItemName ) {
				case BEListConditionEntry.Schema.ColName.ListConditionId:
					targetEntity.ListConditionId = int.Parse( textString );
					break;
				case BEListConditionEntry.Schema.ColName.PageNumber:
					targetEntity.PageNumber = int.Parse( textString );
					break;
				case BEListConditionEntry.Schema.ColName.ColumnNumber:
					targetEntity.ColumnNumber = int.Parse( textString );
					break;
				case BEListConditionEntry.Schema.ColName.EntryBuId:
					targetEntity.EntryBuId = int.Parse( textString );
					break;
				case BEListConditionEntry.Schema.ColName.EntryBuGroupId:
					targetEntity.EntryBuGroupId = int.Parse( textString );
					break;
				case BEListConditionEntry.Schema.ColName.EntryRemString:
					targetEntity.EntryRemString = textString;
					break;
				case BEListConditionEntry.Schema.ColName.EntryHojoUnionId:
					targetEntity.EntryHojoUnionId = int.Parse( textString );
					break;
			}

		}

		/// <summary>
		/// Each condition's entry list is replaced by a new list of the rows whose ListConditionId
		/// equals its Id. For example, conditions 1 and 2 with rows for 1, 1 and 3 get two rows and
		/// an empty list, and the row for 3 is attached to no condition.
		/// </summary>
		protected override void MergeXEntity( List<BEListConditionEntry> targetEntityList, System.Collections.IList beXEntityList ) {
			( (List<BEListCondition>) beXEntityList ).ForEach( beListCondition => {
				beListCondition.ListConditionEntryList = targetEntityList.FindAll( target => target.ListConditionId == beListCondition.Id );
			} );
		}
		#endregion
	}

}
