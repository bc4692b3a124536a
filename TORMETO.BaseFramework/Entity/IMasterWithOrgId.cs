using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// コピー元の ID (OrgId) を持つマスターです。
    /// </summary>
    public interface IMasterWithOrgId : IMasterCode
    {
        /// <summary>コピー元の ID を取得します。</summary>
        int OrgId { get; }
    }
}
