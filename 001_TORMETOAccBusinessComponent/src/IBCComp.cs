using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 会社情報照会 IBCClass
    /// </summary>
    public interface IBCComp
    {
        /// <summary>
        /// 取得
        /// </summary>
        /// <param name="forUpdate"></param>
        /// <returns></returns>
        BusinessEntityWithLockResult<BEComp> Get(bool forUpdate = false);

        /// <summary>
        /// キャッシュに保持している情報を取得する
        /// </summary>
        /// <returns>キャッシュに保持している情報</returns>
        BusinessEntityResult<BEComp> GetCache();

        /// <summary>
        /// DBの最新情報をキャッシュに保持する
        /// </summary>
        /// <returns>保持している会社IDの戻り値</returns>
        BusinessIntResult SyncCache();

        /// <summary>
        /// 連結情報変更
        /// </summary>
        /// <param name="beComp"></param>
        /// <returns></returns>
        BusinessEntityResult<BEComp> Modify_ForeignData(BEComp beComp);

        /// <summary>
        /// 外貨管理状態を取得する
        /// </summary>
        /// <returns></returns>
        BusinessBoolResult GetFCManageState();
    }

    /// <summary>
    /// 会社情報照会 IBCClass internal用
    /// </summary>
    internal interface IBCCompInternal : IBCComp
    {
        /// <summary>
        /// 会社情報変更
        /// </summary>
        /// <param name="beComp"></param>
        /// <param name="updateCommonDataArea"></param>
        /// <returns></returns>
        BusinessEntityResult<BEComp> Modify_Internal(
            BEComp beComp
            , bool updateCommonDataArea = false);

        /// <summary>
        /// Gets company information without going through the cache that GetCache and SyncCache
        /// maintain. Use it when the stored values are needed rather than the held copy, for
        /// example before Modify_Internal or UpdateDataVersion_Internal. Callers that only read
        /// should prefer GetCache. Any change made through the internal modify methods leaves the
        /// cached copy as it was until SyncCache runs.
        /// </summary>
        BusinessEntityResult<BEComp> GetOriginal_Internal();

        /// <summary>
        /// 他項目コード桁数変更
        /// 科目コード、補助コード、部門コード桁数変更
        /// </summary>
        /// <param name="type"></param>
        /// <param name="codeLength"></param>
        /// <param name="fillZero"></param>
        /// <returns></returns>
        AccBusinessResult ChangeCodeLength_Internal(
            ChangeCodeLengthType type
            , int codeLength
            , bool fillZero);

        /// <summary>
        /// データバージョン更新
        /// 年次更新でデータバージョンを更新する
        /// </summary>
        BusinessEntityResult<BEComp> UpdateDataVersion_Internal(BEComp beComp);

        /// <summary>
        /// 会社情報作成
        /// </summary>
        /// <param name="beComp"></param>
        /// <returns></returns>
        BusinessEntityResult<BEComp> Create_Internal(BEComp beComp);
    }
}
