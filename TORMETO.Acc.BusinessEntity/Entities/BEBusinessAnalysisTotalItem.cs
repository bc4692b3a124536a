/*
 * Describes a total item by Code and Name, with a DrCrMode, GroupCategory and PaperType, and a
 * GroupTypeList of long values. GroupTypeList starts empty rather than null.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBusinessAnalysisTotalItem です。</summary>
    [Serializable]
    public class BEBusinessAnalysisTotalItem : BusinessEntityBase, IMasterCode, IMasterCodeAndName
    {
        #region コンストラクタ

        public BEBusinessAnalysisTotalItem()
        {
        }

        #endregion

        #region プロパティ

        public string Code { get; set; }
        public DrCrMode DrCrMode { get; set; }
        public GroupCategory GroupCategory { get; set; }
        public List<long> GroupTypeList { get; set; } = new List<long>();
        public string Name { get; set; }
        public PaperType PaperType { get; set; }

        #endregion
    }
}
