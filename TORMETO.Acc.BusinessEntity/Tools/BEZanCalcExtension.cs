/*
 * Joins master entities (account, sub-account, department, foreign currency) onto balance rows by
 * ID. Each overload builds an int-keyed dictionary once and looks up every row, and the larger
 * overloads chain to the smaller ones. ToDictionary and Find are shared with the other join
 * helpers in this namespace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>残高（BEZanCalc）の一覧にマスターを結び付けます。</summary>
    public static class BEZanCalcExtension
    {
        #region メソッド

        /// <summary>科目IDで科目を結び付けます。</summary>
        public static void Join(this List<BEZanCalc> zanCalcList, IEnumerable<BEKmk> kmkList)
        {
            var kmks = ToDictionary(kmkList, kmk => kmk.Id);
            // An unknown ID sets Kmk to null, replacing any earlier value.
            zanCalcList.ForEach(zan => zan.Kmk = Find(kmks, zan.KmkId));
        }

        /// <summary>科目IDと補助IDで科目と補助を結び付けます。</summary>
        public static void Join(this List<BEZanCalc> zanCalcList, IEnumerable<BEKmk> kmkList, IEnumerable<BEHojoSimple> hojoList)
        {
            zanCalcList.Join(kmkList);
            var hojos = ToDictionary(hojoList, hojo => hojo.Id);
            zanCalcList.ForEach(zan => zan.HojoSimple = Find(hojos, zan.HojoId));
        }

        /// <summary>部門IDと科目IDで部門と科目を結び付けます。</summary>
        public static void Join(this List<BEZanCalc> zanCalcList, IEnumerable<BEBu> buList, IEnumerable<BEKmk> kmkList)
        {
            zanCalcList.Join(kmkList);
            var bus = ToDictionary(buList, bu => bu.Id);
            zanCalcList.ForEach(zan => zan.Bu = Find(bus, zan.BuId));
        }

        /// <summary>部門、科目、補助を結び付けます。</summary>
        public static void Join(this List<BEZanCalc> zanCalcList, IEnumerable<BEBu> buList, IEnumerable<BEKmk> kmkList, IEnumerable<BEHojoSimple> hojoList)
        {
            // Chains to the department-and-account overload, so both of those joins run before
            // sub-accounts are added.
            zanCalcList.Join(buList, kmkList);
            var hojos = ToDictionary(hojoList, hojo => hojo.Id);
            zanCalcList.ForEach(zan => zan.HojoSimple = Find(hojos, zan.HojoId));
        }

        /// <summary>科目IDと外貨IDで科目と外貨を結び付けます。</summary>
        public static void Join(this List<BEZanCalc> zanCalcList, IEnumerable<BEKmk> kmkList, IEnumerable<BEForeignCurrency> foreignCurrencyList)
        {
            zanCalcList.Join(kmkList);
            var currencies = ToDictionary(foreignCurrencyList, currency => currency.Id);
            zanCalcList.ForEach(zan => zan.ForeignCurrency = Find(currencies, zan.ForeignCurrencyId));
        }

        internal static Dictionary<int, T> ToDictionary<T>(IEnumerable<T> list, Func<T, int> key)
        {
            var dictionary = new Dictionary<int, T>();
            // A null list yields an empty dictionary, so every later Find returns null.
            if (list == null) return dictionary;
            // Indexer assignment lets a duplicate key overwrite without an exception, so the last
            // item with an ID wins.
            foreach (var item in list) dictionary[key(item)] = item;
            return dictionary;
        }

        internal static T Find<T>(Dictionary<int, T> dictionary, int id) where T : class
        {
            T value;
            // Returns null instead of throwing when the ID is absent; ID 0 is looked up like any
            // other ID.
            return dictionary.TryGetValue(id, out value) ? value : null;
        }

        #endregion
    }
}
