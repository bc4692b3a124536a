using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TORMETO.Acc;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 自動仕訳のinterface
    /// </summary>
    public interface IBCAuto
    {
        /// <summary>
        /// 入力された [自動仕訳] をデータベースへ新規登録します。
        /// </summary>
        /// <param name="beAuto">[自動仕訳] ビジネスエンティティ</param>
        /// <returns>[自動仕訳] ビジネスエンティティ</returns>
        BusinessEntityResult<BEAuto> Create(BEAuto beAuto);

        /// <summary>
        /// 入力された [自動仕訳] 一覧をデータベースへ一括登録します。
        /// </summary>
        /// <param name="beAutoList">[自動仕訳] ビジネスエンティティ一覧</param>
        /// <returns>[自動仕訳] ビジネスエンティティ一覧</returns>
        BusinessEntityResult<List<BEAuto>> BatchCreate(List<BEAuto> beAutoList);

        /// <summary>
        /// 自動仕訳一覧を保存します。
        /// </summary>
        /// <param name="beAutoList">保存対象のビジネスエンティティ一覧。</param>
        /// <param name="continueInError">エラー時処理を継続する場合はTrue</param>
        /// <returns>検証・保存結果のビジネスエンティティ一覧</returns>
        BEAutoResultList BatchCreateForReceive(List<BEAuto> beAutoList, bool continueInError);

        /// <summary>
        /// 入力された [自動仕訳] を基にデータベースを更新します。
        /// </summary>
        /// <param name="beAuto">[自動仕訳] ビジネスエンティティ</param>
        /// <returns>[自動仕訳] ビジネスエンティティ</returns>
        BusinessEntityResult<BEAuto> Modify(BEAuto beAuto);

        /// <summary>
        /// 入力された [自動仕訳] をデータベースから削除します。
        /// </summary>
        /// <param name="beAuto">[自動仕訳] ビジネスエンティティ</param>
        /// <returns>Anyエンティティ</returns>
        BusinessResult Erase(BEAuto beAuto);

        /// <summary>
        /// ビジネスエンティティに保持された条件情報を基にデータベースから [自動仕訳] を検索します。
        /// </summary>
        /// <param name="beCondition">[自動仕訳] 検索条件用ビジネスエンティティ</param>
        /// <returns>該当行の [自動仕訳] ビジネスエンティティ一覧</returns>
        BusinessEntityResult<List<BEAuto>> Find(BEAutoCondition beCondition);

        /// <summary>
        /// 指定されたコードと一致する [自動仕訳] をデータベースから取得します。
        /// </summary>
        /// <param name="id">検索対象行の [自動仕訳内部コード]</param>
        /// <param name="forUpdate">ロックフラグ、ロックをかける場合はTrue、ロックしない場合はFalse</param>
        /// <returns>該当行の [自動仕訳] ビジネスエンティティ</returns>
        BusinessEntityWithLockResult<BEAuto> Get(int id, bool forUpdate);

        /// <summary>
        /// ビジネスエンティティに保持された条件情報を基にデータベースから [自動仕訳] の該当行数を取得します。
        /// </summary>
        /// <param name="beCondition">[自動仕訳] 検索条件用ビジネスエンティティ</param>
        /// <returns>該当行数</returns>
        BusinessIntResult GetCount(BEAutoCondition beCondition);

        /// <summary>
        /// [自動仕訳] の登録データ件数を取得します。
        /// </summary>
        /// <returns>結果</returns>
        BusinessEntityResult<EntityDataCount> GetDataCount();

        /// <summary>
        /// [自動仕訳] のコードを変更します。
        /// </summary>
        /// <param name="beAuto">[自動仕訳] ビジネスエンティティ</param>
        /// <returns>[自動仕訳] ビジネスエンティティ</returns>
        BusinessEntityResult<BEAuto> ChangeCode(BEAuto beAuto);

        /// <summary>
        /// 不使用マスタ参照の取得を行う
        /// </summary>
        /// <param name="entryItemType">種類</param>
        /// <param name="id">ID</param>
        /// <returns>存在フラグ</returns>
        BusinessIntResult GetContainMasterCount(EntryItemType entryItemType, int id);

        /// <summary>
        /// キャッシュ情報を更新のためSyncLogに同期ログを記録する
        /// </summary>
        /// <returns>影響を受けた行数</returns>
        BusinessIntResult SyncCache();
    }

    /// <summary>
    /// 自動仕訳の内部処理用interface
    /// </summary>
    internal interface IBCAutoInternal : IBCAuto
    {
        /// <summary>
        /// ほかビジネスコンポーネントからの呼び出し用メソッドの定義です。
        /// </summary>
        AccBusinessResult ModifyEntry_Internal(EntryItemType entryItemType, List<int> idList, bool denial = false);

        /// <summary>
        /// ほかビジネスコンポーネントからの呼び出し用メソッドの定義です。
        /// </summary>
        /// <param name="beAutoList">統合処理で消費税更新時に使用する補助情報参照付き元データリスト</param>
        /// <param name="reUpdate">更新フラグ（trueの場合事前条件結果がない前提で業務処理を実施する）</param>
        /// <param name="beKmkList">データ削除で消される前の勘定科目</param>
        /// <param name="beHojoList">データ削除で消される前の補助</param>
        /// <param name="beBuList">データ削除で消される前の部門</param>
        /// <param name="updateTaxClass">更新するかどうかのフラグ</param>
        /// <param name="taxClassDict">変換に使用する古い税区分から新しい税区分への Dictionary.</param>
        /// <returns>登録結果</returns>
        BusinessEntityResult<List<BEAuto>> UpdateAnnual_Internal(List<BEAuto> beAutoList, bool reUpdate, List<BEKmk> beKmkList, List<BEHojo> beHojoList, List<BEBu> beBuList, UpdateTaxClass updateTaxClass, Dictionary<int, BETaxClass> taxClassDict);

        /// <summary>
        /// ほかビジネスコンポーネントからの呼び出し用メソッドの定義です。
        /// </summary>
        /// <returns>実行結果</returns>
        AccBusinessResult BatchErase_Internal();

        /// <summary>
        /// ほかビジネスコンポーネントからの呼び出し用メソッドの定義です。
        /// </summary>
        /// <returns>実行結果</returns>
        AccBusinessResult Update5PercentTaxClass_Internal();

        /// <summary>
        /// ほかビジネスコンポーネントからの呼び出し用メソッドの定義です。
        /// </summary>
        /// <returns>実行結果</returns>
        AccBusinessResult Update8PercentTaxClass_Internal();

        /// <summary>
        /// ほかビジネスコンポーネントからの呼び出し用メソッドの定義です。
        /// </summary>
        /// <returns>実行結果</returns>
        BusinessResult InitializeData_Internal(int dataPattern);
    }
}
