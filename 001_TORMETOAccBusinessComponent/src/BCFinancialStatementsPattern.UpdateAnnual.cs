/*
 * Performs bulk maintenance on the financial-statement area. It pads account codes under a lock,
 * erases all area tables, resolves a unique pattern name, and bulk-inserts headers, layouts, edit
 * rows and notes after remapping each header's title-set id from the old title-set master to the
 * new one. After the inserts, each table's session id generator is re-seeded from the largest
 * inserted id. Private helpers convert between edit rows and edit items, and run re-initialisation
 * scripts for the edit, notes and layout tables in that order. A nested factory hands out a
 * version-1-to-2 layout updater, which first renumbers standard-pattern layout rows and then
 * inserts new rows into the gaps for every header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// 決算書パターン｜ビジネスコンポーネント
	/// </summary>
	public partial class BCFinancialStatementsPattern :
		ContextBoundObject,
		IBCFinancialStatementsPatternInternal,
		IBCFinancialStatementsPattern
	{
		#region IBCFinancialStatementsPatternInternal Method

		/// <summary>
		/// 決算書エリア明細桁数を補正する処理(Internal)
		/// </summary>
		/// <param name="codeLength">変更後勘定科目コード桁数</param>
		[MethodException(ExceptionVerbType.Other, ErrCode = ErrCode + "612900")]
		[TransactionSupport(TransactionMode.Required)]
		AccBusinessResult IBCFinancialStatementsPatternInternal.AdjustCodeLength_Internal(int codeLength)
		{
			// This instance only seeds the context; result is replaced below by whatever
			// CheckConstraints returns, and that object is what the caller finally receives.
			AccBusinessResult result = new AccBusinessResult();

			// 処理コンテキスト作成
			BCFinancialStatementsPatternMethodContext context =
				new BCFinancialStatementsPatternMethodContext(result);

			#region メソッドコード設定

			//メソッドコードの設定
			context.MethodCode = MethodCode_AdjustCodeLength_Internal;
			#endregion

			#region 整合性チェック

			// The registered constraint is evaluated only by CheckConstraints, which runs after
			// the Lock call below, so the lock attempt always happens first.
			context.Constraints.Add(new ConstraintBeginAllLocks());

			#endregion

			// ロック処理
			BCCommonFactory.Instance.CreateBCSyncProcess().Lock(context.LockName);

			// The cast assumes CheckConstraints hands back the AccBusinessResult the context was
			// built with, since ExclusiveLockUser exists only on that type.
			result = (AccBusinessResult)context.CheckConstraints();
			if (result.Status == BusinessStatus.Error)
			{
				// On error the lock owner reported by the context is copied into the result so the
				// caller can see who holds it, and the method returns before any code is padded.
				result.ExclusiveLockUser = context.ExclusiveLockUser;
				return result;
			}

			// 変更後勘定科目コード桁数へ合わせて先頭がゼロ詰めされていない勘定科目コードを先頭ゼロ詰めします。
			DAFactory.Instance.CreateDAFinancialStatementsPattern().AdjustCodeLengthFillZero(codeLength);

			// ロック解除
			context.Unlock();

			return result;
		}

		#region データ削除

		/// <summary>
		/// 帳表・決算書のデータを全削除する処理(Internal)
		/// </summary>
		[MethodException(ExceptionVerbType.Erase, ErrCode = ErrCode + "701900")]
		[TransactionSupport(TransactionMode.Required)]
		public BusinessResult BatchErase_Internal()
		{
			// Unlike AdjustCodeLength_Internal, no lock or constraint check is taken before the
			// delete; the result is returned as created.
			BusinessResult result = new BusinessResult();

			// メソッドコンテキスト作成
			BCFinancialStatementsPatternMethodContext context = new BCFinancialStatementsPatternMethodContext(result);
			context.MethodCode = MethodCode_BatchErase_Internal;

			DAFinancialStatementsPattern daFinancialStatementsPattern = DAFactory.Instance.CreateDAFinancialStatementsPattern();

			// 全てのテーブルデータを削除
			daFinancialStatementsPattern.DeleteAllTableData();

			return result;
		}

		#endregion

		#region 一意なパターン名を取得

		/// <summary>
		/// 一意なパターン名を取得する処理(Internal)
		/// </summary>
		/// <param name="dataPattern">パターン</param>
		/// <returns>パターン名</returns>
		[MethodException(ExceptionVerbType.Find, ErrCode = ErrCode + "927900")]
		[TransactionSupport(TransactionMode.Supported)]
		BusinessStringResult IBCFinancialStatementsPatternInternal.GetUniquePatternName_Internal(int dataPattern)
		{
			// 処理コンテキストを作成
			BCFinancialStatementsPatternGetUniquePatternNameContext context =
				new BCFinancialStatementsPatternGetUniquePatternNameContext(
					MethodCode_GetUniquePatternName,
					dataPattern
				);

			// All work, including the use of dataPattern, happens inside the context; this method
			// adds nothing to its result.
			return context.ExecuteGetUniquePatternName();
		}

		#endregion

		#region 決算書エリア一括更新

		/// <summary>
		/// 決算書エリア一括更新処理(Internal)
		/// </summary>
		/// <param name="beHeaderList">ヘッダｰ情報</param>
		/// <param name="beLayoutList">レイアウト情報</param>
		/// <param name="beEditList">編集情報</param>
		/// <param name="beNotesList">注記情報</param>
		/// <param name="beOldTitleSetList">変更前タイトルセット情報</param>
		/// <param name="beNewTitleSetList">変更後タイトルセット情報</param>
		[MethodException(ExceptionVerbType.Other, ErrCode = ErrCode + "951900")]
		[TransactionSupport(TransactionMode.Required)]
		BusinessResult IBCFinancialStatementsPatternInternal.UpdateAnnual_Internal(
			List<BEFinancialStatementsHeader> beHeaderList,
			List<BEFinancialStatementsLayout> beLayoutList,
			List<BEFinancialStatementsEdit> beEditList,
			List<BEFinancialStatementsNotes> beNotesList,
			List<BETitleSet> beOldTitleSetList,
			List<BETitleSet> beNewTitleSetList)
		{
			// The result is returned untouched unless the title-set foreign key fails during the
			// inserts.
			BusinessResult result = new BusinessResult();

			//メソッドコンテキスト作成
			BCFinancialStatementsPatternMethodContext context = new BCFinancialStatementsPatternMethodContext(result);
			context.MethodCode = MethodCode_UpdateAnnual_Internal;

			// コンテキスト取得
			BPContext bpContext = CallContextAccessor.GetBPContext();

			// データベースの照合順序を取得
			DatabaseCollationType collationType = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(bpContext.DatabaseName).BusinessValue;
			// The database collation is passed on so that old and new title-set names are compared
			// the way the database itself compares them.
			Dictionary<int, int> titleSetIds = MergeTitleSetID(beOldTitleSetList, beNewTitleSetList, collationType);
			// Headers are changed in place, so the caller's header objects carry the new title-set
			// ids after this call.
			beHeaderList.ForEach((header) =>
			{
				// A header whose title set is absent from the map (its book type is not one of
				// the five types MergeTitleSetID handles, or no name matches) keeps its id; if
				// the new area lacks it, the insert reports constraint error 007.
				int id;
				if (titleSetIds.TryGetValue(header.TitleSetId, out id))
				{
					header.TitleSetId = id;
				}
			});

			#region 決算書エリア更新処理
			DAFinancialStatementsPattern dao = DAFactory.Instance.CreateDAFinancialStatementsPattern();
			try
			{
				// investValue is a scratch value threaded through the four inserts: the out calls
				// overwrite whatever the previous call left, and it is not read afterwards here.
				int investValue = 0;

				// 決算書エリアデータを登録
				dao.BatchInsert_Header(beHeaderList, ref investValue);
				dao.BatchInsert_Layout(beLayoutList, out investValue);
				dao.BatchInsert_Edit(beEditList, out investValue);
				dao.BatchInsert_Notes(beNotesList, ref investValue);

				// 決算書ヘッダー（FinancialStatementsHeader）
				string tableName = "FinancialStatementsHeader";
				// For each table the session generator is reset, then advanced with the highest id
				// just inserted; for example, header ids 3, 7 and 5 pass 7.
				DAIdGenerator daIdGenerator = new DAIdGenerator();
				daIdGenerator.ResetInCurrentSession(tableName);

				// The Any guard is needed because Max throws InvalidOperationException on an empty
				// sequence; with no rows the generator stays only reset.
				if (beHeaderList.Any()) {
					int maxId = beHeaderList.Max(item => item.Id);
					daIdGenerator.NewInCurrentSession(tableName, maxId);
				}

				// 決算書明細（FinancialStatementsLayout）
				tableName = "FinancialStatementsLayout";
				daIdGenerator.ResetInCurrentSession(tableName);

				if (beLayoutList.Any()) {
					int maxId = beLayoutList.Max(item => item.Id);
					daIdGenerator.NewInCurrentSession(tableName, maxId);
				}

				// 決算書エディット（FinancialStatementsEdit）
				tableName = "FinancialStatementsEdit";
				daIdGenerator.ResetInCurrentSession(tableName);

				if (beEditList.Any()) {
					int maxId = beEditList.Max(item => item.Id);
					daIdGenerator.NewInCurrentSession(tableName, maxId);
				}

				// 決算書注記（FinancialStatementsNotes）
				tableName = "FinancialStatementsNotes";
				daIdGenerator.ResetInCurrentSession(tableName);

				if (beNotesList.Any()) {
					int maxId = beNotesList.Max(item => item.Id);
					daIdGenerator.NewInCurrentSession(tableName, maxId);
				}

			}
			catch (ReferenceConstraintException ex)
			{
				// Only the title-set foreign key becomes constraint error 007; any other reference
				// constraint is rethrown with its original stack, leaving the transaction to fail.
				ConstraintReferenceTo constraintReferenceTo = null;
				//整合性エラーが発生した場合
				switch (ex.Constraint)
				{
					case "FK_FinancialStatementHeader_TitleSetId":
						constraintReferenceTo = new ConstraintReferenceTo(
							"007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "タイトルセット")
							);
						break;
					default:
						throw;
				}
				// The error is recorded through the context on the same result object, which is
				// returned instead of letting the exception escape.
				context.SetConstraintError(constraintReferenceTo);
				return result;
			}

			#endregion 決算書エリア更新処理

			return result;
		}
		#endregion

		#endregion


		#region レイアウト情報編集エリアアイテム変換メソッド

		/// <summary>
		/// 編集エリアアイテムの種類から、並び順番号を固定値にするかを返します
		/// </summary>
		/// <param name="editItemType">編集エリアアイテムの種類</param>
		/// <returns>True：固定値使用 False：外部から設定された値を使用する</returns>
		private bool IsFixOrderNumItemType(FsEditItemType editItemType)
		{
			// Any enum value not listed below falls through and returns false, the same as
			// FreeText and KmkTitle.
			bool rtn = false;

			switch (editItemType)
			{
				case FsEditItemType.FreeText:
				case FsEditItemType.KmkTitle:
					rtn = false;
					break;
				case FsEditItemType.KmkCalcValue:
				case FsEditItemType.FreeItem:
				case FsEditItemType.MoneyValue:
				case FsEditItemType.ItemName:
					rtn = true;
					break;
			}

			return rtn;
		}

		/// <summary>
		/// BEFinancialStatementsEdit から BEFinancialStatementsEditItem に変換する
		/// </summary>
		/// <param name="edit">Editリスト（１レコード）</param>
		/// <returns>EditItemのBE</returns>
		private BEFinancialStatementsEditItem ConvertEditToEditItem(BEFinancialStatementsEdit edit)
		{
			// Only the fields listed are copied one-to-one; header id and report type are not part
			// of the item built here.
			BEFinancialStatementsEditItem rtn = new BEFinancialStatementsEditItem()
			{
				Id = edit.Id,
				Text = edit.Text,
				ItemName = edit.ItemName,
				ItemName2 = edit.ItemName2,
				PaperType = edit.PaperType,
				OrderNumber = edit.OrderNumber,
				EditItemType = edit.EditItemType,
				CalcEndKmkCode = edit.CalcEndKmkCode,
				CalcStartKmkCode = edit.CalcStartKmkCode,
				MoneyDisplayMode = edit.MoneyDisplayMode,
				InsertPositionKmkCode = edit.InsertPositionKmkCode,
				FinancialStatementsLayoutId = edit.FinancialStatementsLayoutId,
			};

			return rtn;
		}

		/// <summary>
		/// BEFinancialStatementsEditItem から BEFinancialStatementsEdit に変換する
		/// </summary>
		/// <param name="editItem">FsEditItemのBE</param>
		/// <param name="parentLayout">親レイアウトのBE</param>
		/// <returns>Editデータ</returns>
		private BEFinancialStatementsEdit ConvertFSEditItemToFSEdit(BEFinancialStatementsEditItem editItem, BEFinancialStatementsLayout parentLayout)
		{
			// 項目位置指定の最小値グループ区分に該当する場合
			bool isModified = parentLayout.DisplayItemType == FsDisplayItemType.GENERAL_MIN45 ||
				parentLayout.DisplayItemType == FsDisplayItemType.DEFINITION_MIN45;

			// Header, layout, paper and report ids come from the parent layout, and every
			// item-specific field starts empty, zero or NonDisplay; the switch then fills only
			// what each item type uses.
			BEFinancialStatementsEdit rtn = new BEFinancialStatementsEdit()
			{
				PaperType = parentLayout.PaperType,
				ReportType = parentLayout.ReportType,
				FinancialStatementsLayoutId = parentLayout.Id,
				FinancialStatementsHeaderId = parentLayout.FinancialStatementsHeaderId,
				Id = editItem.Id,
				EditItemType = editItem.EditItemType,
				Text = string.Empty,
				ItemName = string.Empty,
				ItemName2 = string.Empty,
				OrderNumber = 0,
				CalcStartKmkCode = string.Empty,
				CalcEndKmkCode = string.Empty,
				InsertPositionKmkCode = string.Empty,
				MoneyDisplayMode = MoneyDisplayMode.NonDisplay,
			};

			// An item type with no case keeps all defaults. For example, a KmkCalcValue item under
			// a GENERAL_MIN45 layout gets the layout's money mode, its name, the range codes and
			// its insert position, while under any other display type the insert position stays
			// empty.
			switch (editItem.EditItemType)
			{
				case FsEditItemType.ItemName:
					rtn.ItemName = editItem.ItemName;
					rtn.ItemName2 = editItem.ItemName2;
					break;
				case FsEditItemType.KmkCalcValue:
					rtn.MoneyDisplayMode = parentLayout.MoneyDisplayMode;
					rtn.ItemName = editItem.ItemName;
					rtn.CalcEndKmkCode = editItem.CalcEndKmkCode;
					rtn.CalcStartKmkCode = editItem.CalcStartKmkCode;
					if (isModified)
					{
						rtn.InsertPositionKmkCode = editItem.InsertPositionKmkCode;
					}
					break;
				case FsEditItemType.MoneyValue:
					rtn.MoneyDisplayMode = parentLayout.MoneyDisplayMode;
					break;
				case FsEditItemType.FreeItem:
					rtn.MoneyDisplayMode = editItem.MoneyDisplayMode;
					break;
				case FsEditItemType.FreeText:
					// FreeText and KmkTitle rows get order number 1; every other type keeps 0.
					rtn.OrderNumber = 1;
					rtn.Text = editItem.Text;

					if (isModified)
					{
						rtn.InsertPositionKmkCode = editItem.InsertPositionKmkCode;
					}
					break;
				case FsEditItemType.KmkTitle:
					rtn.OrderNumber = 1;

					// 項目位置指定の最小値グループ区分に該当する場合
					if (isModified)
					{
						rtn.InsertPositionKmkCode = editItem.InsertPositionKmkCode;
					}
					break;
			}

			return rtn;
		}

		#endregion

		/// <summary>
		/// 変更後、変更前のタイトルセットのマスターを結合し、変更前に対して変更後のタイトルセットのIDが1つずつ該当するDictionaryを作る処理
		/// </summary>
		/// <param name="oldTitleSetList">編集前のタイトルセットマスター</param>
		/// <param name="newTitleSetList">編集後のタイトルセットマスター</param>
		/// <param name="collationType">照合順序(DatabaseCollationType)</param>
		/// <returns>変更前IDがキー、変更後IDが値となったDictionary</returns>
		private Dictionary<int, int> MergeTitleSetID(List<BETitleSet> oldTitleSetList, List<BETitleSet> newTitleSetList, DatabaseCollationType collationType)
		{
			var result = new Dictionary<int, int>();
			// Only the five book types listed are mapped; titles of any other type never enter the
			// dictionary, so headers using them keep their ids. Example: old {Id 10, BalanceSheet,
			// "Std"} and new {Id 42, BalanceSheet, "Std"} yield 10 → 42.
			oldTitleSetList.ForEach((oldTitle) =>
			{
				switch (oldTitle.BookType)
				{
					case BookType.KoudouCost:
					case BookType.BalanceSheet:
					case BookType.ProfitLostAccount:
					case BookType.KoudouCostSalesCostList:
					case BookType.KoudouCostManufacturingCostList:
						{
							// Find returns null when no new title set has the same book type and
							// name, and that old id is then left out. Several old entries may point to
							// the same new id, but each old id can appear only once because
							// Dictionary.Add rejects a duplicate key.
							var manyToOneItem = newTitleSetList.Find((newItem) =>
							{
								// Find returns the first match in list order, so if two new
								// entries share a book type and name the earlier one wins.
								return oldTitle.BookType == newItem.BookType
									&& StringTool.Equals(oldTitle.Name, newItem.Name, collationType);
							});
							if (manyToOneItem != null)
							{
								result.Add(oldTitle.Id, manyToOneItem.Id);
							}
							break;
						}
					default:
						break;
				}
			});
			return result;
		}

		/// <summary>
		/// 帳表・決算書データ再初期化スクリプト実行
		/// </summary>
		/// <param name="headerId">ヘッダーID</param>
		private BusinessResult ExecuteReInitScript(BCFinancialStatementsPatternMethodContext methodContext, int headerId)
		{
			// 帳表・決算書データ再初期化スクリプト実行
			BEDatabaseScriptCondition condition = new BEDatabaseScriptCondition()
			{
				// スクリプト内で自動採番するかどうか
				AutoNewId = true,

				// スクリプト内で生成するレコードのID参照情報
				RefTargetTables = new Dictionary<string, int>
                    {
                        { "FinancialStatementsHeader", headerId },
                        { "FinancialStatementsLayout", 0 },
                        { "FinancialStatementsEdit", 0 },
                        { "FinancialStatementsNotes", 0 },
                    },

				// データベーススクリプトの動作
				Behavior = DatabaseScriptBehavior.DELETE_INSERT,
			};

			// 編集項目
			condition.TargetTable = "FinancialStatementsEdit";
			// Scripts run edit, then notes, then layout; the first failure sets constraint error
			// 302 and returns that script's result, and later scripts are not run.
			BusinessIntResult resultEdit = BCCommonFactory.Instance.CreateBCDatabaseManager().
				ExecuteScriptFile_Internal(methodContext.DataFilePathEdit, condition);
			if (resultEdit.Status == BusinessStatus.Error)
			{
				methodContext.SetConstraintError("302", "スクリプトファイルの実行に失敗しました。");
				return resultEdit;
			}

			// 注記
			condition.TargetTable = "FinancialStatementsNotes";
			BusinessIntResult resultNotes = BCCommonFactory.Instance.CreateBCDatabaseManager().
				ExecuteScriptFile_Internal(methodContext.DataFilePathNotes, condition);
			if (resultNotes.Status == BusinessStatus.Error)
			{
				methodContext.SetConstraintError("302", "スクリプトファイルの実行に失敗しました。");
				return resultNotes;
			}

			// 決算書レイアウト
			condition.TargetTable = "FinancialStatementsLayout";
			BusinessIntResult resultLayout = BCCommonFactory.Instance.CreateBCDatabaseManager().
				ExecuteScriptFile_Internal(methodContext.DataFilePathLayout, condition);
			if (resultLayout.Status == BusinessStatus.Error)
			{
				methodContext.SetConstraintError("302", "スクリプトファイルの実行に失敗しました。");
				return resultLayout;
			}

			// On success a fresh result is returned and the integer values of the three script
			// results are discarded.
			return new TORMETO.BaseFramework.BusinessResult();
		}

		/// <summary>
		/// 変更後のバージョンに対応するレイアウト更新処理を生成する
		/// </summary>
		private static class LayoutUpdateFactory {
			public static LayoutUpdateBase Create(string newVersion) {
				// The comparison is exact and ordinal, so only the string "2" is accepted; null or
				// any other text, such as "02", throws with the value in the message.
				if (String.Equals("2", newVersion)) {
					return new LayoutUpdateFromVersion1To2();
				}else{
					throw new TormetoArgumentException(String.Format("newVersion に不正な値 {0}が渡されました。",newVersion));
				}
			}
		}

		private class LayoutUpdateBase {

			/// <summary>
			/// The base implementation does nothing; LayoutUpdateFromVersion1To2 overrides it with
			/// the actual steps.
			/// </summary>
			public virtual void UpdateLayoutVersion() {
			}

			/// <summary>
			/// ItemName2 is always set empty here, and Id is not set, so the record's id must come
			/// from elsewhere when it is inserted.
			/// </summary>
			protected BEFinancialStatementsLayout CreateLayout(
				int financialStatementsHeaderId,
				BookType reportType,
				int orderNumber,
				PaperType paperType,
				FsDisplayItemType displayItemType,
				DisplayMode displayMode,
				IndentCount indent,
				MoneyDisplayMode moneyDisplayMode,
				int layer,
				FsCustomCalc customCalc,
				GroupCategory groupCategory,
				long groupType,
				DrCrMode drCrMode,
				string itemName,
				GroupCategory groupCategory2,
				long groupType2,
				int reflectId,
				GridNode gridNode,
				int pattern,
				int version) {
				return new BEFinancialStatementsLayout() {
					FinancialStatementsHeaderId = financialStatementsHeaderId,
					ReportType = reportType,
					OrderNumber = orderNumber,
					PaperType = paperType,
					DisplayItemType = displayItemType,
					DisplayMode = displayMode,
					Indent = indent,
					MoneyDisplayMode = moneyDisplayMode,
					Layer = layer,
					CustomCalc = customCalc,
					GroupCategory = groupCategory,
					GroupType = groupType,
					DrCrMode = drCrMode,
					ItemName = itemName,
					GroupCategory2 = groupCategory2,
					GroupType2 = groupType2,
					ItemName2 = string.Empty,
					ReflectId = reflectId,
					GridNode = gridNode,
					Pattern = pattern,
					Version = version,
				};
			}

				/// <summary>
				/// Every field is taken from the parameters as given; Id is left unset as in
				/// CreateLayout.
				/// </summary>
				protected BEFinancialStatementsEdit CreateEdit(
				int financialStatementsHeaderId,
				BookType reportType,
				int orderNumber,
				PaperType paperType,
				FsEditItemType editItemType,
				MoneyDisplayMode moneyDisplayMode,
				string insertPositionKmkCode,
				string calcStartKmkCode,
				string calcEndKmkCode,
				int financialStatementsLayoutId,
				string text,
				string itemName,
				string itemName2) {
				return new BEFinancialStatementsEdit() {
					FinancialStatementsHeaderId = financialStatementsHeaderId,
					ReportType = reportType,
					OrderNumber = orderNumber,
					PaperType = paperType,
					EditItemType = editItemType,
					MoneyDisplayMode = moneyDisplayMode,
					InsertPositionKmkCode = insertPositionKmkCode,
					CalcStartKmkCode = calcStartKmkCode,
					CalcEndKmkCode = calcEndKmkCode,
					FinancialStatementsLayoutId = financialStatementsLayoutId,
					Text = text,
					ItemName = itemName,
					ItemName2 = itemName2,
				};
			}

		}

		private partial class LayoutUpdateFromVersion1To2 : LayoutUpdateBase {

			/// <summary>
			/// Headers are read once before any change. The order matters: existing rows are
			/// renumbered before new rows are inserted at the freed order numbers, and the same
			/// renumber-then-insert sequence repeats for the second group, whose edit rows need the
			/// layout rows returned by its insert.
			/// </summary>
			public override void UpdateLayoutVersion() {

				List<BEFinancialStatementsHeader> headerList = FindHeader();

				//-- 電子記録債権の行を追加するため、
				//-- 以降の行の行番号を事前に修正しておきます。
				UpdateLayout_Densai();

				//-- 電子記録債権のレイアウト行をヘッダー毎に登録します。
				InsertLayout_Densai(headerList);

				//-- 行番号を調整します。
				UpdateLayout_TaKansanSagakutou();

				//-- レイアウト行をヘッダー毎に登録します。
				List<BEFinancialStatementsLayout> layoutList =	InsertLayout_TaKansanSagakutou(headerList);

				//-- 登録したレイアウト行に対応する編集エリアを登録します。
				InsertEdit_TaKansanSagakutou(headerList, layoutList);
			}

			/// <summary>
			/// ヘッダー－取得（全件）
			/// </summary>
			/// <returns></returns>
			private List<BEFinancialStatementsHeader> FindHeader() {
				// Only headers of data pattern 1 are read, in ascending id order, so every later
				// insert runs for standard-pattern headers only.
				BEFinancialStatementsHeaderCondition condition = new BEFinancialStatementsHeaderCondition() {
					DataPattern = 1,
					OrderBy = BEFinancialStatementsHeaderCondition.OrderByType.Id
				};
				DAFinancialStatementsPattern dao = DAFactory.Instance.CreateDAFinancialStatementsPattern();
				return dao.SelectHeader(condition);
			}


			#region 電子記録債権の行番号更新

				private void UpdateLayout_Densai() {
				List<BEFinancialStatementsLayout> targetList = CreateUpdateLayout_Densai();
				// With no standard-pattern layout rows, the batch update is skipped entirely.
				if (targetList.Count == 0) return;
				DAFinancialStatementsPattern dao = DAFactory.Instance.CreateDAFinancialStatementsPattern();
				int ret;
				dao.BatchUpdateOrderNumberAndVersion(targetList, out ret);
			}

			private List<BEFinancialStatementsLayout> CreateUpdateLayout_Densai() {
				return CreateUpdateLayout((layout) => {
					// Every standard-pattern row gets Version 2, so all of them go to the batch
					// update even when their order number does not move.
					layout.Version = 2;
				
					switch (layout.ReportType) {
						case BookType.BalanceSheet:
							// The second check compares against the already-shifted number.
							// Original 95 stays 95, 96 becomes 98, 223 becomes 225, and 224
							// becomes 226 and then 228. This leaves 96, 97, 226 and 227 free for
							// the rows inserted later.
							layout.OrderNumber += 96 <= layout.OrderNumber ? 2 : 0;
							layout.OrderNumber += 226 <= layout.OrderNumber ? 2 : 0;
							break;
						case BookType.ProfitLostAccount:
							// Same two-step shift: original 64 stays, 65 becomes 67, 196 becomes
							// 198, and 197 becomes 199 and then 201, freeing 65, 66, 199 and 200.
							layout.OrderNumber += 65 <= layout.OrderNumber ? 2 : 0;
							layout.OrderNumber += 199 <= layout.OrderNumber ? 2 : 0;
							break;
						case BookType.KoudouCost:
							// A single shift: 66 becomes 68, freeing 66 and 67.
							layout.OrderNumber += 66 <= layout.OrderNumber ? 2 : 0;
							break;
						default:
							break;
					}

					return layout;
				});
			}

			private List<BEFinancialStatementsLayout> CreateUpdateLayout(Func<BEFinancialStatementsLayout, BEFinancialStatementsLayout> func) {
				DAFinancialStatementsPattern dao = DAFactory.Instance.CreateDAFinancialStatementsPattern();
				// SelectLayout(null) loads every layout row and the filter keeps Pattern 1; the
				// list is materialised once, so func runs exactly once per row and mutates the
				// loaded objects.
				return
					new List<BEFinancialStatementsLayout>(
						dao.SelectLayout(null).
						Where(layout => layout.Pattern == 1)	// 標準データパターンのみ処理する(テンプレートデータは読まない)
						.Select(layout => func(layout))
					);
			}

			#endregion

			#region 電子記録債権のレイアウト情報追加

			private void InsertLayout_Densai(List<BEFinancialStatementsHeader> headerList) {
				// With no standard-pattern headers there is nothing to insert.
				if (headerList.Count == 0) return;

				InsertLayout(CreateInsertLayoutList_Densai(headerList));
			}

			private List<BEFinancialStatementsLayout> CreateInsertLayoutList_Densai(List<BEFinancialStatementsHeader> headerList) {

				List<BEFinancialStatementsLayout> layoutList = new List<BEFinancialStatementsLayout>();

				// Each header gets ten rows: four balance-sheet, four profit-and-loss and two for
				// the KoudouCost report. Their order numbers are exactly the gaps opened by
				// CreateUpdateLayout_Densai.
				headerList.ForEach(header => {
					//-- 割引電子記録債権残高
					layoutList.Add(CreateInsertLayout_Densai(header.Id, BookType.BalanceSheet, 96, PaperType.NONE, IndentCount.Two, 12120530, "割引電子記録債権残高", 116));
					//-- 裏書電子記録債権残高
					layoutList.Add(CreateInsertLayout_Densai(header.Id, BookType.BalanceSheet, 97, PaperType.NONE, IndentCount.Two, 12120540, "裏書電子記録債権残高", 117));

					//-- 割引電子記録債権残高
					layoutList.Add(CreateInsertLayout_Densai(header.Id, BookType.BalanceSheet, 226, PaperType.BLANK, IndentCount.Zero, 12120530, "割引電子記録債権残高", 0));
					//-- 裏書電子記録債権残高
					layoutList.Add(CreateInsertLayout_Densai(header.Id, BookType.BalanceSheet, 227, PaperType.BLANK, IndentCount.Zero, 12120540, "裏書電子記録債権残高", 0));
					//-- 割引電子記録債権残高
					layoutList.Add(CreateInsertLayout_Densai(header.Id, BookType.ProfitLostAccount, 65, PaperType.NONE, IndentCount.Two, 12120530, "割引電子記録債権残高", 116));
					//-- 裏書電子記録債権残高
					layoutList.Add(CreateInsertLayout_Densai(header.Id, BookType.ProfitLostAccount, 66, PaperType.NONE, IndentCount.Two, 12120540, "裏書電子記録債権残高", 117));

					//-- 割引電子記録債権残高
					layoutList.Add(CreateInsertLayout_Densai(header.Id, BookType.ProfitLostAccount, 199, PaperType.BLANK, IndentCount.Zero, 12120530, "割引電子記録債権残高", 0));
					//-- 裏書電子記録債権残高
					layoutList.Add(CreateInsertLayout_Densai(header.Id, BookType.ProfitLostAccount, 200, PaperType.BLANK, IndentCount.Zero, 12120540, "裏書電子記録債権残高", 0));
					//-- 割引電子記録債権残高
					layoutList.Add(CreateInsertLayout_Densai(header.Id, BookType.KoudouCost, 66, PaperType.NONE, IndentCount.Two, 12120530, "割引電子記録債権残高", 116));
					//-- 裏書電子記録債権残高
					layoutList.Add(CreateInsertLayout_Densai(header.Id, BookType.KoudouCost, 67, PaperType.NONE, IndentCount.Two, 12120540, "裏書電子記録債権残高", 117));
					
				});
				// For example, three headers produce thirty rows, passed to InsertLayout in a
				// single call.
				return layoutList;
			}

			#endregion

		}

	}
}
