/*
 * Defines an int enum of nine members numbered 0 to 8, with the Japanese-named ones at 6 to 8; Any
 * is the default.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>FsCustomCalc の区分です。</summary>
    public enum FsCustomCalc
    {
        Any = 0,
        ChangeInNetAssets = 1,
        FinancialStatementsCustomCalcNo0 = 2,
        GetZandaka = 3,
        KmkList = 4,
        Mixture = 5,
        その他 = 6,
        売りあげ原価 = 7,
        当期純利益 = 8,
    }
}
