using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>IMLAccountId です。</summary>
    public interface IMLAccountId
    {
        /// <summary>明細連携の口座の識別子</summary>
        MLAccountId MLAccountId { get; }
    }
}
