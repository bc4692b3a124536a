/*
 * Common base for MoneyLook card method contexts. It fixes the master name to BPMLCard.Info and
 * the lock name to MLCardSetting. It also redeclares ValidateConstraints, Execute and
 * BusinessResult with the concrete result type T, so subclasses return typed results.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// MoneyLookカードメソッドコンテキスト
    /// </summary>
    internal abstract class BPMLCardMethodContextBase<T> : BCMasterMethodContext
        where T : BusinessResult, new()
    {
        public override string MasterName
        {
            get { return BPMLCard.Info; }
        }

        public override string LockName
        {
            get { return "MLCardSetting"; }
        }

        /// <summary>制約処理</summary>
        public new abstract T ValidateConstraints();
        /// <summary>ビジネスロジック処理</summary>
        public new abstract T Execute();

        /// <summary>ビジネスロジック処理結果</summary>
        protected new T BusinessResult
        {
            // The cast expects the base to hold a T, which the methodCode constructor provides by
            // passing a new T to the base.
            get { return (T)base.BusinessResult; }
        }
        public BPMLCardMethodContextBase()
        {
        }
        public BPMLCardMethodContextBase(string methodCode)
            : base(new T())
        {
            // MethodCode is set after the base constructor runs, so it is in place before any
            // constraint or execute call.
            MethodCode = methodCode;
        }
    }
}
