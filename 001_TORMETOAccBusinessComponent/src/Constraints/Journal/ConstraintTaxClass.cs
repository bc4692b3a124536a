/*
 * Checks that every consumption tax class referenced by an input slip's detail lines exists. Check
 * requires an input-slip method context and an input slip target. It lets the context load the tax
 * classes used by the slip into its TaxClassDictionary, then tests each line's debit and credit
 * tax class IDs against that dictionary.
 */
using System.Linq;
using TORMETO.Acc.BusinessComponent.Journal;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Constraints.Journal
{
    /// <summary>
    /// 伝票の明細で指定された消費税区分が存在することをチェックします。
    /// </summary>
    internal sealed class ConstraintTaxClass : IBusinessConstraint
    {
        #region 定数
        /// <summary>エラー種類コード</summary>
        private const string ErrorCode = "007";
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="collationType">データベースの照合順序</param>
        /// <param name="kmkAttributePattern">会社の勘定科目属性パターン</param>
        public ConstraintTaxClass(DatabaseCollationType collationType, int kmkAttributePattern)
        {
        }
        #endregion

        #region IBusinessConstraint メンバ
        /// <summary>
        /// 明細の借方・貸方の消費税区分を読み込み、読み込めない区分があれば制約エラーを設定します。
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        public void Check(BCMethodContext methodContext)
        {
            var context = methodContext as BCJournalMethodContextInputSlipBase;
            var inputSlip = methodContext.Target as BEInputSlip;
            if (context == null || inputSlip == null)
            {
                throw AccExceptionFactory.CreateArgumentException("methodContext");
            }
            // When the tax classes cannot be retrieved the check ends without an error, so the
            // dictionary is only read after a successful load.
            if (!context.RetrieveTaxClass(inputSlip))
            {
                return;
            }
            // The debit and credit IDs of every line are flattened into one sequence. An ID of 0
            // means no tax class and always passes, and an empty detail list makes All return
            // true.
            bool allExist = inputSlip.InputSlipDataList
                .SelectMany(data => new[] { data.DrTaxClassId, data.CrTaxClassId })
                .All(id => id == 0 || context.TaxClassDictionary.ContainsKey(id));
            if (!allExist)
            {
                methodContext.SetConstraintError(ErrorCode, ErrorMessageConstraint.GetNotExistRefMasterMessage1("伝票", "消費税区分"));
            }
        }
        #endregion
    }
}
