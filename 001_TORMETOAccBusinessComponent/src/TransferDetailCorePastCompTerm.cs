/*
 * Maps BEPastCompTerm entities to and from four integer text columns for the "PastCompTerm" table.
 * It is the first core that TransferDetailPastCompTerm registers. SetTextFileSchema fixes the
 * column names, and both switch statements match on those same names. MergeXEntity then appends
 * the parsed terms to the shared X-entity list that the month-range core reads afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.TextFileTools;

namespace TORMETO.Acc.BusinessComponent
{
	internal class TransferDetailCorePastCompTerm : XTransferDetailCoreBase<BEPastCompTerm>
	{
		protected override string TargetTableName
		{
			get { return "PastCompTerm"; }
		}

		protected override void SetTextFileSchema()
		{
			SchemaList.Add( new TextItemSchema( "Id", TextItemType.Integer ) { Symbol = "Id" } );
			SchemaList.Add( new TextItemSchema( "YearBefore", TextItemType.Integer ) { Symbol = "YearBefore" } );
			SchemaList.Add( new TextItemSchema( "StartDate", TextItemType.Integer ) { Symbol = "StartDate" } );
			SchemaList.Add( new TextItemSchema( "EndDate", TextItemType.Integer ) { Symbol = "EndDate" } );
		}

		protected override object GetTargetItemValue( TextItemSchema schema, BEPastCompTerm targetData )
		{
			switch ( schema.ItemName )
			{
				case "Id":
					return targetData.Id;

				case "YearBefore":
					// The enum and IntDate values are written as their underlying int, and
					// SetValueToEntity casts them back.
					return (int)targetData.YearBefore;

				case "StartDate":
					return (int)targetData.StartDate;

				case "EndDate":
					return (int)targetData.EndDate;
			}

			// A schema name with no case here yields null instead of throwing.
			return null;
		}

		protected override List<BEPastCompTerm> ComvertList( IList collection )
		{
			// This is a direct cast, so the collection must really be a List<BEPastCompTerm>; any
			// other list type throws InvalidCastException.
			return (List<BEPastCompTerm>)collection;
		}

		protected override void SetValueToEntity( TextItem textItem, BEPastCompTerm targetEntity )
		{
			// The trailing padding is trimmed before parsing. Empty or non-numeric text makes
			// int.Parse throw FormatException.
			var _value = textItem.Text.TrimEnd();
			switch ( textItem.Schema.ItemName )
			{
				case "Id":
					targetEntity.Id = int.Parse( _value );
					break;

				case "YearBefore":
					targetEntity.YearBefore = (YearBefore)int.Parse( _value );
					break;

				case "StartDate":
					targetEntity.StartDate = (IntDate)int.Parse( _value );
					break;

				case "EndDate":
					targetEntity.EndDate = (IntDate)int.Parse( _value );
					break;
			}
		}

		/// <summary>
		/// Appends the parsed terms to the shared list, where
		/// TransferDetailCorePastMonthRange.MergeXEntity later finds them.
		/// </summary>
		protected override void MergeXEntity( List<BEPastCompTerm> targetEntityList, IList beXEntityList )
		{
			( (List<BEPastCompTerm>)beXEntityList ).AddRange( targetEntityList );
		}
	}
}
