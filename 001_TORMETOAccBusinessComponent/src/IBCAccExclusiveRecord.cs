using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.Menu;
using TORMETO.BusinessComponent;
using TORMETO.Acc.BusinessComponent;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 排他制御レコード用ビジネスコンポーネントクラス 既存の排他制御機構では管理できないレコードを管理するために使用のinterface
    /// </summary>
    public interface IBCAccExclusiveRecord
    {
        /// <summary>
        /// ロック
        /// </summary>
        BIExclusiveRecordResult Lock(BEExclusiveRecord beExclusiveReocrd);

        /// <summary>
        /// ロック解除
        /// </summary>
        BusinessResult Unlock(BEExclusiveRecord beExclusiveReocrd);

        /// <summary>
        /// ロック検索
        /// </summary>
        BusinessBoolResult IsLocking(BEExclusiveRecord beExclusiveReocrd);
    }
}
