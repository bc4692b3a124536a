/*
 * Groups three backup-recovery handlers for the business analysis expression, item and item entry
 * tables behind one ITransferDetail. OutputTempFile and Update call the handlers in list order
 * with the same context. They stop at the first handler that returns false, so later tables are
 * skipped once a table fails. A derived class can replace the list from its constructor.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// 集計設定（経営分析表）の転送情報を取り扱うクラスです。
	/// </summary>
	internal class TransferDetailBusinessAnalysis : ITransferDetail
	{
		protected List<ITransferDetail> InnerTransferDetailList { get; set; }


		public TransferDetailBusinessAnalysis()
		{
			// The order expression, item, item entry is the order in which the tables are
			// processed.
			InnerTransferDetailList = new List<ITransferDetail>
			{
				new InnerTransferDetailBusinessAnalysisExpression(),
				new InnerTransferDetailBusinessAnalysisItem(),
				new InnerTransferDetailBusinessAnalysisItemEntry()
			};
		}

		/// <summary>
		/// 実行中に表示する状況を提供します。
		/// </summary>
		public string ProgressDetails => "集計設定(経営分析計算式)を登録中...";

		/// <summary>
		/// 転送方法の処理中に利用する情報を初期化します。
		/// </summary>
		public void Initialize()
		{
		}

		bool ITransferDetail.OutputTempFile(BCTransferMethodContextBase methodContext)
		{
			// The predicate returns true for a failing handler, so Exists stops there and the
			// negation yields false. With no failures, every handler runs and true is returned.
			return !this.InnerTransferDetailList.Exists(
				target =>
				{
					if (target.OutputTempFile(methodContext))
					{
						return false;
					}
					return true;
				});
		}


		bool ITransferDetail.Update(BCTransferMethodContextBase methodContext)
		{
			// This uses the same short-circuit as OutputTempFile: the first handler whose Update
			// returns false ends the loop.
			return !this.InnerTransferDetailList.Exists(
				target =>
				{
					if (target.Update(methodContext))
					{
						return false;
					}
					return true;
				});
		}


		protected class InnerTransferDetailBusinessAnalysisExpression : BackupRecoveryTransferDetailBase
		{
			protected override string TableName => "BusinessAnalysisExpression";

			protected override BackupDataTarget BackupDataTarget => BackupDataTarget.BusinessAnalysis;

			public override string ProgressDetails => "集計設定(経営分析計算式)を登録中...";
		}

		protected class InnerTransferDetailBusinessAnalysisItem : BackupRecoveryTransferDetailBase
		{
			protected override string TableName => "BusinessAnalysisItem";

			protected override BackupDataTarget BackupDataTarget => BackupDataTarget.BusinessAnalysis;

			public override string ProgressDetails => "集計設定(経営分析計算式)を登録中...";
		}

		private class InnerTransferDetailBusinessAnalysisItemEntry : BackupRecoveryTransferDetailBase
		{
			protected override string TableName => "BusinessAnalysisItemEntry";

			protected override BackupDataTarget BackupDataTarget => BackupDataTarget.BusinessAnalysis;

			public override string ProgressDetails => "集計設定(経営分析計算式)を登録中...";
		}
	}
}
