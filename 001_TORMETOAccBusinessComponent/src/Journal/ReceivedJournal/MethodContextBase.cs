/*
 * Runs received-journal method contexts in a fixed order: constraints are checked first, then the
 * subclass's business method runs, and Unlock is called only when both complete. Company data and
 * database collation are fetched on first access and kept for this instance. A failed fetch throws
 * TormetoBCException.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

#nullable enable
namespace TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal
{
    internal abstract class MethodContextBase<T> : BCMethodContext
        where T : BusinessResult, new()
    {
        /// <summary>
        /// Computed on first read and reused afterwards; if GetComp throws, the field stays null,
        /// so the next read tries again.
        /// </summary>
        public BEXComp Comp => m_Comp ??= GetComp();
        private BEXComp? m_Comp;

        public DatabaseCollationType CollationType
            => m_CollationType?? (m_CollationType = GetCollationType()).Value;
        private DatabaseCollationType? m_CollationType;

        protected MethodContextBase(string methodCode)
            : base(new T())
        {
            MethodCode = methodCode;
        }

        public virtual T CheckConstraints()
            => CastConstraintsResult(base.CheckConstraints(Constraints));

        protected virtual T CastConstraintsResult(BusinessResult constraintsResult)
        {
            // A constraints result of any other BusinessResult type cannot be returned as T, so
            // this throws instead of casting.
            if (constraintsResult is not T result)
            {
                throw new TormetoBCException(string.Format(
                    "{0} 型に変換できない結果型 {1} が指定されました。",
                    typeof(T).Name, constraintsResult.GetType().Name));
            }

            return result;
        }

        public virtual T Execute()
        {
            var constraintsResult = CheckConstraints();
            // Any status other than Completed ends the run here, skipping ExecuteBusinessMethod
            // and Unlock.
            if (constraintsResult.Status != BusinessStatus.Completed)
            {
                return constraintsResult;
            }

            var businessResult = ExecuteBusinessMethod();
            if (businessResult.Status != BusinessStatus.Completed)
            {
                return businessResult;
            }

            Unlock();
            return businessResult;
        }

        private static BEXComp GetComp()
        {
            var function = BCFactory.Instance.CreateBPXComp();
            var businessResult = function.GetCache();
            if (businessResult.Status != BusinessStatus.Completed)
            {
                throw new TormetoBCException("基本情報の取得に失敗しました。");
            }

            var cache = CacheToolFactory.CreateCompCacheTool();
            // The fetched company data is also written to the comp cache under the current BP
            // context.
            cache.Set(businessResult.Target.Comp,
                CallContextAccessor.GetBPContext(), true);

            return businessResult.Target;
        }

        private static DatabaseCollationType GetCollationType()
        {
            var bpContext = CallContextAccessor.GetBPContext();
            var function = new BCDatabaseManager();
            var databaseCollation
                = function.GetDatabaseCollation(bpContext.DatabaseName);
            if (databaseCollation.Status != BusinessStatus.Completed)
            {
                throw new TormetoBCException(
                    "データベース照合順序の取得に失敗しました。");
            }

            return databaseCollation.BusinessValue;
        }

        protected T BusinessResult => (T)base.BusinessResult;
        protected abstract IEnumerable<IBusinessConstraint> Constraints { get; }
        protected abstract T ExecuteBusinessMethod();
    }
}
