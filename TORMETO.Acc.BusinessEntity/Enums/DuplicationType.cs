using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>DuplicationType の区分です。決算書パターンの生成の初期データの検査は、生成のモード（パターン・決算書）を別の名前（既定・対応）で呼ぶので同じ値の別名にしています。</summary>
    public enum DuplicationType
    {
        Annual = 0,
        CF = 1,
        Copy = 2,
        /// <summary>パターンからの生成（Pattern）の別名</summary>
        Default = Pattern,
        None = 4,
        Pattern = 5,
        Replace = 6,
        /// <summary>決算書からの生成（Annual：複写元のパターン番号のレイアウトの初期データを見る）の別名</summary>
        Responding = Annual,
        Temporary = 8,
    }
}
