/*
 * Maps BEPastMonthRange rows, which are the child ranges of each BEPastCompTerm, to and from nine
 * integer text columns. When writing, ComvertList flattens the ranges out of the term list. When
 * reading, MergeXEntity attaches the parsed ranges back to the terms already present in the shared
 * list, matching them by YearBefore. This relies on the term core having merged first, which
 * TransferDetailPastCompTerm arranges through the order in which it adds cores.
 */
using System.Collections;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.TextFileTools;

namespace TORMETO.Acc.BusinessComponent
{
	internal class TransferDetailCorePastMonthRange : XTransferDetailCoreBase<BEPastMonthRange>
	{
		protected override string TargetTableName
		{
			get { return "PastMonthRange"; }
		}

		protected override void SetTextFileSchema()
		{
			SchemaList.Add( new TextItemSchema( "Id", TextItemType.Integer ) { Symbol = "Id" } );
			SchemaList.Add( new TextItemSchema( "YearBefore", TextItemType.Integer ) { Symbol = "YearBefore" } );
			SchemaList.Add( new TextItemSchema( "Month", TextItemType.Integer ) { Symbol = "Month" } );
			SchemaList.Add( new TextItemSchema( "FromDate", TextItemType.Integer ) { Symbol = "FromDate" } );
			SchemaList.Add( new TextItemSchema( "ToDate", TextItemType.Integer ) { Symbol = "ToDate" } );
			SchemaList.Add( new TextItemSchema( "QuarterMode", TextItemType.Integer ) { Symbol = "QuarterMode" } );
			SchemaList.Add( new TextItemSchema( "HalfMode", TextItemType.Integer ) { Symbol = "HalfMode" } );
			SchemaList.Add( new TextItemSchema( "State", TextItemType.Integer ) { Symbol = "State" } );
			SchemaList.Add( new TextItemSchema( "OrderNumber", TextItemType.Integer ) { Symbol = "OrderNumber" } );
		}

		protected override object GetTargetItemValue( TextItemSchema schema, BEPastMonthRange targetData )
		{
			switch ( schema.ItemName )
			{
				case "Id":
					return targetData.Id;

				case "YearBefore":
					return (int)targetData.YearBefore;

				case "Month":
					return targetData.Month;

				case "FromDate":
					return (int)targetData.FromDate;

				case "ToDate":
					return (int)targetData.ToDate;

				case "QuarterMode":
					return (int)targetData.QuarterMode;

				case "HalfMode":
					return (int)targetData.HalfMode;

				case "State":
					// The bool State is written as 1 or 0 so that it fits an Integer column.
					return targetData.State ? 1 : 0;

				case "OrderNumber":
					return targetData.OrderNumber;
			}

			return null;
		}

		protected override List<BEPastMonthRange> ComvertList( IList collection )
		{
			// The incoming collection holds the parent terms, not ranges. Each term's
			// PastMonthRangeList is concatenated in order, so two terms with 12 ranges each give
			// 24 rows.
			List<BEPastCompTerm> tempList = (List<BEPastCompTerm>)collection;
			List<BEPastMonthRange> convertList = new List<BEPastMonthRange>();

			tempList.ForEach( target =>
			{
				convertList.AddRange( target.PastMonthRangeList );
			} );
			return convertList;
		}

		protected override void SetValueToEntity( TextItem textItem, BEPastMonthRange targetEntity )
		{
			var _value = textItem.Text.TrimEnd();
			switch ( textItem.Schema.ItemName )
			{
				case "Id":
					targetEntity.Id = int.Parse( _value );
					break;

				case "YearBefore":
					targetEntity.YearBefore = (YearBefore)int.Parse( _value );
					break;

				case "Month":
					targetEntity.Month = int.Parse( _value );
					break;

				case "FromDate":
					targetEntity.FromDate = (IntDate)int.Parse( _value );
					break;

				case "ToDate":
					targetEntity.ToDate = (IntDate)int.Parse( _value );
					break;

				case "QuarterMode":
					targetEntity.QuarterMode = (QuarterMode)int.Parse( _value );
					break;

				case "HalfMode":
					targetEntity.HalfMode = (HalfMode)int.Parse( _value );
					break;

				case "State":
					// Any nonzero value reads as true, so "2" becomes true and only "0" becomes
					// false.
					targetEntity.State = int.Parse( _value ) == 0 ? false : true;
					break;

				case "OrderNumber":
					targetEntity.OrderNumber = int.Parse( _value );
					break;
			}
		}

		/// <summary>
		/// Each term's PastMonthRangeList is replaced outright, not appended to. A range whose
		/// YearBefore matches no term is dropped.
		/// </summary>
		protected override void MergeXEntity( List<BEPastMonthRange> targetEntityList, IList beXEntityList )
		{
			( (List<BEPastCompTerm>)beXEntityList ).ForEach(
				delegate( BEPastCompTerm bePastCompTerm )
				{
					// BEPastCompTerm.YearBeforeより柔軟に対応
					bePastCompTerm.PastMonthRangeList = targetEntityList.FindAll(
						delegate( BEPastMonthRange target )
						{
							// A term with no matching ranges gets an empty list, because FindAll
							// returns an empty list rather than null.
							return ( target.YearBefore == bePastCompTerm.YearBefore );
						} );
				} );
		}
	}
}
