/*
 * Moves list output pattern conditions between entities and fixed columns of a transfer text file.
 * SetTextFileSchema declares five columns. When writing, GetTargetItemValue supplies each column's
 * value. When reading, SetValueToEntity fills one entity field per column. ComvertList and
 * MergeXEntity both treat the shared collection as a List<BEListCondition>, and the entry core in
 * the same transfer reads and fills that same list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.TextFileTools;
using TORMETO.BusinessComponent;
using TORMETO.BusinessComponent.BCFramework;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using System.Collections;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// 集計設定(一覧表出力パターン)の中核引継ぎ処理を定義します。
	/// </summary>
	internal class TransferDetailCoreListCondition : XTransferDetailCoreBase<BEListCondition> {

		protected override string TargetTableName {
			get {
				// The same table name is returned by TransferDetailListCondition, the transfer
				// that registers this core.
				return BEListCondition.Schema.TableName;
			}
		}

		#region Private Methods

		protected override void SetTextFileSchema() {
			// Each column uses its column name as both item name and Symbol. Only Name, the single
			// string column, sets TrimStartSpace to false.
			SchemaList.Add( new TextItemSchema( BEListCondition.Schema.ColName.Id, TextItemType.Integer ) { Symbol = BEListCondition.Schema.ColName.Id } );
			SchemaList.Add( new TextItemSchema( BEListCondition.Schema.ColName.AreaUserId, TextItemType.Integer ) { Symbol = BEListCondition.Schema.ColName.AreaUserId } );
			SchemaList.Add( new TextItemSchema( BEListCondition.Schema.ColName.Type, TextItemType.Integer ) { Symbol = BEListCondition.Schema.ColName.Type } );
			SchemaList.Add( new TextItemSchema( BEListCondition.Schema.ColName.Name, TextItemType.String ) { Symbol = BEListCondition.Schema.ColName.Name, TrimStartSpace = false } );
			SchemaList.Add( new TextItemSchema( BEListCondition.Schema.ColName.Count, TextItemType.Integer ) { Symbol = BEListCondition.Schema.ColName.Count } );
		}

		protected override object GetTargetItemValue( TextItemSchema schema, BEListCondition targetData ) {
			switch ( schema.ItemName ) {
				case BEListCondition.Schema.ColName.Id:
					return targetData.Id;
				case BEListCondition.Schema.ColName.AreaUserId:
					return targetData.AreaUserId;
				case BEListCondition.Schema.ColName.Type:
					// Type is written as its underlying integer so that SetValueToEntity can cast
					// it back to ListConditionType.
					return (int) targetData.Type;
				case BEListCondition.Schema.ColName.Name:
					return targetData.Name;
				case BEListCondition.Schema.ColName.Count:
					return targetData.Count;
				default:
					// Any column name not matched above yields null.
					return null;
			}
		}

		protected override List<BEListCondition> ComvertList( System.Collections.IList collection ) {
			return (List<BEListCondition>) collection;
		}

		protected override void SetValueToEntity( TextItem textItem, BEListCondition targetEntity ) {
			// Trailing whitespace is removed before parsing. For example, "12  " becomes 12, while
			// an empty or non-numeric field makes int.Parse throw a FormatException.
			string textString = textItem.Text.TrimEnd();
			switch ( textItem.Schema.ItemName ) {
				case BEListCondition.Schema.ColName.Id:
					targetEntity.Id = int.Parse( textString );
					break;
				case BEListCondition.Schema.ColName.AreaUserId:
					targetEntity.AreaUserId = int.Parse( textString );
					break;
				case BEListCondition.Schema.ColName.Type:
					targetEntity.Type = (ListConditionType) int.Parse( textString );
					break;
				case BEListCondition.Schema.ColName.Name:
					targetEntity.Name = textString;
					break;
				case BEListCondition.Schema.ColName.Count:
					targetEntity.Count = int.Parse( textString );
					break;
			}

		}

		/// <summary>
		/// The parsed rows are appended to the caller's list in place rather than returned, which
		/// leaves the conditions there for the entry core to attach its rows to.
		/// </summary>
		protected override void MergeXEntity( List<BEListCondition> targetEntityList, System.Collections.IList beXEntityList ) {
			( (List<BEListCondition>) beXEntityList ).AddRange( targetEntityList );
		}
		#endregion
	}
}
