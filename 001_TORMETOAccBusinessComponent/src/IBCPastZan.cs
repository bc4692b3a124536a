namespace TORMETO.Acc.BusinessComponent
{
    using System.Collections.Generic;

    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    /// <summary>
    /// 過年度残高ビジネスコンポーネント
    /// </summary>
    public interface IBCPastZan
    {
        #region メソッド
        /// <summary>
        /// 過年度残高マスタの登録、削除
        /// </summary>
        /// <param name="bePastZan">過年度残高マスタエンティティ</param>
        /// <returns>処理結果を返します。</returns>
        BIPastZanResult Modify(BEPastZan bePastZan);

        /// <summary>
        /// 過年度残高マスタの更新日付
        /// </summary>
        /// <param name="beCondition">更新日付検索条件エンティティ</param>
        /// <returns>処理結果を返します。</returns>
        BusinessIntResult GetCount(BEPastZanCondition beCondition);

        /// <summary>
        /// 過年度データ件数
        /// </summary>
        /// <returns>処理結果を返します。</returns>
        BusinessIntResult GetDataCount();

        /// <summary>
        /// 科目ID、補助ID、課税取引摘要ID、過年度決算仕訳管理区分で指定された過年度残高の取得
        /// </summary>
        /// <param name="beCondition">遡及決算仕訳根拠マスタ検索条件エンティティ</param>
        /// <param name="forUpdate">更新要否</param>
        /// <returns>処理結果</returns>
        BusinessEntityWithLockResult<List<BEPastZanReport>> GetBalanceList(BEPastZanReportCondition beCondition, bool forUpdate);

        /// <summary>
        /// 過年度残高マスタの複写 （過年度会計期間自動複写用）
        /// </summary>
        /// <param name="beComp">仕訳帳会社情報エンティティ</param>
        /// <param name="bePastZanList">仕訳帳根過年度残高情報エンティティリスト</param>
        /// <returns>処理結果を返します。</returns>
        BusinessResult BatchCreate(BEComp beComp, List<BEPastZan> bePastZanList);

        /// <summary>
        /// 過年度残高マスタ作成核科目補助の検索
        /// </summary>
        /// <param name="yearBefore">過年度区分</param>
        /// <param name="manageClass">過年度決算仕訳管理区分</param>
        /// <param name="dataAreaName">データ領域名</param>
        /// <param name="isInTax">過年度区分が過年度の課税取引区分の処理フラグ</param>
        /// <returns>処理結果</returns>
        BusinessResult CalculateFromDataArea(YearBefore yearBefore, ManageClass manageClass, string dataAreaName, bool isInTax);
        #endregion
        /// <summary>
        /// Although it carries the _Internal suffix, this member is declared on the public
        /// IBCPastZan rather than on IBCPastZanInternal. Every implementation of IBCPastZan must
        /// provide it, and any caller holding the public interface can reach it. Its answer comes
        /// back wrapped in a BusinessBoolResult, not as a bare bool.
        /// </summary>
        BusinessBoolResult ContainsCRKmk_Internal();

        /// <summary>
        /// 補助の金額を科目の金額に反映する
        /// </summary>
        /// <param name="beCondition">過年度残高集計表抽出条件エンティティ</param>
        /// <param name="kmkId">科目ID</param>
        /// <returns>処理結果</returns>
        BIPastZanReportResult ReflectKmkMoneyFromHojo(BEPastZanReportCondition beCondition, int kmkId);
    }
}
