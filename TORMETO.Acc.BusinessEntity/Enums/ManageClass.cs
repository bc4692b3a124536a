using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>ManageClass の区分です。</summary>
    /// <remarks>
    /// 管理区分は 11 です (過年度実績の集計 BCPastZanMethodContext が受け付ける名前)。仕訳の検索 (BCJournalMethodContextFindIdList) と
    /// データ領域からの再集計 (BCPastZan.CalculateFromDataArea) は同じ 11 を別の名前で (同じ順に) 呼ぶので、それらは別名です。
    /// 会計で入力した伝票と残高 (None、NotSet、NORMAL、UnManage、Shisan) は管理なし (初期値) です。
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

        #region 別名 (仕訳の検索)

        /// <summary>NotManage の別名。</summary>
        Default = NotManage,
        /// <summary>Bumon の別名。</summary>
        Busyomei = Bumon,
        /// <summary>Project の別名。</summary>
        Tantousya = Project,
        /// <summary>Dorito の別名。</summary>
        Dataskbn1 = Dorito,
        /// <summary>Sasimodoshi の別名。</summary>
        Dataskbn2 = Sasimodoshi,
        /// <summary>Bumon1 の別名。</summary>
        Dataskbn3 = Bumon1,
        /// <summary>Bumon2 の別名。</summary>
        Dataskbn4 = Bumon2,
        /// <summary>Bumon3 の別名。</summary>
        Dataskbn5 = Bumon3,
        /// <summary>Bumon4 の別名。</summary>
        Dataskbn6 = Bumon4,
        /// <summary>Bumon5 の別名。</summary>
        Henpyouno = Bumon5,

        #endregion

        #region 別名 (データ領域からの再集計)

        /// <summary>初期値。NotManage の別名。</summary>
        Init = NotManage,
        /// <summary>Torihikisaki の別名。</summary>
        SubSystem1 = Torihikisaki,
        /// <summary>Bumon の別名。</summary>
        SubSystem2 = Bumon,
        /// <summary>Project の別名。</summary>
        SubSystem3 = Project,
        /// <summary>Dorito の別名。</summary>
        SubSystem4 = Dorito,
        /// <summary>Sasimodoshi の別名。</summary>
        SubSystem5 = Sasimodoshi,
        /// <summary>Bumon1 の別名。</summary>
        SubSystem6 = Bumon1,
        /// <summary>Bumon2 の別名。</summary>
        SubSystem7 = Bumon2,
        /// <summary>Bumon3 の別名。</summary>
        SubSystem8 = Bumon3,
        /// <summary>Bumon4 の別名。</summary>
        SubSystem9 = Bumon4,
        /// <summary>Bumon5 の別名。</summary>
        SubSystem10 = Bumon5,

        #endregion

        #region 別名 (会計の伝票と残高)

        /// <summary>NotManage の別名。</summary>
        None = NotManage,
        /// <summary>NotManage の別名。</summary>
        NotSet = NotManage,
        /// <summary>NotManage の別名。</summary>
        NORMAL = NotManage,
        /// <summary>NotManage の別名。</summary>
        UnManage = NotManage,
        /// <summary>資産。NotManage の別名。</summary>
        Shisan = NotManage,

        #endregion
    }
}
