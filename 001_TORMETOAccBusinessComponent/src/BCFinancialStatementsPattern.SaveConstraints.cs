/*
 * Migrates financial-statement pattern layouts from version 1 to version 2 for pattern 1, and
 * defines the constraint checks run when pattern headers, notes, layout references and edit
 * information are saved or deleted. For the 【その他の評価・換算差額等】 block, existing layout rows get their
 * order numbers shifted to open two-slot gaps at exactly the positions the insert step then fills
 * with heading and item rows for every header. Edit records are then built from the list the
 * layout insert returned, each pointing at the Id of one inserted heading row. Most constraint
 * classes cast the method context to BCFinancialStatementsPatternMethodContext, load what they
 * need through that context, and either record a coded constraint error or throw a
 * TormetoBCException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 決算書パターンクラス
    /// </summary>
    public partial class BCFinancialStatementsPattern : ContextBoundObject, IBCFinancialStatementsPatternInternal, IBCFinancialStatementsPattern
    {
        /// <summary>決算書パターンレベル1からレベル2へのバージョンアップ処理</summary>
        private partial class LayoutUpdateFromVersion1To2 : LayoutUpdateBase
        {
            /// <summary>定数を定義するクラス</summary>
            private static class LayoutUpdateDefine
            {
                /// <summary>アップデートバージョン</summary>
                public const int UpdateVersion = 2;
                /// <summary>出力順位のインクリメント数</summary>
                public const int OrderNumberIncrement = 2;
                /// <summary>パターン</summary>
                public const int Pattern = 1;
                /// <summary>項目名：割引電子記録債権残高</summary>
                public const string ItemNameWariden = "割引電子記録債権残高";
                /// <summary>項目名：裏書電子記録債権残高</summary>
                public const string ItemNameUraden = "裏書電子記録債権残高";
                /// <summary>項目名：その他の評価・換算差額等</summary>
                public const string ItemNameTaKansanSagakutou = "【その他の評価・換算差額等】";
            }

            #region Layoutテーブルに対する追加、更新処理

            /// <summary>決算書レイアウト情報の挿入のための情報を作成する</summary>
            /// <param name="headerId">パターンの識別ID</param>
            /// <param name="reportType">帳票種別　連結 単体</param>
            /// <param name="orderNumber">出力順位　ユニーク</param>
            /// <param name="paperType">用紙分類　総合 行政</param>
            /// <returns>Layoutテーブルへ挿入するための情報</returns>
            private BEFinancialStatementsLayout CreateInsertLayout_Densai(int headerId, BookType reportType, int orderNumber, PaperType paperType, IndentCount indent, long groupType, string itemName, int reflectId)
            {
                // Builds a version-2, pattern-1 row with most attributes fixed: KmkAttributeItems
                // display, Kesseisho mode, normal money display, layer 0, custom calculation No0,
                // KmkAttribute as the group category with the given group type, contrary
                // debit/credit mode and column 1. Only the header, report type, order, paper,
                // indent, group type, caption and reflect id vary.
                return CreateLayout(
                    headerId,
                    reportType,
                    orderNumber,
                    paperType,
                    FsDisplayItemType.KmkAttributeItems,
                    DisplayMode.Kesseisho,
                    indent,
                    MoneyDisplayMode.Nomal,
                    0,
                    FsCustomCalc.FinancialStatementsCustomCalcNo0,
                    GroupCategory.KmkAttribute,
                    groupType,
                    DrCrMode.Contrary,
                    itemName,
                    GroupCategory.None,
                    0,
                    reflectId,
                    GridNode.Column01,
                    LayoutUpdateDefine.Pattern,
                    LayoutUpdateDefine.UpdateVersion);
            }

            #endregion   
            /// <summary>決算書パターンレイアウトレコードを挿入する</summary>
            /// <param name="insertLayout">挿入する決算書パターンレイアウトリスト</param>
            private List<BEFinancialStatementsLayout> InsertLayout(List<BEFinancialStatementsLayout> insertLayout)
            {
                int insertedCount;
                // The list returned by BatchInsert_Layout is what the caller receives, and
                // CreateEdit_TaKansanSagakutou reads the heading rows' Id values from that list.
                var insertedLayout = DAFactory.Instance.CreateDAFinancialStatementsPattern().BatchInsert_Layout(insertLayout, out insertedCount, true);

                return insertedLayout;
            }

            #region その他の評価・換算差額等の追加処理

            /// <summary>
            /// Writes the shifted order numbers from CreateUpdateLayout_TaKansanSagakutou in one
            /// batch; the gaps it opens are the slots that CreateInsertLayoutList_TaKansanSagakutou
            /// assigns to the new rows.
            /// </summary>
            private void UpdateLayout_TaKansanSagakutou()
            {
                var updateList = CreateUpdateLayout_TaKansanSagakutou();
                // An empty list means there is nothing to renumber, so the data-access call is
                // skipped entirely.
                if (updateList.Count == 0) { return; }

                int updateCount;
                DAFactory.Instance.CreateDAFinancialStatementsPattern().BatchUpdateOrderNumber(updateList, out updateCount);
            }

            /// <summary>決算書パターンレイアウトの更新のための情報を作成する</summary>
            /// <returns>Layoutテーブルを更新するための情報</returns>
            private List<BEFinancialStatementsLayout> CreateUpdateLayout_TaKansanSagakutou()
            {
                // Each row passed to the lambda has its OrderNumber changed in place and is
                // returned; rows of any report type other than the three handled keep their
                // number.
                return CreateUpdateLayout((layout) =>
                {
                    switch(layout.ReportType)
                    {
                        case BookType.Tambogaku:
                            {
                                // Rows at 81 or above move down by 2, so original rows 81 to 214
                                // become 83 to 216 and slots 81 and 82 are freed for the new
                                // heading and item rows.
                                layout.OrderNumber += layout.OrderNumber >= 81 ? 2 : 0;
                                // This test sees the already shifted number: original 214 became
                                // 216 and stays there, while original 215 became 217 and moves
                                // again to 219. That frees 217 and 218, and every row from
                                // original 215 onward moves by 4 in total.
                                layout.OrderNumber += layout.OrderNumber >= 217 ? 2 : 0;
                            }
                            break;
                        case BookType.Renketu:
                            {
                                // The same two-step shift with thresholds 52 and 190: original 52
                                // to 187 become 54 to 189, and original 188 and above move by 4
                                // (188 becomes 192), freeing 52/53 and 190/191 for the inserted
                                // Renketu rows.
                                layout.OrderNumber += layout.OrderNumber >= 52 ? 2 : 0;
                                layout.OrderNumber += layout.OrderNumber >= 190 ? 2 : 0;
                            }
                            break;
                        case BookType.ResourcesCirculation:
                            {
                                // Only one gap is needed here: rows at 53 or above move by 2 (53
                                // becomes 55), which frees 53 and 54 for the single
                                // ResourcesCirculation pair.
                                layout.OrderNumber += layout.OrderNumber >= 53 ? 2 : 0;
                            }
                            break;
                    }

                    return layout;
                });
            }

            /// <summary>
            /// Inserts the new heading and item rows for every header and returns the inserted
            /// rows, which InsertEdit_TaKansanSagakutou needs in order to link edit records to
            /// them.
            /// </summary>
            private List<BEFinancialStatementsLayout> InsertLayout_TaKansanSagakutou(List<BEFinancialStatementsHeader> headerList)
            {
                // Returns null rather than an empty list when there are no headers;
                // InsertEdit_TaKansanSagakutou treats that null as having nothing to link.
                if (headerList.Count == 0) { return null; }

                return InsertLayout(CreateInsertLayoutList_TaKansanSagakutou(headerList));
            }

            private List<BEFinancialStatementsLayout> CreateInsertLayoutList_TaKansanSagakutou(List<BEFinancialStatementsHeader> headerList)
            {
                List<BEFinancialStatementsLayout> layoutList = new List<BEFinancialStatementsLayout>();

                // The group type is resolved once for pattern 1 and the GO_TaKansanSagakutou
                // group, and it is shared by every row of every header.
                var groupType = KmkAttributeGroupTool.GetGroupType(LayoutUpdateDefine.Pattern, KmkAttributeGroupType.GO_TaKansanSagakutou);

                // Each header gets ten rows. Every pair is a KomokuName heading with the
                // 【その他の評価・換算差額等】 caption followed by an Items row, for two paper types in
                // Tambogaku, two in Renketu and one in ResourcesCirculation, and the order numbers
                // are exactly the slots freed by the shift.
                headerList.ForEach(header =>
                {
                    //--------------------
                    // 単体 中小企業版 事業明細表
                    layoutList.Add(CreateInsertLayout_TaKansanSagakutou(header.Id, BookType.Tambogaku, 81, PaperType.Soutou, FsDisplayItemType.KomokuName, IndentCount.One, MoneyDisplayMode.Gokeigaku, 40500, groupType, LayoutUpdateDefine.ItemNameTaKansanSagakutou, 0, 729, GridNode.Column01));
                    // The item row takes the slot right after its heading (82 after 81), with
                    // indent Two under the heading's indent One and an empty caption. Unlike its
                    // heading, which uses Gokeigaku, this row uses KanisagakuSu money display.
                    layoutList.Add(CreateInsertLayout_TaKansanSagakutou(header.Id, BookType.Tambogaku, 82, PaperType.Soutou, FsDisplayItemType.Items, IndentCount.Two, MoneyDisplayMode.KanisagakuSu, 700, groupType, string.Empty, groupType, 730, GridNode.Column01));
                    // 単体 企業会計基準 事業明細表
                    layoutList.Add(CreateInsertLayout_TaKansanSagakutou(header.Id, BookType.Tambogaku, 217, PaperType.Category4, FsDisplayItemType.KomokuName, IndentCount.One, MoneyDisplayMode.Nomal, 30000, groupType, LayoutUpdateDefine.ItemNameTaKansanSagakutou, 0, 731, GridNode.Column03));
                    // The Category4 pair fills the second freed gap, 217 and 218, and sits on grid
                    // columns 3 and 4 instead of column 1.
                    layoutList.Add(CreateInsertLayout_TaKansanSagakutou(header.Id, BookType.Tambogaku, 218, PaperType.Category4, FsDisplayItemType.Items, IndentCount.Two, MoneyDisplayMode.Nomal, 40002, groupType, string.Empty, 0, 732, GridNode.Column04));

                    //--------------------
                    // 連結 中小企業版 事業明細表
                    layoutList.Add(CreateInsertLayout_TaKansanSagakutou(header.Id, BookType.Renketu, 52, PaperType.Soutou, FsDisplayItemType.KomokuName, IndentCount.One, MoneyDisplayMode.Nomal, 40500, groupType, LayoutUpdateDefine.ItemNameTaKansanSagakutou, 0, 729, GridNode.Column01));
                    // The consolidated Soutou pair fills slots 52 and 53, which the Renketu shift
                    // opened.
                    layoutList.Add(CreateInsertLayout_TaKansanSagakutou(header.Id, BookType.Renketu, 53, PaperType.Soutou, FsDisplayItemType.Items, IndentCount.Two, MoneyDisplayMode.Nomal, 700, groupType, string.Empty, 0, 730, GridNode.Column01));
                    // 連結 企業会計基準 事業明細表
                    layoutList.Add(CreateInsertLayout_TaKansanSagakutou(header.Id, BookType.Renketu, 190, PaperType.Category4, FsDisplayItemType.KomokuName, IndentCount.One, MoneyDisplayMode.Nomal, 30000, groupType, LayoutUpdateDefine.ItemNameTaKansanSagakutou, 0, 731, GridNode.Column03));
                    // The consolidated Category4 pair fills 190 and 191, the second Renketu gap.
                    layoutList.Add(CreateInsertLayout_TaKansanSagakutou(header.Id, BookType.Renketu, 191, PaperType.Category4, FsDisplayItemType.Items, IndentCount.Two, MoneyDisplayMode.Nomal, 40002, groupType, string.Empty, 0, 732, GridNode.Column04));
                    
                    //--------------------
                    // 事業別情報（単体）中小企業版
                    layoutList.Add(CreateInsertLayout_TaKansanSagakutou(header.Id, BookType.ResourcesCirculation, 53, PaperType.Soutou, FsDisplayItemType.KomokuName, IndentCount.One, MoneyDisplayMode.Nomal, 40500, groupType, LayoutUpdateDefine.ItemNameTaKansanSagakutou, 0, 729, GridNode.Column01));
                    // The ResourcesCirculation pair fills 53 and 54, freed by that report type's
                    // single shift.
                    layoutList.Add(CreateInsertLayout_TaKansanSagakutou(header.Id, BookType.ResourcesCirculation, 54, PaperType.Soutou, FsDisplayItemType.Items, IndentCount.Two, MoneyDisplayMode.Nomal, 700, groupType, string.Empty, 0, 730, GridNode.Column01));
                });

                // The list holds ten rows per header in header order; it is empty only if
                // headerList is empty, which the caller rules out beforehand.
                return layoutList;
            }

            //***********************************************************************
            /// <summary>決算書パターンレイアウト情報の挿入のための情報を作成する</summary>
            /// <param name="headerId">パターンの識別ID</param>
            /// <param name="reportType">帳票種別　連結 単体</param>
            /// <param name="orderNumber">出力順位　ユニーク</param>
            /// <param name="paperType">用紙分類　総合 行政</param>
            /// <param name="gridNode">定義の期間</param>
            /// <returns>Layoutテーブルへ挿入するための情報</returns>
            private BEFinancialStatementsLayout CreateInsertLayout_TaKansanSagakutou(int headerId, BookType reportType, int orderNumber, PaperType paperType, FsDisplayItemType displayItemType, IndentCount indent, MoneyDisplayMode moneyDisplayMode, int layer, long groupType, string itemName, long groupType2, int reflectId, GridNode gridNode)
            {
                // Unlike CreateInsertLayout_Densai, this builder leaves both group categories as
                // None and lets the caller choose the display item type, money display, layer,
                // second group type and grid column; pattern and version stay fixed at 1 and 2.
                return CreateLayout(
                    headerId,
                    reportType,
                    orderNumber,
                    paperType,
                    displayItemType,
                    DisplayMode.Kesseisho,
                    indent,
                    moneyDisplayMode,
                    layer,
                    FsCustomCalc.FinancialStatementsCustomCalcNo0,
                    GroupCategory.None,
                    groupType,
                    DrCrMode.Contrary,
                    itemName,
                    GroupCategory.None,
                    groupType2,
                    reflectId,
                    gridNode,
                    LayoutUpdateDefine.Pattern,
                    LayoutUpdateDefine.UpdateVersion);
            }

            private void InsertEdit_TaKansanSagakutou(List<BEFinancialStatementsHeader> headerList, List<BEFinancialStatementsLayout> insertedLayoutList)
            {
                // Skips when there are no headers or when the layout insert returned null, because
                // every edit built below must find a matching inserted heading row.
                if (headerList.Count == 0 || insertedLayoutList == null) { return; }
                InsertEdit(CreateInsertEdit_TaKansanSagakutou(headerList, insertedLayoutList));
            }

            private List<BEFinancialStatementsEdit> CreateInsertEdit_TaKansanSagakutou(List<BEFinancialStatementsHeader> headerList, List<BEFinancialStatementsLayout> insertedLayoutList)
            {
                List<BEFinancialStatementsEdit> editList = new List<BEFinancialStatementsEdit>();

                // Builds five edit records per header, one for each report and paper pair that
                // received a heading row. Each record's money display matches the one given to
                // that pair's heading row in CreateInsertLayoutList_TaKansanSagakutou.
                headerList.ForEach(header =>
                {
                    // 企業会計基準 単体・連結 事業明細表
                    editList.Add(CreateEdit_TaKansanSagakutou(header.Id, BookType.Tambogaku, PaperType.Soutou    , MoneyDisplayMode.Gokeigaku, insertedLayoutList));
                    editList.Add(CreateEdit_TaKansanSagakutou(header.Id, BookType.Tambogaku, PaperType.Category4, MoneyDisplayMode.Nomal      , insertedLayoutList));
                    editList.Add(CreateEdit_TaKansanSagakutou(header.Id, BookType.Renketu,   PaperType.Soutou    , MoneyDisplayMode.Nomal      , insertedLayoutList));
                    editList.Add(CreateEdit_TaKansanSagakutou(header.Id, BookType.Renketu,   PaperType.Category4 , MoneyDisplayMode.Nomal      , insertedLayoutList));
                    // 単体 事業別情報
                    editList.Add(CreateEdit_TaKansanSagakutou(header.Id, BookType.ResourcesCirculation, PaperType.Soutou, MoneyDisplayMode.Nomal, insertedLayoutList));
                });

                return editList;
            }

            /// <summary>
            /// 決算書編集情報作成
            /// </summary>
            /// <param name="headerId">決算書ヘッダID</param>
            /// <param name="reportType">帳票種別</param>
            /// <param name="paperType">用紙の種類</param>
            /// <param name="moneyDisplayMode">表示単位</param>
            /// <param name="insertedLayoutList">挿入したレイアウトのリスト</param>
            /// <returns>挿入する編集情報</returns>
            private BEFinancialStatementsEdit CreateEdit_TaKansanSagakutou(int headerId, BookType reportType, PaperType paperType, MoneyDisplayMode moneyDisplayMode, List<BEFinancialStatementsLayout> insertedLayoutList)
            {
                // Picks the KomokuName heading row for this header, report type and paper type.
                // The rows built above hold exactly one such heading per combination, and First
                // throws InvalidOperationException if the inserted list lacks it.
                var targetLayout = insertedLayoutList.First(layout =>
                {
                    return
                        layout.FinancialStatementsHeaderId == headerId &&
                        layout.ReportType == reportType &&
                        layout.PaperType == paperType &&
                        layout.DisplayItemType == FsDisplayItemType.KomokuName;
                });

                // The edit is tied to the heading row through targetLayout.Id, with order number 0
                // and the TaKansanSagakutou edit item type, and its text fields are left empty.
                return CreateEdit(
                    headerId,
                    reportType,
                    0,
                    paperType,
                    FsEditItemType.TaKansanSagakutou,
                    moneyDisplayMode,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    targetLayout.Id,
                    string.Empty,
                    string.Empty,
                    string.Empty);
            }

            private void InsertEdit(List<BEFinancialStatementsEdit> insertEdit)
            {
                int insertedCount;
                // Inserts every edit record in one batch through the same data-access component
                // that inserted the layout rows.
                var insertedEdit = DAFactory.Instance.CreateDAFinancialStatementsPattern().BatchInsert_Edit(insertEdit, out insertedCount, true);
            }
            #endregion
        }

        #region 決算書パターンヘッダ　保存対象検証クラス

        /// <summary>既存決算書パターンチェッククラス</summary>
        private class ConstraintExistHeader : IBusinessConstraint
        {
            /// <summary>
            /// Id of the pattern that must still exist; the name shown in the error comes from the
            /// context's Target header instead.
            /// </summary>
            private int m_HeaderID;

            internal ConstraintExistHeader(int headerID)
            {
                this.m_HeaderID = headerID;
            }

            /// <summary>
            /// 削除する業務エンティティにより、決算書パターン対する保存対象のエラーチェックを行う
            /// </summary>
            /// <param name="methodContext">決算書パターン クラスで呼び出した時のBCFinancialStatementsPatternMethodContext。</param>
            public void Check(BCMethodContext methodContext)
            {
                BCFinancialStatementsPatternMethodContext bcFinancialStatementsPatternMethodContext = methodContext as BCFinancialStatementsPatternMethodContext;
                // ワーニング：業務コンテキストが存在しない。すなわち、決算書パターン クラスで呼び出されていない場合、コンストレイントエラーを発生しない
                if (bcFinancialStatementsPatternMethodContext == null) { return; }

                // ワーニング：無効なIDに対する処理
                // マスタ情報の変化により発生。次の処理が安全に実行できないため、処理終了。
                var target = bcFinancialStatementsPatternMethodContext.Target as BEFinancialStatementsHeader;
                // When Retrieve cannot load this id, error 003 is set, naming the copy source by
                // the target header's Name, and the check stops.
                if (bcFinancialStatementsPatternMethodContext.Retrieve(this.m_HeaderID, false) == false)
                {
                    bcFinancialStatementsPatternMethodContext.SetConstraintError("003", ErrorMessageConstraint.GetNotExistMessage2("コピー元の決算書パターン", target.Name));
                    return;
                }
            }
        }

        ///<summary>更新日付チェッククラス</summary>
        private class ConstraintUpdateHeader : IBusinessConstraint
        {
            /// <summary>分析マスタ　更新対象の決算書パターン</summary>
            TORMETO.Acc.BusinessEntity.BEFinancialStatementsHeader m_TargetHaeder;

            internal ConstraintUpdateHeader(TORMETO.Acc.BusinessEntity.BEFinancialStatementsHeader targetHeader)
            {
                // The header being saved; its update time is compared against the context's Source
                // in Check.
                m_TargetHaeder = targetHeader;
            }

            /// <summary>
            /// 業務エンティティと、BusinessComponent上で取得した更新日付を比較し、
            /// 更新に際してデータが壊れてないかチェック。
            /// </summary>
            /// <param name="methodContext">決算書パターン クラスで呼び出した時のBCFinancialStatementsPatternMethodContext。</param>
            public void Check(BCMethodContext methodContext)
            {
                BCFinancialStatementsPatternMethodContext bcFinancialStatementsPatternMethodContext = methodContext as BCFinancialStatementsPatternMethodContext;
                // ワーニング：業務コンテキストが存在しない。すなわち、決算書パターン クラスで呼び出されていない場合、コンストレイントエラーを発生しない
                if (bcFinancialStatementsPatternMethodContext == null) { return; }
                BCFinancialStatementsPatternMethodContext bcFinOr = methodContext as BCFinancialStatementsPatternMethodContext;
                // A null Source causes the stored record for TargetId to be reloaded before Source
                // is read below.
                if ((bcFinOr.Source == null))
                {	// 手入力画面から呼び出された場合は、Sourceがnull
                    // 改訂前情報を再取得
                    bcFinancialStatementsPatternMethodContext.Retrieve(bcFinancialStatementsPatternMethodContext.TargetId, false);
                }

                TORMETO.Acc.BusinessEntity.BEFinancialStatementsHeader beFinancialStatementsHeader = this.m_TargetHaeder;
                TORMETO.BaseFramework.IEntityUpdateTime oldHeader = bcFinancialStatementsPatternMethodContext.Source as TORMETO.BaseFramework.IEntityUpdateTime;

                // Both the header passed to the constructor and the context's Source must expose
                // IEntityUpdateTime. If either is missing, an error-level exception is thrown
                // instead of recording a constraint error.
                if (beFinancialStatementsHeader == null || oldHeader == null)
                {
                    throw new TormetoBCException("DateTime型の更新日付時間を持たない業務エンティティに対して呼び出されました。", EventLogEntryType.Error);
                }

                // The difference counts in either direction. A 30 ms gap passes, while a gap of 51
                // ms or -51 ms sets error 004 with the context's MasterName.
                TimeSpan diffTimeSpan = ((TORMETO.BaseFramework.IEntityUpdateTime)beFinancialStatementsHeader).UpdateTime - oldHeader.UpdateTime;
                // 50msはM8のアプリケーション決算書明細部の最大呼び出し数分とTime Compare処理の処理速度遅延を考えた値
                if (50 < Math.Abs(diffTimeSpan.TotalMilliseconds))
                {
                    bcFinancialStatementsPatternMethodContext.SetConstraintError("004", ErrorMessageConstraint.GetUpdateMessage2( bcFinancialStatementsPatternMethodContext.MasterName, m_TargetHaeder));
                }
            }
        }

        /// <summary>決算書パターン削除不可制約チェッククラス</summary>
        private class ConstraintEraseDisapprove : IBusinessConstraint
        {
            #region メンバー
            /// <summary>
            /// Format arguments: {0} is the header's Pattern and {1} is its Name.
            /// </summary>
            private const string ErrorMessage = "データパターン '{0}' の決算書パターンが存在しなくなるため、決算書パターン '{1}' を削除できません。";
            #endregion

            #region explicit実装
            /// <summary>
            /// Deletion is refused with error 506 only when the header is the last one with its
            /// Pattern. In the 修正版アプリケーション, that pattern must also be the company's
            /// DefaultKmkAttributePattern, converted, for the refusal to apply.
            /// </summary>
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                var bcFinOr = methodContext as BCFinancialStatementsPatternMethodContext;

                // A context of any other type passes without error.
                if (bcFinOr == null)
                {
                    return;
                }

                // 削除対象
                var beFinancialStatementsHeader = bcFinOr.Target as TORMETO.Acc.BusinessEntity.BEFinancialStatementsHeader;

                // 決算書パターンのヘッダー一覧を取得
                bcFinOr.RetrieveHeaderList();

                // 存在チェック
                var headerExists = bcFinOr.FinancialStatementsHeaderList.Exists(header => beFinancialStatementsHeader.Id != header.Id && beFinancialStatementsHeader.Pattern == header.Pattern);    // 削除対象を除く

                // Another header with the same Pattern still exists, so the pattern survives the
                // delete. For example, deleting header 5 of pattern 1 passes when header 7 also
                // has pattern 1.
                if (headerExists)
                {
                    return;
                }

                // Other application types skip this block and go straight to the error below.
                if (ApplicationInfo.Type == ApplicationType.修正版アプリケーション)
                {
                    // データパターンの決算書パターンが存在しているかどうか調べる。
                    // 基本会社情報のデータパターンが取得できない場合は決算書パターンが存在しなくならないため削除可能とする。
                    if (bcFinOr.RetrieveComp() == false)
                    {
                        return;
                    }
                    // 基本会社情報のデータパターンと削除対象のパターンが一致していない
                    // 表示されていない（プランバー等のデータパターン）ので問題なく削除可
                    if (beFinancialStatementsHeader.Pattern != Acc.BusinessEntity.DataPatternTool.ConvertFinancialStatementsPattern(bcFinOr.Comp.DefaultKmkAttributePattern))
                    {
                        return;
                    }
                }

                // Reached only when the header is the last of its pattern and no exemption above
                // applied.
                bcFinOr.SetConstraintError("506", string.Format(ConstraintEraseDisapprove.ErrorMessage, beFinancialStatementsHeader.Pattern, beFinancialStatementsHeader.Name));
            }
            #endregion
        }

        #endregion

        #region 決算書パターン注記　保存対象検証クラス

        ///<summary>更新日付チェッククラス</summary>
        private class ConstraintUpdateNotesList : IBusinessConstraint
        {
            /// <summary>入力チェック</summary>
            public void Check(BCMethodContext methodContext)
            {
                // コンテキスト取得
                BCFinancialStatementsPatternMethodContext context = methodContext as BCFinancialStatementsPatternMethodContext;
                // 同時実行チェック用ヘッダ情報取得
                TORMETO.Acc.BusinessEntity.BEFinancialStatementsHeader header = context.Source as TORMETO.Acc.BusinessEntity.BEFinancialStatementsHeader;

                // 注記一覧取得
                context.RetrieveNotesList();

                // Set by the first target note whose update time differs from its source by more
                // than 50 ms. Once it is set, the remaining ForEach calls return at once, so at
                // most one error is recorded.
                bool update = false;
                // 更新対象チェック
                context.TargetNotesList.ForEach(target =>
                {
                    // 更新が必要な項目が存在するか終了判定
                    if (update) { return; }

                    // 同時実行チェック用の注記情報取得
                    TORMETO.Acc.BusinessEntity.BEFinancialStatementsNotes source =
                        context.SourceNotesList.Find(srcBE => srcBE.Id == target.Id);
                    // 更新日付取得
                    var targetNotes = target as TORMETO.BaseFramework.IEntityUpdateTime;
                    // Find returns null when SourceNotesList has no note with the target's Id, so
                    // such a target ends in the exception below.
                    var sourceNotes = source as TORMETO.BaseFramework.IEntityUpdateTime;

                    if (targetNotes == null || sourceNotes == null)
                    {
                        throw new TormetoBCException("DateTime型の更新日付時間を持たない業務エンティティに対して呼び出されました。", EventLogEntryType.Error);
                    }

                    // Uses the same ±50 ms tolerance as the header check: notes saved 20 ms apart
                    // pass, and notes saved 60 ms apart mark the list as changed.
                    TimeSpan diffTimeSpan = targetNotes.UpdateTime - sourceNotes.UpdateTime;

                    // 50msはM8のアプリケーション決算書明細部の最大呼び出し数分とTime Compare処理の処理速度遅延を考えた値
                    if (50 < Math.Abs(diffTimeSpan.TotalMilliseconds))
                    {
                        update = true;
                    }
                });

                if (update)
                {
                    // Error 004 is reported once for the whole list, together with the Source
                    // header.
                    methodContext.SetConstraintError("004", ErrorMessageConstraint.GetUpdateMessage2(Info, header));
                }
            }
        }

        ///<summary>存在チェッククラス</summary>
        private class ConstraintExistNotesList : IBusinessConstraint
        {
            /// <summary>入力チェック</summary>
            public void Check(BCMethodContext methodContext)
            {
                // コンテキスト取得
                BCFinancialStatementsPatternMethodContext context = methodContext as BCFinancialStatementsPatternMethodContext;
                // 入力ヘッダ情報取得
                TORMETO.Acc.BusinessEntity.BEFinancialStatementsHeader header = context.Source as TORMETO.Acc.BusinessEntity.BEFinancialStatementsHeader;

                // 注記一覧取得
                context.RetrieveNotesList();

                // Becomes true at the first target note whose Id is absent from SourceNotesList;
                // the notes after it are skipped.
                bool notExist = false;
                // 存在チェック
                context.TargetNotesList.ForEach(target =>
                {
                    // 更新が必要な項目が存在するか終了判定
                    if (notExist) { return; }

                    bool exist =
                        context.SourceNotesList.Exists(sourceNotes => sourceNotes.Id == target.Id);

                    if (exist == false)
                    {
                        notExist = true;
                    }
                });

                if (notExist)
                {
                    // Error 003 is set once for the whole list, naming the Source header.
                    methodContext.SetConstraintError("003", ErrorMessageConstraint.GetNotExistMessage2(Info, header));
                }
            }
        }
        #endregion

        #region 決算書パターンヘッダ　保存対象ロック検証クラス

        /// <summary>決算書パターンロックエラーを発生させるクラス</summary>
        private class ExceptionConstraintHeaderLocked : IBusinessConstraint
        {
            /// <summary>
            /// Asks the exclusive-record component whether the caller holds the lock named lockName
            /// on the given id.
            /// </summary>
            private bool CheckCore(string lockName, int id)
            {
                // ロック情報取得
                TORMETO.BaseFramework.BEExclusiveRecord beEx = new TORMETO.BaseFramework.BEExclusiveRecord();
                beEx.Name = lockName;
                beEx.TargetId = id;
                // Only a Completed status is trusted. A failed lock query counts as not locked, so
                // the save is refused rather than allowed.
                BusinessBoolResult result = BCCommonFactory.Instance.CreateBCExclusiveRecord().IsCallerLocking(beEx, true);
                // 失敗した場合はエラー
                bool isLock = false;
                if (result.Status == BusinessStatus.Completed)
                {
                    // After a completed query, the business value itself says whether the caller
                    // holds the lock.
                    isLock = result.BusinessValue;
                }

                return isLock;
            }

            /// <summary>
            /// 入出力エラーチェックを行う
            /// </summary>
            /// <param name="methodContext">決算書パターンクラスで呼び出した時のBCFinancialStatementsPatternMethodContext。</param>
            public void Check(BCMethodContext methodContext)
            {
                // ロック検査
                bool isLock = CheckCore("FinancialStatements", methodContext.TargetId);
                //ロックされていない場合は排他エラー
                if (isLock == false)
                {
                    // Unlike the checks that call SetConstraintError, this check throws a
                    // warning-level exception when the caller does not hold the
                    // FinancialStatements lock on TargetId.
                    throw new TormetoBCException(ErrorMessageException.GetNotLocked, EventLogEntryType.Warning);
                }
            }
        }
        #endregion

        #region 決算書パターンレイアウト　Update処理の保存対象検証クラス

        /// <summary>決算書パターンのLayoutIDが存在するかの検証クラス</summary>
        private class ExceptionConstraintLayoutIdExist : IBusinessConstraint
        {
            /// <summary>帳票種別</summary>
            private BookType m_BookType;
            internal ExceptionConstraintLayoutIdExist(BookType bookType)
            {
                // The report type that the referenced layout row must have.
                this.m_BookType = bookType;
            }

            /// <summary>
            /// 指定したLayoutIdが存在するかの検証のエラーチェックを行う
            /// </summary>
            /// <param name="methodContext">決算書パターンクラスで呼び出した時のBCFinancialStatementsPatternMethodContext。</param>
            public void Check(BCMethodContext methodContext)
            {
                BCFinancialStatementsPatternMethodContext bcFinancialStatementsPatternMethodContext = methodContext as BCFinancialStatementsPatternMethodContext;
                // ワーニング：業務コンテキストが存在しない。すなわち、決算書パターンクラスで呼び出されていない場合、コンストレイントエラーを発生しない
                if (bcFinancialStatementsPatternMethodContext == null) { return; }

                // The target is read as an edit item. Its FinancialStatementsLayoutId must name a
                // layout row of this check's book type that belongs to the header identified by
                // TargetId.
                var beFSEditItem = bcFinancialStatementsPatternMethodContext.Target as BEFinancialStatementsEditItem;
                // 全Layoutを取得
                bcFinancialStatementsPatternMethodContext.RetrieveLayoutList();
                // 存在チェック
                if (bcFinancialStatementsPatternMethodContext.FinancialStatementsLayoutList.Exists(
                    layout => layout.ReportType == this.m_BookType && 
                              layout.FinancialStatementsHeaderId == bcFinancialStatementsPatternMethodContext.TargetId &&
                              layout.Id == beFSEditItem.FinancialStatementsLayoutId))
                {
                    return;
                }
                else
                {
                    // A row with the same Id but another book type or another header still fails.
                    // The message carries the context's ExceptionErrorCode.
                    throw new TormetoBCException(String.Format("指定した決算書レイアウトIDに誤りがあります。({0})", bcFinancialStatementsPatternMethodContext.ExceptionErrorCode), EventLogEntryType.Warning);
                }
            }
        }

        #endregion

        #region 決算書編集情報　Update処理の保存対象検証クラス

        /// <summary>決算書パターンの編集情報が存在するかの検証クラス</summary>
        private class ExceptionConstraintEditExist : IBusinessConstraint
        {
            private OperationType m_OperationType;

            internal ExceptionConstraintEditExist(OperationType operationType)
            {
                // Decides whether Check has to look up an existing edit record at all.
                this.m_OperationType = operationType;
            }

            /// <summary>
            /// 指定したLayoutIdに紐付く編集情報が存在するかの検証のエラーチェックを行う
            /// </summary>
            /// <param name="methodContext">決算書パターンクラスで呼び出した時のBCFinancialStatementsPatternMethodContext。</param>
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                BCFinancialStatementsPatternMethodContext bcFinancialStatementsPatternMethodContext = methodContext as BCFinancialStatementsPatternMethodContext;
                // ワーニング：業務コンテキストが存在しない。すなわち、決算書パターンクラスで呼び出されていない場合、コンストレイントエラーを発生しない
                if (bcFinancialStatementsPatternMethodContext == null) { return; }

                var beFSEditItem = bcFinancialStatementsPatternMethodContext.Target as BEFinancialStatementsEditItem;

                // 新規追加の場合は、存在チェックを行わない
                if (this.m_OperationType == OperationType.Add) { return; }

                // 指定したLayoutIdに紐付く編集情報が存在するかの検索
                bcFinancialStatementsPatternMethodContext.RetrieveEditList();
                // Outside Add operations, the target's Id must already appear in
                // BEFinancialStatementsEditList; the match uses the Id alone.
                if (bcFinancialStatementsPatternMethodContext.BEFinancialStatementsEditList.Exists(edit => edit.Id == beFSEditItem.Id))
                {
                    return;
                }

                // A missing edit record throws a warning-level exception carrying the context's
                // ExceptionErrorCode.
                throw new TormetoBCException(String.Format("指定した決算書編集情報は存在しません。({0})", bcFinancialStatementsPatternMethodContext.ExceptionErrorCode), EventLogEntryType.Warning);
            }
        }

        /// <summary>決算書パターンの編集情報の出力順位が存在するかの検証クラス</summary>
        private class ExceptionConstraintExistEditOrderNumber : IBusinessConstraint
        {
            /// <summary>
            /// 指定した変動計算書の出力順位に誤りがないかを判定する
            /// </summary>
            /// <param name="methodContext">決算書パターンクラスで呼び出した時のBCFinancialStatementsPatternMethodContext。</param>
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                BCFinancialStatementsPatternMethodContext bcFinancialStatementsPatternMethodContext = methodContext as BCFinancialStatementsPatternMethodContext;
                // ワーニング：業務コンテキストが存在しない。すなわち、決算書パターンクラスで呼び出されていない場合、コンストレイントエラーを発生しない
                if (bcFinancialStatementsPatternMethodContext == null) { return; }

                // The target is read as an edit item; only its EditItemType and OrderNumber are
                // examined.
                var beFSEditItem = bcFinancialStatementsPatternMethodContext.Target as BEFinancialStatementsEditItem;

                // 編集項目が注記ではないならば、チェックを行わない
                if (beFSEditItem.EditItemType != FsEditItemType.Notes0 && beFSEditItem.EditItemType != FsEditItemType.Notes)
                {
                    return;
                }

                // 決算書レイアウトを取得
                bcFinancialStatementsPatternMethodContext.RetrieveLayoutList();

                // 出力順位が0以下は注記の行自動追加に対応するため、チェックを行わない
                if (beFSEditItem.OrderNumber < 1) { return; }

                // 存在チェック
                if (bcFinancialStatementsPatternMethodContext.FinancialStatementsLayoutList.Exists(layout => layout.OrderNumber == beFSEditItem.OrderNumber))
                {
                    // Any row in FinancialStatementsLayoutList with the same order number
                    // satisfies the check; report type and header are not compared here.
                    return;
                }

                // A note order number of 1 or more that no layout row uses throws a warning-level
                // exception with the context's ExceptionErrorCode.
                throw new TormetoBCException(String.Format("指定した出力順位に誤りがあります。({0})", bcFinancialStatementsPatternMethodContext.ExceptionErrorCode), EventLogEntryType.Warning);
            }
        }
        #endregion


        #region 決算書パターンレイアウト　DataAccessエラー処理を行う検証クラス

        /// <summary>決算書パターンの使用データが存在するかの検証クラス</summary>
        private partial class ExceptionConstraintWrongLayoutBase : IBusinessConstraint
        {
            /// <summary>帳票種別</summary>
            private BookType m_BookType;
            /// <summary>コンストラクタ</summary>
            /// <param name="bookType">帳票種別</param>
            public ExceptionConstraintWrongLayoutBase(BookType bookType)
            {
                // Stores the report type this check is bound to.
                this.m_BookType = bookType;
            }
        }
        #endregion

    }
}
