using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    #region IBCMaintenance

    /// <summary>
    /// IBCMaintenance の概要の説明です。
    /// </summary>
    public interface IBCMaintenance
    {
        /// <summary>
        /// 仕訳備考の一括削除を行います。
        /// </summary>
        /// <returns>削除結果<see cref="BusinessResult"/></returns>
        BusinessResult BatchEraseRem();

        /// <summary>
        /// 仕訳備考の初期化を行います。
        /// </summary>
        /// <returns><see cref="BusinessResult"/></returns>
        BusinessResult InitializeRem();

        /// <summary>
        /// 科目の桁数変更を行うメソッドです。
        /// </summary>
        /// <param name="codeLength">伝票用のコード桁数</param>
        /// <param name="fillZero">0埋めを行うかどうか</param>
        /// <returns>科目の桁数変更結果<see cref="BusinessResult"/></returns>
        BusinessResult ChangeCodeLengthKmk(int codeLength, bool fillZero);

        /// <summary>
        /// 補助科目の桁数変更を行うメソッドです。
        /// </summary>
        /// <param name="codeLength">補助科目用のコード桁数</param>
        /// <param name="fillZero">0埋めを行うかどうか</param>
        /// <returns>補助科目の桁数変更結果<see cref="BusinessResult"/></returns>
        BusinessResult ChangeCodeLengthHojo(int codeLength, bool fillZero);

        /// <summary>
        /// 部門の桁数変更を行うメソッドです。
        /// </summary>
        /// <param name="codeLength">部門用のコード桁数</param>
        /// <returns>部門の桁数変更結果<see cref="BusinessResult"/></returns>
        BusinessResult ChangeCodeLengthBu(int codeLength);

        /// <summary>
        /// 部門グループの桁数変更を行うメソッドです。
        /// </summary>
        /// <param name="codeLength">部門グループ用のコード桁数</param>
        /// <returns>部門グループの桁数変更結果<see cref="BusinessResult"/></returns>
        BusinessResult ChangeCodeLengthBuGroup(int codeLength);

        /// <summary>
        /// 部門グループの一括削除を行います。
        /// </summary>
        /// <returns>削除結果<see cref="BusinessResult"/></returns>
        BusinessResult BatchEraseBuGroup();

        /// <summary>
        /// 期初データの一括削除を行います。
        /// </summary>
        /// <param name="type">科目区分</param>
        /// <param name="buId">部門ID</param>
        /// <returns>削除結果<see cref="BusinessResult"/></returns>
        BusinessResult BatchEraseBeginningBalance(BeginningBalanceType type, int buId);

        /// <summary>
        /// 伝票番号を調整を行います。
        /// </summary>
        /// <param name="beJournalNumber">伝票番号と条件情報が格納された自動仕訳エンティティ</param>
        /// <returns>伝票番号調整結果<see cref="BusinessResult"/></returns>
        BusinessResult ModifyJournalNumber(BEJournalNumber beJournalNumber);

        /// <summary>
        /// 残高が0以外になっている前払金または仮払金をチェックして  
        /// 不正な前払金と仮払金が残っている場合は日付の残を計算します。
        /// </summary>
        /// <param name="fromDate">開始日</param>
        /// <param name="toDate">終了日</param>
        /// <returns>計算結果数値<see cref="BusinessResult"/></returns>
        BusinessResult CalculateDateZan(IntDate fromDate, IntDate toDate);

        /// <summary>
        /// 精査伝票を一括承認するメソッドです。
        /// </summary>
        /// <param name="approvalRank">承認レベル</param>
        /// <param name="beCondition">検索条件</param>
        /// <returns>一括承認結果<see cref="BusinessResult"/></returns>
        BusinessResult BatchApprove(ApprovalRank approvalRank, BEMaintenanceJournalCondition beCondition);

        /// <summary>
        /// 削除予定 / 削除済みを条件に指定した、仕訳情報の一括論理削除を行います。
        /// <returns>一括論理削除<see cref="BusinessResult"/></returns>
        /// </summary>
        BusinessResult BatchLogicalDelete(BEMaintenanceJournalCondition beCondition);

        /// <summary>
        /// 削除予定を条件に指定した、仕訳情報の一括物理削除を行います。
        /// <returns>一括物理削除<see cref="BusinessResult"/></returns>
        /// </summary>
        BusinessResult BatchPhysicalDelete(BEMaintenanceJournalCondition beCondition);

        /// <summary>
        /// 一括で削除済みとして識別されている仕訳データを削除します。
        /// </summary>
        /// <param name="fromDate">開始日</param>
        /// <param name="toDate">終了日</param>
        /// <returns>更新結果<see cref="BusinessResult"/></returns>
        BusinessResult BatchEraseLogicalDeletedData(IntDate fromDate, IntDate toDate);

        /// <summary>
        /// 初期化を行います。
        /// </summary>
        /// <param name="beFinancialStatementsHeader">財務表情報</param>
        /// <returns>処理結果<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<BEFinancialStatementsHeader> InitializeFinancialStatements(BEFinancialStatementsHeader beFinancialStatementsHeader);

        /// <summary>
        /// 財務表、正規版パターンの初期化を行います。
        /// </summary>
        /// <returns>処理結果<see cref="BusinessEntityResult"/></returns>
        BusinessResult InitializeMcaFinancialDeliverablesPattern();

        /// <summary>
        /// 予算情報の一括削除を行います。
        /// </summary>
        /// <param name="buId">部門ID</param>
        /// <param name="remDelete">リム予算も削除する</param>
        /// <param name="budgetTypes">予算と消費税の区分</param>
        /// <returns>削除結果<see cref="BusinessResult"/></returns>
        BusinessResult BatchEraseBudget(int buId, bool remDelete, List<BudgetType> budgetTypes);

        /// <summary>
        /// 試算表情報の初期化防止処理を行います。
        /// </summary>
        /// <param name="beTrialBalanceHeader">試算表情報</param>
        /// <returns>処理結果<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<BETrialBalanceHeader> InitializeTrialBalance(BETrialBalanceHeader beTrialBalanceHeader);

        /// <summary>
        /// 仮計データの一括削除を行います。
        /// </summary>
        /// <param name="buId">部門ID</param>
        /// <param name="yearBefore">対象の前年度</param>
        /// <param name="manageClassList">管理区分のコード</param>
        /// <returns>削除結果<see cref="BusinessResult"/></returns>
        BusinessResult BatchErasePastZan(int buId, YearBefore yearBefore, List<ManageClass> manageClassList);

        /// <summary>
        /// 科目によるキャッシュフロー集計区分を取引の中身に
        /// よるキャッシュフロー集計区分へ移行するメソッドです。
        /// </summary>
        /// <returns>入力結果<see cref="BusinessResult"/></returns>
        BusinessResult UpdateCashFlowJournal();

        /// <summary>
        /// 科目によるキャッシュフロー集計区分を取引の中身に
        /// よる財務区分へ移行するメソッドです。
        /// </summary>
        /// <returns>入力結果<see cref="BusinessResult"/></returns>
        BusinessResult UpdateFinancingJournal();

        /// <summary>
        /// 科目情報の一括削除を行います。
        /// </summary>
        /// <returns>削除結果<see cref="BusinessResult"/></returns>
        BusinessResult BatchEraseKmk();

        /// <summary>
        /// 補助科目情報の一括削除を行います。
        /// </summary>
        /// <param name="kmkId">科目ID</param>
        /// <param name="allErase">全部削除するかどうか</param>
        /// <returns>削除結果<see cref="BusinessResult"/></returns>
        BusinessResult BatchEraseHojo(int kmkId, bool allErase);

        /// <summary>
        /// 自動仕訳情報の一括削除を行います。
        /// </summary>
        /// <returns>削除結果<see cref="BusinessResult"/></returns>
        BusinessResult BatchEraseAuto();

        /// <summary>
        /// 予約仕訳情報の一括削除を行います。
        /// </summary>
        /// <returns>削除結果<see cref="BusinessResult"/></returns>
        BusinessResult BatchEraseReserve();

        /// <summary>
        /// 消費税区分情報の初期化を行います。
        /// </summary>
        /// <returns>処理結果<see cref="BusinessResult"/></returns>
        BusinessResult InitializeTaxClass();

        /// <summary>
        /// キャッシュのマスター情報の初期化を行います。 
        /// </summary>
        /// <returns>処理結果<see cref="BusinessResult"/></returns>
        BusinessResult InitializeCashFlowItem();

        /// <summary>
        /// キャッシュ情報の初期化防止処理を行います。
        /// </summary>
        /// <param name="beCashFlowHeader">キャッシュ情報</param>
        /// <returns>処理結果<see cref="BusinessEntityResult"/></returns>
        BusinessEntityResult<BECashFlowHeader> InitializeCashFlow(BECashFlowHeader beCashFlowHeader);

        /// <summary>
        /// 財務のマスター情報の初期化を行います。
        /// </summary>
        /// <returns>処理結果<see cref="BusinessResult"/></returns>
        BusinessResult InitializeFinancingItem();

        /// <summary>
        /// 部門情報の一括削除を行います。
        /// </summary>
        /// <returns>削除結果<see cref="BusinessResult"/></returns>
        BusinessResult BatchEraseBu();

        /// <summary>
        /// 貸借対応番号を更新するメソッドです。
        /// </summary>
        /// <returns>更新結果<see cref="BusinessResult"/></returns>
        BusinessResult UpdateDrCrMatchNumber();

        /// <summary>
        /// 仕訳エラーメッセージを一括削除を行います。
        /// </summary>
        /// <returns><see cref="BusinessResult"/></returns>
        BusinessResult BatchEraseJournalErrorMessage();

        /// <summary>
        /// 部門ID(Org_Id)を各マスタから削除
        /// マスタ ： 科目／補助科目／部門／部署／任意集計／債権債務／口座
        /// 整形用 ： 仕訳／自動仕訳／予約仕訳／定型仕訳／支払／換算反対仕訳／集計修正（借方、貸方）
        /// </summary>
        BusinessResult ClearMasterOrgId();

        /// <summary>
        ///  各科目属性マスタの"税率5%対応 消費税区分"に"TaxClassの８％用"を再登録する。
        /// </summary>
        BusinessResult Update5PercentTaxClass_KmkAttribute();
       
        /// <summary>
        ///  科目マスタの"税率5%対応 消費税区分"を"TaxClassの８％用"に再登録する。
        /// </summary>
        BusinessResult Update5PercentTaxClass_Kmk();
       
        /// <summary>
        ///  補助科目マスタの"税率5%対応 消費税区分"に"TaxClassの８％用"を再登録する。
        /// </summary>
        BusinessResult Update5PercentTaxClass_Hojo();
       
        /// <summary>
        ///  自動仕訳の"5%用消費税区分"に"TaxClassの8％用"を再登録する。
        /// </summary>
        BusinessResult Update5PercentTaxClass_Auto();
       
        /// <summary>
        ///  予約仕訳マスタの"税率5%対応 消費税区分"に"TaxClassの８％用"を再登録する。
        /// </summary>
        BusinessResult Update5PercentTaxClass_Reserve();

        /// <summary>
        /// 仕訳(支払_T_Journal_Pay)マスタの"8%支払日付の相違による消費税行番号の再付番!!"
        /// を行います。
        /// </summary>
        BusinessResult Update5PercentTaxClass_JournalPay();

        /// <summary>
        /// 公開UC APでの一括更新 [科目属性, 科目, 補助科目, 自動仕訳, 予約仕訳マスタ、支払] 処理
        /// サーバー側での時間が掛かるのでバックグラウンドとかに持て行く処理
        /// </summary>
        BusinessResult BatchUpdate5PercentTaxClass(bool isKmkAttribute);


        /// <summary>
        /// 各科目属性マスタの"税率８％対応 消費税区分"に"TaxClassの８％用"を再登録する。
        /// </summary>
        BusinessResult Update8PercentTaxClass_KmkAttribute();
       
        /// <summary>
        ///  科目マスタの"税率８％対応 消費税区分"を"TaxClassの８％用"に再登録する。
        /// </summary>
        BusinessResult Update8PercentTaxClass_Kmk();
       
        /// <summary>
        ///  補助科目マスタの"税率８％対応 消費税区分"に"TaxClassの８％用"を再登録する。
        /// </summary>
        BusinessResult Update8PercentTaxClass_Hojo();
       
        /// <summary>
        ///  自動仕訳の"８％用消費税区分"に"TaxClassの８％用"を再登録する。
        /// </summary>
        BusinessResult Update8PercentTaxClass_Auto();
       
        /// <summary>
        ///  予約仕訳マスタの"税率８％対応 消費税区分"に"TaxClassの８％用"を再登録する。
        /// </summary>
        BusinessResult Update8PercentTaxClass_Reserve();
       
        /// <summary>
        ///  受領請求仕訳パターンマスタの"税率８％対応 消費税区分"に"TaxClassの８％用"を再登録する。
        /// </summary>
        BusinessResult Update8PercentTaxClass_ReceivedJournalPattern();
       
        /// <summary>
        ///  受領請求照合の"８％消費税区分"に"TaxClassの８％用"を再登録する。
        /// </summary>
        BusinessResult Update8PercentTaxClass_ReceiveMatching();

        /// <summary>
        /// 仕訳(支払_T_Journal_Pay)マスタの"8%支払日付の相違による消費税行番号の再付番!!"
        /// を行います。
        /// </summary>
        BusinessResult Update8PercentTaxClass_JournalPay();

        /// <summary>
        /// 公開UC APでの一括更新 [科目属性, 科目, 補助科目, 自動仕訳, 予約仕訳マスタ、支払] 処理
        /// サーバー側での時間が掛かるのでバックグラウンドとかに持て行く処理
        /// </summary>
        BusinessResult BatchUpdate8PercentTaxClass(bool isKmkAttribute);

        /// <summary>
        /// ラベル情報の一括削除を行います。
        /// </summary>
        /// <param name="beCondition">検索条件が格納された仕訳メンテナンス条件オブジェクト</param>
        /// <returns>削除結果<see cref="BusinessResult"/></returns>
        BusinessResult BatchEraseLabel(BEMaintenanceJournalCondition beCondition);

        /// <summary>
        /// 印を一括削除を行います。
        /// </summary>
        /// <param name="beCondition">検索条件が格納された仕訳メンテナンス条件オブジェクト</param>
        /// <returns>削除結果<see cref="BusinessResult"/></returns>
        BusinessResult BatchEraseStamp(BEMaintenanceJournalCondition beCondition);

        /// <summary>
        /// 期初データ振替のシミュレーションを行う
        /// </summary>
        /// <param name="beCondition">振替条件</param>
        /// <param name="forUpdate">シミュレーション対象の情報をロックするか</param>
        /// <returns>シミュレーション結果</returns>
        BIBeginningBalanceTransferResult CalcTransferSimulation(BEBeginningBalanceTransferCondition beCondition, bool forUpdate);

        /// <summary>
        /// 期初データ振替を行いbeBeginningBalanceTransferを削除する
        /// </summary>
        /// <param name="beCondition">振替条件</param>
        /// <returns>実行結果</returns>
        BusinessResult ExecuteTransferBeginningBalance(BEBeginningBalanceTransferCondition beCondition);

        /// <summary>
        /// 科目情報の消費税区分の一括変更を行う
        /// </summary>
        /// <param name="condition">消費税区分一括変更条件</param>
        /// <returns>実行結果</returns>
        BusinessResult BatchModifyTaxClass_Kmk(BEKmkBatchModifyTaxClassCondition condition);

        /// <summary>
        /// 補助科目情報の消費税区分の一括変更を行う
        /// </summary>
        /// <param name="condition">消費税区分一括変更条件</param>
        /// <returns>実行結果</returns>
        BusinessResult BatchModifyTaxClass_Hojo(BEHojoBatchModifyTaxClassCondition condition);
    }

    #endregion

    #region IBCMaintenanceInternal

    /// <summary>
    /// Assembly-only addition to IBCMaintenance. It exposes only a layout version batch update.
    /// </summary>
    internal interface IBCMaintenanceInternal : IBCMaintenance
    {
        /// <summary>
        /// Both versions are passed as strings, and their format is not checked by the signature.
        /// </summary>
        BusinessResult BatchUpdateLayoutVersion_Internal(string oldDataVersion, string newDataVersion);
    }
    #endregion
}
