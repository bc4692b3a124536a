/*
 * Reads MoneyLook bank and card source lists through the data-access layer. A generic base pairs a
 * typed result with abstract ValidateConstraints and Execute, and two concrete contexts each hold
 * an external API accessor. Validation only checks that the accessor is not null. Execution gets
 * an MLSource object from the data-access factory and stores the selected list as the result
 * target. A TormetoDAException during the select becomes a MoneyLook external-API constraint error
 * and is not rethrown.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.MoneyLook;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    internal abstract class BCMLSourceMethodContextBase<T> : BCMasterMethodContext
        where T : BusinessResult, new()
    {
        public abstract T ValidateConstraints();
        public abstract T Execute();

        /// <summary>
        /// Casts the base result to T. The methodCode constructor supplies a new T as that result,
        /// so the cast matches the object created there.
        /// </summary>
        protected T BusinessResult { get { return (T)base.BusinessResult; } }

        public BCMLSourceMethodContextBase() : base() { }
        public BCMLSourceMethodContextBase(string methodCode) : base(new T()) { MethodCode = methodCode; }
    }

    internal class BCMLSourceFindBankMethodContext : BCMLSourceMethodContextBase<BusinessEntityResult<List<BEMLBankSource>>>
    {
        private readonly IExternalApiAccessor m_Accessor;

        public BCMLSourceFindBankMethodContext() : base() { }
        public BCMLSourceFindBankMethodContext(string methodCode, IExternalApiAccessor accessor)
            : base(methodCode)
        {
            m_Accessor = accessor;
        }

        public override BusinessEntityResult<List<BEMLBankSource>> ValidateConstraints()
        {
            // A null accessor is the only constraint checked. The caller looks at this result's
            // status before deciding whether to call Execute.
            var result = CheckConstraint<BusinessEntityResult<List<BEMLBankSource>>>(new ExceptionConstraintNullパラメータ接続情報(m_Accessor));
            return result;
        }

        public override BusinessEntityResult<List<BEMLBankSource>> Execute()
        {
            try
            {
                BusinessResult.Target = DAFactory.Instance.CreateDAMLSource().SelectBank(m_Accessor);
            }
            catch (TormetoDAException)
            {
                // The return of SetConstraintError is cast through object to the concrete result
                // type. Only the MoneyLook API error type is reported, not the exception's own
                // detail.
                return (BusinessEntityResult<List<BEMLBankSource>>)(object)SetConstraintError(new ConstraintErrorExternalApiError(ConstraintErrorExternalApiError.ExternalApiType.MoneyLook));
            }

            return BusinessResult;
        }
    }

    internal class BCMLSourceFindCardMethodContext : BCMLSourceMethodContextBase<BusinessEntityResult<List<BEMLCardSource>>>
    {
        private readonly IExternalApiAccessor m_Accessor;

        public BCMLSourceFindCardMethodContext() : base() { }
        public BCMLSourceFindCardMethodContext(string methodCode, IExternalApiAccessor accessor)
            : base(methodCode)
        {
            m_Accessor = accessor;
        }

        public override BusinessEntityResult<List<BEMLCardSource>> ValidateConstraints()
        {
            var result = CheckConstraint<BusinessEntityResult<List<BEMLCardSource>>>(new ExceptionConstraintNullパラメータ接続情報(m_Accessor));
            return result;
        }

        public override BusinessEntityResult<List<BEMLCardSource>> Execute()
        {
            try
            {
                // Same flow as the bank context. The only differences are the call to SelectCard
                // and the element type of the list.
                BusinessResult.Target = DAFactory.Instance.CreateDAMLSource().SelectCard(m_Accessor);
            }
            catch (TormetoDAException)
            {
                return (BusinessEntityResult<List<BEMLCardSource>>)(object)SetConstraintError(new ConstraintErrorExternalApiError(ConstraintErrorExternalApiError.ExternalApiType.MoneyLook));
            }

            return BusinessResult;
        }
    }
}
