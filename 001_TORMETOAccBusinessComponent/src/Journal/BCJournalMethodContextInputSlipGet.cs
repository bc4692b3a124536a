/*
 * Supports getting an input slip by loading only the masters that step needs. SatisfiesConstraints
 * is overridden to throw NotSupportedException, so any call to the constraint step fails.
 * RetrieveMasters is the only working method this class adds.
 */
using System;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.Expression.V3;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.Acc.BusinessComponent.Constraints.Journal;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>入力伝票取得Childクラス</summary>
    internal class BCJournalMethodContextInputSlipGet : BCJournalMethodContextInputSlipBase
    {
        /// <summary>引数なしのデフォルトコンストラクタ</summary>
        public BCJournalMethodContextInputSlipGet()
        {
        }

        /// <summary>入力伝票のメソッド仲介クラスコンストラクタ</summary>
        /// <param name="result">BusinessResult。結果クラスを生成して引き渡す必要あり</param>
        public BCJournalMethodContextInputSlipGet(BusinessResult result)
            : base(result)
        {
        }

        /// <summary>入力伝票のメソッド仲介クラスコンストラクタ</summary>
        /// <param name="result">BusinessResult。結果クラスを生成して引き渡す必要あり</param>
        /// <param name="masterContainer">伝票起票処理系で使われるマスター系情報のコンテナクラス</param>
        public BCJournalMethodContextInputSlipGet(BusinessResult result, JournalMasterContainer masterContainer)
            : base(result, masterContainer)
        {
        }


        /// <summary>
        /// 検索条件およびデータ取得条件の制約を確認
        /// </summary>
        public override TResult SatisfiesConstraints<TResult>()
        {
            //使用禁止
            throw new NotSupportedException();
        }

        /// <summary>やり取りに必要なマスター類を読み込み</summary>
        /// <returns>処理結果(Trueで成功/Falseで失敗)</returns>
        public bool RetrieveMasters()
        {
            // RetrieveMasters reads only the company, area user and logged-on area user, which are
            // the first three of the masters that LoadMasters in the slip-creation context reads.
            if (!RetrieveXComp())
                return false;
            if (!RetrieveAreaUser())
                return false;
            // The argument true matches the value the slip-creation context passes to
            // RetrieveLogOnAreaUser.
            if (!RetrieveLogOnAreaUser(true))
                return false;
            // True means all three retrievals succeeded, because any earlier false returns at once
            // and skips the rest.
            return true;
        }
    }
}
