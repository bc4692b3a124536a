using System.Collections.Generic;

namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 排他レコードの表示用の詳細をアプリケーションが補うプラグインです。
    /// </summary>
    public interface IBCAppExclusiveRecordPlugin
    {
        /// <summary>排他レコードを取得したときに呼ばれ、ProgramDetails を補います。</summary>
        void OnRetrieveExclusiveRecords(List<BEExclusiveRecord> beExclusiveRecords);
    }
}
