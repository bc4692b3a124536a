/*
 * Prepares and validates a change to a journal label. SatisfiesConstraints passes a fixed, ordered
 * list of constraints to CheckConstraints. Retrieve loads the journal the label belongs to and
 * stores it as Source.
 */
using System.Collections.Generic;

using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Constraints.Journal;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// 仕訳摘要修正マネージャー
    /// </summary>
    internal class BCJournalMethodContextModifyLabel : BCJournalMethodContextBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCJournalMethodContextModifyLabel()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">インナークラス</param>
        public BCJournalMethodContextModifyLabel(BusinessResult result)
            : base(result)
        {
        }

        public BCJournalMethodContextModifyLabel(BusinessResult result, JournalMasterContainer masterContainer)
            : base(result, masterContainer)
        {
        }

        /// <summary>
        /// 成立条件チェック
        /// </summary>
        /// <returns></returns>
        public BusinessEntityResult<BEJournalLabel> SatisfiesConstraints()
        {
            List<IBusinessConstraint> constList = new List<IBusinessConstraint>();

            //パラメータのチェック
            constList.Add(new ExceptionConstraintNotNull());

            //仕訳整合性のチェック
            constList.Add(new ExceptionConstraintSpec());

            //ロックタイムスタンプのチェック
            constList.Add(new ConstraintBeginLock());

            //存在の確認
            constList.Add(new ConstraintExistJournal());

            //更新前の検査
            constList.Add(new ConstraintUpdate());

            //削除の状態
            constList.Add(new ConstraintDeleteState());

            // The result type is fixed to BusinessEntityResult<BEJournalLabel>, matching a label
            // as the target of this context.
            return this.CheckConstraints<BusinessEntityResult<BEJournalLabel>>(constList);
            
        }

        /// <summary>
        /// 仕訳の存在の確認とセットアップ
        /// </summary>
        /// <param name="id"></param>
        /// <param name="forUpdate"></param>
        /// <returns></returns>
        public override bool Retrieve(int id, bool forUpdate)
        {
            // Target must be a BEJournalLabel. A null target or any other type throws
            // InvalidOperationException with an empty message.
            var label = this.Target as BEJournalLabel;
            if (label == null) throw AccExceptionFactory.CreateInvalidOperationException(string.Empty);
            // The journal is looked up by the label's own Id, with forUpdate passed through to the
            // data access call.
            var journal = DAFactory.Instance.CreateDAJournal().SelectJournalRemAndHeader(label.Id, forUpdate);
            // Returns false, leaving Source unset, when no journal is found. It also returns false
            // when the journal's header Id differs from the label's JournalHeaderId, for example a
            // label on header 10 whose journal now has header 12.
            if (journal == null) return false;
            //仕訳が変わっていたら
            if (journal.JournalHeader.Id != label.JournalHeaderId) return false;

            this.Source = journal;
            return true;
        }
    }
}
