using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    #region IBCKmk

    /// <summary>
    /// IBCKmk の概要の説明です。
    /// </summary>
    public interface IBCKmk
    {
        #region CRUD系メソッド

        /// <summary>
        /// 科目情報の作成処理を行います。
        /// </summary>
        /// <param name="beKmk">登録対象の科目エンティティ</param>
        /// <returns>作成後の情報<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<BEKmk> Create(BEKmk beKmk);

        /// <summary>
        /// 科目情報の更新処理を行います。
        /// </summary>
        /// <param name="beKmk">更新対象の科目情報エンティティ</param>
        /// <returns>更新後の情報<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<BEKmk> Modify(BEKmk beKmk);

        /// <summary>
        /// 科目情報の削除処理を行います。
        /// </summary>
        /// <param name="beKmk">削除対象の科目情報エンティティ</param>
        /// <returns>削除結果<see cref="BusinessEntityResult"/></returns>
        BusinessResult Erase(BEKmk beKmk);

        /// <summary>
        /// 科目情報の、検索処理を行います。
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>検索結果<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<List<BEKmk>> Find(BEKmkCondition beCondition);

        /// <summary>
        /// 科目情報のId、メンテパターン指定の取得処理を行います。
        /// </summary>
        /// <param name="Id">科目情報のId</param>
        /// <param name="pattern">科目情報のメンテパターン</param>
        /// <param name="forUpdate">更新オプションフラグ</param>
        /// <returns>取得結果<see cref="BusinessEntityResult"/></returns>
        BusinessEntityWithLockResult<BEKmk> Get(int Id, int pattern, bool forUpdate);

        /// <summary>
        /// 科目の件数取得を行うメソッドです。
        /// </summary>
        /// <param name="beCondition">科目情報のコード条件が格納された科目条件エンティティ</param>
        /// <returns>件数<see cref="BusinessIntResult"/></returns>
        BusinessIntResult GetCount(BEKmkCondition beCondition);

        #endregion

        #region ユースケース毎

        /// <summary>
        /// 科目の変更を行うメソッドです。
        /// </summary>
        /// <param name="beKmk">更新対象の科目情報エンティティ</param>
        /// <returns>更新後の情報<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<BEKmk> ChangeCode(BEKmk beKmk);

        /// <summary>
        /// 科目形区分を変更するメソッドです。
        /// 科目基本属性－変更議事録JM 03126 対応
        /// </summary>
        /// <param name="beKmk">更新対象の科目情報エンティティ</param>
        /// <returns>更新後の情報<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<BEKmk> ChangeExtendedCode(BEKmk beKmk);

        /// <summary>
        /// 科目課税区分を更新処理を行います。
        /// </summary>
        /// <param name="beKmkList">更新対象の科目情報</param>
        /// <returns>更新結果<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<List<BEKmk>> ModifyTaxCategory(List<BEKmk> beKmkList);

        /// <summary>
        /// 科目情報の初期化処理を行うメソッドです。
        /// </summary>
        /// <param name="codeLength">伝票用のコード桁数</param>
        /// <param name="fillZero">ゼロ埋めを行うかどうか</param>
        /// <param name="underDigits">端数桁数</param>
        /// <returns>初期化結果<see cref="BusinessResult"/></returns>
        BusinessResult InitializeCode(int codeLength, bool fillZero, int underDigits);

        #endregion

        #region キャッシュ処理系メソッド

        /// <summary>
        /// キャッシュの更新処理を行います。
        /// </summary>
        /// <returns>更新件数<see cref="BusinessIntResult"/></returns>
        BusinessIntResult SyncCache();

        #endregion

        #region 明細削除後の一括登録処理系メソッド

        /// <summary>
        /// 科目情報を一括登録処理を行います。
        /// JOBKISTP.PCF用
        /// </summary>
        /// <param name="beKmkList">更新対象の科目情報ｽﾄーリングLIST</param>
        /// <returns>科目RESULT, kmkCodeに値セット。未登録行は初期値のまま</returns>
        /// 引数の BEKmk, List<string> は対で使われるので、新にエンティティを作成。
        BEKmkResultList BatchCreate(List<BEKmk> beKmkList, bool continueInError);

        /// <summary>
        /// 基本情報の一括ロック処理を行います。
        /// 消費税率が下記の    基本情報区間にあることをチェック
        /// JOB.INTGM.PCF用
        /// </summary>
        /// <param name="beKmkList">科目情報ｽﾄーリングLIST</param>
        /// <param name="isExistCheck">true：テーブルに存在チェック時</param>
        /// <returns>エラー科目番号リスト</returns>
        BILockKmkResult BatchLockIntegration(List<BEKmk> beKmkList, bool isExistCheck);
        #endregion        
    }

    #endregion 

    #region IBCKmkInternal

    /// <summary>
    /// Assembly-only counterpart of IBCKmk. InitializeData_Internal selects its work by a plain
    /// int, documented as 1, 2 or 3; no other values are described. UpdateAnnual_Internal takes the
    /// account list together with the cash-flow items, financing items, tax-class dictionary and
    /// locked transfer-source list. Callers must pass all of these as one consistent set for the
    /// same year-end run.
    /// </summary>
    internal interface IBCKmkInternal : IBCKmk
    {
        #region 業務ロジック直接記述系メソッド

        /// <summary>
        /// 科目の加入、削除を行うメソッドです。
        /// </summary>
        /// <param name="useMode">使用モード</param>
        /// <returns>加入、削除済科目情報<see cref="BusinessEntityResult"/></returns>
        AccBusinessEntityResult<List<BEKmk>> UpdateUseMode_Internal(bool useMode);

        /// <summary>
        /// 科目の桁数の調整を行うメソッドです。
        /// </summary>
        /// <param name="codeLength">桁数</param>
        /// <returns>桁数調整結果<see cref="BusinessResult"/></returns>
        BusinessResult AdjustCodeLength_Internal(int codeLength);

        /// <summary>
        /// 科目の名称編集を行うメソッドです。
        /// </summary>
        /// <returns>名称編集結果<see cref="BusinessResult"/></returns>
        AccBusinessResult UpdateCF_Internal();

        /// <summary>
        /// 科目の名称編集を行うメソッドです。
        /// </summary>
        /// <returns>名称編集結果<see cref="BusinessResult"/></returns>
        AccBusinessResult UpdateFinancing_Internal();

        /// <summary>
        /// 科目情報の一括登録を行います。
        /// </summary>
        /// <param name="beComp">事業者情報</param>
        /// <param name="beKmkList">登録対象の科目情報エンティティのリスト</param>
        /// <returns>登録結果<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<List<BEKmk>> BatchCreate_Internal(BEComp beComp, List<BEKmk> beKmkList);

        /// <summary>
        /// 科目情報の部門コード更新を行います。
        /// </summary>
        /// <param name="beKmkList">更新対象の科目情報エンティティのリスト</param>
        /// <returns>更新結果<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<List<BEKmk>> UpdateOrgID_Internal(List<BEKmk> beKmkList);

        /// <summary>
        /// 年次更新を行います。
        /// </summary>
        /// <param name="beKmkList">科目エンティティのリスト</param>
        /// <param name="reUpdate">再更新します</param>
        /// <param name="beComp">事業者情報</param>
        /// <param name="beCashFlowItemList">キャッシュフローLIST</param>
        /// <param name="beFinancingItemList">財務文字LIST</param>
        /// <param name="updateTaxClass">消費税区分を更新するか(8%, 10%, 5%)</param>
        /// <param name="taxClassDict">消費税区分辞書</param>
        /// <param name="beHsList">振替元マスタのロックできたリスト</param>
        /// <returns>科目情報</returns>
        /// <remarks>
        /// ACC-55028 ベース資料．耐用年数 マスター整備機能のプログラム改修 《No.7-1》
        ///           伝票データ修正機能、集計修正機能の新規作成 - 作成
        /// </remarks>
        BusinessEntityResult<List<BEKmk>> UpdateAnnual_Internal(List<BEKmk> beKmkList, bool reUpdate, BEComp beComp, List<BECashFlowItem> beCashFlowItemList, List<BEFinancingItem> beFinancingItemList, UpdateTaxClass updateTaxClass, Dictionary<int, BETaxClass> taxClassDict, List<BEHs> beHsList);

        /// <summary>
        /// 振替元マスタから消費税個別区分を IDに一致するレコードをすべて初期化します
        /// (t_kmk_l, t_kmk_l8, t_hojo_l, t_hojo_l8, t_auto_l, t_auto_l8, t_reserve_l, t_reserve_l8)
        /// </summary>
        AccBusinessResult ClearHsID_Internal(int hsID);

        /// <summary>
        /// 消費税区分の更新(5%)
        /// </summary>
        AccBusinessResult Update5PercentTaxClass_Internal();
       
        /// <summary>
        /// 消費税区分の更新(8%)
        /// </summary>
        AccBusinessResult Update8PercentTaxClass_Internal();

        /// <summary>
        /// 消費税区分一括変更を行います。
        /// BatchModifyTaxClassUC 定期処理 (20000 mspt)
        /// </summary>
        /// <param name="condition">消費税区分一括変更条件</param>
        /// <returns>処理結果 / エラーメッセージ, 精算明細にレコードが残っていた場合、メッセージを残す</returns>
        BusinessResult BatchModifyTaxClass_Internal(BEKmkBatchModifyTaxClassCondition condition);

        /// <summary>
        /// 科目情報を初期化する
        /// </summary>
        /// <param name="dataPattern">1:科目, 2:桁数 3:一括登録用のデータ初期化</param>
        /// <returns>処理結果</returns>
        BusinessResult InitializeData_Internal(int dataPattern);

        #endregion
    }

    #endregion
}
