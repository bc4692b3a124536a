using System.Collections.Generic;

namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 領域ユーザーのビジネスコンポーネントです。
    /// </summary>
    public interface IBCCommonAreaUser
    {
        /// <summary>現在のデータ領域の領域ユーザーを検索します。</summary>
        BusinessEntityResult<List<BECommonAreaUser>> Find(BECommonAreaUserCondition condition);

        /// <summary>現在のデータ領域の領域ユーザーの数を取得します。</summary>
        BusinessIntResult GetCount(BECommonAreaUserCondition condition);

        /// <summary>ログオンしているユーザーの領域ユーザーを取得します。</summary>
        BECommonAreaUser GetLogOnUser_Internal();

        /// <summary>領域ユーザーを作成します。</summary>
        BusinessEntityResult<BECommonAreaUser> Create(BECommonAreaUser areaUser);

        /// <summary>データ領域を指定して領域ユーザーを作成します。</summary>
        BusinessEntityResult<BECommonAreaUser> Create_Internal(string databaseName, BECommonAreaUser areaUser);

        /// <summary>領域ユーザーを修正します。</summary>
        BusinessEntityResult<BECommonAreaUser> Modify(BECommonAreaUser areaUser);

        /// <summary>データ領域を指定して領域ユーザーを修正します。</summary>
        BusinessEntityResult<BECommonAreaUser> Modify_Internal(string databaseName, BECommonAreaUser areaUser);

        /// <summary>領域ユーザーを利用停止にします。</summary>
        BusinessResult Disable(BECommonAreaUser areaUser);

        /// <summary>領域ユーザーの写しをシステムユーザーに合わせます。</summary>
        BusinessResult SyncCache();
    }
}
