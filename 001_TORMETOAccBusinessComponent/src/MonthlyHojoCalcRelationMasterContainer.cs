/*
 * Holds the sub-account master entries alongside the monthly calculation masters, and its setter
 * rejects null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent {

    /// <summary>
    /// 補助科目別の月次の関連マスタコンテナクラスです。
    /// </summary>
    internal class MonthlyHojoCalcRelationMasterContainer : MonthlyCalcRelationMasterContainerBase {

        private IEnumerable<BEHojoSimple> m_HojoCollection;

        /// <summary>
        /// 補助科目のリストプロパティ
        /// </summary>
        public List<BEHojoSimple> HojoList {
            // ToList builds a new list on each read, re-running the stored enumerable if it is a
            // deferred query. Before SetHojoCollection runs the field is null, and ToList throws
            // ArgumentNullException.
            get { return this.m_HojoCollection.ToList(); }
        }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public MonthlyHojoCalcRelationMasterContainer() {
        }

        /// <summary>
        /// 補助科目のコレクションを設定します。
        /// </summary>
        /// <param name="hojoCollection">補助科目のコレクション。</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="hojoCollection"/> に null を指定しました。
        /// </exception>
        public void SetHojoCollection(IEnumerable<BEHojoSimple> hojoCollection) {
            if (hojoCollection == null) {
                throw AccExceptionFactory.CreateArgumentNullException("補助科目のコレクション");
            }

            this.m_HojoCollection = hojoCollection;
        }
    }
}
