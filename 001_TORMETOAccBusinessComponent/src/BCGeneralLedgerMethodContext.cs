/*
 * Holds the state for one report run: an entity name that EntityName returns and SetEntityName can
 * replace, plus the list of target Ids required by the collection context interface.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 総勘定元帳の処理のコンテキストです
    /// </summary>
    internal class BCGeneralLedgerMethodContext : BCReportMethodContext, ICollectionMethodContext<BEGeneralLedgerId>
    {
        #region 出力対象管理
        private string m_EntityName = "総勘定元帳";

        public BCGeneralLedgerMethodContext() { }

        public BCGeneralLedgerMethodContext(BusinessResult result) : base(result) { }

        public override string EntityName
        {
            get
            {
                return this.m_EntityName;
            }
        }

        /// <summary>
        /// Replaces the default name, so any later read of EntityName returns the new value.
        /// </summary>
        public void SetEntityName(string entityName)
        {
            this.m_EntityName = entityName;
        }
        #endregion
        public List<BEGeneralLedgerId> Targets { get; set; }
    }
}
