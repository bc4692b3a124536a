/*
 * Represents a set of options for balance (zan) calculation as one long bit field wrapped in a
 * struct, so callers combine named members with + or | and test them with & or HasFlag. Each named
 * member is a single bit from 0 to 57, and None is zero. New values can only come from these
 * members and the operators, because the constructor is private. A value converts implicitly to
 * long, but no conversion from long is declared.
 */
using System;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>
    /// 残高集計の集計方法です。値はビットの組み合わせで、+ と | のどちらでも組み合わせられます。
    /// </summary>
    [Serializable]
    public struct CalcWayForZanCalc : IEquatable<CalcWayForZanCalc>
    {
        /// <summary>
        /// This is the only field, so default(CalcWayForZanCalc) holds 0 and equals None; because
        /// it is readonly, a value never changes after construction.
        /// </summary>
        private readonly long m_Value;

        /// <summary>
        /// Private, so outside code cannot build a value from an arbitrary long such as a stored
        /// number.
        /// </summary>
        private CalcWayForZanCalc(long value)
        {
            m_Value = value;
        }

        #region 値

        /// <summary>
        /// The static fields are readonly structs, so each use copies the value and the members
        /// cannot be reassigned.
        /// </summary>
        public static readonly CalcWayForZanCalc None = new CalcWayForZanCalc(0);
        public static readonly CalcWayForZanCalc Account = new CalcWayForZanCalc(1L << 0);
        public static readonly CalcWayForZanCalc Accounting = new CalcWayForZanCalc(1L << 1);
        public static readonly CalcWayForZanCalc AccountingDetail = new CalcWayForZanCalc(1L << 2);
        public static readonly CalcWayForZanCalc AccountingSystem = new CalcWayForZanCalc(1L << 3);
        public static readonly CalcWayForZanCalc All = new CalcWayForZanCalc(1L << 4);
        public static readonly CalcWayForZanCalc AllZanKari_AllZanKashi = new CalcWayForZanCalc(1L << 5);
        public static readonly CalcWayForZanCalc Balance = new CalcWayForZanCalc(1L << 6);
        public static readonly CalcWayForZanCalc BeginningToCurrent = new CalcWayForZanCalc(1L << 7);
        public static readonly CalcWayForZanCalc BroughtForwardAsIs = new CalcWayForZanCalc(1L << 8);
        public static readonly CalcWayForZanCalc Bu = new CalcWayForZanCalc(1L << 9);
        public static readonly CalcWayForZanCalc BuAndKmk = new CalcWayForZanCalc(1L << 10);
        public static readonly CalcWayForZanCalc BuOmit = new CalcWayForZanCalc(1L << 11);
        public static readonly CalcWayForZanCalc ByDate = new CalcWayForZanCalc(1L << 12);
        public static readonly CalcWayForZanCalc ByKmk = new CalcWayForZanCalc(1L << 13);
        public static readonly CalcWayForZanCalc ByKmkAttributeGroup = new CalcWayForZanCalc(1L << 14);
        public static readonly CalcWayForZanCalc ByKmkHojo = new CalcWayForZanCalc(1L << 15);
        public static readonly CalcWayForZanCalc CalcCurrent = new CalcWayForZanCalc(1L << 16);
        public static readonly CalcWayForZanCalc CalcOrDirect = new CalcWayForZanCalc(1L << 17);
        public static readonly CalcWayForZanCalc CalccRange = new CalcWayForZanCalc(1L << 18);
        public static readonly CalcWayForZanCalc CompleteZanCalc = new CalcWayForZanCalc(1L << 19);
        public static readonly CalcWayForZanCalc ConsolidateBudget = new CalcWayForZanCalc(1L << 20);
        public static readonly CalcWayForZanCalc Copy = new CalcWayForZanCalc(1L << 21);
        public static readonly CalcWayForZanCalc DR_CR = new CalcWayForZanCalc(1L << 22);
        public static readonly CalcWayForZanCalc DecidedByKmkAttribute = new CalcWayForZanCalc(1L << 23);
        public static readonly CalcWayForZanCalc EveryBefore = new CalcWayForZanCalc(1L << 24);
        public static readonly CalcWayForZanCalc ExcludeStartDate = new CalcWayForZanCalc(1L << 25);
        public static readonly CalcWayForZanCalc FirstToEnd = new CalcWayForZanCalc(1L << 26);
        public static readonly CalcWayForZanCalc ForceDirect = new CalcWayForZanCalc(1L << 27);
        public static readonly CalcWayForZanCalc HaveAllKmk = new CalcWayForZanCalc(1L << 28);
        public static readonly CalcWayForZanCalc Hojo = new CalcWayForZanCalc(1L << 29);
        public static readonly CalcWayForZanCalc HojoInSeparateKmk = new CalcWayForZanCalc(1L << 30);
        public static readonly CalcWayForZanCalc HojoKmkTarget = new CalcWayForZanCalc(1L << 31);
        public static readonly CalcWayForZanCalc IgnoreFirstReverseEntry = new CalcWayForZanCalc(1L << 32);
        public static readonly CalcWayForZanCalc IgnoreKmkUsage = new CalcWayForZanCalc(1L << 33);
        public static readonly CalcWayForZanCalc KamokuGroupCalc = new CalcWayForZanCalc(1L << 34);
        public static readonly CalcWayForZanCalc Kmk = new CalcWayForZanCalc(1L << 35);
        public static readonly CalcWayForZanCalc KmkAndBu = new CalcWayForZanCalc(1L << 36);
        public static readonly CalcWayForZanCalc KmkBu = new CalcWayForZanCalc(1L << 37);
        public static readonly CalcWayForZanCalc KmkBuTotal = new CalcWayForZanCalc(1L << 38);
        public static readonly CalcWayForZanCalc KmkFC = new CalcWayForZanCalc(1L << 39);
        public static readonly CalcWayForZanCalc KmkForeignCurrency = new CalcWayForZanCalc(1L << 40);
        public static readonly CalcWayForZanCalc KmkHojo = new CalcWayForZanCalc(1L << 41);
        public static readonly CalcWayForZanCalc MONEY = new CalcWayForZanCalc(1L << 42);
        public static readonly CalcWayForZanCalc Match = new CalcWayForZanCalc(1L << 43);
        public static readonly CalcWayForZanCalc MonthKei1 = new CalcWayForZanCalc(1L << 44);
        public static readonly CalcWayForZanCalc MonthlyTerm = new CalcWayForZanCalc(1L << 45);
        public static readonly CalcWayForZanCalc Normal = new CalcWayForZanCalc(1L << 46);
        public static readonly CalcWayForZanCalc OccurKari_OccurKashi = new CalcWayForZanCalc(1L << 47);
        public static readonly CalcWayForZanCalc PeriodAccumulate = new CalcWayForZanCalc(1L << 48);
        public static readonly CalcWayForZanCalc SelectionAccount = new CalcWayForZanCalc(1L << 49);
        public static readonly CalcWayForZanCalc Single = new CalcWayForZanCalc(1L << 50);
        public static readonly CalcWayForZanCalc Sum = new CalcWayForZanCalc(1L << 51);
        public static readonly CalcWayForZanCalc Summary = new CalcWayForZanCalc(1L << 52);
        public static readonly CalcWayForZanCalc Tab = new CalcWayForZanCalc(1L << 53);
        public static readonly CalcWayForZanCalc Total = new CalcWayForZanCalc(1L << 54);
        /// <summary>
        /// Japanese member names are valid identifiers; the last three members fill bits 55 to 57,
        /// and bits 58 to 63 are unused.
        /// </summary>
        public static readonly CalcWayForZanCalc 期末残_外貨累計_開始日時点為替レート使用 = new CalcWayForZanCalc(1L << 55);
        public static readonly CalcWayForZanCalc 科目別 = new CalcWayForZanCalc(1L << 56);
        public static readonly CalcWayForZanCalc 科目別＿部門別 = new CalcWayForZanCalc(1L << 57);

        #endregion

        #region 演算

        /// <summary>
        /// Plus is bitwise OR, not addition: Account + Account gives 1, not 2, so adding a flag
        /// twice never carries into the next bit. Kmk + Bu gives (1L &lt;&lt; 35) | (1L &lt;&lt;
        /// 9).
        /// </summary>
        public static CalcWayForZanCalc operator +(CalcWayForZanCalc x, CalcWayForZanCalc y) { return new CalcWayForZanCalc(x.m_Value | y.m_Value); }

        /// <summary>
        /// Gives exactly the same result as +; for example, Account | Accounting has value 3.
        /// </summary>
        public static CalcWayForZanCalc operator |(CalcWayForZanCalc x, CalcWayForZanCalc y) { return new CalcWayForZanCalc(x.m_Value | y.m_Value); }

        /// <summary>
        /// Intersection: (Kmk | Bu) &amp; Kmk is Kmk, and a result equal to None means no shared
        /// bit. Note that HasFlag(None) is true for every value, because 0 &amp; x is 0.
        /// </summary>
        public static CalcWayForZanCalc operator &(CalcWayForZanCalc x, CalcWayForZanCalc y) { return new CalcWayForZanCalc(x.m_Value & y.m_Value); }

        /// <summary>
        /// Compares the raw bits, so Kmk | Bu equals Bu + Kmk however the set was built; != is its
        /// exact negation.
        /// </summary>
        public static bool operator ==(CalcWayForZanCalc x, CalcWayForZanCalc y) { return x.m_Value == y.m_Value; }

        public static bool operator !=(CalcWayForZanCalc x, CalcWayForZanCalc y) { return x.m_Value != y.m_Value; }

        /// <summary>
        /// Implicit, so a value can be stored, compared with numbers or passed where a long is
        /// expected; for example, Accounting becomes 2.
        /// </summary>
        public static implicit operator long(CalcWayForZanCalc value) { return value.m_Value; }

        /// <summary>指定の集計方法をすべて含むかどうかを返します。</summary>
        public bool HasFlag(CalcWayForZanCalc flag) { return (m_Value & flag.m_Value) == flag.m_Value; }

        /// <summary>
        /// Agrees with ==, which keeps collections such as Dictionary consistent with operator
        /// comparisons.
        /// </summary>
        public bool Equals(CalcWayForZanCalc other) { return m_Value == other.m_Value; }

        /// <summary>
        /// Returns false for null or for any boxed value of another type, including a long holding
        /// the same number.
        /// </summary>
        public override bool Equals(object obj) { return obj is CalcWayForZanCalc && Equals((CalcWayForZanCalc)obj); }

        /// <summary>
        /// Hashes the long, so equal sets hash alike, as Equals requires.
        /// </summary>
        public override int GetHashCode() { return m_Value.GetHashCode(); }

        /// <summary>
        /// Gives the decimal number, not member names: Account | Accounting prints "3" and None
        /// prints "0".
        /// </summary>
        public override string ToString() { return m_Value.ToString(); }

        #endregion
    }
}
