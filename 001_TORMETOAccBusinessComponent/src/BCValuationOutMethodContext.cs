/*
 * Method context for the valuation-output component. It supplies the lock and master names, loads
 * the stored row by id into Source, and carries the entry list that batch constraints check.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.Acc.DataAccess;
    using TORMETO.BaseFramework;
    using TORMETO.BaseFramework.BusinessComponent;
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;

    internal class BCValuationOutMethodContext : BCMasterMethodContext, ICollectionMethodContext<BEValuationOut>
    {
        public BCValuationOutMethodContext()
        {
        }

        public BCValuationOutMethodContext(BusinessResult result) : base(result)
        {
        }

        public override string LockName
        {
            get
            {
                return "ValuationOut";
            }
        }

        public override string MasterName
        {
            get
            {
                return "評価勘定の出力方法";
            }
        }

        /// <summary>
        /// Selects by Id alone and passes forUpdate through to Select. The first row found becomes
        /// Source and the method returns true; with no row, Source is unchanged and it returns
        /// false.
        /// </summary>
        public override bool Retrieve(int id, bool forUpdate)
        {
            BEValuationOutCondition beCondition = new BEValuationOutCondition {
                Id = id
            };
            List<BEValuationOut> source = DAFactory.Instance.CreateDAValuationOut().Select(beCondition, forUpdate);
            if (0 < source.Count)
            {
                base.Source = source[0];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Holds the batch list that collection constraints read, such as the not-null check in
        /// UpdateAnnual_Internal.
        /// </summary>
        public List<BEValuationOut> Targets { get; set; }
    }
}
