/*
 * Holds the master data that monthly amount calculations read: the account list, and the month
 * ranges of a past fiscal term. It builds on the base container, which supplies the company month
 * ranges and the previous-term information. The set methods copy the incoming sequence into a
 * private list, and the read-only properties hand that list back. The past month ranges come from
 * the previous-term entity when SetPastCompTerm has been given one, and from
 * SetPastMonthRangeCollection otherwise.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.Menu;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 月次計算用の関連マスタを管理するコンテナクラス
    /// </summary>
    internal class MonthlyCalcRelationMasterContainerBase : MonthlyReportRelationMasterContainerBase
    {
        /// <summary>
        /// Stays null until SetKmkCollection runs, so KmkCollection returns null before then and
        /// the Convert/Find helpers fail.
        /// </summary>
        private List<BEKmk> m_KmkList;
        /// <summary>
        /// Used only while PrevPastCompTerm is null; a non-null PrevPastCompTerm takes precedence
        /// over this list.
        /// </summary>
        private List<BEPastMonthRange> m_PastMonthRangeList;

        /// <summary>
        /// 勘定科目のコレクションを取得します。
        /// 参照渡しのためコレクションは読み取り専用で保持されます。
        /// </summary>
        public IReadOnlyCollection<BEKmk> KmkCollection { get { return m_KmkList; } }

        /// <summary>
        /// 過年度月度範囲クラスのコレクションを取得します。
        /// 参照渡しのためコレクションは読み取り専用で保持されます。
        /// </summary>
        public IReadOnlyCollection<BEPastMonthRange> PastMonthRangeCollection
        {
            get
            {
                // When a previous term is set, its own month-range list is returned and any list
                // stored by SetPastMonthRangeCollection is ignored.
                if (this.PrevPastCompTerm != null)
                {
                    return this.PrevPastCompTerm.PastMonthRangeList;
                }
                return m_PastMonthRangeList;
            }
        }

        /// <summary>
        /// 月次計算用の関連マスタを管理するコンテナクラスを初期化します。
        /// </summary>
        public MonthlyCalcRelationMasterContainerBase()
        {
        }

        /// <summary>
        /// 勘定科目のコレクションを設定します。
        /// </summary>
        /// <param name="kmkCollection">勘定科目のコレクション</param>
        public void SetKmkCollection(IEnumerable<BEKmk> kmkCollection)
        {
            // Null is rejected here, unlike SetPastMonthRangeCollection, because an account list
            // is required.
            if (kmkCollection == null)
            {
                throw AccExceptionFactory.CreateArgumentNullException("勘定科目のコレクション");
            }
            // IEnumerable<BEKmk>をList<BEKmk>に変換して保存
            m_KmkList = new List<BEKmk>(kmkCollection);
        }

        /// <summary>
        /// 勘定科目のコレクションを別の型のコレクションに変換して取得します。
        /// </summary>
        /// <typeparam name="T">変換先の型</typeparam>
        /// <param name="converter">変換処理</param>
        /// <returns>変換先の型のコレクションクラス</returns>
        public List<T> ConvertAllFromKmkList<T>(Func<BEKmk, T> converter)
        {
            // Builds a new list, so changes to the result do not touch the stored accounts; needs
            // SetKmkCollection to have been called first.
            return new List<T>(m_KmkList.Select(converter));
        }

        /// <summary>
        /// 指定した条件によって、勘定科目のコレクションから条件に一致するものを検索して、
        /// 該当するすべてのものを含む新しいコレクションを返します。
        /// </summary>
        /// <param name="predicate">条件</param>
        /// <returns>検索コレクションクラス</returns>
        public List<BEKmk> FindAllFromKmkList(Predicate<BEKmk> predicate)
        {
            // Returns a new list with every match in stored order, or an empty list when nothing
            // matches.
            return m_KmkList.FindAll(predicate);
        }

        /// <summary>
        /// 過年度月度範囲クラスのコレクションを設定します。
        /// </summary>
        /// <param name="pastMonthRangeCollection">過年度月度範囲クラスのコレクション</param>
        public void SetPastMonthRangeCollection(IEnumerable<BEPastMonthRange> pastMonthRangeCollection)
        {
            // A null argument is ignored, and whatever list was stored earlier is kept.
            if (pastMonthRangeCollection == null)
            {
                return;
            }
            // IEnumerable<BEPastMonthRange>をList<BEPastMonthRange>に変換して保存
            m_PastMonthRangeList = new List<BEPastMonthRange>(pastMonthRangeCollection);
        }

        /// <summary>
        /// 過年度月度範囲情報が存在するかをチェック
        /// </summary>
        public bool ExistsPastmonthRangeCollection()
        {
            // Matches the fallback order of PastMonthRangeCollection: true when either source is
            // present, so callers can test this before reading the collection.
            return this.PrevPastCompTerm != null || m_PastMonthRangeList != null;
        }
    }
}
