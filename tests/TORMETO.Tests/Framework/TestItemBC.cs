using System;
using TORMETO.BaseFramework;

namespace TORMETO.Tests.Framework
{
    /// <summary>The test BC's interface, as 001's factories hand BCs out.</summary>
    public interface ITestItemBC
    {
        BusinessResult Create(string name, int fail);
    }

    /// <summary>
    /// A small business component of the tests' own, declared like 001's BCs.
    /// </summary>
    [LoggingContext]
    [ExceptionContext("テスト品目", "BCTST", ServerLayerType.BusinessComponent)]
    [SessionContext(Mode = SessionMode.Redirect)]
    [OperationLogContext]
    public class TestItemBC : ContextBoundObject, ITestItemBC
    {
        /// <summary>Inserts an item; fail = 1 returns an error result after the insert, fail = 2 throws after it.</summary>
        [MethodException(ExceptionVerbType.Create, ErrCode = "BCTST010900")]
        [TransactionSupport(TransactionMode.Required)]
        [OperationLogEntry(OperationLogType.Create, "テスト品目[@Name]を作成")]
        public BusinessResult Create(string name, int fail)
        {
            BusinessResult result = new BusinessResult();
            BPContext context = CallContextAccessor.GetBPContext();
            using (var command = context.CreateCommand("INSERT INTO fw_item (name) VALUES (@p0)"))
            {
                command.Parameters.AddWithValue("p0", name);
                command.ExecuteNonQuery();
            }
            context.SetOpLogSummary("@Name", name);
            if (fail == 1)
            {
                result.SetErrorInfo("BCTST010001", "error result");
            }
            else if (fail == 2)
            {
                throw new InvalidOperationException("boom");
            }
            return result;
        }

        /// <summary>Inserts an item in its own transaction (RequiresNew), whatever the caller's transaction does.</summary>
        [MethodException(ExceptionVerbType.Create, ErrCode = "BCTST020900")]
        [TransactionSupport(TransactionMode.RequiresNew)]
        public BusinessResult CreateIndependent(string name)
        {
            return Create(name, 0);
        }

        /// <summary>Calls CreateIndependent and Create on another instance, then fails with an error result.</summary>
        [MethodException(ExceptionVerbType.Create, ErrCode = "BCTST030900")]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessResult CreatePairAndFail(string independentName, string joinedName)
        {
            var other = new TestItemBC();
            other.CreateIndependent(independentName);
            other.Create(joinedName, 0);
            BusinessResult result = new BusinessResult();
            result.SetErrorInfo("BCTST030001", "error result");
            return result;
        }

        /// <summary>Runs the given constraint on a method context; an exception constraint's warning becomes the result's message.</summary>
        [MethodException(ExceptionVerbType.Modify, ErrCode = "BCTST040900")]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessResult Check(TORMETO.BaseFramework.BusinessComponent.IBusinessConstraint constraint)
        {
            var context = new TORMETO.BaseFramework.BusinessComponent.BCMethodContext(new BusinessResult()) { MethodCode = "BCTST040" };
            return context.CheckConstraint<BusinessResult>(constraint);
        }
    }
}
