/*
 * Transfers the output settings of valuation accounts through a flat text file. Each row carries
 * an id, a book type and five ValuationDisplayType settings. SetTextFileSchema declares seven
 * integer columns. GetTargetItemValue writes the book type and each display setting as integers,
 * and SetValueToEntity casts them back. ReadTargetDataForDatabase calls Find with a null argument
 * on the valuation output component. UpdateCore passes the list to the annual-update internal
 * operation together with a flag that is true when the area is not new.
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
	/// 評価勘定の出力方法の引継ぎ処理を定義します。
	/// </summary>
	internal class TransferDetailValuationOut : SimpleTransferDetailBase<BEValuationOut> {
		#region Property & Field

		public override string ProgressDetails {
			get {
				return "集計設定(評価勘定の出力方法)を登録中...";
			}
		}

		protected override string TargetTableName {
			get {
				return BEValuationOut.Schema.TableName;
			}
		}
		#endregion
		#region Private Methods

		protected override void SetTextFileSchema() {
			// All seven columns are Integer, so no column here sets TrimStartSpace.
			SchemaList.Add( new TextItemSchema( BEValuationOut.Schema.ColName.Id, TextItemType.Integer ) { Symbol = BEValuationOut.Schema.ColName.Id } );
			SchemaList.Add( new TextItemSchema( BEValuationOut.Schema.ColName.BookType, TextItemType.Integer ) { Symbol = BEValuationOut.Schema.ColName.BookType } );
			SchemaList.Add( new TextItemSchema( BEValuationOut.Schema.ColName.Kasidaore, TextItemType.Integer ) { Symbol = BEValuationOut.Schema.ColName.Kasidaore } );
			SchemaList.Add( new TextItemSchema( BEValuationOut.Schema.ColName.Genka, TextItemType.Integer ) { Symbol = BEValuationOut.Schema.ColName.Genka } );
			SchemaList.Add( new TextItemSchema( BEValuationOut.Schema.ColName.Genson, TextItemType.Integer ) { Symbol = BEValuationOut.Schema.ColName.Genson } );
			SchemaList.Add( new TextItemSchema( BEValuationOut.Schema.ColName.MGenka, TextItemType.Integer ) { Symbol = BEValuationOut.Schema.ColName.MGenka } );
			SchemaList.Add( new TextItemSchema( BEValuationOut.Schema.ColName.MGenson, TextItemType.Integer ) { Symbol = BEValuationOut.Schema.ColName.MGenson } );
		}

		protected override object GetTargetItemValue( TextItemSchema schema, BEValuationOut targetData ) {
			switch ( schema.ItemName ) {
				// エンティティにあって、かつ出力各対象とする項目 出力に際して編集が必要な項目はSetdataセクションで変換する
				case BEValuationOut.Schema.ColName.Id:
					return targetData.Id;
				case BEValuationOut.Schema.ColName.BookType:
					// Enum values are written as their underlying integers, and SetValueToEntity
					// casts the same integers back. Renumbering BookType or ValuationDisplayType
					// would therefore change the meaning of files already written.
					return (int) targetData.BookType;
				case BEValuationOut.Schema.ColName.Kasidaore:
					return (int) targetData.Kasidaore;
				case BEValuationOut.Schema.ColName.Genka:
					return (int) targetData.Genka;
				case BEValuationOut.Schema.ColName.Genson:
					return (int) targetData.Genson;
				case BEValuationOut.Schema.ColName.MGenka:
					return (int) targetData.MGenka;
				case BEValuationOut.Schema.ColName.MGenson:
					return (int) targetData.MGenson;
				default:
					return null;
			}
		}

		/// <summary>
		/// 指定されたエリアのデータベースから処理対象のデータを取得する。
		/// </summary>
		/// <returns>処理対象データのリスト<see cref="BEValuationOut"/>を含む結果オブジェクト</returns>
		protected override BusinessEntityResult<List<BEValuationOut>> ReadTargetDataForDatabase() {
			// The business component's result is returned as is, with no filtering on this side.
			return BCFactory.Instance.CreateBCValuationOut().Find( null );
		}

		protected override void SetValueToEntity( TextItem textItem, BEValuationOut targetEntity ) {
			// Fields are trimmed at the end before parsing. int.Parse rejects empty or non-numeric
			// text with a FormatException.
			string textString = textItem.Text.TrimEnd();
			switch ( textItem.Schema.ItemName ) {
				case BEValuationOut.Schema.ColName.Id:
					targetEntity.Id = int.Parse( textString );
					break;
				case BEValuationOut.Schema.ColName.BookType:
					targetEntity.BookType = (BookType) int.Parse( textString );
					break;
				case BEValuationOut.Schema.ColName.Kasidaore:
					// Enum casts in C# do not validate, so a number outside ValuationDisplayType
					// is stored unchanged; for example, 99 becomes (ValuationDisplayType)99.
					targetEntity.Kasidaore = (ValuationDisplayType) int.Parse( textString );
					break;
				case BEValuationOut.Schema.ColName.Genka:
					targetEntity.Genka = (ValuationDisplayType) int.Parse( textString );
					break;
				case BEValuationOut.Schema.ColName.Genson:
					targetEntity.Genson = (ValuationDisplayType) int.Parse( textString );
					break;
				case BEValuationOut.Schema.ColName.MGenka:
					targetEntity.MGenka = (ValuationDisplayType) int.Parse( textString );
					break;
				case BEValuationOut.Schema.ColName.MGenson:
					targetEntity.MGenson = (ValuationDisplayType) int.Parse( textString );
					break;
			}
		}

		/// <summary>
		/// 引き継ぎの最終更新処理を行う。
		/// 評価勘定の出力方法 - 出力会社と相手先会社の両方で行う。
		/// </summary>
		/// <param name="targetEntityList">処理対象のエンティティリスト</param>
		/// <param name="methodContext">引継ぎ処理の処理用データ</param>
		/// <returns>更新成功 - 更新処理成功結果クラス　更新失敗 - エラー発生結果クラス</returns>
		protected override BusinessResult UpdateCore( List<BEValuationOut> targetEntityList, BCTransferMethodContextBase methodContext ) {
			// 評価勘定の出力方法/登録(年度更新用)
			// 出力会社と相手先会社の両方で行う
			return BCFactory.Instance.CreateBCValuationOutInternal().UpdateAnnual_Internal( targetEntityList, ( methodContext.NewDataArea == false ) );
		}
		#endregion
	}
}
