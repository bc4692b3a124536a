/*
 * Shared base for the MLBank method contexts. It fixes the result type T, gives a typed view of
 * the base result, and reports BPMLBank.Info as the master name and MLBankSetting as the lock
 * name.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    internal abstract class BPMLBankMethodContextBase<T> : BCMasterMethodContext
        where T : BusinessResult, new()
    {
        public abstract T ValidateConstraints();
        public abstract T Execute();

        protected T BusinessResult { get { return (T)base.BusinessResult; } }

        public override string MasterName
        {
            get { return BPMLBank.Info; }
        }

        public override string LockName
        {
            get { return "MLBankSetting"; }
        }

        public BPMLBankMethodContextBase() : base() { }
        /// <summary>
        /// This constructor creates a fresh T as the result object and records the method code. The
        /// parameterless one leaves both to the base.
        /// </summary>
        public BPMLBankMethodContextBase(string methodCode) : base(new T()) { MethodCode = methodCode; }
    }
}
