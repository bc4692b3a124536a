/*
 * Serializable record of one change to a master entry. It holds the kind and type of the change
 * and the user id, plus paired old and new values of the code, name, formal name and parent code.
 * A before-and-after view can be built from one object.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMasterLog です。</summary>
    [Serializable]
    public class BEMasterLog : BusinessEntityBase
    {
        #region コンストラクタ

        public BEMasterLog()
        {
        }

        #endregion

        #region プロパティ

        public MasterLogKind Kind { get; set; }
        public string NewCode { get; set; }
        public string NewFormalName { get; set; }
        public string NewName { get; set; }
        public string NewParentCode { get; set; }
        public string OldCode { get; set; }
        public string OldFormalName { get; set; }
        public string OldName { get; set; }
        public string OldParentCode { get; set; }
        public MasterLogType Type { get; set; }
        public int UserId { get; set; }

        #endregion
    }
}
