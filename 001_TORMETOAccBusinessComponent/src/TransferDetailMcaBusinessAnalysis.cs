/*
 * Handles the business analysis table transfer as five backup-recovery handlers, one per table,
 * each created from a table name passed to a single nested class. All handlers use the
 * BusinessAnalysis backup target and the same status text as the outer class. OutputTempFile and
 * Update run the handlers in list order and return false at the first failure, skipping the
 * remaining tables.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// 集計設定(経営分析表)の転送情報を取り扱うクラスです。
	/// </summary>
	internal class TransferDetailMcaBusinessAnalysis : ITransferDetail
	{
		/// <summary>
		/// 実行中に表示する状況を提供します。
		/// </summary>
		private const string ProgressDetailsText = "集計設定(経営分析表)を登録中...";

		/// <summary>
		/// 実行中に表示する状況を提供します。
		/// </summary>
		public string ProgressDetails => ProgressDetailsText;

		/// <summary>
		/// The list is built once per instance during field initialization. Its order (layout,
		/// calculation item, calculation item entry, input item, total item) is the processing
		/// order.
		/// </summary>
		private readonly IReadOnlyList<ITransferDetail> m_InnerTransferDetailList = new List<ITransferDetail>
		{
			new InnerTransferDetailMcaBusinessAnalysis("McaBusinessAnalysisLayout"),
			new InnerTransferDetailMcaBusinessAnalysis("McaBusinessAnalysisCalculationItem"),
			new InnerTransferDetailMcaBusinessAnalysis("McaBusinessAnalysisCalculationItemEntry"),
			new InnerTransferDetailMcaBusinessAnalysis("McaBusinessAnalysisInputItem"),
			new InnerTransferDetailMcaBusinessAnalysis("McaBusinessAnalysisTotalItem"),
		};

		/// <summary>
		/// 転送情報の初期化を行います。
		/// </summary>
		public void Initialize()
		{
		}

		bool ITransferDetail.OutputTempFile(BCTransferMethodContextBase methodContext)
		{
			foreach (var innerTransferDetail in m_InnerTransferDetailList)
			{
				if (!innerTransferDetail.OutputTempFile(methodContext))
				{
					return false;
				}
			}
			return true;
		}

		bool ITransferDetail.Update(BCTransferMethodContextBase methodContext)
		{
			foreach (var innerTransferDetail in m_InnerTransferDetailList)
			{
				if (!innerTransferDetail.Update(methodContext))
				{
					return false;
				}
			}
			return true;
		}

		private class InnerTransferDetailMcaBusinessAnalysis : BackupRecoveryTransferDetailBase
		{
			private readonly string m_TableName;

			/// <summary>
			/// The table name is fixed at construction and returned by TableName.
			/// </summary>
			public InnerTransferDetailMcaBusinessAnalysis(string tableName)
			{
				m_TableName = tableName;
			}

			protected override string TableName => m_TableName;

			protected override BackupDataTarget BackupDataTarget => BackupDataTarget.BusinessAnalysis;

			public override string ProgressDetails => ProgressDetailsText;
		}
	}
}
