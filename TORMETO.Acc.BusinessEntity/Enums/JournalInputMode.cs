/*
 * Defines an int enum of ten members numbered 0 to 9 alphabetically; Normal is 6, so
 * default(JournalInputMode) is Appli.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>JournalInputMode の区分です。</summary>
    public enum JournalInputMode
    {
        Appli = 0,
        DataLinkOption = 1,
        Import = 2,
        Input = 3,
        Key = 4,
        Manual = 5,
        Normal = 6,
        PublicapiAcceptance = 7,
        SelfInput = 8,
        YmbDataAcceptance = 9,
    }
}
