using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>KmkAttributeLinkNumberConstant の区分です。</summary>
    public enum KmkAttributeLinkNumberConstant
    {
        /// <summary>仮払消費税の勘定科目属性のリンク番号</summary>
        KaribaraiZei = 11150100,
        /// <summary>仮受消費税の勘定科目属性のリンク番号</summary>
        KariukeZei = 12120420,
    }
}
