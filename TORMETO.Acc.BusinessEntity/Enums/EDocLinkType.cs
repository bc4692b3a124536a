/*
 * Defines an int enum of three members numbered 0 to 2, with JournalSlip the highest.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>EDocLinkType の区分です。</summary>
    public enum EDocLinkType
    {
        /// <summary>指定なし（検索条件の既定：すべての種類）</summary>
        None = 0,
        Hojo = 1,
        JournalSlip = 2,
    }
}
