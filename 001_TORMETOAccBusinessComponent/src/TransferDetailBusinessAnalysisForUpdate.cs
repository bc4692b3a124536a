/*
 * Runs the business analysis transfer with the item-entry handler replaced by one whose OnUpdated
 * hook shifts stored numeric values among the items coded N02 to N11. It then hands on to the base
 * OnUpdated.
 */
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// 集計設定（経営分析表）の転送情報を取り扱うクラスです。
	/// <para>アップデート時に、「内部留保金」の計算式を移動します。</para>
	/// </summary>
	internal class TransferDetailBusinessAnalysisForUpdate : TransferDetailBusinessAnalysis
	{
		public TransferDetailBusinessAnalysisForUpdate()
		{
			InnerTransferDetailList = new List<ITransferDetail>
			{
				new InnerTransferDetailBusinessAnalysisExpression(),
				new InnerTransferDetailBusinessAnalysisItem(),
				new InnerTransferDetailBusinessAnalysisItemEntryForUpdate()
			};
		}

		private class InnerTransferDetailBusinessAnalysisItemEntryForUpdate : BackupRecoveryTransferDetailBase
		{
			protected override string TableName => "BusinessAnalysisItemEntry";

			protected override BackupDataTarget BackupDataTarget => BackupDataTarget.BusinessAnalysis;

			public override string ProgressDetails => "集計設定(経営分析計算式)を登録中...";


			/// <summary>
			/// 「内部留保金」の計算式を一つ下へずらすように更新する
			/// </summary>
			protected override bool OnUpdated(BCTransferMethodContextBase methodContext)
			{
				var collationType = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(string.Empty).BusinessValue;
				var list = BCFactory.Instance.CreateBCBusinessAnalysisExpression().Find().Target;
				var targetCodeList = new List<string>();
				// Builds the ten codes N02 to N11; the "00" format pads single digits, so 2
				// becomes N02.
				for (var i = 2; i <= 11; i++)
				{
					targetCodeList.Add(string.Format("N{0}", i.ToString("00")));
				}
				var targetItemList = list.FindAll((BEBusinessAnalysisItem item) =>
				{
					var exist = targetCodeList.Exists(code => StringTool.Equals(code, item.Code, collationType));
					return exist;
				});
				// The shift runs only when the number of matching items equals ten; otherwise the
				// items are left as they are.
				if (targetItemList.Count == targetCodeList.Count)
				{
					// Working downward, item i takes the first entry's Numeric from item i-2, in
					// the order Find returned them. For example, index 9 takes index 7, down to
					// index 2 taking index 0. Going downward reads each source before it is
					// overwritten, and indices 0 and 1 keep their values.
					for (var i = targetItemList.Count - 1; i > 1; i--)
					{
						targetItemList[i].BusinessAnalysisItemEntryList[0].Numeric = targetItemList[i - 2].BusinessAnalysisItemEntryList[0].Numeric;
						var updateResult = BCFactory.Instance.CreateBCBusinessAnalysisExpression().Modify(targetItemList[i]);
						if (updateResult.Status == BusinessStatus.Error)
						{
							// The error code is passed on from its ninth character, and processing
							// stops at the first failed save.
							methodContext.SetConstraintError(updateResult.ErrorCode.Substring(8), updateResult.ErrorMessage);
							return false;
						}
					}
				}
				return base.OnUpdated(methodContext);
			}
		}
	}
}
