/*
 * Declares CalculationType: Budget1 to Budget30 take 0 to 29 in the text order of their names
 * (Budget2 is 11, Budget10 is 1). CumulativeMonth is 30, Month 31, None 32 and Simulation 33, so
 * None is not the zero default.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>CalculationType の区分です。</summary>
    public enum CalculationType
    {
        Budget1 = 0,
        Budget10 = 1,
        Budget11 = 2,
        Budget12 = 3,
        Budget13 = 4,
        Budget14 = 5,
        Budget15 = 6,
        Budget16 = 7,
        Budget17 = 8,
        Budget18 = 9,
        Budget19 = 10,
        Budget2 = 11,
        Budget20 = 12,
        Budget21 = 13,
        Budget22 = 14,
        Budget23 = 15,
        Budget24 = 16,
        Budget25 = 17,
        Budget26 = 18,
        Budget27 = 19,
        Budget28 = 20,
        Budget29 = 21,
        Budget3 = 22,
        Budget30 = 23,
        Budget4 = 24,
        Budget5 = 25,
        Budget6 = 26,
        Budget7 = 27,
        Budget8 = 28,
        Budget9 = 29,
        CumulativeMonth = 30,
        Month = 31,
        None = 32,
        Simulation = 33,
    }
}
