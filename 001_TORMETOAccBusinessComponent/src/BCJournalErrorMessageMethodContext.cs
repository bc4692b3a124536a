/*
 * Loads one journal error message record by id into the context's Source and carries a Targets
 * list for collection operations. Retrieve sets only Id on the condition, queries through the
 * factory-made data access object and keeps the first row.
 */
using System.Collections.Generic;
using TORMETO.Acc;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
	internal class BCJournalErrorMessageMethodContext : BCMasterMethodContext, ICollectionMethodContext<BEJournalErrorMessage>
	{
		#region コンストラクタ

		public BCJournalErrorMessageMethodContext() : base()
		{
		}

		public BCJournalErrorMessageMethodContext(BusinessResult result) : base(result)
		{
		}

		#endregion

		#region プロパティ

		public override string MasterName
		{
			get { return "伝票エラーメッセージ"; }
		}

		public override string LockName
		{
			get { return "JournalErrorMessage"; }
		}

		#endregion

		#region メソッド

		public override bool Retrieve(int id, bool forUpdate)
		{
			DAJournalErrorMessage dao = DAFactory.Instance.CreateDAJournalErrorMessage();

			BEJournalErrorMessageCondition condition = new BEJournalErrorMessageCondition();
			condition.Id = id;

			List<BEJournalErrorMessage> entities = dao.SelectWrapper(condition, forUpdate);
			// With no matching rows, Source is left as it was and false is returned.
			if (0 < entities.Count)
			{
				// Only the first row is kept, even when several match.
				this.Source = entities[0];
				return true;
			}

			return false;
		}

		#endregion

		#region ICollectionMethodContext<BEJournalErrorMessage> メンバ

		/// <summary>
		/// Targets starts as null, and nothing in this class fills it.
		/// </summary>
		public List<BEJournalErrorMessage> Targets { get; set; }

		#endregion
	}
}
