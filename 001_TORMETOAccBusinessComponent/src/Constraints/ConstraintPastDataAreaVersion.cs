/*
 * Sets error "022" when the previous-year and current-period data areas both exist but their
 * DataVersion strings differ. If either area is missing, the check ends silently. The collation is
 * read from the database manager on each check and passed to StringTool.Equals, so equality
 * follows the database's string comparison rules.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Constraints
{
    /// <summary>
    /// ビジネス制約：前年度領域と当期決算領域のバージョンが同一かをチェックする
    /// </summary>
    internal class ConstraintPastDataAreaVersion : IBusinessConstraint
    {
        #region "IBusinessConstraint メンバ"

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
            // 当期決算領域・前年度領域を取得
            IPreviousAndCurrentDataAreaMethodContext context = methodContext as IPreviousAndCurrentDataAreaMethodContext;

            // 当期決算領域の存在チェック
            if (!context.RetrieveCurrentDataArea() || context.CurrentDataArea == null)
            {
                // The current area is needed first, because without it there is no version to
                // compare against.
                return;
            }

            // 前年度領域の存在チェック
            if (!context.RetrievePreviousDataArea() || context.PreviousDataArea == null)
            {
                // Likewise, a missing previous area leaves nothing to compare, so no error is
                // raised.
                return;
            }

            // データベースの照合順序を取得
            DatabaseCollationType collationType = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(null).BusinessValue;
            // 該当年度のバージョンチェックのため、文字列コードの比較(アプリ内で一致しないパターンがあるため、StringToolに切り替える）
            if (!StringTool.Equals(context.PreviousDataArea.DataVersion, context.CurrentDataArea.DataVersion, collationType))
            {
                // エラー
                methodContext.SetConstraintError("022", ErrorMessageConstraint.GetOldDataVersion("前年度領域"));
            }
        }

        #endregion
    }
}
