using System.Collections.Generic;

namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 領域ユーザーが変わったときにアプリケーションへ知らせるプラグインです。BCCommonAreaUser が呼びます。
    /// </summary>
    public interface IBCAppAreaUserPlugin
    {
        /// <summary>領域ユーザーを作成したときに呼ばれます。</summary>
        void OnBECommonAreaUserCreated(BECommonAreaUser beAreaUser);

        /// <summary>複数の領域ユーザーを作成したときに呼ばれます。</summary>
        void OnBECommonAreaUsersCreated(List<BECommonAreaUser> beAreaUsers);

        /// <summary>領域ユーザーを修正したときに呼ばれます。</summary>
        void OnBECommonAreaUserModified(BECommonAreaUser beAreaUser);

        /// <summary>領域ユーザーを利用停止にしたときに呼ばれます。</summary>
        void OnBECommonAreaUserDisabled(BECommonAreaUser beAreaUser);

        /// <summary>領域ユーザーを削除したときに呼ばれます。</summary>
        void OnBECommonAreaUserErased(BECommonAreaUser beAreaUser);
    }
}
