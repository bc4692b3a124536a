/*
 * Transfers file receive patterns as one step made of two inner BackupRecoveryTransferDetailBase
 * steps, one for FileReceivePattern and one for FileReceivePatternEntry, each configured only by
 * table name, area-ID scope and progress text. The explicitly implemented ITransferDetail members
 * forward OutputTempFile and Update to the inner steps in list order. They stop at the first step
 * that fails. Both inner steps show the same progress message as the outer step.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// ファイル受入パターン
    /// </summary>
    internal class TransferDetailFileReceivePattern : ITransferDetail
    {
        /// <summary>
        /// 内部で扱う移行クラスリスト
        /// </summary>
        private List<ITransferDetail> InnerTransferDetailList { get; set; }

        public TransferDetailFileReceivePattern()
        {
            // List order is execution order: FileReceivePattern is handled before
            // FileReceivePatternEntry in both phases.
            InnerTransferDetailList = new List<ITransferDetail> {
                new InnerTransferDetailFileReceivePattern(),
                new InnerTransferDetailFileReceivePatternEntry()
            };
        }
        /// <summary>
        /// 内部クラス
        /// </summary>
        private class InnerTransferDetailFileReceivePattern : BackupRecoveryTransferDetailBase
        {
            /// <summary>
            /// テーブル名
            /// </summary>
            protected override string TableName
            {
                get { return "FileReceivePattern"; }
            }

            /// <summary>
            /// テーブルのバックアップ先範囲
            /// </summary>
            protected override BackupDataTarget BackupDataTarget
            {
                get { return BackupDataTarget.AreaId; }
            }

            /// <summary>
            /// 進捗状況詳細
            /// </summary>
            public override string ProgressDetails
            {
                get
                {
                    return "マスターデータ(ファイル受入パターン)を登録中...";
                }
            }
        }
        /// <summary>
        /// 内部クラス
        /// </summary>
        private class InnerTransferDetailFileReceivePatternEntry : BackupRecoveryTransferDetailBase
        {
            /// <summary>
            /// テーブル名
            /// </summary>
            protected override string TableName
            {
                get { return "FileReceivePatternEntry"; }
            }

            /// <summary>
            /// テーブルのバックアップ先範囲
            /// </summary>
            protected override BackupDataTarget BackupDataTarget
            {
                get { return BackupDataTarget.AreaId; }
            }

            /// <summary>
            /// 進捗状況詳細
            /// </summary>
            public override string ProgressDetails
            {
                get
                {
                    // Same text as the outer step and the sibling, so progress reads the same
                    // throughout this composite.
                    return "マスターデータ(ファイル受入パターン)を登録中...";
                }
            }

        }

        #region ITransferDetail メンバ

        /// <summary>
        /// Explicit implementation, so these members are reachable only through an ITransferDetail
        /// reference.
        /// </summary>
        string ITransferDetail.ProgressDetails
        {
            get
            {
                return "マスターデータ(ファイル受入パターン)を登録中...";
            }
        }

        void ITransferDetail.Initialize()
        {
        }
        /// <summary>
        /// 一時ファイル出力
        /// </summary>
        bool ITransferDetail.OutputTempFile(BCTransferMethodContextBase methodContext)
        {
            // Exists stops at the first inner step whose OutputTempFile returns false, so later
            // steps don't run, and the negation turns "some step failed" into false; e.g. pattern
            // succeeds and entry fails, so Exists is true and the method returns false.
            return !InnerTransferDetailList.Exists(delegate(ITransferDetail target) {
                if (target.OutputTempFile(methodContext)) {
                    return false;
                }
                return true;
            });
        }
        /// <summary>
        /// 一時ファイルから移行先に対して更新
        /// </summary>
        bool ITransferDetail.Update(BCTransferMethodContextBase methodContext)
        {
            // Same short-circuit: a failed FileReceivePattern update skips FileReceivePatternEntry
            // and returns false, while a success already made by an earlier step is not undone
            // here.
            return !InnerTransferDetailList.Exists(delegate(ITransferDetail target) {
                if (target.Update(methodContext)) {
                    return false;
                }
                return true;
            });
        }

        #endregion
    }
}
