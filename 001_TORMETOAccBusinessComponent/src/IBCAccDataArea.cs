using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Services;
using TORMETO.BaseFramework.DB;
using TORMETO.BaseFramework.Menu;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 会計データ領域のinterface
    /// </summary>
    public interface IBCAccDataArea
    {
        /// <summary>
        /// 対象会社情報を作成/更新する
        /// </summary>
        /// <param name="dataArea">更新対象データ領域</param>
        /// <param name="beXComp">対象会社情報</param>
        /// <param name="kmkCodeUnderDigits">科目コードの用途別下1桁指定</param>
        /// <returns>結果</returns>
        BusinessResult Modify(string dataArea, BEXComp beXComp, Int32 kmkCodeUnderDigits);

        /// <summary>
        /// 対象会社情報を更新する
        /// </summary>
        /// <param name="dataArea">更新対象データ領域</param>
        /// <param name="name">会社名</param>
        /// <param name="kana">会社名カナ</param>
        /// <returns>結果</returns>
        BusinessResult Modify(string dataArea, string name, string kana);

        /// <summary>
        /// 旧会計システムのデータベース情報を返す
        /// </summary>
        /// <returns>統合用旧データベース情報一覧</returns>
        BILegacyDatabasesResult GetLegacyDatabases();

        /// <summary>
        /// 全マスターが同期済みかを判定する
        /// </summary>
        /// <returns>結果</returns>
        BusinessBoolResult IsAllCachesSynchronized();

        /// <summary>
        /// 全キャッシュを同期する
        /// </summary>
        /// <returns>結果</returns>
        BusinessResult SynchronizeAllCaches();

        /// <summary>
        /// キャッシュの運用を返す
        /// </summary>
        /// <returns>キャッシュの運用</returns>
        BusinessResult<LocalCacheBehavior> GetCacheBehavior();

        /// <summary>
        /// 前期会社情報をクリアを行う
        /// </summary>
        BusinessBoolResult ClearPreviousAreaSetting(string dataAreaName);

        /// <summary>
        /// テーブル数を取得する
        /// </summary>
        /// <returns>テーブル数</returns>
        BusinessIntResult GetTableCount(string databaseName);
    }
}
