using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Services;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 領域ユーザーのビジネスコンポーネントのinterface
    /// </summary>
    public interface IBCAreaUser
    {
        /// <summary>
        /// 領域ユーザーを作成する。
        /// </summary>
        /// <param name="beAreaUser"></param>
        /// <returns></returns>
        BusinessEntityResult<BEAreaUser> Create(BEAreaUser beAreaUser);

        /// <summary>
        /// 領域ユーザーを修正する。
        /// </summary>
        BusinessEntityResult<BEAreaUser> Modify(BEAreaUser beAreaUser);

        /// <summary>
        /// 領域ユーザーを削除する。
        /// </summary>
        BusinessResult Erase(BEAreaUser beAreaUser);

        /// <summary>
        /// 条件に合致する領域ユーザーリストを取得する。
        /// </summary>
        BusinessEntityResult<List<BEAreaUser>> Find(BEAreaUserCondition beCondition);

        /// <summary>
        /// 条件に合致する領域ユーザーリストを取得する。
        /// </summary>
        BusinessEntityResult<List<BEAreaUser>> FindPrevious(BEAreaUserCondition beCondition);

        /// <summary>
        /// 領域ユーザーを取得する。
        /// </summary>
        BusinessEntityWithLockResult<BEAreaUser> Get(int uniqueId, bool forUpdate);

        /// <summary>
        /// 条件に合致する領域ユーザーの件数を取得する。
        /// </summary>
        BusinessIntResult GetCount(BEAreaUserCondition beCondition);

        /// <summary>
        /// 領域ユーザーの予約自動登録のお知らせの表示を修正する。
        /// </summary>
        BusinessEntityResult<BEAreaUser> ModyfyReserveAnnounce(BEAreaUser beAreaUser);

        /// <summary>
        /// ログオンユーザーが指定したデータ領域の有効な領域ユーザーかチェックする
        /// </summary>
        BusinessEntityResult<BEAreaUser> IsAreaUser(string areaName);

        /// <summary>
        /// アプリケーション(業務領域ユーザー)の最新データ情報(キャッシュ情報）に同期させます。
        /// </summary>
        BusinessIntResult SyncCache();
    }

    /// <summary>
    /// 領域ユーザーのビジネスコンポーネントの内部処理用interface
    /// </summary>
    internal interface IBCAreaUserInternal : IBCAreaUser
    {
        /// <summary>
        /// 無条件で領域ユーザーを作成する
        /// </summary>
        BusinessEntityResult<List<BEAreaUser>> UnSafeCreate_Internal(List<BEAreaUser> beAreaUserList);

        /// <summary>
        /// ログオンユーザーの領域ユーザーが持つマスターロック情報を取得する。
        /// マスターロックの登録は、管理者のみ可能
        /// </summary>
        BusinessEntityResult<List<BEMasterLock>> GetMasterLock_Internal(MasterLockItemType type);

        /// <summary>
        /// DESよりDESが持つマスターロック情報を削除する。
        /// </summary>
        BusinessResult ReleaseMaster_Internal(int lockKmkId, int lockBuId);

        /// <summary>
        /// 定期作業資料(管理会計)のインポート 領域ユーザー一括登録・更新
        /// </summary>
        BusinessEntityResult<List<BEAreaUser>> UpdateAnnual_Internal(List<BEAreaUser> beAreaUserList, bool reUpdate, List<BEBu> beBuList, List<BEKmk> beKmkList);

        /// <summary>
        /// 突合せ資料(管理会計)のインポート 領域ユーザー一括登録
        /// </summary>
        BusinessEntityResult<List<BEAreaUser>> CreateCombinationArea_Internal(List<BEAreaUser> beAreaUserList, BEBu beBu, List<BEKmk> beKmkList);
    }
}
