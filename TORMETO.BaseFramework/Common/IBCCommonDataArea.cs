using System.Collections.Generic;

namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// データ領域のビジネスコンポーネントです。
    /// </summary>
    public interface IBCCommonDataArea
    {
        /// <summary>使用できる (Normal の) データ領域を名前で取得します。</summary>
        BECommonDataArea GetByName_Internal(string name);

        /// <summary>状態を指定してデータ領域を名前で取得します。</summary>
        BECommonDataArea GetByName_Internal(string name, DataAreaStatus? status, bool forUpdate);

        /// <summary>データ領域を検索します。</summary>
        BusinessEntityResult<List<BECommonDataArea>> Find(BECommonDataAreaCondition condition);

        /// <summary>種類と状態を指定してデータ領域を検索します。</summary>
        BusinessEntityResult<List<BECommonDataArea>> FindLegacies_Internal(string areaType, DataAreaStatus? status);

        /// <summary>データ領域に登録されたアドインを検索します。</summary>
        BusinessEntityResult<List<BECommonDataAreaAddin>> FindLegacyAddins(string addin, string dataArea);

        /// <summary>データ領域を作成します (状態は使用不可のままです)。</summary>
        BusinessEntityResult<BECommonDataArea> Create(BECommonDataAreaSetup setup);

        /// <summary>作成したデータ領域を使用できるようにします。</summary>
        BusinessEntityResult<BECommonDataArea> CompleteCreation(string name);

        /// <summary>データ領域をコンバートします。</summary>
        BusinessEntityResult<BECommonDataArea> Convert(BECommonDataAreaSetup setup);

        /// <summary>データ領域の情報を修正します。</summary>
        BusinessEntityResult<BECommonDataArea> Modify(BECommonDataArea dataArea);

        /// <summary>データ領域を使用不可にしてロックします。</summary>
        BusinessResult Lock(string name);

        /// <summary>データ領域のロックを解除します。</summary>
        BusinessResult Unlock(string name);

        /// <summary>データ領域を削除中にします。</summary>
        BusinessResult Erase(string name);

        /// <summary>データ領域を削除します。</summary>
        BusinessResult CompleteErasure(string name);

        /// <summary>領域ユーザーをシステムユーザーに合わせます。</summary>
        BusinessResult CorrectAreaUsers_Internal(string name, bool adjustUnUser);

        /// <summary>復元するデータがこのアプリケーションで扱えるかどうかを検証します。</summary>
        BusinessResult ValidateRecoveryTarget(string dataVersion, System.Guid companyChainId);
    }
}
