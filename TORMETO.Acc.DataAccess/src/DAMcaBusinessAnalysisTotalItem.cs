using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// McaBusinessAnalysisTotalItem のデータアクセスです。
    /// </summary>
    public class DAMcaBusinessAnalysisTotalItem : DAAccBase
    {
        /// <summary>Select</summary>
        public List<BEMcaBusinessAnalysisTotalAxisTarget> Select(bool forUpdate)
        {
            // 集計項目の行（1 行が集計項目軸の集計対象 1 つ）を軸のコード、Id の順に返す
            return this.Query<BEMcaBusinessAnalysisTotalAxisTarget>("SELECT * FROM \"McaBusinessAnalysisTotalItem\" ORDER BY \"Code\", \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty));
        }
    }
}
