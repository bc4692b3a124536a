/*
 * Transfers consumption tax return setting items through a flat text file. SetTextFileSchema fixes
 * seven columns. GetTargetItemValue converts each entity field to a column value for writing, and
 * SetValueToEntity parses each column back into an entity field. ReadTargetDataForDatabase calls
 * Find with a null argument on the tax info business component, and UpdateCore writes the list
 * with its annual-update internal operation.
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
	/// 消費税申告書設定項目の引継ぎ処理を定義します。
	/// </summary>
	internal class TransferDetailTaxInfo : SimpleTransferDetailBase<BETaxInfo> {
		#region Property & Field

		public override string ProgressDetails {
			get {
				return "集計設定(消費税申告書設定項目)を登録中...";
			}
		}

		protected override string TargetTableName {
			get {
				return BETaxInfo.Schema.TableName;
			}
		}
		#endregion
		#region Private Methods

		protected override void SetTextFileSchema() {
			// ItemName and Text are the string columns and set TrimStartSpace to false. Money is
			// the only Decimal column; the rest are Integer.
			SchemaList.Add( new TextItemSchema( BETaxInfo.Schema.ColName.Id, TextItemType.Integer ) { Symbol = BETaxInfo.Schema.ColName.Id } );
			SchemaList.Add( new TextItemSchema( BETaxInfo.Schema.ColName.ItemName, TextItemType.String ) { Symbol = BETaxInfo.Schema.ColName.ItemName, TrimStartSpace = false } );
			SchemaList.Add( new TextItemSchema( BETaxInfo.Schema.ColName.DataType, TextItemType.Integer ) { Symbol = BETaxInfo.Schema.ColName.DataType } );
			SchemaList.Add( new TextItemSchema( BETaxInfo.Schema.ColName.Overwrite, TextItemType.Integer ) { Symbol = BETaxInfo.Schema.ColName.Overwrite } );
			SchemaList.Add( new TextItemSchema( BETaxInfo.Schema.ColName.Numeric, TextItemType.Integer ) { Symbol = BETaxInfo.Schema.ColName.Numeric } );
			SchemaList.Add( new TextItemSchema( BETaxInfo.Schema.ColName.Money, TextItemType.Decimal ) { Symbol = BETaxInfo.Schema.ColName.Money } );
			SchemaList.Add( new TextItemSchema( BETaxInfo.Schema.ColName.Text, TextItemType.String ) { Symbol = BETaxInfo.Schema.ColName.Text, TrimStartSpace = false } );
		}

		protected override object GetTargetItemValue( TextItemSchema schema, BETaxInfo targetData ) {
			switch ( schema.ItemName ) {
				// エンティティにあって、かつ出力各対象とする項目 出力に際して編集が必要な項目はSetdataセクションで変換する
				case BETaxInfo.Schema.ColName.Id:
					return targetData.Id;
				case BETaxInfo.Schema.ColName.ItemName:
					return targetData.ItemName;
				case BETaxInfo.Schema.ColName.DataType:
					// The enum is written as its integer value to match the cast in
					// SetValueToEntity.
					return (int) targetData.DataType;
				case BETaxInfo.Schema.ColName.Overwrite:
					// The boolean is encoded as 1 for true and 0 for false.
					return ( ( targetData.Overwrite == true ) ? 1 : 0 );
				case BETaxInfo.Schema.ColName.Numeric:
					return targetData.Numeric;
				case BETaxInfo.Schema.ColName.Money:
					return targetData.Money;
				case BETaxInfo.Schema.ColName.Text:
					return targetData.Text;
				default:
					return null;
			}
		}

		/// <summary>
		/// 指定されたエリアのデータベースから処理対象のデータを取得する。
		/// </summary>
		/// <returns>処理対象データのリスト<see cref="BETaxInfo"/>を含む結果オブジェクト</returns>
		protected override BusinessEntityResult<List<BETaxInfo>> ReadTargetDataForDatabase() {
			return BCFactory.Instance.CreateBCTaxInfo().Find( null );
		}

		protected override void SetValueToEntity( TextItem textItem, BETaxInfo targetEntity ) {
			// Trailing whitespace is removed first. Numeric columns then go through int.Parse or
			// decimal.Parse, which throw on empty or malformed text.
			string textString = textItem.Text.TrimEnd();
			switch ( textItem.Schema.ItemName ) {
				case BETaxInfo.Schema.ColName.Id:
					targetEntity.Id = int.Parse( textString );
					break;
				case BETaxInfo.Schema.ColName.ItemName:
					targetEntity.ItemName = textString;
					break;
				case BETaxInfo.Schema.ColName.DataType:
					// A C# enum cast accepts any integer, so a number outside TaxInfoDataType is
					// stored unchanged.
					targetEntity.DataType = (TaxInfoDataType) int.Parse( textString );
					break;
				case BETaxInfo.Schema.ColName.Overwrite:
					// Any nonzero integer reads back as true. For example, "1" and "2" give true
					// and "0" gives false.
					targetEntity.Overwrite = ( int.Parse( textString ) == 0 ) ? false : true;
					break;
				case BETaxInfo.Schema.ColName.Numeric:
					targetEntity.Numeric = int.Parse( textString );
					break;
				case BETaxInfo.Schema.ColName.Money:
					// decimal.Parse uses the current culture, so the decimal separator it accepts
					// depends on the thread's culture settings.
					targetEntity.Money = decimal.Parse( textString );
					break;
				case BETaxInfo.Schema.ColName.Text:
					targetEntity.Text = textString;
					break;
			}
		}

		/// <summary>
		/// 引き継ぎの最終更新処理を行う。
		/// 消費税申告書設定項目/登録(年度更新用)
		/// 出力会社と相手先会社の両方で行う。
		/// </summary>
		/// <param name="targetEntityList">処理対象のエンティティリスト</param>
		/// <param name="methodContext">引継ぎ処理の処理用データ</param>
		/// <returns>更新成功 - 更新処理成功結果クラス　更新失敗 - エラー発生結果クラス</returns>
		protected override BusinessResult UpdateCore( List<BETaxInfo> targetEntityList, BCTransferMethodContextBase methodContext ) {

			return BCFactory.Instance.CreateBCTaxInfoInternal().UpdateAnnual_Internal( targetEntityList );
		}
		#endregion
	}
}
