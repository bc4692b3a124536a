/*
 * Serves as the working context for the master whose display name is "過年度会計期間", built on
 * BCMasterMethodContext. Retrieve loads one BEPastCompTerm by id through the data-access factory
 * into Source. RetrieveXComp fetches the cached BEXComp once and keeps it for later calls. Targets
 * holds the collection of entities the context works on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    using TORMETO.Acc.DataAccess;

    /// <summary>
    /// 過年度処理 過会計期間の内部処理クラスです。<br />
    /// </summary>
	internal class BCPastCompTermMethodContext : BCMasterMethodContext, ICollectionMethodContext<BEPastCompTerm>
	{
		#region --- Constructor ---

		/// <summary>
		/// コンストラクタです。<br />
		/// </summary>
		public BCPastCompTermMethodContext()
			: base()
		{
		}

		/// <summary>
		/// コンストラクタです。<br />
		/// </summary>
		/// <param name="result">業務処理結果</param>
		public BCPastCompTermMethodContext( BusinessResult result )
			: base( result )
		{
		}

		#endregion

		#region --- Implementation of Abstract Class ---

		public override string MasterName
		{
			get { return "過年度会計期間"; }
		}

		public override string LockName
		{
			get { return "PastZan"; }
		}

		/// <summary>
		/// Builds a condition with only Id set and passes forUpdate straight to the select; returns
		/// false and leaves Source unchanged when no row matches.
		/// </summary>
		public override bool Retrieve( int id, bool forUpdate )
		{
			DAPastCompTerm daPastCompTerm = DAFactory.Instance.CreateDAPastCompTerm();
			BEPastCompTermCondition condition = new BEPastCompTermCondition();
			condition.Id = id;
			
            List<BEPastCompTerm> resultList = daPastCompTerm.SelectWrapper( condition, forUpdate );

			// If several rows match, only the first is kept.
			if ( 0 < resultList.Count )
			{
				Source = resultList[0];
				return true;
			}

			return false;
		}  
		#endregion

		#region Public Property

        public BEXComp XComp { get; private set; }

        public bool RetrieveXComp()
        {
            // Once XComp is set, it is reused, so the cache is read at most once per context.
            if ( this.XComp != null )
            {
                return true;
            }

            IBPXComp bpXComp = BCFactory.Instance.CreateBPXComp();
            BusinessEntityResult<BEXComp> xCompResult = bpXComp.GetCache();

            // On error, XComp stays null, so a later call tries again; the error code and message
            // go to BusinessResult.
            if ( xCompResult.Status == BusinessStatus.Error )
            {
                this.BusinessResult.SetErrorInfo( xCompResult.ErrorCode, xCompResult.ErrorMessage );
                return false;
            }

            this.XComp = xCompResult.Target;
            return true;
        }

        #endregion




        #region Implementation of ICollectionMethodContext<BEPastCompTerm>

        public List<BEPastCompTerm> Targets { get; set; }
        #endregion

    }

}
