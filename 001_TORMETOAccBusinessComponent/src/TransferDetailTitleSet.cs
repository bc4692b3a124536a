/*
 * Transfers report title sets through a flat text file. Each set carries an id, a book type, a
 * name and a title per statement section. SetTextFileSchema, GetTargetItemValue and
 * SetValueToEntity handle the columns and match them by name. UpdateCore first copies the incoming
 * list into the method context. If the area is not new, it then erases cash flow and financial
 * statement patterns. Last, it runs the annual title set update and leaves the updated list in the
 * method context.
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
	/// 集計設定(帳票タイトルセット)の引継ぎ処理を定義します。
	/// </summary>
	internal class TransferDetailTitleSet : SimpleTransferDetailBase<BETitleSet> {
		#region Property & Field

		public override string ProgressDetails {
			get {
				return "集計設定(帳票タイトルセット)を登録中...";
			}
		}

		protected override string TargetTableName {
			get {
				return BETitleSet.Schema.TableName;
			}
		}
		#endregion
		#region Private Methods

		protected override void SetTextFileSchema() {
			// There are eleven columns: Id and BookType as integers, and the other nine as strings
			// with TrimStartSpace set to false. CoverTitle is placed right after Name.
			SchemaList.Add( new TextItemSchema( BETitleSet.Schema.ColName.Id, TextItemType.Integer ) { Symbol = BETitleSet.Schema.ColName.Id } );
			SchemaList.Add( new TextItemSchema( BETitleSet.Schema.ColName.BookType, TextItemType.Integer ) { Symbol = BETitleSet.Schema.ColName.BookType } );
			SchemaList.Add( new TextItemSchema( BETitleSet.Schema.ColName.Name, TextItemType.String ) { Symbol = BETitleSet.Schema.ColName.Name, TrimStartSpace = false } );
			SchemaList.Add( new TextItemSchema( BETitleSet.Schema.ColName.CoverTitle, TextItemType.String ) { Symbol = BETitleSet.Schema.ColName.CoverTitle, TrimStartSpace = false } );
			SchemaList.Add( new TextItemSchema( BETitleSet.Schema.ColName.BSTitle, TextItemType.String ) { Symbol = BETitleSet.Schema.ColName.BSTitle, TrimStartSpace = false } );
			SchemaList.Add( new TextItemSchema( BETitleSet.Schema.ColName.PLTitle, TextItemType.String ) { Symbol = BETitleSet.Schema.ColName.PLTitle, TrimStartSpace = false } );
			SchemaList.Add( new TextItemSchema( BETitleSet.Schema.ColName.CRTitle, TextItemType.String ) { Symbol = BETitleSet.Schema.ColName.CRTitle, TrimStartSpace = false } );
			SchemaList.Add( new TextItemSchema( BETitleSet.Schema.ColName.SGTitle, TextItemType.String ) { Symbol = BETitleSet.Schema.ColName.SGTitle, TrimStartSpace = false } );
			SchemaList.Add( new TextItemSchema( BETitleSet.Schema.ColName.SETitle, TextItemType.String ) { Symbol = BETitleSet.Schema.ColName.SETitle, TrimStartSpace = false } );
			SchemaList.Add( new TextItemSchema( BETitleSet.Schema.ColName.NTTitle, TextItemType.String ) { Symbol = BETitleSet.Schema.ColName.NTTitle, TrimStartSpace = false } );
			SchemaList.Add( new TextItemSchema( BETitleSet.Schema.ColName.CFTitle, TextItemType.String ) { Symbol = BETitleSet.Schema.ColName.CFTitle, TrimStartSpace = false } );
		}

		protected override object GetTargetItemValue( TextItemSchema schema, BETitleSet targetData ) {
			// Cases are matched by column name, so their order here can differ from the schema
			// order with no effect.
			switch ( schema.ItemName ) {
				// エンティティにあって、かつ出力各対象とする項目 出力に際して編集が必要な項目はSetdataセクションで変換する
				case BETitleSet.Schema.ColName.Id:
					return targetData.Id;
				case BETitleSet.Schema.ColName.BookType:
					// BookType is written as its integer value and cast back in SetValueToEntity.
					return (int) targetData.BookType;
				case BETitleSet.Schema.ColName.Name:
					return targetData.Name;
				case BETitleSet.Schema.ColName.BSTitle:
					return targetData.BSTitle;
				case BETitleSet.Schema.ColName.PLTitle:
					return targetData.PLTitle;
				case BETitleSet.Schema.ColName.CRTitle:
					return targetData.CRTitle;
				case BETitleSet.Schema.ColName.SGTitle:
					return targetData.SGTitle;
				case BETitleSet.Schema.ColName.SETitle:
					return targetData.SETitle;
				case BETitleSet.Schema.ColName.NTTitle:
					return targetData.NTTitle;
				case BETitleSet.Schema.ColName.CoverTitle:
					return targetData.CoverTitle;
				case BETitleSet.Schema.ColName.CFTitle:
					return targetData.CFTitle;
				default:
					return null;
			}
		}

		/// <summary>
		/// 指定されたエリアのデータベースから処理対象のデータを取得する。
		/// </summary>
		/// <returns>処理対象データのリスト<see cref="BETitleSet"/>を含む結果オブジェクト</returns>
		protected override BusinessEntityResult<List<BETitleSet>> ReadTargetDataForDatabase() {
			return BCFactory.Instance.CreateBCTitleSet().Find( null );
		}

		protected override void SetValueToEntity( TextItem textItem, BETitleSet targetEntity ) {
			// Every field is trimmed at the end, so titles lose trailing spaces when read. Id and
			// BookType must hold integers or int.Parse throws.
			string textString = textItem.Text.TrimEnd();
			switch ( textItem.Schema.ItemName ) {
				case BETitleSet.Schema.ColName.Id:
					targetEntity.Id = int.Parse( textString );
					break;
				case BETitleSet.Schema.ColName.BookType:
					// The cast does not check that the number is a defined BookType value.
					targetEntity.BookType = (BookType)int.Parse( textString );
					break;
				case BETitleSet.Schema.ColName.Name:
					targetEntity.Name = textString;
					break;
				case BETitleSet.Schema.ColName.BSTitle:
					targetEntity.BSTitle = textString;
					break;
				case BETitleSet.Schema.ColName.PLTitle:
					targetEntity.PLTitle = textString;
					break;
				case BETitleSet.Schema.ColName.CRTitle:
					targetEntity.CRTitle = textString;
					break;
				case BETitleSet.Schema.ColName.SGTitle:
					targetEntity.SGTitle = textString;
					break;
				case BETitleSet.Schema.ColName.SETitle:
					targetEntity.SETitle = textString;
					break;
				case BETitleSet.Schema.ColName.NTTitle:
					targetEntity.NTTitle = textString;
					break;
				case BETitleSet.Schema.ColName.CoverTitle:
					targetEntity.CoverTitle = textString;
					break;
				case BETitleSet.Schema.ColName.CFTitle:
					targetEntity.CFTitle = textString;
					break;
			}
		}

		/// <summary>
		/// 引継ぎの最終更新処理を行う。
		/// 集計設定(帳票タイトルセット)/登録(年度更新用)を出力会社と相手先会社の両方で行う。
		/// </summary>
		/// <param name="targetEntityList">処理対象のエンティティリスト</param>
		/// <param name="methodContext">引継ぎ処理の処理用データ</param>
		/// <returns>更新成功-更新処理成功結果クラス　更新失敗-エラー発生結果クラス</returns>
		protected override BusinessResult UpdateCore( List<BETitleSet> targetEntityList, BCTransferMethodContextBase methodContext ) {

			// 引継ぎ元のデータリストを取っておく
			methodContext.OriginAreaTitleSetList = new List<BETitleSet>();
			// Each entity is cloned into a newly created list. The snapshot is therefore taken
			// before the erase and update steps below run, and it replaces any list the context
			// held before.
			targetEntityList.ForEach( target => { methodContext.OriginAreaTitleSetList.Add( target.Clone() ); } );

			// ビジネスコンポーネント内部用
			// 集計設定(キャッシュフロー勘定科目パターン)/バッチ削除
			// 集計設定(財務諸表科目パターン)/バッチ削除
			if ( methodContext.NewDataArea == false ) {
				// For an area that is not new, cash flow account patterns are erased first and
				// financial statement patterns second. The first erase that reports Error ends the
				// method with that result, and UpdateAreaTitleSetList is then left unassigned.
				var erroBusinessResult = BCFactory.Instance.CreateBCCashFlowPatternInternal().BatchErase_Internal();
				if ( erroBusinessResult.Status == BusinessStatus.Error ) {
					return erroBusinessResult;
				}
				// The second erase runs only after the first one did not report Error.
				erroBusinessResult = new BCFinancialStatementsPattern().BatchErase_Internal();
				if ( erroBusinessResult.Status == BusinessStatus.Error ) {
					return erroBusinessResult;
				}

			}

			// 集計設定(帳票タイトルセット)/登録(年度更新用)　出力会社と相手先会社の両方で行う
			var updateBussinessResult = new BCTitleSet().UpdateAnnual_Internal( targetEntityList, ( methodContext.NewDataArea == false ) );
			// The annual update is called with true exactly when the area is not new. Its Target
			// is stored in the context, and its result is returned whatever its status.
			methodContext.UpdateAreaTitleSetList = updateBussinessResult.Target;
			return updateBussinessResult;
		}
		#endregion
	}
}
