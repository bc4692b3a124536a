/*
 * Filters are grouped as value and WhereQueryOperator pairs for AppCertify, Id with IdCollection,
 * Status and UserId, alongside the ByCache and AccountUseRequired flags. AppCertify and Status are
 * nullable, so null stays distinct from every enum value. IdCollection starts empty, while UserId
 * starts null.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEAreaUserCondition です。</summary>
    [Serializable]
    public class BEAreaUserCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEAreaUserCondition()
        {
        }

        #endregion

        #region プロパティ

        public bool AccountUseRequired { get; set; }
        public ApplicationCertifyType? AppCertify { get; set; }
        public WhereQueryOperator AppCertifyOperator { get; set; }
        public bool ByCache { get; set; }
        public int Id { get; set; }
        public List<int> IdCollection { get; set; } = new List<int>();
        public WhereQueryOperator IdOperator { get; set; }
        public AreaUserStatus? Status { get; set; }
        public WhereQueryOperator StatusOperator { get; set; }
        public string UserId { get; set; }
        public WhereQueryOperator UserIdOperator { get; set; }

        #endregion
    }
}
