using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>ManageClass の区分です。</summary>
    public enum ManageClass
    {
        Bumon = 0,
        Bumon1 = 1,
        Bumon2 = 2,
        Bumon3 = 3,
        Bumon4 = 4,
        Bumon5 = 5,
        Busyomei = 6,
        Dataskbn1 = 7,
        Dataskbn2 = 8,
        Dataskbn3 = 9,
        Dataskbn4 = 10,
        Dataskbn5 = 11,
        Dataskbn6 = 12,
        Default = 13,
        Dorito = 14,
        Henpyouno = 15,
        Init = 16,
        NORMAL = 17,
        None = 18,
        NotManage = 19,
        NotSet = 20,
        Project = 21,
        Sasimodoshi = 22,
        Shisan = 23,
        SubSystem1 = 24,
        SubSystem10 = 25,
        SubSystem2 = 26,
        SubSystem3 = 27,
        SubSystem4 = 28,
        SubSystem5 = 29,
        SubSystem6 = 30,
        SubSystem7 = 31,
        SubSystem8 = 32,
        SubSystem9 = 33,
        Tantousya = 34,
        Torihikisaki = 35,
        UnManage = 36,
    }
}
