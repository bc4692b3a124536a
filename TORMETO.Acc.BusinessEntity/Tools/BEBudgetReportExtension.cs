/*
 * Attaches account and sub-account masters to budget report rows by ID, including each row's child
 * accounts.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBudgetReportExtension の補助機能です。</summary>
    public static class BEBudgetReportExtension
    {
        #region メソッド

        /// <summary>
        /// 科目 ID と補助 ID で、予算帳票の行に科目（子科目を含む）と補助を結び付けます。
        /// 見つからない科目・補助は、集計時に結び付けたものをそのまま残します。
        /// </summary>
        public static void Join(this List<BEBudgetReport> reportList, List<BEKmk> kmkList, List<BEHojoSimple> hojoList)
        {
            var kmks = BEZanCalcExtension.ToDictionary(kmkList, kmk => kmk.Id);
            var hojos = BEZanCalcExtension.ToDictionary(hojoList, hojo => hojo.Id);
            foreach (BEBudgetReport report in reportList)
            {
                // Find returns null for an unknown ID, so ?? keeps whatever Kmk the row already
                // had.
                report.Kmk = BEZanCalcExtension.Find(kmks, report.KmkId) ?? report.Kmk;
                // Child accounts are joined only when a master list exists and the row lists child
                // IDs.
                if (kmkList != null && report.ChildKmkIdList.Count != 0) report.JoinChildKmkList(kmkList);
                report.Hojo.ForEach(hojoItem => hojoItem.Hojo = BEZanCalcExtension.Find(hojos, hojoItem.HojoId) ?? hojoItem.Hojo);
            }
        }

        #endregion
    }
}
