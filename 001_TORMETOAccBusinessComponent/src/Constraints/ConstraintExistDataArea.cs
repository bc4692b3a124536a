/*
 * Checks by name that a data area exists in at least one of a set of statuses, setting error "017"
 * when none matches. The statuses come from the optional constructor list and default to
 * DataAreaStatus.Normal. Each status is looked up through the common data area component until one
 * returns an area.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Constraints
{
    /// <summary>
    /// ビジネス制約：領域が存在するかをチェックする
    /// </summary>
    internal class ConstraintExistDataArea : IBusinessConstraint
    {
        private readonly string m_AreaName;
        /// <summary>
        /// Null when the single-argument constructor is used, which Check treats like an empty
        /// list.
        /// </summary>
        private List<DataAreaStatus> StatusList
        {
            get;
            set;
        }

        // エラーメッセージ
        private readonly string ErrorMessage = string.Format(
            "領域 '{{0}}' は存在しません。{0}他のユーザーに削除された可能性があります。",
            System.Environment.NewLine);

        public ConstraintExistDataArea(string areaName)
        {
            m_AreaName = areaName;
        }

        public ConstraintExistDataArea(string areaName, List<DataAreaStatus> statusList)
        {
            m_AreaName = areaName;
            StatusList = statusList;
        }

        /// <summary>
        /// チェック実装メソッド
        /// </summary>
        /// <param name="methodContext">
        /// チェック対象のビジネスコンポーネント
        /// のメソッドから引き渡される引数
        /// </param>
        /// <remarks>詳細は親クラスを参照してください</remarks>
        public void Check(BCMethodContext methodContext)
        {
            // A new list is built on each call, so the configured StatusList is not modified.
            var statusList = new List<DataAreaStatus>();
            if (StatusList == null || StatusList.Count == 0)
            {
                statusList.Add(DataAreaStatus.Normal);
            }
            else
            {
                statusList.AddRange(StatusList);
            }

            // Exists stops at the first status that finds the area. With [Normal, another status]
            // and the area present as Normal, only one lookup is made.
            bool episode = statusList.Exists(targetStatus =>
                                                {
                                                    // 領域が存在しない場合、エラー
                                                    var dataArea = BCCommonFactory.Instance.CreateBCCommonDataArea().GetByName_Internal(m_AreaName, targetStatus, false);
                                                    return dataArea != null;
                                                });

            if (!episode)
            {
                // ErrorMessage is itself a format string, because its {{0}} became {0} when the
                // field was built, and the area name fills it here.
                methodContext.SetConstraintError("017", string.Format(ErrorMessage, m_AreaName));
            }
        }
    }
}
