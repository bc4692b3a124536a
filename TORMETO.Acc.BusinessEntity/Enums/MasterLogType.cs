/*
 * Gives master log operations as plain values. Add, Create and New are separate values, as are
 * Edit, Modify and Revise.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>MasterLogType の区分です。</summary>
    public enum MasterLogType
    {
        Add = 0,
        Create = 1,
        Delete = 2,
        Edit = 3,
        Erase = 4,
        HojoType = 5,
        Kmk_code_change = 6,
        Modify = 7,
        New = 8,
        Revise = 9,
        TORMETO = 10,
        Update = 11,
    }
}
