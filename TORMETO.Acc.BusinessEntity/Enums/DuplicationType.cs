/*
 * Defines an int enum of seven members whose numbers skip 3 and 7, so casting either of those ints
 * yields a value with no name.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>DuplicationType の区分です。</summary>
    public enum DuplicationType
    {
        /// <summary>決算書からの生成（複写元のパターン番号のレイアウトの初期データを見る）</summary>
        Annual = 0,
        CF = 1,
        Copy = 2,
        None = 4,
        /// <summary>パターンからの生成</summary>
        Pattern = 5,
        Replace = 6,
        Temporary = 8,
    }
}
