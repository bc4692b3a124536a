using System.Collections.Generic;

namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 同期ロック (トランザクションの終わりまで持つ名前付きのロック) のビジネスコンポーネントです。
    /// </summary>
    public interface IBCSyncProcess
    {
        /// <summary>名前を指定してロックします。</summary>
        BusinessResult Lock(string name);

        /// <summary>複数の名前をまとめてロックします。</summary>
        BusinessResult BatchLock(List<string> names);
    }
}
