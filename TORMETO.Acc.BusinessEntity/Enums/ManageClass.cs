/*
 * Gives each management class one plain value. Bumon is 2, while Bumon1 to Bumon5 are the separate
 * values 6 to 10. Because the type is not flags, a record carries exactly one class.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>ManageClass の区分です。</summary>
    /// <remarks>
    /// 管理区分は 11 です。会計で入力した伝票と残高は管理なし (NotManage、初期値) です。
    /// </remarks>
    public enum ManageClass
    {
        #region 値

        NotManage = 0,
        Torihikisaki = 1,
        Bumon = 2,
        Project = 3,
        Dorito = 4,
        Sasimodoshi = 5,
        Bumon1 = 6,
        Bumon2 = 7,
        Bumon3 = 8,
        Bumon4 = 9,
        Bumon5 = 10,

        #endregion
    }
}
