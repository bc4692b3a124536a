/*
 * Defines data-migration steps that export settings tables to temporary files and write them back
 * during a backup or restore. The simple steps derive from BackupRecoveryTransferDetailBase and
 * supply only a table name, the Share target and a progress message. The pattern steps each hold a
 * fixed, ordered list of such table steps and run OutputTempFile or Update over that list,
 * stopping at the first child that returns false. The reserve account/sub-account step derives
 * from SimpleTransferDetailBase instead. On export it flattens each stored entity into one text
 * row per reserved id, and on import it regroups the rows by area user and order number before
 * batch-creating them one type at a time. The composite steps keep no state besides their child
 * list, and their Initialize does nothing.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Resources;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

using TORMETO.BaseFramework.TextFileTools;
using TORMETO.BusinessComponent;
using TORMETO.BusinessEntity;
using TORMETO.Services.Interface.FW;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 消費税申告書設定項目(集計設定)のデータ移行明細クラス
    /// </summary>
    internal class TransferDetailTaxInfoBackupRecovery : BackupRecoveryTransferDetailBase
    {
        /// <summary>テーブル名</summary>
        protected override string TableName
        {
            // Table handled by this step; the base class reads it through this override.
            get { return "TaxInfo"; }
        }
        /// <summary>バックアップ対象を表す列挙型</summary>
        protected override BackupDataTarget BackupDataTarget
        {
            // Share is the target returned by every table step in this file, nested ones included.
            get { return BackupDataTarget.Share; }
        }

        /// <summary>メッセージ表示</summary>
        public override string ProgressDetails
        {
            get
            {
                // Text reported while this table is being written back.
                return "集計設定(消費税申告書設定項目)を登録中...";
            }
        }
    }

    /// <summary>
    /// 帳票タイトルセット(集計設定)のデータ移行明細クラス
    /// </summary>
    internal class TransferDetailTitleSetBackupRecovery : BackupRecoveryTransferDetailBase
    {
        /// <summary>テーブル名</summary>
        protected override string TableName
        {
            // Single-table step; like the TaxInfo step, it relies entirely on the base class for
            // export and update.
            get { return "TitleSet"; }
        }
        /// <summary>バックアップ対象を表す列挙型</summary>
        protected override BackupDataTarget BackupDataTarget
        {
            get { return BackupDataTarget.Share; }
        }

        /// <summary>メッセージ表示</summary>
        public override string ProgressDetails
        {
            get
            {
                return "集計設定(帳票タイトルセット)を登録中...";
            }
        }
    }

    /// <summary>
    /// 評価勘定の出力方法(集計設定)のデータ移行明細クラス
    /// </summary>
    internal class TransferDetailValuationOutBackupRecovery : BackupRecoveryTransferDetailBase
    {
        /// <summary>テーブル名</summary>
        protected override string TableName
        {
            // Single-table step with no composite wrapper, so its own ProgressDetails is the
            // message the user sees.
            get { return "ValuationOut"; }
        }
        /// <summary>バックアップ対象を表す列挙型</summary>
        protected override BackupDataTarget BackupDataTarget
        {
            get { return BackupDataTarget.Share; }
        }
        /// <summary>メッセージ表示</summary>
        public override string ProgressDetails
        {
            get
            {
                return "集計設定(評価勘定の出力方法)を登録中...";
            }
        }
    }


    /// <summary>
    /// 試算表パターン(集計設定)のデータ移行明細クラス
    /// </summary>
    internal class TransferDetailTrialBalancePattern : ITransferDetail
    {
        #region プロパティ

        /// <summary>明細へのリスト</summary>
        private List<ITransferDetail> InnerTransferDetailList { get; set; }

        #endregion

        #region コンストラクタ

        /// <summary>コンストラクタ</summary>
        public TransferDetailTrialBalancePattern()
        {
            // Children run in list order, so the header table is exported and updated before the
            // layout and edit tables. Reordering this list changes that order.
            InnerTransferDetailList = new List<ITransferDetail>
            {
                new TransferDetailTrialBalanceHeader(),
                new TransferDetailTrialBalanceLayout(),
                new TransferDetailTrialBalanceEdit()
            };
        }

        #endregion

        #region ITransferDetailの実装

        /// <summary>
        /// Only this outer step reports progress. The nested table steps return an empty string, so
        /// this one message covers all three tables.
        /// </summary>
        public string ProgressDetails
        {
            get
            {
                return "集計設定(試算表パターン)を登録中...";
            }
        }

        /// <summary>
        /// No setup is needed because the constructor already builds the child list.
        /// </summary>
        public void Initialize(){}

        /// <summary>テンポラリのテーブル群を作成する</summary>
        /// <param name="methodContext">メソッドコンテキスト情報</param>
        /// <returns>正常終了ならtrue、異常終了ならfalse</returns>
        bool ITransferDetail.OutputTempFile(BCTransferMethodContextBase methodContext)
        {
            //明細のリストに一つでもINGがあるなら異常終了。
            return !InnerTransferDetailList.Exists(target =>
            {
                // Declared as an explicit interface member, so it can only be called through an
                // ITransferDetail reference. Exists stops at the first child whose predicate
                // returns true, so a failing child ends the scan and the negation makes the call
                // return false; later children are not exported. When every child succeeds, Exists
                // is false and the method returns true.
                if (target.OutputTempFile(methodContext))
                {
                    // Child succeeded: keep scanning with the next one.
                    return false;
                }
                // Child failed: Exists stops here.
                return true;
            });
        }

        /// <summary>DBに更新をかける</summary>
        /// <param name="methodContext">メソッドコンテキスト情報</param>
        /// <returns>正常終了ならtrue、異常終了ならfalse</returns>
        bool ITransferDetail.Update(BCTransferMethodContextBase methodContext)
        {
            //明細のリストに一つでもINGがあるなら異常終了。
            return !InnerTransferDetailList.Exists(target =>
            {
                // Same short-circuit as the export: the first failed update leaves the remaining
                // tables unprocessed, and this method does nothing to undo the children that
                // already ran.
                if (target.Update(methodContext))
                {
                    return false;
                }
                return true;
            });
        }
        #endregion

        #region 入れ子クラス

        /// <summary>
        /// 試算表パターン(集計設定)のデータ移行明細クラス
        /// </summary>
        private class TransferDetailTrialBalanceHeader : BackupRecoveryTransferDetailBase
        {
            /// <summary>
            /// Listed first in the constructor, so this table is processed before layout and edit.
            /// </summary>
            protected override string TableName
            {
                get { return "TrialBalanceHeader"; }
            }

            protected override BackupDataTarget BackupDataTarget
            {
                get { return BackupDataTarget.Share; }
            }

            public override string ProgressDetails
            {
                // Empty because the enclosing pattern step supplies the progress text for all of
                // its tables.
                get { return string.Empty; }
            }
        }


        /// <summary>
        /// 試算表パターン(集計設定)のデータ移行明細クラス
        /// </summary>
        private class TransferDetailTrialBalanceLayout : BackupRecoveryTransferDetailBase
        {
            protected override string TableName
            {
                // Second table in the pattern's order.
                get { return "TrialBalanceLayout"; }
            }

            protected override BackupDataTarget BackupDataTarget
            {
                get { return BackupDataTarget.Share; }
            }

            public override string ProgressDetails
            {
                get { return string.Empty; }
            }
        }

        /// <summary>
        /// 試算表パターン(集計設定)のデータ移行明細クラス
        /// </summary>
        private class TransferDetailTrialBalanceEdit : BackupRecoveryTransferDetailBase
        {
            protected override string TableName
            {
                // Last table of the trial balance pattern.
                get { return "TrialBalanceEdit"; }
            }

            protected override BackupDataTarget BackupDataTarget
            {
                get { return BackupDataTarget.Share; }
            }

            public override string ProgressDetails
            {
                get { return string.Empty; }
            }
        }

        #endregion

    }



    /// <summary>
    /// 資金繰パターン(集計設定)のデータ移行明細クラス
    /// </summary>
    internal class TransferDetailFinancingPattern : ITransferDetail
    {
        #region プロパティ

        /// <summary>明細へのリスト</summary>
        private List<ITransferDetail> InnerTransferDetailList { get; set; }

        #endregion

        #region コンストラクタ

        /// <summary>コンストラクタ</summary>
        public TransferDetailFinancingPattern()
        {
            // Same three-table order as the trial balance pattern: header, layout, edit.
            InnerTransferDetailList = new List<ITransferDetail>
                {
                    new TransferDetailFinancingHeader(),
                    new TransferDetailFinancingLayout(),
                    new TransferDetailFinancingEdit()
                };
        }

        #endregion

        #region ITransferDetailの実装

        /// <summary>
        /// The single message shown for all three financing tables.
        /// </summary>
        public string ProgressDetails
        {
            get
            {
                return "集計設定(資金繰パターン)を登録中...";
            }
        }

        /// <summary>
        /// No per-run preparation; the child list is fixed at construction.
        /// </summary>
        public void Initialize(){}

        /// <summary>テンポラリのテーブル群を作成する</summary>
        /// <param name="methodContext">メソッドコンテキスト情報</param>
        /// <returns>正常終了ならtrue、異常終了ならfalse</returns>
        bool ITransferDetail.OutputTempFile(BCTransferMethodContextBase methodContext)
        {
            //明細のリストに一つでもINGがあるなら異常終了。
            return !InnerTransferDetailList.Exists(target =>
                                          {
                                              // Explicit interface member; returns false at the
                                              // first child that fails to export, and true only if
                                              // all three succeed.
                                              if (target.OutputTempFile(methodContext))
                                              {
                                                  return false;
                                              }
                                              return true;
                                          });
        }

        /// <summary>DBに更新をかける</summary>
        /// <param name="methodContext">メソッドコンテキスト情報</param>
        /// <returns>正常終了ならtrue、異常終了ならfalse</returns>
        bool ITransferDetail.Update(BCTransferMethodContextBase methodContext)
        {
            //明細のリストに一つでもINGがあるなら異常終了。
            return !InnerTransferDetailList.Exists(target =>
                                          {
                                              // The first failed update stops the loop, and the
                                              // children after it are not updated.
                                              if (target.Update(methodContext))
                                              {
                                                  return false;
                                              }
                                              return true;
                                          });
        }
        #endregion

        #region 入れ子クラス

        /// <summary>
        /// 資金繰パターン(集計設定)のデータ移行明細クラス
        /// </summary>
        private class TransferDetailFinancingHeader : BackupRecoveryTransferDetailBase
        {
            protected override string TableName
            {
                get { return "FinancingHeader"; }
            }

            protected override BackupDataTarget BackupDataTarget
            {
                get { return BackupDataTarget.Share; }
            }

            public override string ProgressDetails
            {
                // Empty; the outer financing step reports progress for this table.
                get { return string.Empty; }
            }
        }


        /// <summary>
        /// 資金繰パターン(集計設定)のデータ移行明細クラス
        /// </summary>
        private class TransferDetailFinancingLayout : BackupRecoveryTransferDetailBase
        {
            protected override string TableName
            {
                get { return "FinancingLayout"; }
            }

            protected override BackupDataTarget BackupDataTarget
            {
                get { return BackupDataTarget.Share; }
            }

            public override string ProgressDetails
            {
                get { return string.Empty; }
            }
        }

        /// <summary>
        /// 資金繰パターン(集計設定)のデータ移行明細クラス
        /// </summary>
        private class TransferDetailFinancingEdit : BackupRecoveryTransferDetailBase
        {
            protected override string TableName
            {
                get { return "FinancingEdit"; }
            }

            protected override BackupDataTarget BackupDataTarget
            {
                get { return BackupDataTarget.Share; }
            }

            public override string ProgressDetails
            {
                get { return string.Empty; }
            }
        }

        #endregion

    }

    /// <summary>
    /// 決算書パターン(決算書設定)データ移行明細クラス
    /// </summary>
    internal class TransferDetailFinancialStatementsPatternBackupRecovery : ITransferDetail
    {
        #region プロパティ

        /// <summary>明細へのリスト</summary>
        private List<ITransferDetail> InnerTransferDetailList { get; set; }

        #endregion

        #region コンストラクタ

        /// <summary>コンストラクタ</summary>
        public TransferDetailFinancialStatementsPatternBackupRecovery()
        {
            // Four tables in this pattern, processed in this order, with notes handled last.
            InnerTransferDetailList = new List<ITransferDetail>
                {
                    new TransferDetailFinancialStatementsHeader(),
                    new TransferDetailFinancialStatementsLayout(),
                    new TransferDetailFinancialStatementsEdit(),
                    new TransferDetailFinancialStatementsNotes()
                };
        }

        #endregion

        #region ITransferDetailの実装

        /// <summary>
        /// One message for all four financial statement tables.
        /// </summary>
        public string ProgressDetails
        {
            get
            {
                return "決算書設定(決算書パターン)を登録中...";
            }
        }

        public void Initialize(){}

        /// <summary>テンポラリのテーブル群を作成する</summary>
        /// <param name="methodContext">メソッドコンテキスト情報</param>
        /// <returns>正常終了ならtrue、異常終了ならfalse</returns>
        bool ITransferDetail.OutputTempFile(BCTransferMethodContextBase methodContext)
        {
            //明細のリストに一つでもINGがあるなら異常終了。
            return !InnerTransferDetailList.Exists(target =>
                                          {
                                              // Explicit interface member; the first failing child
                                              // stops the export and the method returns false.
                                              if (target.OutputTempFile(methodContext))
                                              {
                                                  return false;
                                              }
                                              return true;
                                          });
        }

        /// <summary>DBに更新をかける</summary>
        /// <param name="methodContext">メソッドコンテキスト情報</param>
        /// <returns>正常終了ならtrue、異常終了ならfalse</returns>
        bool ITransferDetail.Update(BCTransferMethodContextBase methodContext)
        {
            //明細のリストに一つでもINGがあるなら異常終了。
            return !InnerTransferDetailList.Exists(target =>
                                          {
                                              // Same short-circuit for updates: tables after a
                                              // failing one are not processed.
                                              if (target.Update(methodContext))
                                              {
                                                  return false;
                                              }
                                              return true;
                                          });
        }
        #endregion

        #region 入れ子クラス

        /// <summary>
        /// 決算書パターン(決算書設定)のデータ移行明細クラス
        /// </summary>
        private class TransferDetailFinancialStatementsHeader : BackupRecoveryTransferDetailBase
        {
            protected override string TableName
            {
                get { return "FinancialStatementsHeader"; }
            }

            protected override BackupDataTarget BackupDataTarget
            {
                get { return BackupDataTarget.Share; }
            }

            public override string ProgressDetails
            {
                get { return string.Empty; }
            }
        }


        /// <summary>
        /// 決算書パターン(決算書設定)のデータ移行明細クラス
        /// </summary>
        private class TransferDetailFinancialStatementsLayout : BackupRecoveryTransferDetailBase
        {
            protected override string TableName
            {
                get { return "FinancialStatementsLayout"; }
            }

            protected override BackupDataTarget BackupDataTarget
            {
                get { return BackupDataTarget.Share; }
            }

            public override string ProgressDetails
            {
                get { return string.Empty; }
            }
        }

        /// <summary>
        /// 決算書パターン(決算書設定)のデータ移行明細クラス
        /// </summary>
        private class TransferDetailFinancialStatementsEdit : BackupRecoveryTransferDetailBase
        {
            protected override string TableName
            {
                get { return "FinancialStatementsEdit"; }
            }

            protected override BackupDataTarget BackupDataTarget
            {
                get { return BackupDataTarget.Share; }
            }

            public override string ProgressDetails
            {
                get { return string.Empty; }
            }

        }
        /// <summary>
        /// 決算書パターン(決算書設定)のデータ移行明細クラス
        /// </summary>
        private class TransferDetailFinancialStatementsNotes : BackupRecoveryTransferDetailBase
        {
            protected override string TableName
            {
                // Fourth table; it is not part of the trial balance, financing or cash flow
                // patterns.
                get { return "FinancialStatementsNotes"; }
            }

            protected override BackupDataTarget BackupDataTarget
            {
                get { return BackupDataTarget.Share; }
            }

            public override string ProgressDetails
            {
                get { return string.Empty; }
            }

        }
        #endregion

    }

    /// <summary>
    /// 決算届パターン(決算書設定)のデータ移行明細クラス
    /// </summary>
    class TransferDetailMcaFinancialDeliverablesPatternBackupRecovery : ITransferDetail
    {
        #region	定数

        /// <summary>
        /// 進捗状況表示文字列
        /// </summary>
        private const string ProgressDetailsText = "決算書設定(決算届パターン)を登録中...";
		
        /// <summary>
        /// テーブル名集
        /// </summary>
        private readonly IReadOnlyList<ITransferDetail> m_InnerTransferDetailList = new List<ITransferDetail>()
        {
            new InnerTransferDetailMcaFinancialDeliverablesPattern("McaFinancialDeliverablesHeader"),
            new InnerTransferDetailMcaFinancialDeliverablesPattern("McaFinancialDeliverablesLayout"),
            new InnerTransferDetailMcaFinancialDeliverablesPattern("McaFinancialDeliverablesNotes"),
            new InnerTransferDetailMcaFinancialDeliverablesPattern("McaFinancialDeliverablesSetting"),
        };

        #endregion
		
        #region	ITransferDetail実装

        /// <summary>
        /// 進捗状況情報
        /// </summary>
        public string ProgressDetails
        {
            // The nested table steps return this same constant, so the message is the same
            // whichever table is running.
            get { return ProgressDetailsText; }
        }

        /// <summary>
        /// 初期化を行う
        /// </summary>
        public void Initialize()
        {
        }

        /// <summary>
        /// データをテキスト出力する
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト情報</param>
        public bool OutputTempFile(BCTransferMethodContextBase methodContext)
        {
            // Runs the children in list order and returns false at the first failure, leaving
            // later tables unexported; if all succeed it returns true. Same behaviour as the
            // Exists-based steps, written as a loop.
            foreach (ITransferDetail curItrans in m_InnerTransferDetailList)
            {
                if (!curItrans.OutputTempFile(methodContext))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// テキストからデータを徐色してテーブルを更新する
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト情報</param>
        public bool Update(BCTransferMethodContextBase methodContext)
        {
            // Updates the four tables in list order and returns false at the first failed update.
            foreach (ITransferDetail curItrans in m_InnerTransferDetailList)
            {
                if (!curItrans.Update(methodContext))
                {
                    return false;
                }
            }

            return true;
        }

        #endregion

        #region クラス

        /// <summary>
        /// 決算届パターン(決算書設定)のデータ移行明細クラス
        /// </summary>
        private class InnerTransferDetailMcaFinancialDeliverablesPattern : BackupRecoveryTransferDetailBase
        {
            #region	フィールド
            /// <summary>テーブル名</summary>
            private readonly string m_TableName;
            #endregion
			
            #region	コンストラクタ
            /// <summary>コンストラクタ</summary>
            /// <param name="tableName">テーブル名。</param>
            public InnerTransferDetailMcaFinancialDeliverablesPattern(string tableName)
            {
                // The table name is fixed at construction, so this one nested class serves all
                // four tables listed in the outer field.
                m_TableName = tableName;
            }
            #endregion
			
            #region	プロパティ
            /// <summary>
            /// 処理進行状況文字列
            /// </summary>
            public override string ProgressDetails
            {
                // Unlike the other nested table steps, this one repeats the outer progress text
                // instead of returning an empty string.
                get { return ProgressDetailsText; }
            }

            /// <summary>
            /// バックアップ対象テーブル情報
            /// </summary>
            protected override BackupDataTarget BackupDataTarget
            {
                get { return BackupDataTarget.Share; }
            }

            /// <summary>
            /// テーブル名
            /// </summary>
            protected override string TableName
            {
                // Returns the name given to the constructor; each instance therefore handles
                // exactly one table.
                get { return m_TableName; }
            }
            #endregion
        }
        #endregion
    }

    /// <summary>
    /// キャッシュ・フローパターン(決算書設定)のデータ移行明細クラス
    /// </summary>
    internal class TransferDetailCashFlowPatternBackupRecovery : ITransferDetail
    {
        #region プロパティ

        /// <summary>明細へのリスト</summary>
        private List<ITransferDetail> InnerTransferDetailList { get; set; }

        #endregion

        #region コンストラクタ

        /// <summary>コンストラクタ</summary>
        public TransferDetailCashFlowPatternBackupRecovery()
        {
            // Cash flow tables in the order header, layout, edit.
            InnerTransferDetailList = new List<ITransferDetail>
                {
                    new TransferDetailCashFlowHeader(),
                    new TransferDetailCashFlowLayout(),
                    new TransferDetailCashFlowEdit()
                };
        }

        #endregion

        #region ITransferDetailの実装

        public string ProgressDetails
        {
            get
            {
                // The single message shown for all three cash flow tables.
                return "決算書設定(キャッシュ・フローパターン)を登録中...";
            }
        }

        public void Initialize(){}

        /// <summary>テンポラリのテーブル群を作成する</summary>
        /// <param name="methodContext">メソッドコンテキスト情報</param>
        /// <returns>正常終了ならtrue、異常終了ならfalse</returns>
        bool ITransferDetail.OutputTempFile(BCTransferMethodContextBase methodContext)
        {
            //明細のリストに一つでもINGがあるなら異常終了。
            return !InnerTransferDetailList.Exists(target =>
                                          {
                                              // Explicit interface member; a failing child stops
                                              // the export and the method returns false.
                                              if (target.OutputTempFile(methodContext))
                                              {
                                                  return false;
                                              }
                                              return true;
                                          });
        }

        /// <summary>DBに更新をかける</summary>
        /// <param name="methodContext">メソッドコンテキスト情報</param>
        /// <returns>正常終了ならtrue、異常終了ならfalse</returns>
        bool ITransferDetail.Update(BCTransferMethodContextBase methodContext)
        {
            //明細のリストに一つでもINGがあるなら異常終了。
            return !InnerTransferDetailList.Exists(target =>
                                          {
                                              // A failed update ends the scan, and the tables that
                                              // follow it are not updated.
                                              if (target.Update(methodContext))
                                              {
                                                  return false;
                                              }
                                              return true;
                                          });
        }
        #endregion

        #region 入れ子クラス

        /// <summary>
        /// キャッシュ・フローパターン(決算書設定)のデータ移行明細クラス
        /// </summary>
        private class TransferDetailCashFlowHeader : BackupRecoveryTransferDetailBase
        {
            protected override string TableName
            {
                get { return "CashFlowHeader"; }
            }

            protected override BackupDataTarget BackupDataTarget
            {
                get { return BackupDataTarget.Share; }
            }

            public override string ProgressDetails
            {
                // Empty; the enclosing cash flow step supplies the message.
                get { return string.Empty; }
            }
        }


        /// <summary>
        /// キャッシュ・フローパターン(決算書設定)のデータ移行明細クラス
        /// </summary>
        private class TransferDetailCashFlowLayout : BackupRecoveryTransferDetailBase
        {
            protected override string TableName
            {
                get { return "CashFlowLayout"; }
            }

            protected override BackupDataTarget BackupDataTarget
            {
                get { return BackupDataTarget.Share; }
            }

            public override string ProgressDetails
            {
                get { return string.Empty; }
            }
        }

        /// <summary>
        /// キャッシュ・フローパターン(決算書設定)のデータ移行明細クラス
        /// </summary>
        private class TransferDetailCashFlowEdit : BackupRecoveryTransferDetailBase
        {
            protected override string TableName
            {
                get { return "CashFlowEdit"; }
            }

            protected override BackupDataTarget BackupDataTarget
            {
                get { return BackupDataTarget.Share; }
            }

            public override string ProgressDetails
            {
                get { return string.Empty; }
            }
        }

        #endregion

    }


    /// <summary>
    /// 予約科目・補助のデータ移行明細クラス(集計設定)
    /// </summary>
    internal class TransferDetailReserveKmkHojo : SimpleTransferDetailBase<TransferDetailReserveKmkHojo.ReserveKmkHojo>
    {
        public override string ProgressDetails
        {
            get
            {
                return "集計設定(予約科目・補助)を登録中...";
            }
        }

        /// <summary>
        /// Table name used by the simple base class for this step.
        /// </summary>
        protected override string TargetTableName { get { return "ReserveKmkHojo"; } }

        /// <summary>
        /// Each item name here must match a case in GetTargetItemValue and in SetValueToEntity. A
        /// name with no case exports as null and is ignored on import, so adding a column needs a
        /// new case in both.
        /// </summary>
        protected override void SetTextFileSchema()
        {
            SchemaList.Add(new TextItemSchema("AreaUserId", TextItemType.Integer) { Symbol = "AreaUserId" });
            // Type is stored as an integer and cast back to the enum on import.
            SchemaList.Add(new TextItemSchema("Type", TextItemType.Integer) { Symbol = "Type" });
            SchemaList.Add(new TextItemSchema("KmkId", TextItemType.Integer) { Symbol = "KmkId" });
            SchemaList.Add(new TextItemSchema("HojoId", TextItemType.Integer) { Symbol = "HojoId" });
            SchemaList.Add(new TextItemSchema("Name", TextItemType.String) { Symbol = "Name" });
            // Declared as Short to match the entity's short property and the short.Parse on
            // import.
            SchemaList.Add(new TextItemSchema("OrderNumber", TextItemType.Short) { Symbol = "OrderNumber" });
        }

        protected override object GetTargetItemValue(TextItemSchema schema, ReserveKmkHojo targetData)
        {
            // Picks the value of one flattened row for the given schema item.
            switch (schema.ItemName)
            { 
	            case "AreaUserId":
                        return targetData.AreaUserId;
                case "Type":
                        // Cast so that the text holds the enum's numeric value rather than its
                        // name, which SetValueToEntity parses with int.Parse.
                        return (int)targetData.Type;
                case "KmkId":
                        return targetData.KmkId;
                case "HojoId":
                        return targetData.HojoId;
                case "Name":
                        return targetData.Name;
                case "OrderNumber":
                        return targetData.OrderNumber;
                default:
                    // Unknown item names yield null.
                    return null;
	        }
        }

        protected override BusinessEntityResult<List<ReserveKmkHojo>> ReadTargetDataForDatabase()
        {
            BusinessEntityResult<List<ReserveKmkHojo>> result = new BusinessEntityResult<List<ReserveKmkHojo>>();
            List<ReserveKmkHojo> createResult = new List<ReserveKmkHojo>();

            // Reads each declared reserve type in turn and makes one Find call per type.
            foreach (ReserveKmkHojoType curType in Enum.GetValues(typeof(ReserveKmkHojoType)))
            {
                var findResult = BCFactory.Instance.CreateBCReserveKmkHojo().Find(curType, null);

                // The first failing type ends the read. Its error code and message are copied into
                // the result, and the rows gathered so far are dropped because createResult is
                // never assigned to the result.
                if (findResult.Status == BusinessStatus.Error)
                {
                    result.SetErrorInfo(findResult.ErrorCode, findResult.ErrorMessage);
                    return result;
                }

                // Flattens each entity into one row per reserved id. For example, a MasterKmk
                // entity with AreaUserId 5, OrderNumber 2 and ReserveIdList [10, 11] becomes two
                // rows with the same name and order, KmkId 10 and 11, and HojoId 0. An entity
                // whose ReserveIdList is empty produces no row at all.
                findResult.Target.ForEach(targetReserveKmkHojo =>
                {
                    targetReserveKmkHojo.ReserveIdList.ForEach(id =>
                    {
                        ReserveKmkHojo targetResultHojo = new ReserveKmkHojo();

                        targetResultHojo.AreaUserId = targetReserveKmkHojo.AreaUserId;
                        targetResultHojo.Type = curType;
                        targetResultHojo.Name = targetReserveKmkHojo.Name;
                        targetResultHojo.OrderNumber = targetReserveKmkHojo.OrderNumber;

                        // The type decides which column carries the id: the account types fill
                        // KmkId and KojyoOutHojo fills HojoId. Any other type leaves both at 0,
                        // and UpdateCore then adds no id for that row.
                        switch (curType)
                        {
                            case ReserveKmkHojoType.MasterKmk:
                            case ReserveKmkHojoType.SubSumKmk:
                            case ReserveKmkHojoType.BudgetKmkHojo:
                                targetResultHojo.KmkId = id;
                                break;
                            case ReserveKmkHojoType.KojyoOutHojo:
                                targetResultHojo.HojoId = id;                                
                                break;
                        }
                        createResult.Add(targetResultHojo);
                    }
                    );
                }
                );
            }
            // Reached only when every type was read without error.
            result.Target = createResult;
            return result;
        }

        protected override void SetValueToEntity(TextItem textItem, ReserveKmkHojo targetEntity)
        {
            // Trailing whitespace is removed before any parse, so a Name that ends in spaces loses
            // them too.
            string dummyText = textItem.Text.TrimEnd();

            switch (textItem.Schema.ItemName)
            {
                case "AreaUserId":
                    // int.Parse throws FormatException on empty or non-numeric text instead of
                    // defaulting to 0, so a blank numeric column raises an exception.
                    targetEntity.AreaUserId = int.Parse(dummyText);
                    break;
                case "Type":
                    // Any integer is accepted by the cast. A value outside the enum's members is
                    // kept, but UpdateCore only loops over declared values, so such a row is never
                    // created.
                    targetEntity.Type = (ReserveKmkHojoType)int.Parse(dummyText);
                    break;
                case "KmkId":
                    targetEntity.KmkId = int.Parse(dummyText);
                    break;
                case "HojoId":
                    targetEntity.HojoId = int.Parse(dummyText);
                    break;
                case "Name":
                    targetEntity.Name = dummyText;
                    break;
                case "OrderNumber":
                    // short.Parse throws OverflowException for values outside -32768 to 32767.
                    targetEntity.OrderNumber = short.Parse(dummyText);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reverses ReadTargetDataForDatabase by rebuilding the grouped entities from flat rows and
        /// batch-creating them one type at a time.
        /// </summary>
        protected override BusinessResult UpdateCore(List<ReserveKmkHojo> targetEntityList, BCTransferMethodContextBase methodContext)
        {
            KeyValuePair<int, int> targetUniqeKeyValue;
            Dictionary<KeyValuePair<int, int>, BEReserveKmkHojo> beReserveKmkHojoDic = null;

            // ToLookup keeps source order within each group, which the cache below relies on. A
            // type with no rows gives an empty sequence rather than an error.
            var reserveKmkHojoTypeList = targetEntityList.ToLookup(target => target.Type);

            // Every declared type is processed even when it has no rows, so BatchCreate_Internal
            // is also called with an empty list.
            foreach (ReserveKmkHojoType curType in Enum.GetValues(typeof(ReserveKmkHojoType)))
            {
                // A new dictionary for each type, so entities of different types never merge even
                // when AreaUserId and OrderNumber match.
                beReserveKmkHojoDic = new Dictionary<KeyValuePair<int, int>, BEReserveKmkHojo>();

                // The last entity used. Consecutive rows with the same area user and order number
                // reuse it without a dictionary lookup.
                BEReserveKmkHojo cachedReserveKmkHojo = null;

                reserveKmkHojoTypeList[curType].ToList().ForEach(convertTarget =>
                {
                    // Example: rows (5, order 2, KmkId 10), (5, order 2, KmkId 11) and (6, order
                    // 1, KmkId 12) give two entities: (5, 2) with ids [10, 11] and (6, 1) with
                    // [12]. The second row hits the cache; the third misses and creates a new
                    // entry. Non-adjacent rows with the same key still end up together through the
                    // dictionary.
                    if (cachedReserveKmkHojo == null || cachedReserveKmkHojo.AreaUserId != convertTarget.AreaUserId || cachedReserveKmkHojo.OrderNumber != convertTarget.OrderNumber)
                    {
                        // The key pairs the area user with the order number, which is widened from
                        // short to int.
                        targetUniqeKeyValue = new KeyValuePair<int, int>(convertTarget.AreaUserId, convertTarget.OrderNumber);

                        // TryGetValue sets the out variable to null when the key is missing, and
                        // the next check relies on that.
                        beReserveKmkHojoDic.TryGetValue(targetUniqeKeyValue, out cachedReserveKmkHojo);

                        if (cachedReserveKmkHojo == null)
                        {
                            cachedReserveKmkHojo = new BEReserveKmkHojo();
                            cachedReserveKmkHojo.AreaUserId = convertTarget.AreaUserId;
                            // The name comes from the first row of each key. Later rows with a
                            // different name for the same key do not change it.
                            cachedReserveKmkHojo.Name = convertTarget.Name;
                            cachedReserveKmkHojo.OrderNumber = convertTarget.OrderNumber;
                            beReserveKmkHojoDic.Add(targetUniqeKeyValue, cachedReserveKmkHojo);
                        }
                    }

                    // KmkId is used when both ids are set. A row with both at 0 adds no id but
                    // still creates its entity, which is then sent with an empty id list.
                    if (convertTarget.KmkId != 0)
                    {
                        cachedReserveKmkHojo.ReserveIdList.Add(convertTarget.KmkId);
                    }
                    else if (convertTarget.HojoId != 0)
                    {
                        cachedReserveKmkHojo.ReserveIdList.Add(convertTarget.HojoId);
                    }
                });

                // Sends all entities of this type in one call, together with the caller's area
                // user info.
                var batchCreateResult = BCFactory.Instance.CreateBCReserveKmkHojoInternal().BatchCreate_Internal(curType, beReserveKmkHojoDic.Values.ToList(), methodContext.AreaUserInfo);
                if (batchCreateResult.Status == BusinessStatus.Error)
                {
                    // An error ends the loop, and the types after this one are not sent.
                    return batchCreateResult;
                }
            }
            // Returned only after the batch call for every type has succeeded.
            return new BusinessResult();
        }

        /// <summary>
        /// One flat row per reserved id. Type tells whether KmkId or HojoId carries that id.
        /// </summary>
        public class ReserveKmkHojo
        {
            public int AreaUserId { get; set; }
            public ReserveKmkHojoType Type { get; set; }
            public int KmkId { get; set; }
            public int HojoId { get; set; }
            public string Name { get; set; }
            public short OrderNumber { get; set; }
        }
    }
}
