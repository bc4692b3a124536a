/*
 * Shared text conversion for BEDateZanFCInfo transfers, used by the dated-balance and
 * beginning-balance steps. SetTextFileSchema fixes twenty columns, and GetTargetItemValue and
 * SetValueToEntity convert each column by its item name. Subclasses supply only the database read
 * and update. A column added to the schema needs a case in both switches: without one it is
 * written as null and ignored on read.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.TextFileTools;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// The table name and column layout defined here are the same for every subclass.
	/// </summary>
	internal abstract class TransferDetailDateZanFCInfoBase : SimpleTransferDetailBase<BEDateZanFCInfo>
	{
		protected override string TargetTableName { get { return "DateZanFCInfo"; } }

		protected override void SetTextFileSchema()
		{
			// テキストファイルデータ定義の作成
			SchemaList.Add( new TextItemSchema( "Id", TextItemType.Integer ) { Symbol = "Id" } );
			// Date is stored as the int value of IntDate, and enum columns are stored as their
			// underlying int in the same way.
			SchemaList.Add( new TextItemSchema( "Date", TextItemType.Integer ) { Symbol = "Date" } );
			SchemaList.Add( new TextItemSchema( "JournalClass", TextItemType.Integer ) { Symbol = "JournalClass" } );
			SchemaList.Add( new TextItemSchema( "DateClass", TextItemType.Integer ) { Symbol = "DateClass" } );
			SchemaList.Add( new TextItemSchema( "ManageClass", TextItemType.Integer ) { Symbol = "ManageClass" } );
			SchemaList.Add( new TextItemSchema( "BuId", TextItemType.Integer ) { Symbol = "BuId" } );
			SchemaList.Add( new TextItemSchema( "KmkId", TextItemType.Integer ) { Symbol = "KmkId" } );
			SchemaList.Add( new TextItemSchema( "HojoId", TextItemType.Integer ) { Symbol = "HojoId" } );
			SchemaList.Add( new TextItemSchema( "TaxClassId", TextItemType.Integer ) { Symbol = "TaxClassId" } );
			// The amount columns, including the foreign-currency ones below, are Decimal. They are
			// parsed with decimal.Parse, which uses the current culture's number format, so the
			// decimal separator in the file must match that culture.
			SchemaList.Add( new TextItemSchema( "DrMoney", TextItemType.Decimal ) { Symbol = "DrMoney" } );
			SchemaList.Add( new TextItemSchema( "CrMoney", TextItemType.Decimal ) { Symbol = "CrMoney" } );
			SchemaList.Add( new TextItemSchema( "DrTaxMoney", TextItemType.Decimal ) { Symbol = "DrTaxMoney" } );
			SchemaList.Add( new TextItemSchema( "CrTaxMoney", TextItemType.Decimal ) { Symbol = "CrTaxMoney" } );
			SchemaList.Add( new TextItemSchema( "HsId", TextItemType.Integer ) { Symbol = "HsId" } );
			SchemaList.Add( new TextItemSchema( "CombinationMode", TextItemType.Integer ) { Symbol = "CombinationMode" } );
			// ForeignCurrencyId and the four FC amounts hold the foreign-currency side alongside
			// the base amounts above.
			SchemaList.Add( new TextItemSchema( "ForeignCurrencyId", TextItemType.Integer ) { Symbol = "ForeignCurrencyId" } );
			SchemaList.Add( new TextItemSchema( "DrFCMoney", TextItemType.Decimal ) { Symbol = "DrFCMoney" } );
			SchemaList.Add( new TextItemSchema( "CrFCMoney", TextItemType.Decimal ) { Symbol = "CrFCMoney" } );
			SchemaList.Add( new TextItemSchema( "DrFCTaxMoney", TextItemType.Decimal ) { Symbol = "DrFCTaxMoney" } );
			SchemaList.Add( new TextItemSchema( "CrFCTaxMoney", TextItemType.Decimal ) { Symbol = "CrFCTaxMoney" } );
		}

		protected override object GetTargetItemValue( TextItemSchema schema, BEDateZanFCInfo targetData )
		{
			switch ( schema.ItemName )
			{
				case "Id":
					return targetData.Id;

				case "Date":
					return (int)targetData.Date;

				case "JournalClass":
					return (int)targetData.JournalClass;

				case "DateClass":
					// DateClass is a plain int on the entity, so it is written without a cast.
					// JournalClass and ManageClass are enums and are cast to int.
					return targetData.DateClass;

				case "ManageClass":
					return (int)targetData.ManageClass;

				case "BuId":
					return targetData.BuId;

				case "KmkId":
					return targetData.KmkId;

				case "HojoId":
					return targetData.HojoId;

				case "TaxClassId":
					return targetData.TaxClassId;

				case "DrMoney":
					return targetData.DrMoney;

				case "CrMoney":
					return targetData.CrMoney;

				case "DrTaxMoney":
					return targetData.DrTaxMoney;

				case "CrTaxMoney":
					return targetData.CrTaxMoney;

				case "HsId":
					return targetData.HsId;

				case "CombinationMode":
					return (int)targetData.CombinationMode;

				case "ForeignCurrencyId":
					return targetData.ForeignCurrencyId;

				case "DrFCMoney":
					return targetData.DrFCMoney;

				case "CrFCMoney":
					return targetData.CrFCMoney;

				case "DrFCTaxMoney":
					return targetData.DrFCTaxMoney;

				case "CrFCTaxMoney":
					return targetData.CrFCTaxMoney;
			}
			// A name with no case returns null instead of throwing.
			return null;
		}

		protected override void SetValueToEntity( TextItem textItem, BEDateZanFCInfo targetEntity )
		{
			// Trailing padding is trimmed first. Empty or non-numeric text makes int.Parse or
			// decimal.Parse throw FormatException, and that stops the conversion of the row.
			string _value = textItem.Text.TrimEnd();
			switch ( textItem.Schema.ItemName )
			{
				case "Id":
					targetEntity.Id = int.Parse( _value );
					break;

				case "Date":
					// The int is cast straight back to IntDate and the enums below, with no check
					// that the value is defined.
					targetEntity.Date = (IntDate)int.Parse( _value );
					break;

				case "JournalClass":
					targetEntity.JournalClass = (JournalClass)int.Parse( _value );
					break;

				case "DateClass":
					targetEntity.DateClass = int.Parse( _value );
					break;

				case "ManageClass":
					targetEntity.ManageClass = (ManageClass)int.Parse( _value );
					break;

				case "BuId":
					targetEntity.BuId = int.Parse( _value );
					break;

				case "KmkId":
					targetEntity.KmkId = int.Parse( _value );
					break;

				case "HojoId":
					targetEntity.HojoId = int.Parse( _value );
					break;

				case "TaxClassId":
					targetEntity.TaxClassId = int.Parse( _value );
					break;

				case "DrMoney":
					targetEntity.DrMoney = decimal.Parse( _value );
					break;

				case "CrMoney":
					targetEntity.CrMoney = decimal.Parse( _value );
					break;

				case "DrTaxMoney":
					targetEntity.DrTaxMoney = decimal.Parse( _value );
					break;

				case "CrTaxMoney":
					targetEntity.CrTaxMoney = decimal.Parse( _value );
					break;

				case "HsId":
					targetEntity.HsId = int.Parse( _value );
					break;

				case "CombinationMode":
					// An int with no matching CombinationMode member is still stored, because the
					// enum cast does not validate it.
					targetEntity.CombinationMode = (CombinationMode)int.Parse( _value );
					break;

				case "ForeignCurrencyId":
					targetEntity.ForeignCurrencyId = int.Parse( _value );
					break;

				case "DrFCMoney":
					targetEntity.DrFCMoney = decimal.Parse( _value );
					break;

				case "CrFCMoney":
					targetEntity.CrFCMoney = decimal.Parse( _value );
					break;

				case "DrFCTaxMoney":
					targetEntity.DrFCTaxMoney = decimal.Parse( _value );
					break;

				case "CrFCTaxMoney":
					targetEntity.CrFCTaxMoney = decimal.Parse( _value );
					break;
			}
		}
	}
}
