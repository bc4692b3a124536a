using System.Collections.Generic;

namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 電子文書サーバーの名前が変わったときのプラグインです。
    /// </summary>
    public interface IBCAppDataAreaEDocServerPlugin
    {
        /// <summary>サーバー名を置き換えるときに呼ばれます。置き換えた件数を返します。</summary>
        BusinessIntResult OnReplaceServerName(string oldName, string newName);
    }
}
