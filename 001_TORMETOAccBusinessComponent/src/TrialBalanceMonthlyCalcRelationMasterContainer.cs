/*
 * Extends the monthly calculation container with the data that trial balances need: aggregation
 * axes and layout edit settings. Each set method copies the input into a private list.
 * GetShrinkLayoutIdHashSet reads the edit list to collect the layouts shown folded back, so
 * SetTrialBalanceEditList must run before it.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 試算表の月次計算用の関連マスタを管理するコンテナクラス
    /// </summary>
    internal class TrialBalanceMonthlyCalcRelationMasterContainer : MonthlyCalcRelationMasterContainerBase
    {
        /// <summary>
        /// Null until SetAxisList is called, so AxisCollection returns null before then.
        /// </summary>
        private List<BETrialBalanceAxis> m_AxisList;
        /// <summary>
        /// Null until SetTrialBalanceEditList is called; GetShrinkLayoutIdHashSet depends on it.
        /// </summary>
        private List<BETrialBalanceEdit> m_TrialBalanceEditList;

        /// <summary>
        /// 試算表集計軸のコレクションを取得します。
        /// 参照渡しのためコレクションは読み取り専用で保持されます。
        /// </summary>
        public IReadOnlyCollection<BETrialBalanceAxis> AxisCollection { get { return m_AxisList; } }

        /// <summary>
        /// 試算表の月次計算用の関連マスタを管理するコンテナクラスを初期化します。
        /// </summary>
        public TrialBalanceMonthlyCalcRelationMasterContainer()
        {
        }

        /// <summary>
        /// 試算表集計軸のコレクションを設定します。
        /// </summary>
        /// <param name="axisCollection">試算表集計軸のコレクション</param>
        public void SetAxisList(IEnumerable<BETrialBalanceAxis> axisCollection)
        {
            // Null is rejected; an empty sequence is stored as an empty list.
            if (axisCollection == null)
            {
                throw AccExceptionFactory.CreateArgumentNullException("試算表集計軸のコレクション");
            }
            // IEnumerable<BETrialBalanceAxis>をList<BETrialBalanceAxis>に変換して保存
            m_AxisList = new List<BETrialBalanceAxis>(axisCollection);
        }

        /// <summary>
        /// 試算表編集情報のコレクションを設定します。
        /// </summary>
        /// <param name="editCollection">試算表編集情報のコレクション</param>
        public void SetTrialBalanceEditList(IEnumerable<BETrialBalanceEdit> editCollection)
        {
            // Null is rejected, so after a successful call GetShrinkLayoutIdHashSet can read the
            // list.
            if (editCollection == null)
            {
                throw AccExceptionFactory.CreateArgumentNullException("試算表編集情報のコレクション");
            }
            // IEnumerable<BETrialBalanceEdit>をList<BETrialBalanceEdit>に変換して保存
            this.m_TrialBalanceEditList = new List<BETrialBalanceEdit>(editCollection);
        }

        /// <summary>
        /// 縮小された試算表レイアウトの識別IDコレクションを取得する
        /// </summary>
        public HashSet<int> GetShrinkLayoutIdHashSet()
        {
            // Keeps the TrialBalanceLayoutId of each edit whose DisplayItemType is FoldBack; the
            // set collapses duplicate IDs and is a new instance on every call.
            return new HashSet<int>(this.m_TrialBalanceEditList
                                        .Where(edit => edit.DisplayItemType == DisplayItemType.FoldBack)
                                        .Select(edit => edit.TrialBalanceLayoutId));
        }
    }
}
