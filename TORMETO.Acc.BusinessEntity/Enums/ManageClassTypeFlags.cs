/*
 * Marks management and tax properties as bit flags, so one value can carry several properties
 * joined with |. None is 0 and means no flag is set, which is why HasFlag(None) is true for every
 * value. NotManage here is its own bit, unlike ManageClass.NotManage, which is 0, so it can be set
 * alongside other flags.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>ManageClassTypeFlags の区分です。</summary>
    [Flags]
    public enum ManageClassTypeFlags
    {
        None = 0,
        AdjustTax = 1 << 0,
        Balance = 1 << 1,
        Bumon = 1 << 2,
        Bumon1 = 1 << 3,
        Bumon2 = 1 << 4,
        Bumon3 = 1 << 5,
        Bumon4 = 1 << 6,
        Bumon5 = 1 << 7,
        Busyomei = 1 << 8,
        ConsumptionTax = 1 << 9,
        Dataskbn1 = 1 << 10,
        Dataskbn2 = 1 << 11,
        Dataskbn3 = 1 << 12,
        Dataskbn4 = 1 << 13,
        Dataskbn5 = 1 << 14,
        Dataskbn6 = 1 << 15,
        Default = 1 << 16,
        Dorito = 1 << 17,
        EstimationTax = 1 << 18,
        FixedAssets = 1 << 19,
        Henpyouno = 1 << 20,
        Kmk = 1 << 21,
        NoEdit = 1 << 22,
        Normal = 1 << 23,
        NotManage = 1 << 24,
        Project = 1 << 25,
        Sasimodoshi = 1 << 26,
        Subsidy = 1 << 27,
        Tantousya = 1 << 28,
        TaxExcluded = 1 << 29,
        TaxRate_0 = 1 << 30,
        TaxRate_5 = 1 << 31,
        TaxRate_Other = 1 << 32,
        Torihikisaki = 1 << 33,
        UnAdjustTax = 1 << 34,
        なし = 1 << 35,
        /// <summary>
        /// Joins every named member with |. A test against All therefore matches whenever any of
        /// them is set, and a mask equal to All sets every named flag at once.
        /// </summary>
        All = AdjustTax | Balance | Bumon | Bumon1 | Bumon2 | Bumon3 | Bumon4 | Bumon5 | Busyomei | ConsumptionTax | Dataskbn1 | Dataskbn2 | Dataskbn3 | Dataskbn4 | Dataskbn5 | Dataskbn6 | Default | Dorito | EstimationTax | FixedAssets | Henpyouno | Kmk | NoEdit | Normal | NotManage | Project | Sasimodoshi | Subsidy | Tantousya | TaxExcluded | TaxRate_0 | TaxRate_5 | TaxRate_Other | Torihikisaki | UnAdjustTax | なし,
    }
}
