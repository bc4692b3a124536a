/*
 * Adds department and department-group lists to the trial balance monthly calculation container,
 * lets callers replace them, and projects either list into another type through a caller-supplied
 * converter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent {

    /// <summary>
    /// 月次推移業種別残高一覧表計算方式用の関連マスタコンテナクラスです
    /// </summary>
    internal class SectoralTrialBalanceMonthlyCalcRelationMasterContainer : TrialBalanceMonthlyCalcRelationMasterContainer {

        private List<BEBu> m_BuList;
        private List<BEBuGroup> m_BuGroupList;

        /// <summary>
        /// 部門グループのリストプロパティ
        /// </summary>
        public IReadOnlyCollection<BEBuGroup> BuGroupCollection {
            // Returns the stored list itself, not a copy, so a reference read here is emptied by
            // the next SetBuGroupList call.
            get { return this.m_BuGroupList; }
        }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public SectoralTrialBalanceMonthlyCalcRelationMasterContainer() {
            this.m_BuList = new List<BEBu>();
            this.m_BuGroupList = new List<BEBuGroup>();
        }

        /// <summary>
        /// 部門のコレクションを設定します。
        /// </summary>
        /// <param name="buCollection">部門のコレクション</param>
        public void SetBuList(IEnumerable<BEBu> buCollection) {
            // Clearing first means a null argument leaves the list empty; a non-null argument
            // replaces the list with a new list of its items.
            this.m_BuList.Clear();
            if (buCollection != null) {
                this.m_BuList = new List<BEBu>(buCollection);
            }
        }

        /// <summary>
        /// 部門指示グループのリストを設定します。
        /// </summary>
        /// <param name="buGroupCollection">部門指示グループのコレクション</param>
        public void SetBuGroupList(IEnumerable<BEBuGroup> buGroupCollection) {
            this.m_BuGroupList.Clear();
            if (buGroupCollection != null) {
                this.m_BuGroupList = new List<BEBuGroup>(buGroupCollection);
            }
        }

        /// <summary>
        /// <see cref="m_BuList"/> の 値をT型に変換します。
        /// </summary>
        /// <typeparam name="T">変換先の型</typeparam>
        /// <param name="converter">変換デリゲート</param>
        /// <returns></returns>
        public List<T> ConvertAllFromBu<T>(Func<BEBu, T> converter) {
            // Select keeps list order, so the result has one converted item per department in
            // stored order; a null converter makes Select throw ArgumentNullException.
            return new List<T>(this.m_BuList.Select(converter));
        }

        /// <summary>
        /// <see cref="m_BuGroupList"/> の 値をT型に変換します。
        /// </summary>
        /// <typeparam name="T">変換先の型</typeparam>
        /// <param name="converter">変換デリゲート</param>
        /// <returns></returns>
        public List<T> ConvertAllFromBuGroup<T>(Func<BEBuGroup, T> converter) {
            // Uses the same order and null rules as ConvertAllFromBu, applied to the department
            // groups.
            return new List<T>(this.m_BuGroupList.Select(converter));
        }
    }
}
