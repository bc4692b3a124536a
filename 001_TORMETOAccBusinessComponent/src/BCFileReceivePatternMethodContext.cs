/*
 * Context for a single file receive pattern master: it supplies a display name and lock name,
 * loads one record by id into Source through the data-access factory, and exposes a Targets list
 * for collection work.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
	internal class BCFileReceivePatternMethodContext : TORMETO.BaseFramework.BusinessComponent.BCMasterMethodContext, TORMETO.BaseFramework.BusinessComponent.ICollectionMethodContext<BEFileReceivePattern>
	{
		public BCFileReceivePatternMethodContext() : base()
		{
		}

		public BCFileReceivePatternMethodContext(TORMETO.BaseFramework.BusinessResult result) : base(result)
		{
		}

		public override string MasterName { get { return "ファイル受入パターン"; } }
		public override string LockName { get { return "FileReceivePattern"; } }

		public override bool Retrieve(int id, bool forUpdate)
		{
			DAFileReceivePattern da = DAFactory.Instance.CreateDAFileReceivePattern();
			BEFileReceivePatternCondition condition = new BEFileReceivePatternCondition();
			condition.Id = id;
			List<BEFileReceivePattern> results = da.SelectWrapper(condition, forUpdate);
			// Only the first matching row is used; with no rows, Source keeps its previous value
			// and false is returned.
			if (0 < results.Count)
			{
				this.Source = results[0];
				return true;
			}
			return false;
		}
		/// <summary>
		/// Auto-property, so it stays null until a caller assigns it.
		/// </summary>
		public List<BEFileReceivePattern> Targets { get; set; }
	}
}
