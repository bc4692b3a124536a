using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEPastZanReport です。</summary>
    [Serializable]
    public class BEPastZanReport : BusinessEntityBase, IKmkMasterLock, IBuMasterLock
    {
        #region コンストラクタ

        public BEPastZanReport()
        {
        }

        #endregion

        #region プロパティ

        public MasterLockType BuLockType { get; set; }
        public DataType DataType { get; set; }
        public DrCrMode DrCrMode { get; set; }
        public List<long> GroupTypeList { get; set; } = new List<long>();
        public List<BEPastZanReportHojo> HojoList { get; set; } = new List<BEPastZanReportHojo>();
        public string ItemName { get; set; }
        public BEKmk Kmk { get; set; }
        public int KmkId { get; set; }
        public MasterLockType KmkLockType { get; set; }
        public List<BEPastZanMonthlyItem> MonthlyItem { get; set; } = new List<BEPastZanMonthlyItem>();

        #endregion

        #region メソッド

        public static void CalcLine(List<BEPastZanReport> listBEPastZanReport)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
