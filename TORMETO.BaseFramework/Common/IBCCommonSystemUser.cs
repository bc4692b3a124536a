using System.Collections.Generic;

namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// システムユーザーのビジネスコンポーネントです。
    /// </summary>
    public interface IBCCommonSystemUser
    {
        /// <summary>ユーザー ID でシステムユーザーを取得します。</summary>
        BusinessEntityResult<BECommonSystemUser> Get(string userId);

        /// <summary>システムユーザーを検索します。</summary>
        BusinessEntityResult<List<BECommonSystemUser>> Find(BECommonSystemUserCondition condition);

        /// <summary>ユーザー ID から名前を取得します。</summary>
        string GetUserName_Internal(string userId);
    }
}
