/*
 * Gives the kinds of operation as plain values. The value 1 has no name, and Delete, Erase and
 * Remove are three separate values.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>OperationType の区分です。</summary>
    public enum OperationType
    {
        /// <summary>追加</summary>
        Add = 0,
        Delete = 2,
        Erase = 3,
        Insert = 4,
        /// <summary>修正</summary>
        Modify = 5,
        Remove = 6,
    }
}
