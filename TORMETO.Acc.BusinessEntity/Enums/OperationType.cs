using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>OperationType の区分です。</summary>
    public enum OperationType
    {
        Add = 0,
        /// <summary>追加（決算書パターンの編集の追加は Add と Create の両方の名前で判定される）</summary>
        Create = Add,
        Delete = 2,
        Erase = 3,
        Insert = 4,
        Modify = 5,
        /// <summary>修正（決算書パターンの編集の修正は Modify と Update の両方の名前で判定される）</summary>
        Update = Modify,
        Remove = 6,
    }
}
