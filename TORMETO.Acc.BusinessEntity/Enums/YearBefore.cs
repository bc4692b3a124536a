using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>YearBefore の区分です。過年度の期は 1～4 年前が Before1Year～Before4Year、当年度が Current です。</summary>
    public enum YearBefore
    {
        /// <summary>1 年前 (Tool.GetEnumFieldText は One を返し、過年度の期の制約エラーのメッセージに出ます)</summary>
        [EnumFieldText("One")]
        Before1Year = 0,
        /// <summary>2 年前 (Tool.GetEnumFieldText は Year2_Before を返し、過年度の期の制約エラーのメッセージに出ます)</summary>
        [EnumFieldText("Year2_Before")]
        Before2Year = 1,
        /// <summary>3 年前 (Tool.GetEnumFieldText は Year3 を返し、過年度の期の制約エラーのメッセージに出ます)</summary>
        [EnumFieldText("Year3")]
        Before3Year = 2,
        /// <summary>4 年前 (Tool.GetEnumFieldText は Four を返し、過年度の期の制約エラーのメッセージに出ます)</summary>
        [EnumFieldText("Four")]
        Before4Year = 3,
        /// <summary>当年度 (Tool.GetEnumFieldText は This を返し、過年度の期の制約エラーのメッセージに出ます)</summary>
        [EnumFieldText("This")]
        Current = 4,
        None = 10,
    }
}
