/*
 * Gives the kinds of master log entry as plain values. Kamoku (6) and Kmk (7) are separate kinds,
 * not aliases of one another.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>MasterLogKind の区分です。</summary>
    public enum MasterLogKind
    {
        Bu = 0,
        BumonTag = 1,
        Code = 2,
        Entry = 3,
        Hojo = 4,
        Insert = 5,
        Kamoku = 6,
        Kmk = 7,
        Master = 8,
        MasterAppRegister = 9,
        Normal = 10,
        Operation = 11,
        Update = 12,
    }
}
