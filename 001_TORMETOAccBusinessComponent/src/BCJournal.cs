/*
 * Journal business component: its public slip-level operations (create, modify, erase, find, get,
 * the cashbook variants and the head/branch variants) turn BEInputSlip objects into BEJournal and
 * hand them to the IBCJournalInternal members, which validate and persist them. Almost every
 * method follows one order: build a method context holding the result and method code, load
 * masters, check constraints and stop on Error, call a DAJournal method from DAFactory, register
 * temporary dates, unlock, then log. Constraint violations raised by the data layer become
 * business errors through two static lookups keyed by the constraint-name constants at the end.
 * The class derives from ContextBoundObject, and attributes declare each method's error code,
 * transaction mode and log template.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.BusinessComponent.MasterLock;
using TORMETO.BaseFramework.OperationLog;
using TORMETO.Acc;
using TORMETO.BaseFramework.Common;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessComponent.Journal;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent {

    /// <summary>
    /// 仕訳関連の処理を実装するクラスです。
    /// </summary>
    [LoggingContext(), ExceptionContext("仕訳", "BCJNL"), SessionContext(), OperationLogContext()]
    public partial class BCJournal : ContextBoundObject, IBCJournal, IBCJournalInternal {
        /// <summary>
        /// Info and ErrCode hold the same two values that the ExceptionContext attribute on the
        /// class receives, so they must change together with it.
        /// </summary>
        internal const string Info = "仕訳";
        /// <summary>
        /// ErrCode is the prefix shared by every method code constant below; each of those codes is
        /// ErrCode followed by three characters.
        /// </summary>
        internal const string ErrCode = "BCJNL";
        /// <summary>
        /// ExpErrCode is appended to a method code inside each MethodException attribute, so
        /// MethodCode_Create gives "BCJNL010" + "900" = "BCJNL010900". Where an error code of that
        /// eleven-character shape is cut with Substring(8, 3) later in this class, the result is
        /// "900"; Substring throws ArgumentOutOfRangeException on any code shorter than eleven
        /// characters.
        /// </summary>
        internal const string ExpErrCode = "900";
        //クラスの処理に対応したメソッドコードはBCJNL000からBCJNLm99の間で登録してください。

        /// <summary>
        /// メソッドコード BC仕訳の作成処理　に対応する値です。
        /// </summary>
        private const string MethodCode_Create = "BCJNL010";
        /// <summary>
        /// メソッドコード BC仕訳の修正処理　に対応する値です。
        /// </summary>
        private const string MethodCode_Modify = "BCJNL020";
        /// <summary>
        /// メソッドコード BC仕訳の削除処理　に対応する値です。
        /// </summary>
        private const string MethodCode_Erase = "BCJNL030";
        /// <summary>
        /// メソッドコード BC仕訳の検索　に対応する値です。
        /// </summary>
        private const string MethodCode_Find = "BCJNL050";
        /// <summary>
        /// メソッドコード BC仕訳の一件の仕訳情報取得処理　に対応する値です。
        /// </summary>
        private const string MethodCode_Get = "BCJNL060";
        /// <summary>
        /// メソッドコード BC使用状況カウント　に対応する値です。
        /// </summary>
        private const string MethodCode_GetCount = "BCJNL070";
        /// <summary>
        /// メソッドコード BC仕訳件数取得処理　に対応する値です。
        /// </summary>
        private const string MethodCode_GetHeaderCount = "BCJNL071";
        /// <summary>
        /// メソッドコード BC削除件数取得処理　に対応する値です。
        /// </summary>
        private const string MethodCode_GetDeletedDataCount = "BCJNL358";
        /// <summary>
        /// メソッドコード BC最終起票日付取得処理　に対応する値です。
        /// </summary>
        private const string MethodCode_GetLastJournalDate = "BCJNL350";
        /// <summary>
        /// メソッドコード BC起票プログラム情報取得処理　に対応する値です。
        /// </summary>
        private const string MethodCode_GetInputModuleName = "BCJNL351";
        /// <summary>
        /// メソッドコード BC伝票で使用されている承認レベルの最大値取得処理　に対応する値です。
        /// </summary>
        private const string MethodCode_GetHighestApprovalLevel = "BCJNL352";
        /// <summary>
        /// メソッドコード BC仕訳の伝票承認　に対応する値です。
        /// </summary>
        private const string MethodCode_Approve = "BCJNL500";
        /// <summary>
        /// メソッドコード BC摘要フセンの更新　に対応する値です。
        /// </summary>
        private const string MethodCode_ModifyLabel = "BCJNL501";
        /// <summary>
        /// メソッドコード BC仕訳フセン情報更新　に対応する値です。
        /// </summary>
        private const string MethodCode_ModifyStamp = "BCJNL502";
        /// <summary>
        /// メソッドコード BC仕訳の一括追加処理　に対応する値です。
        /// </summary>
        private const string MethodCode_BatchCreate = "BCJNL601";
        /// <summary>
        /// メソッドコード BC仕訳の一括時点訂正処理　に対応する値です。
        /// </summary>
        private const string MethodCode_BatchModify = "BCJNL603";
        /// <summary>
        /// メソッドコード BC仕訳の一括削除処理　に対応する値です。
        /// </summary>
        private const string MethodCode_BatchErase = "BCJNL701";
        /// <summary>
        /// メソッドコード BC銀行振込転送状態更新　に対応する値です。
        /// </summary>
        private const string MethodCode_UpdateBankTransferState = "BCJNL655";
        /// <summary>
        /// メソッドコード BC仕訳移行処理　に対応する値です。
        /// </summary>
        private const string MethodCode_Transfer = "BCJNL949";

        // 旧システム
        /// <summary>
        /// メソッドコード BC仕訳取得処理　に対応する値です。
        /// </summary>
        private const string MethodCode_GetInputUserList = "BCJNL356";
        /// <summary>
        /// メソッドコード BC仕訳取得処理　に対応する値です。
        /// </summary>
        private const string MethodCode_GetApprovalUserListList = "BCJNL357";
        /// <summary>
        /// メソッドコード BC借方貸方一致番号更新処理　に対応する値です。
        /// </summary>
        private const string MethodCode_UpdateDrCrMatchNumber = "BCJNL658";

        // 引継元システム
        /// <summary>
        /// メソッドコード BC前年度からの起票プログラム情報取得処理　に対応する値です。
        /// </summary>
        private const string MethodCode_GetPreviousInputModuleName = "BCJNL360";
        /// <summary>
        /// メソッドコード BC前年度からの仕訳作成担当者IDリスト取得処理　に対応する値です。
        /// </summary>
        private const string MethodCode_GetPreviousInputUserList = "BCJNL361";
        /// <summary>
        /// メソッドコード BC前年度からの伝票承認担当者IDリスト取得処理　に対応する値です。
        /// </summary>
        private const string MethodCode_GetPreviousApprovalUserList = "BCJNL362";
        /// <summary>
        /// メソッドコード BC仕訳の検索（引継元システム）処理　に対応する値です。
        /// </summary>
        private const string MethodCode_FindPrevious = "BCJNL058";

        /// <summary>
        /// メソッドコード BC仕訳の検索　に対応する値です。
        /// </summary>
        private const string MethodCode_FindNeighbor = "BCJNL053";
        /// <summary>
        /// メソッドコード BC仕訳ヘッダー検索　に対応する値です。
        /// </summary>
        private const string MethodCode_FindHeader = "BCJNL054";
        /// <summary>
        /// メソッドコード BC仕訳ＩＤ検索　に対応する値です。
        /// </summary>
        private const string MethodCode_FindIdList = "BCJNL052";
        /// <summary>
        /// メソッドコード BC前年度の仕訳のうち、入力側の現在の年度にない仕訳を検索する処理　に対応する値です。
        /// </summary>
        private const string MethodCode_FindPreviousNeighbor = "BCJNL057";
        /// <summary>
        /// メソッドコード BC仕訳の一件の仕訳情報取得処理（仕訳入力）　に対応する値です。
        /// </summary>
        private const string MethodCode_GetPrevious = "BCJNL065";

        /// <summary>
        /// メソッドコード BC本社支社仕訳作成処理　に対応する値です。
        /// </summary>
        private const string MethodCode_CreateHsJournal = "BCJNL520";
        /// <summary>
        /// メソッドコード BC支社本社IDクリア処理　に対応する値です。
        /// </summary>
        private const string MethodCode_ClearHsID = "BCJNL922";
        /// <summary>
        /// メソッドコード BC仕訳ヘッダー検索(ボタン検索オペレータ用)　に対応する値です。
        /// </summary>
        private const string MethodCode_FindHeaderOriginal = "BCJNL321";
        /// <summary>
        /// メソッドコード BC仕訳テーブル内で使用されている科目ID一覧取得処理　に対応する値です。
        /// </summary>
        private const string MethodCode_GetUsedKmkList = "BCJNL349";
        /// <summary>
        /// メソッドコード BC貸方科目が含まれているかどうか判別処理　に対応する値です。
        /// </summary>
        private const string MethodCode_ContainsCRKmk = "BCJNL915";
        /// <summary>
        /// メソッドコード BC特定範囲ユーザが使われているかどうかの判別処理　に対応する値です。
        /// </summary>
        private const string MethodCode_ContainsAreaUser = "BCJNL925";

        #region 制約抽出
        /// <summary>
        /// データベース制約名からビジネス制約を取得します。
        /// </summary>
        /// <param name="constraintName">データベース制約名</param>
        /// <param name="journalHeaderId">仕訳ヘッダーID</param>
        /// <returns>ビジネス制約</returns>
        private static ConstraintUnique GetConstraintUnique(string constraintName, int journalHeaderId) {

            // Translates a unique-key constraint name reported by the data layer into a business
            // error. Any name not listed, including every primary key and the foreign-currency
            // unique key, leaves result null, and every caller then rethrows the original
            // exception instead of returning an error.
            ConstraintUnique result = null;

            // C# switch on a string compares the exact characters, so the case labels must match
            // the names in the database byte for byte.
            switch (constraintName) {
                // 仕訳データの一意キー制約
                case DbConstraintsData.UK_JounalData_JournalHeaderId_DrCrMode_LineNumber:
                    // All three unique-key cases produce code "010"; only the message text tells
                    // the tables apart.
                    result = new ConstraintUnique("010", ErrorMessageConstraint.GetUniqueIdMessage2("仕訳データ"));
                    break;
                // 仕訳摘要の一意キー制約
                case DbConstraintsRem.UK_JournalRem_JournalHeaderId_LineNumber:
                    // GetUniqueIdMessage2 receives only the table label, so this message does not
                    // name the duplicated header or line.
                    result = new ConstraintUnique("010", ErrorMessageConstraint.GetUniqueIdMessage2("仕訳摘要"));
                    break;
                // 仕訳配賦の一意キー制約
                case DbConstraintsAllocation.UK_JounalAllocation_JournalHeaderId:
                    // A positive header ID is put into the message through GetUniqueIdMessage1.
                    // Zero or a negative value, as UnSafeTransfer always passes 0, selects the
                    // ID-less message instead. Example: Create passes beJournal.JournalHeader.Id,
                    // so an ID of 12 reaches the first branch.
                    if (journalHeaderId > 0) {
                        result = new ConstraintUnique("010", ErrorMessageConstraint.GetUniqueIdMessage1("仕訳配賦の仕訳ヘッダー", journalHeaderId.ToString()));
                    } else {
                        // Used for the batch transfer path and for any entity whose header ID is
                        // not yet positive.
                        result = new ConstraintUnique("010", ErrorMessageConstraint.GetUniqueIdMessage2("仕訳配賦の仕訳ヘッダー"));
                    }
                    break;
            }

            // null means the constraint is not one this class translates; callers treat that as a
            // signal to rethrow.
            return result;
        }

        /// <summary>
        /// データベース制約名からビジネス制約を取得します。
        /// </summary>
        /// <param name="constraintName">データベース制約名</param>
        /// <returns>ビジネス制約</returns>
        private static ConstraintReferenceTo GetConstraintRefTo(string constraintName) {

            // Same contract as GetConstraintUnique but for foreign-key violations: each known name
            // becomes code "007" with a message naming the referencing table and the referenced
            // master, and unknown names, including all primary keys, return null so the caller
            // rethrows.
            ConstraintReferenceTo result = null;

            // The cases are grouped by table in the same order as the nested constraint-name
            // classes: header, data, remark, allocation, foreign-currency info.
            switch (constraintName) {
                //仕訳ヘッダー
                case DbConstraintsHeader.FK_JournalHeader_InputUserBuId:     //仮想ユーザー部門の参照制約
                    // The header's user and department references, the four approval-user
                    // references, the head/branch reference and the old-header reference each get
                    // their own message, so a maintainer can tell from the text which column
                    // failed.
                    result = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳ヘッダー", "入力部門"));
                    break;
                case DbConstraintsHeader.FK_JournalHeader_InputAreaUserId:   //エリアユーザーマスターの参照制約
                    result = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳ヘッダー", "入力ユーザー"));
                    break;
                case DbConstraintsHeader.FK_JournalHeader_DeleteUserBuId:    //仮想ユーザー部門の参照制約
                    result = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳ヘッダー", "削除部門"));
                    break;
                case DbConstraintsHeader.FK_JournalHeader_DeleteAreaUserId:  //エリアユーザーマスターの参照制約
                    result = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳ヘッダー", "削除ユーザー"));
                    break;
                case DbConstraintsHeader.FK_JournalHeader_ApprovalAreaUserId1: //エリアユーザーマスターの参照制約
                    result = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳ヘッダー", "承認ユーザー１"));
                    break;
                case DbConstraintsHeader.FK_JournalHeader_ApprovalAreaUserId2: //エリアユーザーマスターの参照制約
                    result = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳ヘッダー", "承認ユーザー２"));
                    break;
                case DbConstraintsHeader.FK_JournalHeader_ApprovalAreaUserId3: //エリアユーザーマスターの参照制約
                    result = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳ヘッダー", "承認ユーザー３"));
                    break;
                case DbConstraintsHeader.FK_JournalHeader_ApprovalAreaUserId4: //エリアユーザーマスターの参照制約
                    result = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳ヘッダー", "承認ユーザー４"));
                    break;
                // The head/branch reference is the one cleared in bulk by ClearHsID_Internal
                // through BatchClearHsID.
                case DbConstraintsHeader.FK_JournalHeader_HsId:          //本社支社情報マスターの参照制約
                    result = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳ヘッダー", "本社支社情報"));
                    break;
                // The header refers to another header here, so this violation can arise when the
                // referenced earlier journal no longer exists.
                case DbConstraintsHeader.FK_JournalHeader_OldId:         //仕訳ヘッダー
                    result = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳ヘッダー", "修正前伝票"));
                    break;

                //仕訳データ
                case DbConstraintsData.FK_JournalData_JournalHeaderId:     //仕訳ヘッダーマスターの参照制約
                    // Journal data lines reference their header and the department, account,
                    // sub-account, tax class and tax account masters.
                    result = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳データ", "仕訳ヘッダー"));
                    break;
                case DbConstraintsData.FK_JournalData_BuId:               //部門マスターの参照制約
                    result = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳データ", "部門"));
                    break;
                case DbConstraintsData.FK_JournalData_KmkId:              //科目マスターの参照制約
                    result = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳データ", "勘定科目"));
                    break;
                case DbConstraintsData.FK_JournalData_HojoId:             //補助科目マスターの参照制約
                    result = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳データ", "補助科目"));
                    break;
                case DbConstraintsData.FK_JournalData_TaxClassId:         //課税区分マスターの参照制約
                    result = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳データ", "税区分"));
                    break;
                case DbConstraintsData.FK_JournalData_TaxKmkId:           //科目マスターの参照制約
                    result = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳データ", "税区分対応消費税科目"));
                    break;
                // Each Match column has the same message as its plain counterpart:
                // FK_JournalData_BuId and FK_JournalData_MatchBuId both read as the department
                // reference, so the message alone does not distinguish them.
                case DbConstraintsData.FK_JournalData_MatchBuId:          //部門マスターの参照制約
                    result = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳データ", "部門"));
                    break;
                case DbConstraintsData.FK_JournalData_MatchKmkId:         //科目マスターの参照制約
                    result = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳データ", "勘定科目"));
                    break;
                case DbConstraintsData.FK_JournalData_MatchHojoId:        //補助科目マスターの参照制約
                    result = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳データ", "補助科目"));
                    break;
                case DbConstraintsData.FK_JournalData_MatchTaxClassId:    //課税区分マスターの参照制約
                    result = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳データ", "税区分"));
                    break;
                case DbConstraintsData.FK_JournalData_MatchTaxKmkId:      //科目マスターの参照制約
                    result = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳データ", "税区分対応消費税科目"));
                    break;

                //仕訳摘要
                case DbConstraintsRem.FK_JournalRem_JournalHeaderId:       //仕訳ヘッダーマスターの参照制約
                    // Remark lines reference the header and the label master used by ModifyLabel.
                    result = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳摘要", "仕訳ヘッダー"));
                    break;
                case DbConstraintsRem.FK_JournalRem_LabelId:               //フセンマスターの参照制約
                    result = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳摘要", "フセン"));
                    break;

                //仕訳配賦
                case DbConstraintsAllocation.FK_JournalAllocation_JournalHeaderId:  //仕訳ヘッダーマスターの参照制約
                    // Allocation rows reference the header, the allocation rule and the source
                    // department, account and sub-account.
                    result = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳配賦", "仕訳ヘッダー"));
                    break;
                case DbConstraintsAllocation.FK_JournalAllocation_AllocationId:     //単独配賦マスターの参照制約
                    result = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳配賦", "配賦基準"));
                    break;
                case DbConstraintsAllocation.FK_JournalAllocation_BuId:            //部門マスターの参照制約
                    result = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳配賦", "配賦元部門"));
                    break;
                case DbConstraintsAllocation.FK_JournalAllocation_KmkId:           //科目マスターの参照制約
                    result = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳配賦", "配賦元科目"));
                    break;
                case DbConstraintsAllocation.FK_JournalAllocation_HojoId:          //補助科目マスターの参照制約
                    result = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳配賦", "配賦元補助"));
                    break;

                //仕訳データ外貨情報
                case DbConstraintsFCInfo.FK_JournalDataFCInfo_JournalHeaderId:     //仕訳ヘッダーマスターの参照制約
                    // Foreign-currency rows reference the header, the currency and the exchange
                    // rate.
                    result = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳データ外貨情報", "仕訳ヘッダー"));
                    break;
                case DbConstraintsFCInfo.FK_JournalDataFCInfo_ForeignCurrencyId:   //外貨マスターの参照制約
                    result = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳データ外貨情報", "外貨"));
                    break;
                case DbConstraintsFCInfo.FK_JournalDataFCInfo_ExchangeRateId:      //外貨別為替レートマスターの参照制約
                    result = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1("仕訳データ外貨情報", "為替レート"));
                    break;
            }

            // null again means the name is not translated and the caller must rethrow.
            return result;
        }
        #endregion
        #region IBCJournalInternal メンバ
        /// <summary>
        /// トランザクションがサポート中の仕訳の作成処理を行います。
        /// </summary>
        /// <param name="beJournal">作成するデータの値を設定したビジネスエンティティ</param>
        /// <param name="outputLog">ログ出力フラグ</param>
        /// <param name="journalMasterContainer">マスタコンテナ</param>
        /// <param name="journalLogInfo">ログ用追加情報</param>
        /// <param name="isNewRecord">外部的に新規作成を行ったかどうか</param>
        /// <param name="beforeLocked">排他済みかどうか</param>
        /// <returns>作成処理の処理結果</returns>
        [MethodException(ErrorVerb.BCInternalCreate, ErrCode = MethodCode_Create + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        [OperationLogEntry(OperationLogType.Create, "伝票[@Date @Number]@Reserveを作成", ForceTarget = true)]
        BusinessEntityResult<BEJournal> IBCJournalInternal.CreateInSupportTransaction_Internal(BEJournal beJournal, bool outputLog, JournalMasterContainer journalMasterContainer, JournalLogInfo journalLogInfo, bool isNewRecord, bool beforeLocked) {
            // Adapter overload: it packs the four flags into a JournalCreateCondition and calls
            // the three-argument overload. ApprovalRank is not set here, so it keeps whatever
            // default JournalCreateCondition gives it. Explicit interface members cannot be called
            // on this without a cast, and the call goes through the instance BCFactory creates.
            return BCFactory.Instance.CreateBCJournalInternal().CreateInSupportTransaction_Internal(beJournal, journalMasterContainer, new JournalCreateCondition() { IsOutputLog = outputLog, JournalLogInfo = journalLogInfo, IsNewRecord = isNewRecord, BeforeLocked = beforeLocked });
        }

        /// <summary>
        /// Three-argument create that does the actual work; the six-argument overload,
        /// CreateInNewTransaction_Internal, the slip-level Create and the erase-then-create in
        /// ModifyTransactionSupported_Internal all end here.
        /// </summary>
        [MethodException(ErrorVerb.BCInternalCreate, ErrCode = MethodCode_Create + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        [OperationLogEntry(OperationLogType.Create, "伝票[@Date @Number]@Reserveを作成", ForceTarget = true)]
        BusinessEntityResult<BEJournal> IBCJournalInternal.CreateInSupportTransaction_Internal(BEJournal beJournal, JournalMasterContainer journalMasterContainer, JournalCreateCondition journalCreateCondition) {

            // This object is replaced step by step by the results of the checks below, so the
            // value finally returned is whichever step ran last.
            BusinessEntityResult<BEJournal> businessEntityResult = new BusinessEntityResult<BEJournal>();

            // The context carries the result, the caller's master container, the target entity and
            // the method code; ExecuteSyncLock runs before any check.
            BCJournalMethodContextJournalCreate methodContext = new BCJournalMethodContextJournalCreate(businessEntityResult, journalMasterContainer);
            methodContext.Target = beJournal;
            methodContext.MethodCode = MethodCode_Create;
            // The lock is requested before masters are loaded and before constraints are checked.
            methodContext.ExecuteSyncLock();

            // null制約判定
            businessEntityResult = methodContext.CheckConstraint<BusinessEntityResult<BEJournal>>(new ExceptionConstraintNotNull());
            // The null check comes before RetrieveMaster and before any read of beJournal, so a
            // null entity stops here with an Error result.
            if (businessEntityResult.Status == BusinessStatus.Error) return businessEntityResult;

            // マスタロード
            if (!methodContext.RetrieveMaster()) return businessEntityResult;

            // 自動プロパティの調整
            if (methodContext.AdjustAutoSettingProperty(beJournal, journalCreateCondition.IsNewRecord).Status == BusinessStatus.Error) return businessEntityResult;

            // 制約判定
            businessEntityResult = methodContext.SatisfiesConstraints<BusinessEntityResult<BEJournal>>();
            // SatisfiesConstraints runs after AdjustAutoSettingProperty, so constraints see the
            // adjusted values. IsNewRecord from the condition was passed to that adjustment: true
            // from the slip-level Create, false when a modify re-creates the journal.
            if (businessEntityResult.Status == BusinessStatus.Error) return businessEntityResult;

            // 仕訳承認設定の調整
            methodContext.AdjustApprovalSetting(beJournal, journalCreateCondition.ApprovalRank);

            // 新規登録処理
            try {
                // InsertWrapper receives the entity and the context's IsInsertAllocation flag;
                // Target becomes whatever it returns. AdjustApprovalSetting has already applied
                // the condition's ApprovalRank to beJournal before this insert.
                businessEntityResult.Target = DAFactory.Instance.CreateDAJournal().InsertWrapper(beJournal, methodContext.IsInsertAllocation);
            } catch (DuplicateKeyConstraintException ex) {
                // Only known unique constraints become business errors; the header ID read here
                // supplies the number shown in the allocation message when positive.
                var constraint = GetConstraintUnique(ex.Constraint, beJournal.JournalHeader.Id);
                // throw; rethrows the caught exception with its original stack trace, so unmapped
                // violations leave the method unchanged.
                if (constraint == null) throw;
                // SetConstraintError returns a result that is cast to the entity result type;
                // Target is never set on this path.
                return (BusinessEntityResult<BEJournal>)methodContext.SetConstraintError(constraint);
            } catch (ReferenceConstraintException ex) {
                var constraint = GetConstraintRefTo(ex.Constraint);
                if (constraint == null) throw;
                return (BusinessEntityResult<BEJournal>)methodContext.SetConstraintError(constraint);
            }

            //一時日付の登録
            if (methodContext.NeedsRegistDateZan(beJournal)) {
                // Temporary dates are registered only after a successful insert and only when
                // NeedsRegistDateZan says so; RegistDateZan's result replaces
                // businessEntityResult, and an Error from it ends the method before logging.
                businessEntityResult = methodContext.RegistDateZan<BusinessEntityResult<BEJournal>>(beJournal);
                if (businessEntityResult.Status == BusinessStatus.Error) return businessEntityResult;
            }

            // ログ出力
            methodContext.OutputCreateLog(beJournal, journalCreateCondition);
            // Logging happens last, after insert and date registration succeeded; OutputCreateLog
            // receives the whole condition, so IsOutputLog and JournalLogInfo travel with it.
            return businessEntityResult;
        }

        /// <summary>
        /// トランザクションがサポート中の仕訳の修正処理を行います。
        /// </summary>
        /// <param name="beJournal">修正するデータの値を設定したビジネスエンティティ</param>
        /// <param name="journalMasterContainer">マスタコンテナ</param>
        /// <param name="journalLogInfo">ログ用追加情報</param>
        /// <param name="beforeLocked">排他済みかどうか</param>
        /// <returns>修正処理の処理結果</returns>
        [MethodException(ErrorVerb.BCInternalModify, ErrCode = MethodCode_Modify + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        BusinessEntityResult<BEJournal> IBCJournalInternal.ModifyTransactionSupported_Internal(BEJournal beJournal, JournalMasterContainer journalMasterContainer, JournalLogInfo journalLogInfo, bool beforeLocked) {

            // Modification is done as erase-then-create: the stored journal (Source) goes through
            // Erase_Internal and the edited entity is inserted as a new journal, then attachments
            // are relinked from the old header ID to the new journal's ID. The old and new
            // journals therefore have different IDs.
            BusinessEntityResult<BEJournal> result = new BusinessEntityResult<BEJournal>();

            // beforeLocked is handed to the context so that ExecuteSyncLock can take it into
            // account.
            BCJournalMethodContextJournalModify methodContext = new BCJournalMethodContextJournalModify(result, journalMasterContainer, beforeLocked);
            methodContext.Target = beJournal;
            // A null entity gives TargetId 0 instead of throwing here.
            methodContext.TargetId = beJournal != null ? beJournal.Id : 0;
            methodContext.MethodCode = MethodCode_Modify;

            // 排他処理の実行
            methodContext.ExecuteSyncLock();

            // マスタロード
            if (!methodContext.RetrieveMaster()) return result;

            //制約判定
            result = methodContext.SatisfiesConstraints<BusinessEntityResult<BEJournal>>();
            // Constraints are checked after masters load; the stored journal is read from Source
            // only after both succeeded.
            if (result.Status == BusinessStatus.Error) return result;

            //DBから取得した情報をキャスト
            var journalSouce = methodContext.Source as BEJournal;

            // 自動プロパティの調整
            methodContext.AdjustAutoSettingProperty(beJournal, journalSouce);

            //パーツの削除を行う
            BusinessResult beResult = BCFactory.Instance.CreateBCJournalInternal().Erase_Internal(journalSouce, false, methodContext.MasterContainer, beforeLocked);
            // Erase_Internal runs with outputLog false and the same beforeLocked flag. On Error
            // its code and message are copied onto result, but the erase result itself is not
            // attached as InnerResult.
            if (beResult.Status == BusinessStatus.Error) {
                result.SetErrorInfo(beResult.ErrorCode, beResult.ErrorMessage);
                return result;
            }

            // パーツの生成
            BusinessEntityResult<BEJournal> journalResult = BCFactory.Instance.CreateBCJournalInternal().CreateInSupportTransaction_Internal(beJournal, false, methodContext.MasterContainer, null, false, false);
            if (journalResult.Status == BusinessStatus.Error) {
                result.SetErrorInfo(journalResult.ErrorCode, journalResult.ErrorMessage);
                return result;
            }

            // 添付ファイルの更新処理
            var edocResult = methodContext.CreateEDocLink(journalSouce.JournalHeader.Id, journalResult.Target.Id);
            if (edocResult.Status == BusinessStatus.Error) {
                // The constraint code passed on is the last three characters of the attachment
                // error code (see the note on ExpErrCode), and the attachment result is kept as
                // InnerResult.
                result = (BusinessEntityResult<BEJournal>)methodContext.SetConstraintError(edocResult.ErrorCode.Substring(8, 3), edocResult.ErrorMessage);
                result.InnerResult = edocResult;
                return result;
            }

            //排他処理の解除を行う
            methodContext.Unlock();

            // ログ出力
            result = methodContext.OutputModifyLog(journalResult.Target, journalLogInfo);
            // OutputModifyLog's result replaces result, and the new journal becomes Target only
            // when that result is Completed; on any other status the returned result has no
            // Target.
            if (result.Status == BusinessStatus.Completed) {
                result.Target = journalResult.Target;
            }

            return result;
        }

        /// <summary>
        /// トランザクションがサポート中の仕訳の削除処理を行います。
        /// </summary>
        /// <param name="beJournal">削除するデータの値を設定したビジネスエンティティ</param>
        /// <param name="outputLog">ログ出力フラグ</param>
        /// <param name="journalMasterContainer">マスタコンテナ</param>
        /// <param name="beforeLocked">排他済みかどうか</param>
        /// <returns>仕訳の削除処理の処理結果</returns>
        [MethodException(ErrorVerb.BCInternalErase, ErrCode = MethodCode_Erase + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        [OperationLogEntry(OperationLogType.Erase, "伝票[@Date @Number]を削除", ForceTarget = true)]
        BusinessResult IBCJournalInternal.Erase_Internal(BEJournal beJournal, bool outputLog, JournalMasterContainer journalMasterContainer, bool beforeLocked) {

            // Erase writes through UpdateJournalState, an update call, rather than a delete call;
            // the stored journal is adjusted by AdjustAutoProperty first, and the journal returned
            // by the data layer drives the date registration.
            BusinessResult result = new BusinessResult();

            // beforeLocked reaches the context as in Modify; Modify passes its own flag through,
            // while the public Erase and the batch erase pass false.
            BCJournalMethodContextJournalErase methodContext = new BCJournalMethodContextJournalErase(result, journalMasterContainer, beforeLocked);
            methodContext.Target = beJournal;
            methodContext.TargetId = beJournal != null ? beJournal.Id : 0;
            methodContext.MethodCode = MethodCode_Erase;

            // 制約判定
            result = methodContext.SatisfiesConstraints<BusinessResult>();
            // Unlike create and modify, constraints are checked here before masters are loaded.
            if (result.Status == BusinessStatus.Error) return result;

            // マスタロード
            if (!methodContext.RetrieveMaster()) return result;

            // Source is read only after both the constraint check and master loading succeeded.
            var journalSouce = methodContext.Source as BEJournal;

            // 自動プロパティの調整
            methodContext.AdjustAutoProperty(journalSouce);

            // journal stays null if UpdateJournalState throws; only the reference-constraint
            // exception is caught, and every other exception leaves the method.
            BEJournal journal = null;
            try {
                int updateCount;
                // The update count output is received but not examined; success is judged only by
                // the absence of an exception.
                journal = DAFactory.Instance.CreateDAJournal().UpdateJournalState(journalSouce, out updateCount);
            } catch (ReferenceConstraintException ex) {
                ConstraintReferenceTo constraint = GetConstraintRefTo(ex.Constraint);
                if (constraint == null) throw;
                // The translated constraint error is returned as is; SetConstraintError's result
                // already has the plain BusinessResult type.
                return methodContext.SetConstraintError(constraint);
            }

            // 一時日付の登録
            if (methodContext.NeedsRegistDateZan(journal)) {
                // Date registration uses the journal returned by UpdateJournalState, not
                // journalSouce, so it sees the state written to the database.
                result = methodContext.RegistDateZan<BusinessResult>(journal);
                if (result.Status == BusinessStatus.Error) return result;
            }

            //排他処理の解除を行う
            methodContext.Unlock();

            // ログ出力
            if (outputLog) {
                // Only the @Date and @Number placeholders of the OperationLogEntry template are
                // filled, the date formatted with ToAccSeirekiString; when outputLog is false this
                // block is skipped and they are not set.
                var bpCon = CallContextAccessor.GetBPContext();
                bpCon.SetOpLogSummary("@Date", journalSouce.JournalHeader.Date.ToAccSeirekiString());
                bpCon.SetOpLogSummary("@Number", journalSouce.JournalHeader.Number);
            }

            // On success result is the object returned by the constraint step or by RegistDateZan,
            // whichever ran last.
            return result;
        }

        /// <summary>
        /// トランザクションがサポート中の仕訳の検索処理を行います。
        /// </summary>
        /// <param name="beInputSlipCondition">仕訳検索用条件</param>
        /// <param name="requiredSelectJournalHeaderId">仕訳検索時の２段階検索を行うかどうかを指定するフラグ</param>
        /// <param name="journalMasterContainer">マスタコンテナ</param>
        /// <returns>検索処理の処理結果</returns>
        [MethodException(ErrorVerb.BCInternalFind, ErrCode = MethodCode_Find + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        BusinessEntityResult<List<BEJournal>> IBCJournalInternal.Find_Internal(BEInputSlipCondition beInputSlipCondition, bool requiredSelectJournalHeaderId, JournalMasterContainer journalMasterContainer) {
            // requiredSelectJournalHeaderId chooses the two-step search, which first gets header
            // IDs through DAJournal.Select, over loading directly from the IDs already in the
            // condition. Both paths get a fresh find context built on the caller's master
            // container.
            if (requiredSelectJournalHeaderId) {
                return FindIndirectSelect(beInputSlipCondition, new BCJournalMethodContextJournalFind(new BusinessEntityResult<List<BEJournal>>(), journalMasterContainer));
            } else {
                return FindDirectSelect(beInputSlipCondition, new BCJournalMethodContextJournalFind(new BusinessEntityResult<List<BEJournal>>(), journalMasterContainer));
            }
        }

        /// <summary>
        /// トランザクションがサポート中の仕訳の検索処理（帳票出力専用）を行います。
        /// </summary>
        /// <param name="beInputSlipCondition">仕訳検索用条件</param>
        /// <param name="requiredSelectJournalHeaderId">仕訳検索時の２段階検索を行うかどうかを指定するフラグ</param>
        /// <param name="journalMasterContainer">マスタコンテナ</param>
        /// <returns>検索処理の処理結果</returns>
        [MethodException(ErrorVerb.BCInternalFind, ErrCode = MethodCode_Find + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        BusinessEntityResult<List<BEJournal>> IBCJournalInternal.FindTyobo_Internal(BEInputSlipCondition beInputSlipCondition, bool requiredSelectJournalHeaderId, JournalMasterContainer journalMasterContainer) {
            // Same switch as Find_Internal, but with the ledger-output context type, which is
            // accepted where a BCJournalMethodContextJournalFind is expected; only the context's
            // own behavior differs.
            if (requiredSelectJournalHeaderId) {
                return FindIndirectSelect(beInputSlipCondition, new BCJournalMethodContextJournalFindTyobo(new BusinessEntityResult<List<BEJournal>>(), journalMasterContainer));
            } else {
                return FindDirectSelect(beInputSlipCondition, new BCJournalMethodContextJournalFindTyobo(new BusinessEntityResult<List<BEJournal>>(), journalMasterContainer));
            }
        }

        /// <summary>
        /// 直接検索を行います。
        /// </summary>
        /// <param name="beInputSlipCondition">仕訳検索用条件</param>
        /// <param name="methodContext">仕訳メソッドコンテキスト</param>
        /// <returns>検索処理の処理結果</returns>
        private static BusinessEntityResult<List<BEJournal>> FindDirectSelect(BEInputSlipCondition beInputSlipCondition, BCJournalMethodContextJournalFind methodContext) {

            // result starts as the context's own BusinessResult and is replaced by
            // SatisfiesConstraints.
            BusinessEntityResult<List<BEJournal>> result = methodContext.BusinessResult;

            // メソッドコードの設定
            methodContext.Condition = beInputSlipCondition;
            methodContext.MethodCode = MethodCode_Find;

            // 制約判定
            result = methodContext.SatisfiesConstraints<BusinessEntityResult<List<BEJournal>>>();
            if (result.Status == BusinessStatus.Error) return result;

            // 仕訳ヘッダIDリストの取得
            List<int> journalHeaderIdCollection = null;
            if (beInputSlipCondition != null) {
                // new List<int>(...) copies the condition's IDs, so building the core condition
                // cannot change the caller's collection; a null condition leaves the list null.
                journalHeaderIdCollection = new List<int>(beInputSlipCondition.JournalHeaderIdCollection);
            }

            // 仕訳のロード
            List<BEJournal> journalList = methodContext.ExecSelect(methodContext.CreateFindCoreCondition(journalHeaderIdCollection));

            // マスタロード＆勘定科目情報の取得
            if ((methodContext.XComp == null) && !methodContext.RetrieveXComp()) return result;
            // XComp and MasterLocks are loaded only when the shared container lacks them, so
            // repeated finds on one container reuse them; the account lookup always runs because
            // it takes the loaded journals. A failed load returns result without Target.
            if ((methodContext.MasterLocks == null) && !methodContext.RetrieveMasterLocks()) return result;
            if (!methodContext.RetrieveKmk(journalList)) return result;

            // 排他状態の取得
            journalList.ForEach(item => {
                // Every data line of every journal is passed to CheckMasterLockHelper, and only
                // after MasterLocks is present.
                item.JournalDataList.ForEach(data => {
                    methodContext.CheckMasterLockHelper(data);
                });
            });

            // The list order is the order ExecSelect returned.
            result.Target = journalList;
            return result;
        }

        /// <summary>
        /// 間接検索（２段階検索）を行います。
        /// </summary>
        /// <param name="beInputSlipCondition">仕訳検索用条件</param>
        /// <param name="methodContext">仕訳メソッドコンテキスト</param>
        /// <returns>検索処理の処理結果</returns>
        private static BusinessEntityResult<List<BEJournal>> FindIndirectSelect(BEInputSlipCondition beInputSlipCondition, BCJournalMethodContextJournalFind methodContext) {

            // Same steps as FindDirectSelect except that the header IDs come from DAJournal.Select
            // on the full condition instead of from the condition itself.
            BusinessEntityResult<List<BEJournal>> result = methodContext.BusinessResult;

            // メソッドコードの設定
            methodContext.Condition = beInputSlipCondition;
            methodContext.MethodCode = MethodCode_Find;

            // 制約判定
            result = methodContext.SatisfiesConstraints<BusinessEntityResult<List<BEJournal>>>();
            if (result.Status == BusinessStatus.Error) return result;

            // 仕訳ヘッダIDリストを検索する
            var journalHeaderIdCollection = DAFactory.Instance.CreateDAJournal().Select(beInputSlipCondition);
            // 見つからない時はメソッド終了
            if (journalHeaderIdCollection.Count == 0) {
                // No matching headers gives Completed with an empty list, not null, and skips both
                // the load and master loading.
                result.Target = new List<BEJournal>();
                return result;
            }

            // 仕訳のロード
            List<BEJournal> journalList = methodContext.ExecSelect(methodContext.CreateFindCoreCondition(journalHeaderIdCollection));

            // マスタロード＆勘定科目情報の取得
            if ((methodContext.XComp == null) && !methodContext.RetrieveXComp()) return result;
            // Same conditional loading as the direct path: only missing parts of the container are
            // retrieved.
            if ((methodContext.MasterLocks == null) && !methodContext.RetrieveMasterLocks()) return result;
            if (!methodContext.RetrieveKmk(journalList)) return result;

            // 排他状態の取得
            journalList.ForEach(item =>
            {
                item.JournalDataList.ForEach(data => {
                    methodContext.CheckMasterLockHelper(data);
                });
            });

            result.Target = journalList;
            return result;
        }

        /// <summary>
        /// トランザクションがサポート中の単独の仕訳情報取得処理を行います。
        /// </summary>
        /// <param name="id">仕訳ヘッダID</param>
        /// <param name="forUpdate">更新用の取得を行うかどうかを指定するフラグ</param>
        /// <param name="journalMasterContainer">マスタコンテナ</param>
        /// <returns>仕訳の一件の仕訳情報取得処理の処理結果</returns>
        [MethodException(ErrorVerb.BCInternalGet, ErrCode = MethodCode_Get + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityWithLockResult<BEJournal> IBCJournalInternal.Get_Internal(int id, bool forUpdate, JournalMasterContainer journalMasterContainer) {

            // Unlike the other internal finds, this read is declared with
            // TransactionMode.Required; forUpdate goes into the context.
            BusinessEntityWithLockResult<BEJournal> result = new BusinessEntityWithLockResult<BEJournal>();

            // forUpdate is given to the context constructor, and the lock state produced is read
            // back after master loading.
            BCJournalMethodContextJournalGet methodContext = new BCJournalMethodContextJournalGet(result, journalMasterContainer, forUpdate);
            methodContext.TargetId = id;
            methodContext.MethodCode = MethodCode_Get;

            // 制約判定
            result = methodContext.SatisfiesConstraints<BusinessEntityWithLockResult<BEJournal>>();
            // The constraint check runs before master loading, and Source is cast to BEJournal
            // only after both succeeded.
            if (result.Status == BusinessStatus.Error) return result;

            // マスタロード
            if (!methodContext.RetrieveMaster()) return result;

            // 仕訳のロード
            BEJournal journal = (BEJournal)methodContext.Source;

            // 排他状態の取得
            journal.JournalDataList.ForEach(data => {
                // Each data line is checked against the master locks, as in the find helpers.
                methodContext.CheckMasterLockHelper(data);
            });

            result.Target = journal;
            // ExclusiveRecord and IsRepeatedLock are copied from the context, so callers such as
            // Get can pass the lock state on to their own results.
            result.ExclusiveRecord = methodContext.ExclusiveRecord;
            result.IsRepeatedLock = methodContext.IsRepeatedLock;

            return result;
        }
        #endregion

        #region IBCJournal メンバ
        /// <summary>
        /// 外貨情報件数取得処理を行います。
        /// </summary>
        /// <param name="beCondition">外貨情報件数取得用条件</param>
        /// <returns>外貨情報件数</returns>
        [MethodException(ErrorVerb.BCInternalFind, ErrCode = MethodCode_GetCount + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public TORMETO.BaseFramework.BusinessIntResult GetCountFCInfo(TORMETO.Acc.BusinessEntity.BEInputSlipFCInfoCondition beCondition) {

            BusinessIntResult result = new BusinessIntResult();

            // The context is built in an object initializer only to run
            // ExceptionConstraintConditionSpec against the condition; no masters are loaded.
            result = new BCJournalMethodContextBase(result) { //メソッドコンテキストを作成
                Condition = beCondition,
                MethodCode = MethodCode_GetCount
            }.CheckConstraint<BusinessIntResult>(new ExceptionConstraintConditionSpec());
            if (result.Status == BusinessStatus.Error) return result;

            // The count comes straight from the data layer once the condition check passed.
            result.BusinessValue = DAFactory.Instance.CreateDAJournal().SelectCountFCInfo(beCondition);
            return result;
        }
        /// <summary>
        /// データ件数取得処理を行います。
        /// </summary>
        /// <returns>取得したデータの件数</returns>
        [MethodException(ErrorVerb.BCInternalFind, ErrCode = MethodCode_GetHeaderCount + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<EntityDataCount> GetDataCount() {
            // No context and no constraint check: the data layer's count object is returned as
            // Target.
            BusinessEntityResult<EntityDataCount> result = new BusinessEntityResult<EntityDataCount>();
            result.Target = DAFactory.Instance.CreateDAJournal().SelectDataCount();
            return result;
        }

        /// <summary>
        /// 削除データ件数取得処理を行います。
        /// </summary>
        /// <returns>仕訳がなくケースの削除データの件数</returns>
        [MethodException(ErrorVerb.BCInternalFind, ErrCode = MethodCode_GetDeletedDataCount + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<EntityDataCount> GetDeletedDataCount() {
            // Same pass-through as GetDataCount, but for deleted data.
            BusinessEntityResult<EntityDataCount> result = new BusinessEntityResult<EntityDataCount>();
            result.Target = DAFactory.Instance.CreateDAJournal().SelectDeletedDataCount();
            return result;
        }

        /// <summary>
        /// 最終起票日付取得処理を行います。
        /// </summary>
        /// <returns>最終起票日付</returns>
        [MethodException(ErrorVerb.BCInternalGet, ErrCode = MethodCode_GetLastJournalDate + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessIntResult GetLastJournalDate() {
            // The date comes back as an int in BusinessValue, exactly as GetLastJournalDate
            // returns it.
            BusinessIntResult result = new BusinessIntResult();
            result.BusinessValue = DAFactory.Instance.CreateDAJournal().GetLastJournalDate();
            return result;
        }

        /// <summary>
        /// 起票プログラム情報取得処理を行います。
        /// </summary>
        /// <returns>起票プログラム情報</returns>
        [MethodException(ErrorVerb.BCInternalGet, ErrCode = MethodCode_GetInputModuleName + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<List<string>> GetInputModuleName() {
            // Target is a fresh list filled with AddRange from the data layer's sequence, so it is
            // never null when the call succeeds.
            BusinessEntityResult<List<string>> result = new BusinessEntityResult<List<string>>();
            result.Target = new List<string>();
            result.Target.AddRange(DAFactory.Instance.CreateDAJournal().GetInputModuleName());
            return result;
        }

        /// <summary>
        /// 伝票で使用されている承認レベルの最大値取得処理を行います。
        /// </summary>
        /// <returns>伝票で使用されている承認レベルの最大値</returns>
        [MethodException(ErrorVerb.BCInternalGet, ErrCode = MethodCode_GetHighestApprovalLevel + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<BEJournalApprovalLevel> GetHighestApprovalLevel() {
            // Pass-through with no checks; Target is the data layer's object.
            BusinessEntityResult<BEJournalApprovalLevel> result = new BusinessEntityResult<BEJournalApprovalLevel>();
            result.Target = DAFactory.Instance.CreateDAJournal().GetHighestApprovalLevel();
            return result;
        }

        /// <summary>
        /// 伝票の承認を行います。
        /// </summary>
        /// <param name="beJournalApprove">更新内容の値を設定したビジネスエンティティ</param>
        /// <param name="applove">承認／取消フラグ</param>
        /// <returns>伝票の承認処理の処理結果</returns>
        [MethodException(ErrorVerb.BCExecute, ErrCode = MethodCode_Approve + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEJournalApprove> Approve(BEJournalApprove beJournalApprove, bool applove) {

            // The public entry only loads the master container and hands off to Approve_Internal;
            // the internal call builds and returns its own result, so this method's own result is
            // returned only when master loading fails.
            BusinessEntityResult<BEJournalApprove> result = new BusinessEntityResult<BEJournalApprove>();

            var methodContext = new BCJournalMethodContextInputSlipApprove(result);
            methodContext.MethodCode = MethodCode_Approve;

            // マスタコンテナの取得
            if (!methodContext.RetrieveMaster()) return result;

            // applove is passed through unchanged as the approve/cancel switch.
            return BCFactory.Instance.CreateBCJournalInternal().Approve_Internal(beJournalApprove, applove, methodContext.MasterContainer);
        }

        /// <summary>
        /// トランザクションがサポート中の伝票の承認処理を行います。
        /// </summary>
        /// <param name="beJournalApprove">更新内容の値を設定したビジネスエンティティ</param>
        /// <param name="applove">承認／取消フラグ</param>
        /// <param name="journalMasterContainer">マスタコンテナ</param>
        /// <returns>伝票の承認処理の処理結果</returns>
        [MethodException(ErrorVerb.BCExecute, ErrCode = MethodCode_Approve + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<BEJournalApprove> IBCJournalInternal.Approve_Internal(BEJournalApprove beJournalApprove, bool applove, JournalMasterContainer journalMasterContainer) {

            // Approve_Internal runs approval of one journal: set the approving user, check
            // constraints, apply the approval to the stored journal, write it, register dates,
            // unlock and log.
            BusinessEntityResult<BEJournalApprove> result = new BusinessEntityResult<BEJournalApprove>();

            var methodContext = new BCJournalMethodContextJournalApprove(result, journalMasterContainer, applove);
            methodContext.MethodCode = MethodCode_Approve;
            // The approving user is always set to the logged-on area user before the constraint
            // check, overwriting any value the caller placed there.
            beJournalApprove.ApprovalAreaUserId = methodContext.LogOnAreaUser.Id;
            methodContext.Target = beJournalApprove;
            methodContext.TargetId = beJournalApprove == null ? 0 : beJournalApprove.JournalHeaderId;

            //制約判定
            result = methodContext.SatisfiesConstraints<BusinessEntityResult<BEJournalApprove>>();
            if (result.Status == BusinessStatus.Error) return result;

            //DBから取得した情報をキャスト
            BEJournal beJournalAfter = (BEJournal)methodContext.Source;
            // result.Target is the object Clone returns; the approval time and update time below
            // are set on it rather than on beJournalApprove.
            result.Target = beJournalApprove.Clone();

            //伝票承認情報を設定させる
            result.Target.ApprovalDateTime = methodContext.AdjustApprovalStateJournal(beJournalAfter, beJournalApprove);

            //仕訳更新
            BEJournal updatedBEJournal = null;
            try {
                int count;
                // The stored journal, after AdjustApprovalStateJournal, is what UpdateJournalState
                // writes; the count output is not examined.
                updatedBEJournal = DAFactory.Instance.CreateDAJournal().UpdateJournalState(beJournalAfter, out count);
            } catch (ReferenceConstraintException ex) {
                var constraint = GetConstraintRefTo(ex.Constraint);
                if (constraint == null) throw;
                return (BusinessEntityResult<BEJournalApprove>)methodContext.SetConstraintError(constraint);
            }
            // UpdateTime comes from the header the data layer returned, so the caller sees the
            // value just written.
            result.Target.UpdateTime = updatedBEJournal.JournalHeader.UpdateTime;

            //一時日付の登録
            if (methodContext.NeedsRegistDateZan(updatedBEJournal)) {
                // RegistDateZan's result replaces result on this path, and an Error from it
                // returns before Unlock and logging.
                result = methodContext.RegistDateZan<BusinessEntityResult<BEJournalApprove>>(updatedBEJournal);
                if (result.Status == BusinessStatus.Error) return result;
            }

            //排他処理の解除を行う
            methodContext.Unlock();

            //操作ログ出力
            methodContext.OutputOpLog(beJournalApprove, beJournalAfter);
            // The operation log receives both the request and the stored journal after adjustment.
            return result;
        }

        /// <summary>
        /// 摘要フセンの更新処理を行います。
        /// </summary>
        /// <param name="beJournalLabel">フセン用ビジネスパーツ</param>
        /// <param name="beXComp">会社オプションエンティティ</param>
        /// <returns>摘要フセンの更新処理の処理結果</returns>
        [MethodException(ErrorVerb.BCInternalModify, ErrCode = MethodCode_ModifyLabel + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEJournalLabel> ModifyLabel(BEJournalLabel beJournalLabel, BEXComp beXComp) {

            // Updates only the remark labels of a stored journal: the label input is merged into
            // the stored journal, the remark rows are written, and the new update time is put back
            // onto the caller's object.
            BusinessEntityResult<BEJournalLabel> result = new BusinessEntityResult<BEJournalLabel>();

            BCJournalMethodContextModifyLabel methodContext = new BCJournalMethodContextModifyLabel(result);
            methodContext.Target = beJournalLabel;
            methodContext.TargetId = beJournalLabel != null ? beJournalLabel.JournalHeaderId : 0;
            methodContext.MethodCode = MethodCode_ModifyLabel;
            // XComp is taken from the argument even when null, and is loaded below only in that
            // case, so a caller that already holds the company options avoids a reload.
            methodContext.XComp = beXComp;

            //会社オプション情報の取得
            if (beXComp == null) {
                // A failed load returns result without running constraints.
                if (!methodContext.RetrieveXComp()) return result;
            }

            //制約判定
            result = methodContext.SatisfiesConstraints();
            if (result.Status == BusinessStatus.Error) return result;

            //DBから取得した情報をキャスト
            var journal = methodContext.Source as BEJournal;
            // InputLabelInfo merges the label input into the stored journal read during the
            // constraint step.
            journal.InputLabelInfo(beJournalLabel);

            //届出日、摘要フセン情報更新
            try {
                int updateCount;

                //仕訳摘要更新
                var journalTmpHeader = DAFactory.Instance.CreateDAJournal().UpdateJournalRem(journal, out updateCount);
                // UpdateTime is written onto the caller's beJournalLabel, which is also returned
                // as Target, so the argument object itself changes.
                beJournalLabel.UpdateTime = journalTmpHeader.UpdateTime;
            } catch (ReferenceConstraintException ex) {
                var constraint = GetConstraintRefTo(ex.Constraint);
                if (constraint == null) throw;
                return (BusinessEntityResult<BEJournalLabel>)methodContext.SetConstraintError(constraint);
            }

            //排他処理の解除を行う
            methodContext.Unlock();
            // Unlock has already run when Target is set; an early return before it skips Unlock.
            result.Target = beJournalLabel;
            return result;
        }

        /// <summary>
        /// 仕訳フセン情報更新処理を行います。
        /// </summary>
        /// <param name="beJournalStamp">フセン用ビジネスパーツ</param>
        /// <param name="beXComp">会社オプションエンティティ</param>
        /// <returns>仕訳フセン情報更新処理の処理結果</returns>
        [MethodException(ErrorVerb.BCInternalModify, ErrCode = MethodCode_ModifyStamp + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEJournalStamp> ModifyStamp(BEJournalStamp beJournalStamp, BEXComp beXComp) {

            // Same steps as ModifyLabel, but for stamp information, written with UpdateJournalData
            // instead of UpdateJournalRem.
            BusinessEntityResult<BEJournalStamp> result = new BusinessEntityResult<BEJournalStamp>();

            BCJournalMethodContextModifyStamp methodContext = new BCJournalMethodContextModifyStamp(result);
            methodContext.Target = beJournalStamp;
            methodContext.TargetId = beJournalStamp != null ? beJournalStamp.JournalHeaderId : 0;
            methodContext.MethodCode = MethodCode_ModifyStamp;
            methodContext.XComp = beXComp;

            //会社オプション情報の取得
            if (beXComp == null) {
                if (!methodContext.RetrieveXComp()) return result;
            }

            //制約判定
            result = methodContext.SatisfiesConstraints();
            if (result.Status == BusinessStatus.Error) return result;

            //DBから取得した情報をキャスト
            var journal = methodContext.Source as BEJournal;
            // InputStampInfo merges the stamp input into the stored journal read during the
            // constraint step.
            journal.InputStampInfo(beJournalStamp);

            //仕訳フセン情報更新
            try {
                int updateCount;

                //仕訳データ更新
                var journalTmpHeader = DAFactory.Instance.CreateDAJournal().UpdateJournalData(journal, out updateCount);
                // As in ModifyLabel, the caller's beJournalStamp receives the new UpdateTime and
                // is returned as Target.
                beJournalStamp.UpdateTime = journalTmpHeader.UpdateTime;
            } catch (ReferenceConstraintException ex) {
                var constraint = GetConstraintRefTo(ex.Constraint);
                if (constraint == null) throw;
                return (BusinessEntityResult<BEJournalStamp>)methodContext.SetConstraintError(constraint);
            }

            //排他処理の解除を行う
            methodContext.Unlock();
            result.Target = beJournalStamp;
            return result;
        }

        /// <summary>
        /// 一括追加処理を行います。
        /// </summary>
        /// <param name="beJournal">作成するデータの値を設定したビジネスエンティティ</param>
        /// <param name="journalMasterContainer">マスタコンテナ</param>
        /// <param name="journalCreateCondition">仕訳データ作成条件</param>
        [MethodException(ErrorVerb.BCInternalCreate, ErrCode = MethodCode_BatchCreate + ExpErrCode)]
        [TransactionSupport(TransactionMode.RequiresNew)]
        BusinessEntityResult<BEJournal> IBCJournalInternal.CreateInNewTransaction_Internal(BEJournal beJournal, JournalMasterContainer journalMasterContainer, JournalCreateCondition journalCreateCondition) {
            // Same steps as the supported-transaction create. RequiresNew gives each
            // call its own transaction, so one failing item of a batch does not undo the others.
            return BCFactory.Instance.CreateBCJournalInternal().CreateInSupportTransaction_Internal(beJournal, journalMasterContainer, journalCreateCondition);
        }

        /// <summary>
        /// 一括承認処理を行う
        /// </summary>
        /// <param name="beJournalApproveList">仕訳承認パーツリスト</param>
        /// <param name="beJournalList">仕訳リスト</param>
        /// <param name="approve">承認／取消フラグ</param>
        /// <param name="journalMasterContainer">マスタコンテナ</param>
        /// <returns>処理結果</returns>
        [MethodException(ErrorVerb.BCExecute, ErrCode = MethodCode_Approve + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BEJournalApprove>> IBCJournalInternal.BatchApprove_Internal(IEnumerable<BEJournalApprove> beJournalApproveList, IEnumerable<BEJournal> beJournalList, bool approve, JournalMasterContainer journalMasterContainer) {

            // Approves or cancels several journals in one call; the context gets both the approval
            // requests and the journals, and does the per-item work itself.
            var businessEntityResult = new BusinessEntityResult<List<BEJournalApprove>>();

            // The method code is given through the constructor here, not through the MethodCode
            // property as elsewhere.
            BCJournalMethodContextJournalBatchApprove methodContext = new BCJournalMethodContextJournalBatchApprove(businessEntityResult, journalMasterContainer, MethodCode_Approve, approve, beJournalApproveList, beJournalList);

            //制約判定
            businessEntityResult = methodContext.SatisfiesConstraints<BusinessEntityResult<List<BEJournalApprove>>>();
            if (businessEntityResult.Status == BusinessStatus.Error) return businessEntityResult;

            //更新処理
            try {
                // A reference violation in any item ends the whole call with a constraint error.
                businessEntityResult.Target = methodContext.BatchApprove();
            } catch (ReferenceConstraintException ex) {
                var constraint = GetConstraintRefTo(ex.Constraint);
                if (constraint == null) throw;
                return (BusinessEntityResult<List<BEJournalApprove>>)methodContext.SetConstraintError(constraint);
            }

            // 日付一時テーブルの登録処理
            if (methodContext.NeedsRegistDateZan()) {
                // BatchRegistDateZan takes no arguments and works from the context's state. Unlike
                // Approve_Internal, no Unlock or operation-log step appears in this method.
                businessEntityResult = methodContext.BatchRegistDateZan();
                if (businessEntityResult.Status == BusinessStatus.Error) return businessEntityResult;
            }

            return businessEntityResult;
        }

        /// <summary>
        /// 伝票の修正処理を行います。
        /// </summary>
        /// <param name="beJournal">修正するデータの値を設定したビジネスエンティティ</param>
        /// <param name="journalMasterContainer">マスタコンテナ</param>
        /// <param name="journalLogInfo">ログ用追加情報</param>
        [MethodException(ErrorVerb.BCInternalCreate, ErrCode = MethodCode_BatchModify + ExpErrCode)]
        [TransactionSupport(TransactionMode.RequiresNew)]
        BusinessEntityResult<BEJournal> IBCJournalInternal.ModifyTransactionNew_Internal(BEJournal beJournal, JournalMasterContainer journalMasterContainer, JournalLogInfo journalLogInfo) {
            // Runs the same erase-then-create modify as ModifyTransactionSupported_Internal,
            // always with beforeLocked false, under the RequiresNew mode declared on this method.
            return BCFactory.Instance.CreateBCJournalInternal().ModifyTransactionSupported_Internal(beJournal, journalMasterContainer, journalLogInfo, false);
        }

        /// <summary>
        /// 一括削除処理を行います。
        /// </summary>
        /// <param name="beJournal">削除するデータの値を設定したビジネスエンティティ</param>
        /// <param name="outputLog">ログ出力フラグ</param>
        /// <param name="journalMasterContainer">マスタコンテナ</param>
        [MethodException(ErrorVerb.BCInternalCreate, ErrCode = MethodCode_BatchErase + ExpErrCode)]
        [TransactionSupport(TransactionMode.RequiresNew)]
        BusinessResult IBCJournalInternal.EraseTransactionNew_Internal(BEJournal beJournal, bool outputLog, JournalMasterContainer journalMasterContainer) {
            // Delegates to Erase_Internal with beforeLocked false; only the declared transaction
            // mode and error code differ.
            return BCFactory.Instance.CreateBCJournalInternal().Erase_Internal(beJournal, outputLog, journalMasterContainer, false);
        }

        /// <summary>
        /// 銀行振込転送状態更新処理を行います。
        /// </summary>
        /// <param name="journalHeaderIdList">更新処理を行うデータの仕訳ヘッダIDリスト</param>
        /// <param name="journalDataIdList">更新処理を行うデータの仕訳データIDリスト</param>
        /// <param name="previousAreaJournalHeaderIdList">枝番への波及処理を行うためのデータの仕訳ヘッダIDのリスト</param>
        /// <param name="previousAreaJournalDataIdList">枝番への波及処理を行うためのデータの仕訳データIDのリスト</param>
        /// <param name="transferState">銀行振込転送区分</param>
        /// <returns>銀行振込転送状態更新処理の処理結果</returns>
        [MethodException(ErrorVerb.BCInternalModify, ErrCode = MethodCode_UpdateBankTransferState + ExpErrCode)]
        [TransactionSupport(TransactionMode.RequiresNew)]
        public BusinessResult UpdateBankTransferState(List<int> journalHeaderIdList, List<int> journalDataIdList, List<int> previousAreaJournalHeaderIdList, List<int> previousAreaJournalDataIdList, BankTransferState transferState) {

            // Sets the bank-transfer state on the given header and data lines and then on the
            // lines of the previous data area. Only reference-constraint violations are turned
            // into a business result; the validation failure becomes an exception.
            BusinessResult result = new BusinessResult();

            BCJournalMethodContextUpdateBankTransferState methodContext = new BCJournalMethodContextUpdateBankTransferState(result);
            methodContext.MethodCode = MethodCode_UpdateBankTransferState;

            // 自社コードの取得
            if (!methodContext.RetrieveComp()) return result;

            // 銀行振込転送状態の妥当性チェック
            try {
                // The state is validated against itself, with true as the middle argument; a
                // TormetoBEException from validation becomes a TormetoBCException with a fixed
                // message, and any other exception passes through.
                BEJournalData.ValidateBankTransferState(transferState, true, transferState);
            } catch (TormetoBEException) {
                // The rethrown exception carries no inner exception, so the validator's own
                // message is not kept.
                throw new TormetoBCException("指定した銀行振込転送区分の内容に誤りがあります。" + System.Environment.NewLine + "銀行振込転送区分に設定可能な値ではありません。");
            }

            // 制約判定
            if ((previousAreaJournalDataIdList != null) && (previousAreaJournalDataIdList.Count > 0)) {
                // Constraints are checked only when previous-area data IDs are given; a null or
                // empty list skips the check entirely.
                result = methodContext.SatisfiesConstraints<BusinessResult>();
                if (result.Status == BusinessStatus.Error) return result;
            }

            // Both updates share one try block, so a reference violation from either one yields
            // the same constraint error.
            try {
                // 更新処理
                methodContext.Execute(journalHeaderIdList, journalDataIdList, transferState);
                // ExecuteToPrevArea runs after Execute and receives the previous-area lists,
                // including null ones, unchanged.
                methodContext.ExecuteToPrevArea(previousAreaJournalHeaderIdList, previousAreaJournalDataIdList, transferState);
            } catch (ReferenceConstraintException ex) {
                ConstraintReferenceTo constraint = GetConstraintRefTo(ex.Constraint);
                if (constraint == null) throw;
                return methodContext.SetConstraintError(constraint);
            }

            return result;
        }

        /// <summary>
        /// 仕訳移行処理を行います。
        /// </summary>
        /// <param name="beJournalList">移行用ビジネスエンティティリスト</param>
        /// <param name="writeLog">ログを書き込むかどうか</param>
        [MethodException(ErrorVerb.BCTransfer, ErrCode = MethodCode_Transfer + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessResult UnSafeTransfer(List<BEJournal> beJournalList, bool writeLog) {

            // Bulk insert for data transfer: no master loading and no constraint checks run before
            // BatchInsert; only unique and reference violations reported by the insert become
            // business errors.
            BusinessResult result = new BusinessResult();

            BCJournalMethodContextUnsafeTransfer methodContext = new BCJournalMethodContextUnsafeTransfer(result);
            methodContext.MethodCode = MethodCode_Transfer;

            try {
                // 登録処理
                DAFactory.Instance.CreateDAJournal().BatchInsert(beJournalList, false);
            } catch (DuplicateKeyConstraintException ex) {
                // Header ID 0 selects the ID-less allocation message, since a batch has no single
                // header to name.
                var constraint = GetConstraintUnique(ex.Constraint, 0);
                if (constraint == null) throw;
                return methodContext.SetConstraintError(constraint);
            } catch (ReferenceConstraintException ex) {
                var constraint = GetConstraintRefTo(ex.Constraint);
                if (constraint == null) throw;
                return methodContext.SetConstraintError(constraint);
            }

            // When writeLog is true, one BatchEntry call writes a log entry set built from the
            // whole list, after the insert succeeded.
            if (writeLog) {
                // 操作ログ出力
                BCCommonFactory.Instance.CreateBCOperationLog().BatchEntry(methodContext.CreateTransferLogs(beJournalList));
            }

            return result;
        }

        #endregion

        #region 旧システム
        /// <summary>
        /// 仕訳作成担当者IDリスト取得処理を行います。
        /// </summary>
        /// <returns>仕訳作成担当者IDリスト</returns>
        [MethodException(ErrorVerb.BCInternalGet, ErrCode = MethodCode_GetInputUserList + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessResult<List<int>> GetInputUserList() {
            // BusinessValue is a fresh list filled from the data layer; no context or constraint
            // step runs.
            BusinessResult<List<int>> result = new BusinessResult<List<int>>();
            result.BusinessValue = new List<int>();
            result.BusinessValue.AddRange(DAFactory.Instance.CreateDAJournal().GetInputUserList());
            return result;
        }
        /// <summary>
        /// 伝票承認担当者IDリスト取得処理を行います。
        /// </summary>
        /// <returns>伝票承認担当者IDリスト</returns>
        [MethodException(ErrorVerb.BCInternalGet, ErrCode = MethodCode_GetApprovalUserListList + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessResult<List<int>> GetApprovalUserListList() {
            // Same pass-through as GetInputUserList, for approval users.
            BusinessResult<List<int>> result = new BusinessResult<List<int>>();
            result.BusinessValue = new List<int>();
            result.BusinessValue.AddRange(DAFactory.Instance.CreateDAJournal().GetApprovalUserListList());
            return result;
        }
        /// <summary>
        /// 借方貸方一致番号更新処理を行います。
        /// </summary>
        /// <returns>借方貸方一致番号更新処理の処理結果</returns>
        [MethodException(ErrorVerb.BCInternalModify, ErrCode = MethodCode_UpdateDrCrMatchNumber + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        AccBusinessResult IBCJournalInternal.UpdateDrCrMatchNumber_Internal() {
            // Recalculates debit/credit match numbers over the journal data: check constraints,
            // read the data, build the update targets, batch update, then unlock.
            var result = new AccBusinessResult();
            var methodContext = new BCJournalMethodContextUpdateDrCrMatchNumber(result);
            methodContext.MethodCode = MethodCode_UpdateDrCrMatchNumber;

            result = methodContext.SatisfiesConstraints();
            if (result.Status == BusinessStatus.Error) {
                // On a failed check the context's ExclusiveLockUser is copied onto the result
                // before returning; Unlock is not called on this path.
                result.ExclusiveLockUser = methodContext.ExclusiveLockUser;
                return result;
            }

            var daJournal = DAFactory.Instance.CreateDAJournal();
            // All journal data is read first, and the update targets are computed from it in
            // memory.
            var allJournalData = methodContext.FindJournalData();
            // Only the targets CreateUpdateTarget builds are passed to the batch update.
            var upTargets = methodContext.CreateUpdateTarget(allJournalData);

            // 更新処理
            daJournal.BatchUpdateDrCrMatchNumber(upTargets);

            // Unlock runs only when the batch update completed without an exception.
            methodContext.Unlock();
            return result;
        }
        #endregion

        #region 旧システム(引継元システム)
        /// <summary>
        /// 前年度からの起票プログラム情報取得処理を行います。
        /// </summary>
        /// <returns>前年度からの起票プログラム情報</returns>
        [MethodException(ErrorVerb.BCInternalGet, ErrCode = MethodCode_GetPreviousInputModuleName + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<List<string>> GetPreviousInputModuleName() {
            // The previous-year getters share one pattern: the context's constraint check, then a
            // context method that produces the value.
            BusinessEntityResult<List<string>> result = new BusinessEntityResult<List<string>>();
            var methodContext = new BCJournalMethodContextGetPreviousInputModuleName(result);
            methodContext.MethodCode = MethodCode_GetPreviousInputModuleName;
            result = methodContext.SatisfiesConstraints<BusinessEntityResult<List<string>>>();
            if (result.Status == BusinessStatus.Error) return result;
            // The value comes from the context, not directly from DAJournal as in the current-year
            // getters.
            result.Target = methodContext.GetPreviousInputModuleName();
            return result;
        }
        /// <summary>
        /// 前年度からの仕訳作成担当者IDリスト取得処理を行います。
        /// </summary>
        /// <returns>前年度からの仕訳作成担当者IDリスト</returns>
        [MethodException(ErrorVerb.BCInternalGet, ErrCode = MethodCode_GetPreviousInputUserList + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessResult<List<int>> GetPreviousInputUserList() {
            // Same pattern, returning the creating-user ID list in BusinessValue.
            BusinessResult<List<int>> result = new BusinessResult<List<int>>();
            var methodContext = new BCJournalMethodContextGetPreviousInputUserList(result);
            methodContext.MethodCode = MethodCode_GetPreviousInputUserList;
            result = methodContext.SatisfiesConstraints<BusinessResult<List<int>>>();
            if (result.Status == BusinessStatus.Error) return result;
            result.BusinessValue = methodContext.GetPreviousInputUserList();
            return result;
        }
        /// <summary>
        /// 前年度からの伝票承認担当者IDリスト取得処理を行います。
        /// </summary>
        /// <returns>前年度からの伝票承認担当者IDリスト</returns>
        [MethodException(ErrorVerb.BCInternalGet, ErrCode = MethodCode_GetPreviousApprovalUserList + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessResult<List<int>> GetPreviousApprovalUserList() {
            // Same pattern, returning the approval-user ID list in BusinessValue.
            BusinessResult<List<int>> result = new BusinessResult<List<int>>();
            var methodContext = new BCJournalMethodContextGetPreviousApprovalUserList(result);
            methodContext.MethodCode = MethodCode_GetPreviousApprovalUserList;
            result = methodContext.SatisfiesConstraints<BusinessResult<List<int>>>();
            if (result.Status == BusinessStatus.Error) return result;
            result.BusinessValue = methodContext.GetPreviousApprovalUserList();
            return result;
        }
        #endregion

        /// <summary>
        /// BCParts(BC仕訳）を作成します。
        /// </summary>
        /// <param name="beInputSlip">更新するBCPartsの値を設定したビジネスエンティティ</param>
        /// <returns>正常終了時：作成したデータのIDを設定したビジネスエンティティ</returns>
        [MethodException(ErrorVerb.BCCreate, ErrCode = MethodCode_Create + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEInputSlip> Create(BEInputSlip beInputSlip) {

            // Slip-level create: renumber lines, load masters, check constraints, update the
            // reservation, adjust departments and tax amounts, convert to a journal, create it,
            // and convert back to a slip.
            BusinessEntityResult<BEInputSlip> result = new BusinessEntityResult<BEInputSlip>();

            if (beInputSlip != null) {
                // Line numbers are adjusted before the context sees the slip, so constraint checks
                // run on renumbered lines; a null slip skips this and is left to the context's
                // checks.
                beInputSlip.AdjustLineNumbers();
            }

            BCJournalMethodContextInputSlipCreate methodContext = new BCJournalMethodContextInputSlipCreate(result);
            methodContext.Target = beInputSlip;
            methodContext.MethodCode = MethodCode_Create;

            // マスタコンテナの取得
            if (!methodContext.RetrieveMaster()) return result;

            // 制約判定
            result = methodContext.SatisfiesConstraints<BusinessEntityResult<BEInputSlip>>();
            // After this point beInputSlip is used without null checks.
            if (result.Status == BusinessStatus.Error) return result;

            //予約情報更新
            BusinessEntityResult<BEReserve> reserveResult = methodContext.UpdateReserveState(beInputSlip);
            // The reservation is updated before the journal exists; if it fails, its error code
            // and message are copied and its result kept as InnerResult.
            if (reserveResult.Status == BusinessStatus.Error) {
                result.SetErrorInfo(reserveResult.ErrorCode, reserveResult.ErrorMessage);
                result.InnerResult = reserveResult;
                return result;
            }

            //会社枝番情報の調整も行う
            methodContext.AdjustBuId(beInputSlip);
            // Tax amounts are always recalculated here, after AdjustBuId, whereas CreateHsJournal
            // recalculates only when TaxOrgMoneyCalcedByAs is true.
            beInputSlip.RecalcTaxOrgMoneyAll(methodContext.MasterContainer);

            // 仕訳エンティティへ変換
            var journal = beInputSlip.ConvertSlipToJournal(methodContext.MasterContainer);

            // The journal is created with outputLog true, the reservation result in the log info,
            // isNewRecord true and beforeLocked false.
            BusinessEntityResult<BEJournal> journalResult = BCFactory.Instance.CreateBCJournalInternal().CreateInSupportTransaction_Internal(
                journal, true, methodContext.MasterContainer, new JournalLogInfo() { Reserve = reserveResult.Target }, true, false);
            if (journalResult.Status == BusinessStatus.Error) {
                result.SetErrorInfo(journalResult.ErrorCode, journalResult.ErrorMessage);
                return result;
            }

            // 伝票エンティティへ変換
            result.Target = new BEInputSlip(journalResult.Target);
            // These six slip properties are copied from the input onto the slip built from the
            // created journal, so the caller gets them back unchanged.
            result.Target.TaxOrgMoneyCalcedByAs = beInputSlip.TaxOrgMoneyCalcedByAs;
            result.Target.SlipState = beInputSlip.SlipState;
            result.Target.ReserveId = beInputSlip.ReserveId;
            result.Target.MainDrCrMode = beInputSlip.MainDrCrMode;
            result.Target.PermanentId = beInputSlip.PermanentId;
            result.Target.ChangeJournalNumber = beInputSlip.ChangeJournalNumber;

            return result;
        }

        /// <summary>
        /// BCParts(BC仕訳）を修正します。
        /// </summary>
        /// <param name="beInputSlip">更新するBCPartsの値を設定したビジネスエンティティ</param>
        /// <param name="beforeLocked">排他済みかどうか</param>
        /// <returns>正常終了時：null</returns>
        [MethodException(ErrorVerb.BCModify, ErrCode = MethodCode_Modify + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEInputSlip> Modify(BEInputSlip beInputSlip, bool beforeLocked) {

            // Same steps as Create, but the journal goes through
            // ModifyTransactionSupported_Internal, which erases the stored journal and creates a
            // new one.
            BusinessEntityResult<BEInputSlip> result = new BusinessEntityResult<BEInputSlip>();

            // A null slip skips renumbering, as in Create.
            if (beInputSlip != null) {
                beInputSlip.AdjustLineNumbers();
            }

            BCJournalMethodContextInputSlipModify methodContext = new BCJournalMethodContextInputSlipModify(result);
            methodContext.Target = beInputSlip;
            methodContext.MethodCode = MethodCode_Modify;

            // マスタコンテナの取得
            if (!methodContext.RetrieveMaster()) return result;

            // 制約判定
            result = methodContext.SatisfiesConstraints<BusinessEntityResult<BEInputSlip>>();
            if (result.Status == BusinessStatus.Error) return result;

            // 予約情報更新
            BusinessEntityResult<BEReserve> reserveResult = methodContext.UpdateReserveState(beInputSlip);
            // A reservation error here is reported through the constraint-error path and the
            // reservation result is kept as InnerResult.
            if (reserveResult.Status == BusinessStatus.Error) {
                methodContext.SetConstraintError(reserveResult.ErrorCode.Substring(8, 3), reserveResult.ErrorMessage);
                result.InnerResult = reserveResult;
                return result;
            }

            //会社枝番情報の調整も行う
            methodContext.AdjustBuId(beInputSlip);
            // As in Create, tax amounts are recalculated after departments are adjusted and before
            // conversion.
            beInputSlip.RecalcTaxOrgMoneyAll(methodContext.MasterContainer);

            // 仕訳エンティティへ変換
            var journal = beInputSlip.ConvertSlipToJournal(methodContext.MasterContainer);

            // 仕訳の修正処理
            var journalResult = BCFactory.Instance.CreateBCJournalInternal().ModifyTransactionSupported_Internal(journal, methodContext.MasterContainer, new JournalLogInfo() { Reserve = reserveResult.Target }, beforeLocked);
            // On success the six slip-only properties are copied back just as in Create.
            if (journalResult.Status == BusinessStatus.Error) {
                result.SetErrorInfo(journalResult.ErrorCode, journalResult.ErrorMessage);
                return result;
            }

            // 伝票エンティティへ変換
            result.Target = new BEInputSlip(journalResult.Target);
            result.Target.TaxOrgMoneyCalcedByAs = beInputSlip.TaxOrgMoneyCalcedByAs;
            result.Target.SlipState = beInputSlip.SlipState;
            result.Target.ReserveId = beInputSlip.ReserveId;
            result.Target.MainDrCrMode = beInputSlip.MainDrCrMode;
            result.Target.PermanentId = beInputSlip.PermanentId;
            result.Target.ChangeJournalNumber = beInputSlip.ChangeJournalNumber;

            return result;
        }

        /// <summary>
        /// BCParts(BC仕訳）を削除します。
        /// </summary>
        /// <param name="beInputSlip">削除するBCPartsの値を設定したビジネスエンティティ</param>
        /// <returns>正常終了時：null</returns>
        [MethodException(ErrorVerb.BCErase, ErrCode = MethodCode_Erase + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessResult Erase(BEInputSlip beInputSlip) {
            
            // Slip-level erase: constraints run before masters load, no reservation update takes
            // place, and the converted journal goes to Erase_Internal with outputLog true and
            // beforeLocked false.
            BusinessResult result = new BusinessResult();

            if (beInputSlip != null) {
                beInputSlip.AdjustLineNumbers();
            }
            
            BCJournalMethodContextInputSlipErase methodContext = new BCJournalMethodContextInputSlipErase(result);
            methodContext.Target = beInputSlip;
            methodContext.MethodCode = MethodCode_Erase;

            // 制約判定
            result = methodContext.SatisfiesConstraints<BusinessResult>();
            // After this point beInputSlip is used without null checks.
            if (result.Status == BusinessStatus.Error) return result;

            // マスタコンテナの取得
            if (!methodContext.RetrieveMaster()) return result;

            // 仕訳エンティティへ変換
            var journal = beInputSlip.ConvertSlipToJournal(methodContext.MasterContainer);

            // 仕訳の削除処理
            var journalResult = BCFactory.Instance.CreateBCJournalInternal().Erase_Internal(journal, true, methodContext.MasterContainer, false);
            // On success the returned result is the one from the constraint step; the internal
            // erase result is not attached.
            if (journalResult.Status == BusinessStatus.Error) {
                result.SetErrorInfo(journalResult.ErrorCode, journalResult.ErrorMessage);
                return result;
            }

            return result;
        }

        /// <summary>
        /// BCParts(BC仕訳）を検索します。
        /// </summary>
        /// <param name="beInputSlipCondition">仕訳検索用条件</param>
        /// <returns>正常終了時：インスタンスを設定したビジネスエンティティ コレクション</returns>
        [MethodException(ErrorVerb.BCFind, ErrCode = MethodCode_Find + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<List<BEInputSlip>> Find(BEInputSlipCondition beInputSlipCondition) {

            // Slip-level find: checks the condition, loads masters, runs the two-step
            // Find_Internal search and converts each journal to a slip with its state.
            BusinessEntityResult<List<BEInputSlip>> result = new BusinessEntityResult<List<BEInputSlip>>();

            // メソッドコンテキストの生成
            var methodContext = new BCJournalMethodContextInputSlipFind(result);

            // メソッドコードの設定
            methodContext.Condition = beInputSlipCondition;
            methodContext.MethodCode = MethodCode_Find;

            // 制約判定
            result = methodContext.SatisfiesConstraints<BusinessEntityResult<List<BEInputSlip>>>();
            if (result.Status == BusinessStatus.Error) return result;

            // マスタコンテナの取得
            if (!methodContext.RetrieveMaster()) return result;

            // 検索を行う。
            var findResult = BCFactory.Instance.CreateBCJournalInternal().Find_Internal(beInputSlipCondition, true, methodContext.MasterContainer);
            // Only the error code and message are copied; the internal find result is not kept.
            if (findResult.Status == BusinessStatus.Error) {
                result.SetErrorInfo(findResult.ErrorCode, findResult.ErrorMessage);
                return result;
            }

            // 伝票への変換（伝票状態の取得も行う）
            result.Target = findResult.Target.ConvertAll<BEInputSlip>(journal => {
                var slip = new BEInputSlip(journal);
                // Every slip's state is computed with isRepeatedLock false, since a find does not
                // take locks.
                slip.SlipState = methodContext.GetSlipState(slip, journal.JournalHeader, methodContext.LogOnAreaUser, false);
                return slip;
            });

            return result;
        }

        #region BC仕訳行検索
        /// <summary>
        /// BC仕訳行取得処理を行います。
        /// </summary>
        /// <param name="beSlipRowCondition">仕訳検索用条件</param>
        /// <returns>BC仕訳行</returns>
        [MethodException(ErrorVerb.BCFind, ErrCode = MethodCode_Find + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<List<BESlipRow>> FindSlipRowConsiderUnspecifiedHojo(BESlipRowCondition beSlipRowCondition) {

            // Loads slip rows directly from the data layer with the caller's condition; masters
            // are loaded for the rows found, and the master-lock check runs on the raw entities.
            BusinessEntityResult<List<BESlipRow>> result = new BusinessEntityResult<List<BESlipRow>>();

            // メソッドコンテキストの生成
            var methodContext = new BCJournalMethodContextFindSlipRowConsiderUnspecifiedHojo(result);

            // メソッドコードの設定
            methodContext.Condition = beSlipRowCondition;
            methodContext.MethodCode = MethodCode_Find;

            // 制約判定
            result = methodContext.SatisfiesConstraints<BusinessEntityResult<List<BESlipRow>>>();
            if (result.Status == BusinessStatus.Error) return result;

            // 検索を行う。
            var findResult = DAFactory.Instance.CreateDAJournal().SelectJournalRow(beSlipRowCondition);
            // Each data-layer entity becomes a BESlipRow before master loading, since
            // RetrieveMasters takes the row list.
            var findResultSlipRow = findResult.ConvertAll<BESlipRow>(entity => { return new BESlipRow(entity); });

            // マスタコンテナの取得
            if (!methodContext.RetrieveMasters(findResultSlipRow)) return result;

            // The master-lock constraint is checked after masters load; an Error discards the
            // rows.
            result = methodContext.SatisfiesMasterLockConstraint(findResult);
            if (result.Status == BusinessStatus.Error) return result;

            // 会社情報を取得し、税抜金額、消費税金額未確定を考慮した伝票行の税込金額を算出する。
            if (beSlipRowCondition != null && beSlipRowCondition.IsCalculateTaxMoney) {
                // Tax-inclusive amounts are computed only when the condition asks for them, using
                // the loaded master container.
                findResultSlipRow.ForEach(target => {
                    target.CalculateTaxMoney(methodContext.MasterContainer);
                });
            }

            result.Target = findResultSlipRow;
            return result;
        }

        /// <summary>
        /// BC仕訳行取得処理を行います。
        /// </summary>
        /// <param name="beSlipRowCondition">仕訳検索用条件</param>
        /// <returns>BC仕訳列</returns>
        [MethodException(ErrorVerb.BCFind, ErrCode = MethodCode_Find + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<List<BESlipRow>> FindSlipRow(BESlipRowCondition beSlipRowCondition) {

            // Differs from FindSlipRowConsiderUnspecifiedHojo in three ways: company options load
            // first, IsConsiderUnspecifiedHojo on the caller's condition is forced to false before
            // the query, and rows are filtered by the condition's master combinations.
            BusinessEntityResult<List<BESlipRow>> result = new BusinessEntityResult<List<BESlipRow>>();

            // メソッドコンテキストの生成
            var methodContext = new BCJournalMethodContextFindSlipRow(result);

            // メソッドコードの設定
            methodContext.Condition = beSlipRowCondition;
            methodContext.MethodCode = MethodCode_Find;

            // 会社情報を取得する。
            if (!methodContext.RetrieveXComp()) return result;

            // 制約判定
            result = methodContext.SatisfiesConstraints<BusinessEntityResult<List<BESlipRow>>>();
            if (result.Status == BusinessStatus.Error) return result;

            // 検索を行う。
            beSlipRowCondition.IsConsiderUnspecifiedHojo = false;
            // The condition object passed in, now with the flag false, is what the data layer
            // receives.
            var findResult = DAFactory.Instance.CreateDAJournal().SelectJournalRow(beSlipRowCondition);
            // Filtering happens before master loading, so masters are retrieved only for the rows
            // kept.
            var findResultSlipRow = SelectedSatisfyConditionSlipRowList(findResult.ConvertAll<BESlipRow>(entity => { return new BESlipRow(entity); }), beSlipRowCondition);

            // マスタコンテナの取得
            if (!methodContext.RetrieveMasters(findResultSlipRow)) return result;

            // The lock check receives the unfiltered entity list, not the filtered rows.
            result = methodContext.SatisfiesMasterLockConstraint(findResult);
            if (result.Status == BusinessStatus.Error) return result;

            // 会社情報を取得し、税抜金額、消費税金額未確定を考慮した伝票行の税込金額を算出する。
            if (beSlipRowCondition != null && beSlipRowCondition.IsCalculateTaxMoney) {
                findResultSlipRow.ForEach(target => {
                    target.CalculateTaxMoney(methodContext.MasterContainer);
                });
            }

            result.Target = findResultSlipRow;
            return result;
        }

        /// <summary>
        /// 仕訳検索条件に設定されている条件を全て満たす仕訳行リストを取得します。
        /// </summary>
        /// <param name="slipRowList">仕訳行リスト</param>
        /// <param name="condition">仕訳検索条件</param>
        /// <returns>仕訳検索条件に設定されている条件を全て満たす仕訳行リスト</returns>
        private List<BESlipRow> SelectedSatisfyConditionSlipRowList(List<BESlipRow> slipRowList, BESlipRowCondition condition) {

            // With no condition or no combinations the input list itself is returned, unfiltered.
            if (condition == null || condition.BEMasterCombinationList == null || condition.BEMasterCombinationList.Count == 0) {
                return slipRowList;
            }
            // A row is kept when it satisfies at least one combination. Example: combinations A
            // and B, a row matching only B is kept, and a row matching neither is dropped.
            return slipRowList.FindAll(slipRow => {
                return condition.BEMasterCombinationList.Exists(masterCombination => { return slipRow.IsSatisfiedCondition(masterCombination); });
            });
        }
        #endregion

        #region 前年度以前の仕訳入力
        /// <summary>
        /// BC仕訳を検索します。（前年度データ参照）
        /// </summary>
        /// <param name="beInputSlipCondition">仕訳検索用条件</param>
        /// <returns>正常終了時：インスタンスを設定したビジネスエンティティ コレクション</returns>
        [MethodException(ErrorVerb.BCFind, ErrCode = MethodCode_FindPrevious + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<List<BEInputSlip>> FindPrevious(BEInputSlipCondition beInputSlipCondition) {

            // Finds slips in the previous year's data: the database is switched to the previous
            // data area for the search and the session is closed again in finally.
            BusinessEntityResult<List<BEInputSlip>> result = new BusinessEntityResult<List<BEInputSlip>>();

            // メソッドコンテキストの生成
            var methodContext = new BCJournalMethodContextInputSlipFindPrevious(result);

            // メソッドコードの設定
            methodContext.Condition = beInputSlipCondition;
            // Unlike the other previous-year methods, the method code comes from the previous-year
            // find constant.
            methodContext.MethodCode = MethodCode_FindPrevious;

            // 会社情報を取得する。
            if (!methodContext.RetrieveXComp()) return result;

            // 制約判定
            result = methodContext.SatisfiesConstraints<BusinessEntityResult<List<BEInputSlip>>>();
            if (result.Status == BusinessStatus.Error) return result;

            // 手入力による値の調整を行う
            if (beInputSlipCondition != null) {
                // AdjastFromTo changes the caller's condition object before it is used for the
                // search.
                beInputSlipCondition.AdjastFromTo();
            }

            // OpenSession comes before ChangeDatabase, and the finally block calls CloseSession on
            // every exit, including the early returns inside the try.
            var context = CallContextAccessor.GetBPContext();
            context.OpenSession();
            // Area users and the logged-on area user are read only after the switch, so they come
            // from the previous data area.
            try {
                // 引き継ぎ元のデータに切替える
                context.ChangeDatabase(methodContext.PreviousDataArea.Name);

                // 引き継ぎ元のデータからエリアユーザ情報、ログオンエリアユーザ情報を取得する
                if (!methodContext.RetrieveAreaUser() || !methodContext.RetrieveLogOnAreaUser(false)) return result;

                // 検索を行う。
                var findResult = BCFactory.Instance.CreateBCJournalInternal().Find_Internal(beInputSlipCondition, true, methodContext.MasterContainer);

                if (findResult.Status == BusinessStatus.Error) {
                    result.SetErrorInfo(findResult.ErrorCode, findResult.ErrorMessage);
                    return result;
                }

                // 伝票への変換（伝票状態の取得も行う）
                result.Target = findResult.Target.ConvertAll<BEInputSlip>(journal => {
                    var slip = new BEInputSlip(journal);
                    // States are computed against the logged-on area user read from the previous
                    // data area.
                    slip.SlipState = methodContext.GetSlipState(slip, journal.JournalHeader, methodContext.LogOnAreaUser, false);
                    return slip;
                });

            } finally {
                // Runs for successes, errors and exceptions alike.
                context.CloseSession();
            }

            return result;
        }

        /// <summary>
        /// BC仕訳を検索します。（直近２年度以内のデータから、処理対象の年度にないデータを取得）
        /// </summary>
        /// <param name="beCondition">仕訳検索用条件</param>
        /// <returns>正常終了時：インスタンスを設定したビジネスエンティティ コレクション</returns>
        [MethodException(ErrorVerb.BCFind, ErrCode = MethodCode_FindNeighbor + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<BEInputSlip> FindNeighbor(BEInputSlipCondition beCondition) {

            // Finds one neighboring journal: SelectNeighbor returns a single header ID, which is
            // then loaded through a one-ID direct find and converted to a slip.
            BusinessEntityResult<BEInputSlip> result = new BusinessEntityResult<BEInputSlip>();

            // メソッドコンテキストの生成
            var methodContext = new BCJournalMethodContextInputSlipFindNeighbor(result);

            // メソッドコードの設定
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_Find;

            // 制約判定
            result = methodContext.SatisfiesConstraints<BusinessEntityResult<BEInputSlip>>();
            if (result.Status == BusinessStatus.Error) return result;

            // 手入力による値の調整を行う
            beCondition.AdjastFromTo();

            // マスタコンテナの取得
            if (!methodContext.RetrieveMaster()) return result;

            // An ID of 0 means no neighbor; the method then returns Completed with a null Target.
            var journalHeaderId = DAFactory.Instance.CreateDAJournal().SelectNeighbor(beCondition);

            // 見つからない時はメソッド終了
            if (journalHeaderId == 0) {
                // Callers must treat a Completed result with a null Target as nothing found.
                return result;
            }

            // 仕訳検索用条件作成
            var findCondition = new BEInputSlipCondition();
            // The one-ID condition uses Equal, and Find_Internal is called with false, so these
            // IDs are used directly with no second search.
            findCondition.JournalHeaderIdCollection = new List<int>() { journalHeaderId };
            findCondition.JournalHeaderIdOperator = WhereQueryOperator.Equal;

            // 検索を行う。
            var findResult = BCFactory.Instance.CreateBCJournalInternal().Find_Internal(findCondition, false, methodContext.MasterContainer);
            
            if (findResult.Status == BusinessStatus.Error) {
                // The constraint code is the last three characters of the find's error code, under
                // the same eleven-character assumption as ExpErrCode.
                methodContext.SetConstraintError(findResult.ErrorCode.Substring(8, 3), findResult.ErrorMessage);
                return result;
            }

            // The journal can disappear between the ID lookup and the load. That case is also
            // Completed with a null Target.
            if (findResult.Target.Count == 0) {
                return result;
            }

            // Only the first journal is used; the condition holds a single ID.
            var journal = findResult.Target[0];

            // 伝票への変換（伝票状態の取得も行う）
            result.Target = new BEInputSlip(journal);
            // The state uses isRepeatedLock false, as in Find.
            result.Target.SlipState = methodContext.GetSlipState(result.Target, journal.JournalHeader, methodContext.LogOnAreaUser, false);

            return result;
        }
        #endregion

        #region 仕訳 ヘッダー検索
        /// <summary>
        /// [BC仕訳ヘッダ]を検索します。
        /// </summary>
        /// <param name="beCondition">仕訳ヘッダ検索用条件</param>
        /// <returns>正常終了時：BC仕訳ヘッダのビジネスエンティティ コレクション<br />処理対象となったデータがない場合は、件数0で正常終了します。</returns>
        [MethodException(ErrorVerb.BCFind, ErrCode = MethodCode_FindHeader + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<List<BEInputSlipHeader>> FindHeader(BEInputSlipCondition beCondition) {

            // Finds headers only: when a condition is given, IDs come from DAJournal.Select and
            // headers are then loaded by those IDs in the condition's order; with no condition,
            // all headers are loaded.
            BusinessEntityResult<List<BEInputSlipHeader>> result = new BusinessEntityResult<List<BEInputSlipHeader>>();

            var methodContext = new BCJournalMethodContextInputSlipFindHeader(result);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_Find;

            result = methodContext.SatisfiesConstraints<BusinessEntityResult<List<BEInputSlipHeader>>>();
            if (result.Status == BusinessStatus.Error) return result;

            // 手入力による値の調整を行う
            if (beCondition != null) {
                // The range adjustment changes the caller's condition object.
                beCondition.AdjastFromTo();
            }

            // The null check decides between the two-step search and an unfiltered header load.
            if (beCondition != null) {
                //検索を行う。
                List<int> journalHeaderIdCollection = DAFactory.Instance.CreateDAJournal().Select(beCondition);
                if (journalHeaderIdCollection.Count > 0) {

                    //仕訳ヘッダ検索条件
                    BEJournalHeaderCondition condition = new BEJournalHeaderCondition();
                    // The header condition takes the found IDs with Equal and copies the ordering
                    // from the input condition, so the caller's sort applies to the loaded
                    // headers.
                    condition.IdCollection.AddRange(journalHeaderIdCollection);
                    condition.IdOperator = WhereQueryOperator.Equal;
                    // OrderBy and OrderByDirection are copied because SelectHeader sorts by the
                    // header condition, not by the slip condition.
                    condition.OrderBy = beCondition.OrderBy;
                    condition.OrderByDirection = beCondition.OrderByDirection;

                    //検索を行う。
                    List<BEJournalHeader> journalHeaderList = DAFactory.Instance.CreateDAJournal().SelectHeader(condition, false);

                    // Each header is wrapped in a BEInputSlipHeader in the order SelectHeader
                    // returned.
                    result.Target = journalHeaderList.ConvertAll<BEInputSlipHeader>(target => { return new BEInputSlipHeader(target); });
                } else {
                    // No matching IDs gives an empty list, matching the doc comment's promise of
                    // zero rows.
                    result.Target = new List<BEInputSlipHeader>();
                }

            } else {
                //検索を行う。
                var journalHeaderList = DAFactory.Instance.CreateDAJournal().SelectHeader(null, false);

                // SelectHeader receives null, so no ID filter applies on this path.
                result.Target = journalHeaderList.ConvertAll<BEInputSlipHeader>(target => { return new BEInputSlipHeader(target); });
            }
            return result;
        }

        /// <summary>
        /// [BC仕訳]を取引の条件で検索します。
        /// </summary>
        /// <param name="beCondition">仕訳検索用条件</param>
        /// <returns>正常終了時：仕訳検索結果のビジネスエンティティ コレクション</returns>
        [MethodException(ErrorVerb.BCFind, ErrCode = MethodCode_FindHeader + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<List<BEJournalSearchResult>> Find_Trade(BEInputSlipCondition beCondition) {

            // Trade search: the condition is adjusted by the context first, and that adjusted
            // object is used both for the constraint check and the query.
            BusinessEntityResult<List<BEJournalSearchResult>> result = new BusinessEntityResult<List<BEJournalSearchResult>>();

            var methodContext = new BCJournalMethodContextFindTrade(result);
            methodContext.MethodCode = MethodCode_Find;

            // 検索条件の調整
            BEInputSlipCondition condition = methodContext.AdjustCondition(beCondition);
            // From here on the adjusted condition, not beCondition, is used.
            methodContext.Condition = condition;

            // 制約判定
            result = methodContext.SatisfiesConstraints<BusinessEntityResult<List<BEJournalSearchResult>>>();
            if (result.Status == BusinessStatus.Error) return result;

            // 検索を行う。
            List<BEJournalSearchResult> searchResultList = DAFactory.Instance.CreateDAJournal().SelectTrade(condition);

            // マスタロード
            if (!methodContext.RetrieveMasters(searchResultList)) return result;

            // 不要な検索結果の除去と排他状態の調整
            searchResultList = methodContext.RemoveNeedlessResult(searchResultList);
            // Needless results are removed before lock information is adjusted, so only kept
            // results are adjusted.
            result.Target = methodContext.AdjustMasterLockInfo(searchResultList);
            return result;
        }

        /// <summary>
        /// [BC仕訳]を配賦の条件で検索します。
        /// </summary>
        /// <param name="beCondition">仕訳検索用条件</param>
        /// <returns>正常終了時：仕訳検索結果のビジネスエンティティ コレクション</returns>
        [MethodException(ErrorVerb.BCFind, ErrCode = MethodCode_FindHeader + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<List<BEJournalSearchResult>> Find_Allocation(BEInputSlipCondition beCondition) {

            // Same as Find_Trade but with SelectAllocation, and without the RemoveNeedlessResult
            // step.
            BusinessEntityResult<List<BEJournalSearchResult>> result = new BusinessEntityResult<List<BEJournalSearchResult>>();

            var methodContext = new BCJournalMethodContextFindAllocation(result);
            methodContext.MethodCode = MethodCode_Find;

            // 検索条件の調整
            BEInputSlipCondition condition = methodContext.AdjustCondition(beCondition);
            methodContext.Condition = condition;

            // 制約判定
            result = methodContext.SatisfiesConstraints<BusinessEntityResult<List<BEJournalSearchResult>>>();
            if (result.Status == BusinessStatus.Error) return result;

            // 検索を行う。
            List<BEJournalSearchResult> searchResultList = DAFactory.Instance.CreateDAJournal().SelectAllocation(condition);

            // マスタロード
            if (!methodContext.RetrieveMasters(searchResultList)) return result;

            // 排他状態の調整
            result.Target = methodContext.AdjustMasterLockInfo(searchResultList);
            return result;
        }

        /// <summary>
        /// [BC仕訳]のIDリストと残高情報を検索します。
        /// </summary>
        /// <param name="beCondition">仕訳検索用条件</param>
        /// <returns>正常終了時：仕訳IDリストと残高情報</returns>
        [MethodException(ErrorVerb.BCFind, ErrCode = MethodCode_FindIdList + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<BIJournalIdListResult> FindIdList(BEInputSlipCondition beCondition) {

            // Returns the matching journal IDs together with the opening balance and debit and
            // credit totals calculated for the same condition.
            BusinessEntityResult<BIJournalIdListResult> result = new BusinessEntityResult<BIJournalIdListResult>();

            var methodContext = new BCJournalMethodContextFindIdList(result);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_Find;

            // 制約判定
            result = methodContext.CheckConstraint<BusinessEntityResult<BIJournalIdListResult>>(new ExceptionConstraintConditionSpec());
            // Only ExceptionConstraintConditionSpec is checked, not the context's full constraint
            // set.
            if (result.Status == BusinessStatus.Error) return result;

            // 手入力による値の調整を行う
            if (beCondition != null) {
                // The ID query and the balance calculation both see the adjusted range.
                beCondition.AdjastFromTo();
            }

            // 仕訳IDリストの検索
            List<BEJournalId> journalIdList = DAFactory.Instance.CreateDAJournal().SelectIdList(beCondition);

            // 会社情報の取得
            if ((methodContext.XComp == null) && !methodContext.RetrieveXComp()) return result;

            // 残高の計算
            var zanCalcResult = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(methodContext.CreateZanCalcCondition(beCondition), methodContext.XComp.Comp);
            // A balance error ends the method and the ID list already read is discarded.
            if (zanCalcResult.Status == BusinessStatus.Error) {
                result.SetErrorInfo(zanCalcResult.ErrorCode, zanCalcResult.ErrorMessage);
                return result;
            }

            // The result object is always created on success, so Target is never null here.
            result.Target = new BIJournalIdListResult();
            // Only the first balance row is used; with none, the three amounts keep their
            // defaults.
            if (zanCalcResult.Target.Count > 0) {
                BEZanCalc zanCalc = zanCalcResult.Target[0];
                result.Target.ZenZan = zanCalc.ZenZanMoney;
                result.Target.DrOccur = zanCalc.DrMoney;
                result.Target.CrOccur = zanCalc.CrMoney;
            }
            // IDs are added after the balances, in the order SelectIdList returned.
            result.Target.IdList.AddRange(journalIdList);
            return result;
        }

        /// <summary>
        /// [BC仕訳]を仕訳ヘッダIDリストで検索し、帳簿用の伝票に変換します。
        /// </summary>
        /// <param name="idList">仕訳ヘッダIDリスト</param>
        /// <param name="kmkId">科目ID</param>
        /// <param name="hojoId">補助科目ID</param>
        /// <param name="buId">部門ID</param>
        /// <returns>正常終了時：伝票のビジネスエンティティ コレクション</returns>
        [MethodException(ErrorVerb.BCFind, ErrCode = MethodCode_FindHeader + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<List<BEInputSlip>> Find_Tyobo(List<int> idList, int kmkId, int hojoId, int buId) {

            // Loads journals by a list of header IDs for ledger display, ordered by date and
            // number, and converts them to slips for the given account, sub-account and
            // department.
            BusinessEntityResult<List<BEInputSlip>> result = new BusinessEntityResult<List<BEInputSlip>>();

            var methodContext = new BCJournalMethodContextInputSlipFindTyobo(result);

            // マスタコンテナの取得
            if (!methodContext.RetrieveMaster()) return result;

            // 仕訳検索用条件作成
            var condition = new BEInputSlipCondition();
            // AddRange throws ArgumentNullException if idList is null.
            condition.JournalHeaderIdCollection.AddRange(idList);
            condition.JournalHeaderIdOperator = WhereQueryOperator.Equal;
            // The order is fixed to DateNumber regardless of the order of idList.
            condition.OrderBy = BEInputSlipCondition.OrderByType.DateNumber;

            // 検索を行う。
            var findResult = BCFactory.Instance.CreateBCJournalInternal().FindTyobo_Internal(condition, false, methodContext.MasterContainer);
            // The find ran with false, so idList is used directly with no second search.
            if (findResult.Status == BusinessStatus.Error) {
                result.SetErrorInfo(findResult.ErrorCode, findResult.ErrorMessage);
                return result;
            }

            // 伝票への変換
            result.Target = methodContext.ConvertToInputSlip(findResult.Target, kmkId, hojoId, buId);
            return result;
        }

        /// <summary>
        /// BC仕訳を検索します。（前年度のデータから、入力側の現在の年度にないデータを取得）
        /// </summary>
        /// <param name="beCondition">仕訳検索用条件</param>
        /// <returns>正常終了時：インスタンスを設定したビジネスエンティティ</returns>
        [MethodException(ErrorVerb.BCFind, ErrCode = MethodCode_FindPreviousNeighbor + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<BEInputSlip> FindPreviousNeighbor(BEInputSlipCondition beCondition) {

            // Same as FindNeighbor, but run in the previous data area inside the session block; a
            // find error also keeps the find result as InnerResult.
            BusinessEntityResult<BEInputSlip> result = new BusinessEntityResult<BEInputSlip>();

            // メソッドコンテキストの生成
            var methodContext = new BCJournalMethodContextInputSlipFindPreviousNeighbor(result);

            // メソッドコードの設定
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_FindPreviousNeighbor;

            // 会社情報を取得する。
            if (!methodContext.RetrieveXComp()) return result;

            // 制約判定
            result = methodContext.SatisfiesConstraints<BusinessEntityResult<BEInputSlip>>();
            if (result.Status == BusinessStatus.Error) return result;

            // 手入力による値の調整を行う
            beCondition.AdjastFromTo();

            // The session is opened only after the constraint check, so a failed check returns
            // without opening one.
            var context = CallContextAccessor.GetBPContext();
            context.OpenSession();
            try {
                // 引き継ぎ元のデータに切替える
                context.ChangeDatabase(methodContext.PreviousDataArea.Name);

                // 引き継ぎ元のデータからエリアユーザ情報、ログオンエリアユーザ情報を取得する
                if (!methodContext.RetrieveAreaUser() || !methodContext.RetrieveLogOnAreaUser(false)) return result;

                // SelectNeighbor runs against the previous data area; 0 means not found.
                var journalHeaderId = DAFactory.Instance.CreateDAJournal().SelectNeighbor(beCondition);

                // 見つからない時はメソッド終了
                if (journalHeaderId == 0) {
                    return result;
                }

                // 仕訳検索用条件作成
                var findCondition = new BEInputSlipCondition();
                findCondition.JournalHeaderIdCollection = new List<int>() { journalHeaderId };
                findCondition.JournalHeaderIdOperator = WhereQueryOperator.Equal;

                // 検索を行う。
                var findResult = BCFactory.Instance.CreateBCJournalInternal().Find_Internal(findCondition, false, methodContext.MasterContainer);
                if (findResult.Status == BusinessStatus.Error) {
                    // Unlike FindNeighbor, the constraint error is assigned to result and the find
                    // result is attached.
                    result = (BusinessEntityResult<BEInputSlip>)methodContext.SetConstraintError(findResult.ErrorCode.Substring(8, 3), findResult.ErrorMessage);
                    result.InnerResult = findResult;
                    return result;
                }

                // An empty find result returns Completed with a null Target.
                if (findResult.Target.Count == 0) {
                    return result;
                }

                var journal = findResult.Target[0];

                // 伝票への変換（伝票状態の取得も行う）
                result.Target = new BEInputSlip(journal);
                result.Target.SlipState = methodContext.GetSlipState(result.Target, journal.JournalHeader, methodContext.LogOnAreaUser, false);
                // Returning inside try still runs the finally block, so the session is closed
                // before the caller sees the result.
                return result;
            } finally {
                // Every exit from the try passes here.
                context.CloseSession();
            }
        }

        /// <summary>
        /// BC仕訳の一件の仕訳情報を取得します。
        /// </summary>
        /// <param name="id">仕訳ヘッダID</param>
        /// <param name="forUpdate">更新用の取得を行うかどうかを指定するフラグ</param>
        /// <returns>正常終了時：インスタンスを設定したビジネスエンティティ</returns>
        [MethodException(ErrorVerb.BCGet, ErrCode = MethodCode_Get + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityWithLockResult<BEInputSlip> Get(int id, bool forUpdate) {

            // Slip-level get: loads masters, gets the journal through Get_Internal, converts it
            // and copies the lock information.
            BusinessEntityWithLockResult<BEInputSlip> result = new BusinessEntityWithLockResult<BEInputSlip>();

            var methodContext = new BCJournalMethodContextInputSlipGet(result);

            // マスタコンテナの取得
            if (!methodContext.RetrieveMasters()) return result;

            // 仕訳の取得
            var journalResult = BCFactory.Instance.CreateBCJournalInternal().Get_Internal(id, forUpdate, methodContext.MasterContainer);
            // Lock information is copied only on success.
            if (journalResult.Status == BusinessStatus.Error) {
                result.SetErrorInfo(journalResult.ErrorCode, journalResult.ErrorMessage);
                return result;
            }

            // 伝票への変換（伝票状態の取得も行う）
            result.Target = new BEInputSlip(journalResult.Target);
            // Only a value exactly equal to true counts as a repeated lock; anything else is
            // treated as not repeated.
            bool isRepeatedLock = journalResult.IsRepeatedLock == true;
            result.Target.SlipState = methodContext.GetSlipState(result.Target, journalResult.Target.JournalHeader, methodContext.LogOnAreaUser, isRepeatedLock);
            // The lock record and flag are passed on unchanged so callers such as GetForBooks can
            // forward them.
            result.ExclusiveRecord = journalResult.ExclusiveRecord;
            result.IsRepeatedLock = journalResult.IsRepeatedLock;
            return result;
        }

        /// <summary>
        /// BC仕訳の一件の仕訳情報を取得します。（前年度データ参照）
        /// </summary>
        /// <param name="id">仕訳ヘッダID</param>
        /// <returns>正常終了時：インスタンスを設定したビジネスエンティティ</returns>
        [MethodException(ErrorVerb.BCGet, ErrCode = MethodCode_GetPrevious + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<BEInputSlip> GetPrevious(int id) {

            // Gets one journal from the previous data area; unlike Get it is declared Supported,
            // always reads with forUpdate false and returns no lock fields.
            BusinessEntityResult<BEInputSlip> result = new BusinessEntityResult<BEInputSlip>();

            var methodContext = new BCMethodContextInputSlipGetPrevious(result);
            methodContext.MethodCode = MethodCode_GetPrevious;

            // 会社情報を取得する。
            if (!methodContext.RetrieveXComp()) return result;

            // 制約判定
            result = methodContext.SatisfiesConstraints<BusinessEntityResult<BEInputSlip>>();
            if (result.Status == BusinessStatus.Error) return result;

            var context = CallContextAccessor.GetBPContext();
            context.OpenSession();
            // The database switch and area-user reads happen inside try, so the session closes
            // even when they fail.
            try {
                // 引き継ぎ元のデータに切替える
                context.ChangeDatabase(methodContext.PreviousDataArea.Name);

                // 引き継ぎ元のデータからエリアユーザ情報、ログオンエリアユーザ情報を取得する
                if (!methodContext.RetrieveAreaUser() || !methodContext.RetrieveLogOnAreaUser(false)) return result;

                // 仕訳の取得
                var journalResult = BCFactory.Instance.CreateBCJournalInternal().Get_Internal(id, false, methodContext.MasterContainer);
                if (journalResult.Status == BusinessStatus.Error) {
                    // InnerResult is set before the error information is copied.
                    result.InnerResult = journalResult;
                    result.SetErrorInfo(journalResult.ErrorCode, journalResult.ErrorMessage);
                    return result;
                }

                // 伝票への変換（伝票状態の取得も行う）
                result.Target = new BEInputSlip(journalResult.Target);
                bool isRepeatedLock = journalResult.IsRepeatedLock == true;
                // The repeated-lock flag is still used for the state even though forUpdate was
                // false.
                result.Target.SlipState = methodContext.GetSlipState(result.Target, journalResult.Target.JournalHeader, methodContext.LogOnAreaUser, isRepeatedLock);
                return result;
            } finally {
                context.CloseSession();
            }
        }
        #endregion

        #region
        /// <summary>
        /// [BC仕訳ヘッダ](ボタン検索オペレータ用)を検索します。
        /// </summary>
        /// <param name="beCondition">仕訳ヘッダ検索用条件</param>
        /// <returns>正常終了時：BC仕訳ヘッダのビジネスエンティティ コレクション<br />処理対象となったデータがない場合は、件数0で正常終了します。</returns>
        [MethodException(ErrorVerb.BCInternalFind, ErrCode = MethodCode_FindHeaderOriginal + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        BusinessEntityResult<List<BEJournalHeader>> IBCJournalInternal.FindHeaderOriginal_Internal(BEJournalHeaderCondition beCondition) {

            // Header search for the operator button: the context adjusts the condition, checks
            // constraints and runs the search itself.
            BusinessEntityResult<List<BEJournalHeader>> result = new BusinessEntityResult<List<BEJournalHeader>>();
            var methodContext = new BCJournalMethodContextFindHeaderOriginal(result);

            // メソッドコードの設定
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_Find;

            // 検索条件の調整
            methodContext.AdjustConditionValue();

            // 制約判定
            result = methodContext.SatisfiesConstraints();
            // ExecuteFind runs only after a passing check; its list becomes Target.
            if (result.Status == BusinessStatus.Error) return result;

            // 検索を行う。
            result.Target = methodContext.ExecuteFind();
            return result;
        }
        #endregion

        #region
        /// <summary>
        /// 仕訳で使用されている勘定科目IDリストを取得します。
        /// </summary>
        /// <returns>正常終了時：使用されている科目IDのリスト</returns>
        [MethodException(ErrorVerb.BCInternalGet, ErrCode = MethodCode_GetUsedKmkList + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        BusinessEntityResult<List<int>> IBCJournalInternal.GetUsedKmkList_Internal() {
            //結果格納用
            BusinessEntityResult<List<int>> result = new BusinessEntityResult<List<int>>();

            //検索を行う。
            var intList = DAFactory.Instance.CreateDAJournal().GetUsedKmkList();
            // The data layer's list is returned as Target without a context or constraint check.
            result.Target = intList;
            return result;
        }
        #endregion

        #region
        /// <summary>
        /// 貸方科目が含まれているかどうかを判別します。
        /// </summary>
        /// <returns>含まれているか：true</returns>
        [MethodException(ErrorVerb.BCInternalFind, ErrCode = MethodCode_ContainsCRKmk + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        BusinessBoolResult IBCJournalInternal.ContainsCRKmk_Internal() {
            //結果格納用
            BusinessBoolResult result = new BusinessBoolResult();
            // Plain pass-through: BusinessValue is the data layer's answer.
            result.BusinessValue = DAFactory.Instance.CreateDAJournal().SelectContainsCRKmk();
            return result;
        }

        /// <summary>
        /// ユーザーIDが使われているかどうかを判別します。
        /// </summary>
        /// <param name="areaUserId">判別したいユーザーID</param>
        /// <returns>含まれているか：true</returns>
        [MethodException(ErrorVerb.BCInternalFind, ErrCode = MethodCode_ContainsAreaUser + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        BusinessBoolResult IBCJournalInternal.ContainsAreaUser_Internal(int areaUserId) {
            //結果格納用
            BusinessBoolResult result = new BusinessBoolResult();
            // areaUserId is passed unchanged; no range check is made here.
            result.BusinessValue = DAFactory.Instance.CreateDAJournal().ContainsAreaUserId(areaUserId);
            return result;
        }
        #endregion

        #region 出納帳からの参照
        /// <summary>
        /// BC仕訳を検索し、出納帳形式にして返します。
        /// </summary>
        /// <param name="idList">仕訳ヘッダIDリスト</param>
        /// <param name="kmkId">科目ID</param>
        /// <param name="hojoId">補助科目ID</param>
        /// <param name="buId">部門ID</param>
        /// <returns>出納帳形式のリスト</returns>
        [MethodException(ErrorVerb.BCInternalFind, ErrCode = MethodCode_FindHeader + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<List<BEInputSlipForBooks>> FindForBooks(List<int> idList, int kmkId, int hojoId, int buId) {
            // Cashbook view: reuses Find_Tyobo on this instance and wraps each slip for the books.
            BusinessEntityResult<List<BEInputSlipForBooks>> result = new BusinessEntityResult<List<BEInputSlipForBooks>>();

            // The same ID list and account filters reach Find_Tyobo unchanged.
            BusinessEntityResult<List<BEInputSlip>> inputSlips = Find_Tyobo(idList, kmkId, hojoId, buId);
            // Each slip in Revert state is shown as Erase unless its input program class is one of
            // the three reverse-slip classes. Example: a Revert slip of class ReverseSlip stays
            // Revert, while a Revert slip of any other class becomes Erase.
            if (inputSlips.Status == BusinessStatus.Completed) {
                // 成功時の処理
                result.Target = inputSlips.Target.ConvertAll<BEInputSlipForBooks>(
                    inputSlip => {
                        // 取消伝票なら、「取消」と「入力形態2」の場合以外は、強制的に表示ステータスを「削除】にする。
                        if (inputSlip.SlipState == SlipState.Revert &&
                            inputSlip.InputSlipHeader.InputProgramClass != InputProgramClass.ReverseSlip &&
                            inputSlip.InputSlipHeader.InputProgramClass != InputProgramClass.ReverseSlip_TaxOrg &&
                            inputSlip.InputSlipHeader.InputProgramClass != InputProgramClass.ReverseSlip_TaxOrg_SP) {

                            // The state change is made on the slip object before it is wrapped.
                            inputSlip.SlipState = SlipState.Erase;
                        }

                        return new BEInputSlipForBooks(inputSlip);
                    });
            } else {
                // エラー時の処理
                result.SetErrorInfo(inputSlips.ErrorCode, inputSlips.ErrorMessage);
                // On error the ledger result is kept as InnerResult together with its code and
                // message.
                result.InnerResult = inputSlips;
            }

            return result;
        }
        #endregion

        #region 出納帳からの入力

        /// <summary>
        /// BC出納帳からの仕訳新規作成処理を行います。
        /// </summary>
        /// <param name="inputSlip">作成するデータの値を設定したビジネスエンティティ</param>
        /// <returns>正常終了時：作成したデータのIDを設定したビジネスエンティティ</returns>
        [MethodException(ErrorVerb.BCCreate, ErrCode = MethodCode_Create + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEInputSlipForBooks> CreateToBooks(BEInputSlipForBooks inputSlip) {

            // Cashbook create: a base context is used only for the null check, then the slip is
            // converted and passed to Create on this instance.
            BusinessEntityResult<BEInputSlipForBooks> result = new BusinessEntityResult<BEInputSlipForBooks>();

            var methodContext = new BCJournalMethodContextBase(result);
            methodContext.Target = inputSlip;
            methodContext.MethodCode = MethodCode_Create;

            // The conversion below dereferences inputSlip, so the null check must come first.
            if (methodContext.CheckConstraint<BusinessEntityResult<BEInputSlipForBooks>>(new ExceptionConstraintNotNull()).Status == BusinessStatus.Error) return result;

            // 出納帳が伝票を継承し、そのまま伝票入力画面に情報を引き継いで起票を行う。
            BEInputSlip paramSlip = inputSlip.ConvertToInputSlip();

            // BC:仕訳新規作成処理の呼出し
            BusinessEntityResult<BEInputSlip> createResult = this.Create(paramSlip);
            // The created slip is wrapped back into the cashbook type; on error the create result
            // is kept as InnerResult.
            if (createResult.Status == BusinessStatus.Completed) {
                // 成功時の処理
                result.Target = new BEInputSlipForBooks(createResult.Target);
            } else {
                // エラー時の処理
                result.SetErrorInfo(createResult.ErrorCode, createResult.ErrorMessage);
                result.InnerResult = createResult;
            }

            return result;
        }

        /// <summary>
        /// BC出納帳からの仕訳修正処理を行います。
        /// </summary>
        /// <param name="inputSlip">修正するデータの値を設定したビジネスエンティティ</param>
        /// <param name="beforeLocked">排他済みかどうか</param>
        /// <returns>正常終了時：null</returns>
        [MethodException(ErrorVerb.BCModify, ErrCode = MethodCode_Modify + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEInputSlipForBooks> ModifyToBooks(BEInputSlipForBooks inputSlip, bool beforeLocked) {
            // Cashbook modify: same steps as CreateToBooks, calling Modify with the caller's
            // beforeLocked flag.
            BusinessEntityResult<BEInputSlipForBooks> result = new BusinessEntityResult<BEInputSlipForBooks>();

            var methodContext = new BCJournalMethodContextBase(result);
            methodContext.Target = inputSlip;
            methodContext.MethodCode = MethodCode_Create;

            if (methodContext.CheckConstraint<BusinessEntityResult<BEInputSlipForBooks>>(new ExceptionConstraintNotNull()).Status == BusinessStatus.Error) return result;

            // 出納帳が伝票を継承し、そのまま伝票入力画面に情報を引き継いで起票を行う。
            BEInputSlip paramSlip = inputSlip.ConvertToInputSlip();

            // BC:仕訳修正処理の呼出し
            BusinessEntityResult<BEInputSlip> modifyResult = this.Modify(paramSlip, beforeLocked);
            // Success wraps the modified slip; errors keep the modify result as InnerResult.
            if (modifyResult.Status == BusinessStatus.Completed) {
                // 成功時の処理
                result.Target = new BEInputSlipForBooks(modifyResult.Target);
            } else {
                // エラー時の処理
                result.SetErrorInfo(modifyResult.ErrorCode, modifyResult.ErrorMessage);
                result.InnerResult = modifyResult;
            }

            return result;
        }

        /// <summary>
        /// BC出納帳からの仕訳削除処理を行います。
        /// </summary>
        /// <param name="inputSlip">削除するデータの値を設定したビジネスエンティティ</param>
        /// <returns>正常終了時：null</returns>
        [MethodException(ErrorVerb.BCErase, ErrCode = MethodCode_Erase + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessResult EraseToBooks(BEInputSlipForBooks inputSlip) {
            // Cashbook erase: same steps, calling Erase on this instance.
            BusinessResult result = new BusinessResult();

            var methodContext = new BCJournalMethodContextBase(result);
            methodContext.Target = inputSlip;
            methodContext.MethodCode = MethodCode_Create;

            if (methodContext.CheckConstraint(new ExceptionConstraintNotNull()).Status == BusinessStatus.Error) return result;

            // 出納帳が伝票を継承し、そのまま伝票入力画面に情報を引き継いで起票を行う。
            BEInputSlip paramSlip = inputSlip.ConvertToInputSlip();

            // BC:仕訳削除処理の呼出し
            BusinessResult deleteResult = this.Erase(paramSlip);
            // Only an Error status is copied; any other status returns the result unchanged, with
            // no Target.
            if (deleteResult.Status == BusinessStatus.Error) {
                // エラー時の処理
                result.SetErrorInfo(deleteResult.ErrorCode, deleteResult.ErrorMessage);
                result.InnerResult = deleteResult;
            }

            // A successful erase returns the result created at the start of the method.
            return result;

        }

        /// <summary>
        /// BC出納帳からの仕訳取得処理を行います。
        /// </summary>
        /// <param name="id">仕訳ヘッダID</param>
        /// <param name="mainDrCrMode">主借方貸方モード</param>
        /// <param name="forUpdate">更新用の取得を行うかどうかを指定するフラグ</param>
        /// <returns>正常終了時：インスタンスを設定したビジネスエンティティ</returns>
        [MethodException(ErrorVerb.BCGet, ErrCode = MethodCode_Get + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityWithLockResult<BEInputSlipForBooks> GetForBooks(int id, DrCrMode mainDrCrMode, bool forUpdate) {
            // mainDrCrMode must be Dr or Cr; any other value throws before the journal is read.
            if (mainDrCrMode != DrCrMode.Dr && mainDrCrMode != DrCrMode.Cr) {
                throw AccExceptionFactory.CreateArgumentException("mainDrCrMode");
            }

            BusinessEntityWithLockResult<BEInputSlipForBooks> bebooklResult = new BusinessEntityWithLockResult<BEInputSlipForBooks>();
            // Get runs on this instance with the caller's forUpdate flag.
            BusinessEntityWithLockResult<BEInputSlip> businessEntityResult = this.Get(id, forUpdate);
            if (businessEntityResult.Status == BusinessStatus.Completed) {
                // 成功時の処理
                businessEntityResult.Target.MainDrCrMode = mainDrCrMode;
                // MainDrCrMode is set on the slip before it is wrapped, so the cashbook view takes
                // that side; lock fields are then copied.
                bebooklResult.Target = new BEInputSlipForBooks(businessEntityResult.Target);
                bebooklResult.ExclusiveRecord = businessEntityResult.ExclusiveRecord;
                bebooklResult.IsRepeatedLock = businessEntityResult.IsRepeatedLock;

            } else {
                // エラー時の処理
                bebooklResult.SetErrorInfo(businessEntityResult.ErrorCode, businessEntityResult.ErrorMessage);
                bebooklResult.InnerResult = businessEntityResult;
            }

            return bebooklResult;
        }
        #endregion

        #region 本社支社仕訳作成
        /// <summary>
        /// 本社支社仕訳を作成します。
        /// </summary>
        /// <param name="beInputSlipList">システム連動の場合はシステム連動文抜けで仕訳を作成するので呼び出し元で仕訳作成可能かどうかの制約判定をすませています。</param>
        /// <returns>処理結果</returns>
        [MethodException(ErrorVerb.BCInternalCreate, ErrCode = MethodCode_CreateHsJournal + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BEInputSlipResultList CreateHsJournal(List<BEInputSlip> beInputSlipList) {

            // Creates head/branch journals for a list of slips: collection constraints and masters
            // are checked once, then each slip is checked, converted and created, and its result
            // is added to the list without stopping the others.
            BEInputSlipResultList resultList = new BEInputSlipResultList();

            // The context is given the whole list as Targets for the collection check, and later
            // each slip as Target.
            BCJournalMethodContextInputSlipCreateHsJournal methodContext = new BCJournalMethodContextInputSlipCreateHsJournal(resultList);
            methodContext.MethodCode = MethodCode_CreateHsJournal;
            methodContext.Targets = beInputSlipList;

            //**【制約判定】**//
            if (methodContext.SatisfiesCollectionConstraints().Status == BusinessStatus.Error) return resultList;

            //**【マスタロード】**//
            if (!methodContext.LoadMasters()) return resultList;

            // return inside this lambda only ends the current slip's iteration; ForEach continues
            // with the next slip.
            beInputSlipList.ForEach(beInputSlip => {
                //結果格納用
                BusinessEntityResult<BEInputSlip> result = new BusinessEntityResult<BEInputSlip>();

                //会社情報を取得して調整する
                beInputSlip.AdjustLineNumbers();
                // Line numbers and departments are adjusted before the per-slip check, as in
                // Create.
                methodContext.AdjustBuId(beInputSlip);

                //**【制約判定】**//
                methodContext.Target = beInputSlip;
                // Each slip's constraint result replaces resultList before being tested.
                resultList = methodContext.SatisfiesConstraints<BEInputSlipResultList>();
                if (resultList.Status == BusinessStatus.Error) {
                    // The error title formats the slip date in the Gregorian form when KoyomiMode
                    // is SeirekiNashi, otherwise in the Japanese era form.
                    string title = methodContext.XComp.Comp.KoyomiMode == KoyomiMode.SeirekiNashi ? beInputSlip.InputSlipHeader.Date.ToSeirekiString("{0:yyyy}年{0,2:%M}月{0,2:%d}日") : beInputSlip.InputSlipHeader.Date.ToWarekiString("{0:%g}{0,2:%y}年{0,2:%M}月{0,2:%d}日");
                    // The constraint message is used as a format string: {0} receives the
                    // formatted date and {1} the slip number.
                    resultList.ErrorMessage = string.Format(resultList.ErrorMessage, title, beInputSlip.InputSlipHeader.Number.ToString());
                    result.SetErrorInfo(resultList.ErrorCode, resultList.ErrorMessage);
                    resultList.Target.Add(result);
                    // The failed slip's result is recorded and the next slip is processed.
                    return;
                }

                //システム連動の時は、全体の金額から税抜金額と消費税額を求める
                if (beInputSlip.TaxOrgMoneyCalcedByAs) {
                    // Tax amounts are recalculated only when TaxOrgMoneyCalcedByAs is true;
                    // otherwise the slip's amounts are converted as given.
                    beInputSlip.RecalcTaxOrgMoneyAll(methodContext.MasterContainer);
                }

                //*仕訳への変換*//
                var journal = beInputSlip.ConvertSlipToJournal(methodContext.MasterContainer);

                //*仕訳作成処理呼び出し*//
                var journalResult = new BCJournal().CreateHsJournalCore(journal, methodContext.MasterContainer, beInputSlip.PermanentId);
                // The core create runs on a newly created BCJournal instance. On error the input
                // slip itself becomes Target, so the caller can tell which slip failed.
                if (journalResult.Status == BusinessStatus.Error) {
                    result.SetErrorInfo(journalResult.ErrorCode, journalResult.ErrorMessage);
                    // The failed slip's entry keeps the caller's slip object as its Target.
                    result.Target = beInputSlip;
                } else {
                    //伝票への変換
                    result.Target = new BEInputSlip(journalResult.Target);
                    result.Target.TaxOrgMoneyCalcedByAs = beInputSlip.TaxOrgMoneyCalcedByAs;
                    result.Target.SlipState = beInputSlip.SlipState;
                    result.Target.ReserveId = beInputSlip.ReserveId;
                    result.Target.MainDrCrMode = beInputSlip.MainDrCrMode;
                    result.Target.PermanentId = beInputSlip.PermanentId;
                    result.Target.ChangeJournalNumber = beInputSlip.ChangeJournalNumber;
                }
                // Both outcomes are added to resultList's Target.
                resultList.Target.Add(result);
            });
            return resultList;
        }

        /// <summary>
        /// BC本社支社仕訳の作成処理を行います。
        /// </summary>
        /// <param name="beJournal">作成するデータの値を設定したビジネスエンティティ</param>
        /// <param name="masterContainer">マスタコンテナ</param>
        /// <param name="partnerJournalHeaderId">他システムの仕訳ヘッダID</param>
        /// <returns>処理結果</returns>
        [MethodException(ErrorVerb.BCInternalCreate, ErrCode = MethodCode_CreateHsJournal + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        private BusinessEntityResult<BEJournal> CreateHsJournalCore(BEJournal beJournal, JournalMasterContainer masterContainer, int partnerJournalHeaderId) {
            // Chooses create, create-as-erased, modify or erase for one head/branch journal from
            // the context's OperationType; each branch builds its own context on the same master
            // container.
            BusinessEntityResult<BEJournal> businessEntityResult = new BusinessEntityResult<BEJournal>();
            var methodContext = new BCJournalMethodContextJournalCreateHsJournalCore(businessEntityResult, masterContainer);
            methodContext.MethodCode = MethodCode_CreateHsJournal;
            methodContext.Target = beJournal;
            // The lock is requested before OperationType is read.
            methodContext.ExecuteSyncLock();
            // Only the plain create branch uses partnerJournalHeaderId.
            switch (methodContext.OperationType) {
                case CreateHsJournalOperationType.Create:       // 作成
                    return CreateNewHsJournal(beJournal, masterContainer, partnerJournalHeaderId);
                case CreateHsJournalOperationType.CreateErase:  // 作成削除
                    return CreateDeletedHsJournal(beJournal, masterContainer);
                case CreateHsJournalOperationType.Modify:       // 修正
                    return ModifyHsJournal(beJournal, masterContainer);
                case CreateHsJournalOperationType.Erase:        // 削除
                    return EraseHsJournal(beJournal, masterContainer);
                default:
                    // An OperationType outside the four cases throws instead of returning a
                    // result.
                    throw AccExceptionFactory.CreateInvalidEnumException("CreateHsJournalOperationType");
            }
        }

        /// <summary>
        /// 本社支社仕訳を新規作成します。
        /// </summary>
        /// <param name="journal">作成するデータの値を設定したビジネスエンティティ</param>
        /// <param name="masterContainer">マスタコンテナ</param>
        /// <param name="partnerJournalHeaderId">他システムの仕訳ヘッダID</param>
        /// <returns>処理結果</returns>
        private BusinessEntityResult<BEJournal> CreateNewHsJournal(BEJournal journal, JournalMasterContainer masterContainer, int partnerJournalHeaderId) {

            // New head/branch journal: values are adjusted to the head company, checked, executed,
            // dates registered, and the link to the partner journal registered.
            BusinessEntityResult<BEJournal> result = new BusinessEntityResult<BEJournal>();

            // Each branch uses its own context type but the same master container.
            var methodContext = new BCJournalMethodContextCreateNewHsJournal(result, masterContainer);
            methodContext.MethodCode = MethodCode_CreateHsJournal;

            // 本社会社を基準として、値を調整
            BEJournal adjustedValueJournal = methodContext.CreateAdjustedValueJournal(journal);

            //**【制約判定】**//
            methodContext.Target = adjustedValueJournal;
            // The adjusted journal, not the one passed in, is the target of the checks and the
            // insert.
            result = methodContext.SatisfiesConstraints<BusinessEntityResult<BEJournal>>();
            if (result.Status == BusinessStatus.Error) return result;

            // ここまで来れば仕訳作成可能

            // 新規作成
            result = methodContext.Execute(adjustedValueJournal);
            // An execute error returns before dates or link are registered.
            if (result.Status == BusinessStatus.Error) return result;

            //一時日付の登録
            if (methodContext.NeedsRegistDateZan(result.Target)) {
                result = methodContext.RegistDateZan<BusinessEntityResult<BEJournal>>(result.Target);
                if (result.Status == BusinessStatus.Error) return result;
            }

            // The link registration's result replaces result and is returned without a status
            // check here.
            result = methodContext.RegistHsLinkInfo(result.Target, partnerJournalHeaderId);

            return result;
        }

        /// <summary>
        /// 本社と支社間の仕訳削除を作成します。
        /// </summary>
        /// <param name="journal">作成するデータの値を設定したビジネスエンティティ</param>
        /// <param name="masterContainer">マスタコンテナ</param>
        /// <returns>処理結果</returns>
        private BusinessEntityResult<BEJournal> CreateDeletedHsJournal(BEJournal journal, JournalMasterContainer masterContainer) {

            // Journal created as already erased: same adjust, check and execute steps, but no date
            // registration and no link registration.
            BusinessEntityResult<BEJournal> result = new BusinessEntityResult<BEJournal>();

            var methodContext = new BCJorunalMethodContextCreateDeletedHsJournal(result, masterContainer);
            methodContext.MethodCode = MethodCode_CreateHsJournal;

            // 本社会社を基準として、値を調整
            BEJournal adjustedValueJournal = methodContext.CreateAdjustedValueJournal(journal);

            //**【制約判定】**//
            methodContext.Target = adjustedValueJournal;
            result = methodContext.SatisfiesConstraints<BusinessEntityResult<BEJournal>>();
            if (result.Status == BusinessStatus.Error) return result;

            // ここまで来れば仕訳作成可能

            // 新規作成
            result = methodContext.Execute(adjustedValueJournal);

            // The execute result is returned as is.
            return result;
        }

        /// <summary>
        /// 本社支社間の仕訳を修正します。
        /// </summary>
        /// <param name="journal">修正するデータの値を設定したビジネスエンティティ</param>
        /// <param name="masterContainer">マスタコンテナ</param>
        /// <returns>処理結果</returns>
        private BusinessEntityResult<BEJournal> ModifyHsJournal(BEJournal journal, JournalMasterContainer masterContainer) {

            // Head/branch modify: the stored journal is read first, then values are adjusted,
            // checked and executed, and up to two date registrations follow.
            BusinessEntityResult<BEJournal> result = new BusinessEntityResult<BEJournal>();

            var methodContext = new BCJournalMethodContextModifyHsJournal(result,masterContainer);
            methodContext.MethodCode = MethodCode_CreateHsJournal;
            //方向の違いを調整
            methodContext.Target = journal;

            // RetrieveSource runs with the unadjusted journal as Target; Target is replaced by the
            // adjusted journal before the check.
            result = methodContext.RetrieveSource();
            if (result.Status == BusinessStatus.Error) return result;

            // 本社会社を基準として、値を調整
            BEJournal adjustedValueJournal = methodContext.CreateAdjustedValueJournal(journal);

            //**【制約判定】**//
            methodContext.Target = adjustedValueJournal;
            // Constraints are checked against the adjusted journal.
            result = methodContext.SatisfiesConstraints<BusinessEntityResult<BEJournal>>();
            if (result.Status == BusinessStatus.Error) return result;

            // 相手の逆仕訳作成
            result = methodContext.Execute(adjustedValueJournal);
            if (result.Status == BusinessStatus.Error) return result;

            // 相手の仕訳の逆仕訳日付(逆仕訳を作らない伝票日付)を更新する。
            if (methodContext.NeedsRegistReverseDateZan(result.Target)) {
                // The reverse-date registration runs first, and an Error from it ends the method.
                result = methodContext.RegistDateZan<BusinessEntityResult<BEJournal>>(result.Target);
                if (result.Status == BusinessStatus.Error) return result;
            }

            // 相手の仕訳の同時修正日付を更新する。
            if (methodContext.NeedsRegistDateZan(result.Target)) {
                // The second registration may run after the first; its result is returned without
                // a further check.
                result = methodContext.RegistDateZan<BusinessEntityResult<BEJournal>>(result.Target);
            }

            return result;
        }

        /// <summary>
        /// 本社支社間の仕訳を削除します。
        /// </summary>
        /// <param name="journal">削除するデータの値を設定したビジネスエンティティ</param>
        /// <param name="masterContainer">マスタコンテナ</param>
        /// <returns>処理結果</returns>
        private BusinessEntityResult<BEJournal> EraseHsJournal(BEJournal journal, JournalMasterContainer masterContainer) {

            // Head/branch erase: stored journal read, values adjusted, checked and executed, then
            // the reverse-date registration when needed.
            BusinessEntityResult<BEJournal> result = new BusinessEntityResult<BEJournal>();

            var methodContext = new BCJournalMethodContextEraseHsJournal(result, masterContainer);
            methodContext.MethodCode = MethodCode_CreateHsJournal;
            methodContext.Target = journal;

            // Source is read with the original journal as Target, as in ModifyHsJournal.
            result = methodContext.RetrieveSource();
            if (result.Status == BusinessStatus.Error) return result;

            // 本社会社を基準として、値を調整
            BEJournal adjustedValueJournal = methodContext.CreateAdjustedValueJournal(journal);

            //**【制約判定】**//
            methodContext.Target = adjustedValueJournal;
            result = methodContext.SatisfiesConstraints<BusinessEntityResult<BEJournal>>();
            if (result.Status == BusinessStatus.Error) return result;

            // 相手の逆仕訳作成
            result = methodContext.Execute(adjustedValueJournal);
            if (result.Status == BusinessStatus.Error) return result;

            // 相手の仕訳の逆仕訳日付(逆仕訳を作らない伝票日付)を更新する。
            if (methodContext.NeedsRegistReverseDateZan()) {
                // NeedsRegistReverseDateZan takes no argument here, unlike the modify branch.
                result = methodContext.RegistDateZan<BusinessEntityResult<BEJournal>>(result.Target);
                if (result.Status == BusinessStatus.Error) return result;
            }

            return result;
        }

        /// <summary>
        /// 本社支社間で作成された仕訳をクリアする。
        /// </summary>
        /// <param name="hsID">本支社情報ID</param>
        /// <returns>処理結果</returns>
        [MethodException(ErrorVerb.BCInternalModify, ErrCode = MethodCode_ClearHsID + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        AccBusinessResult IBCJournalInternal.ClearHsID_Internal(int hsID) {

            // 結果格納用
            var result = new AccBusinessResult();

            // Clears the head/branch ID on all matching journals in one batch, under the context's
            // lock.
            var methodContext = new BCJournalMethodContextClearHsID(result);
            methodContext.MethodCode = MethodCode_ClearHsID;
            // 排他処理の実行
            methodContext.ExecuteSyncLock();

            // 制約なし
            result = methodContext.SatisfiesConstraints();

            // On a failed check the lock holder is copied onto the result and Unlock is not
            // called.
            if (result.Status == BusinessStatus.Error) {
                result.ExclusiveLockUser = methodContext.ExclusiveLockUser;
                return result;
            }

            // 更新登録処理
            DAFactory.Instance.CreateDAJournal().BatchClearHsID(hsID);

            // 排他処理の解除を行う
            methodContext.Unlock();

            // Unlock has run when the result is returned on success.
            return result;
        }
        #endregion

        #region 試算表の摘要用

        /// <summary>
        /// 試算表の摘要を取得する
        /// </summary>
        /// <param name="beCondition">仕訳ヘッダ検索用条件</param>
        /// <returns>試算表摘要一覧,処理結果</returns>
        [MethodException(ErrorVerb.BCInternalFind, ErrCode = MethodCode_Find + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        BusinessEntityResult<List<BEJournalHeader>> IBCJournalInternal.FindHeader_Internal(BEJournalHeaderCondition beCondition) {

            // 結果格納用
            var result = new BusinessEntityResult<List<BEJournalHeader>>();
            // Header search for trial-balance remarks: same adjust, check and execute steps as
            // FindHeaderOriginal_Internal, with its own context type.
            var methodContext = new BCJournalMethodContextFindHeader(result);
            // メソッドコードの設定
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_Find;
            // 検索条件の調整
            methodContext.AdjustConditionValue();

            //**【検証】**//
            result = methodContext.SatisfiesConstraints();
            if (result.Status == BusinessStatus.Error) return result;

            // ExecuteFind runs only after a passing check.
            result.Target = methodContext.ExecuteFind();
            return result;
        }
        #endregion

        #region データベース制約名
        /// <summary>
        /// 仕訳配賦テーブルの制約名です。
        /// </summary>
        internal static class DbConstraintsAllocation {
            /// <summary>
            /// These values are compared verbatim with the names reported by the database in the
            /// two lookup methods, so a change must match the schema exactly; PK_JournalAllocation
            /// is handled by neither lookup.
            /// </summary>
            public const string PK_JournalAllocation = "PK_JournalAllocation";
            public const string UK_JounalAllocation_JournalHeaderId = "UK_JounalAllocation_JournalHeaderId";
            public const string FK_JournalAllocation_JournalHeaderId = "FK_JournalAllocation_JournalHeaderId";
            public const string FK_JournalAllocation_AllocationId = "FK_JournalAllocation_AllocationId";
            public const string FK_JournalAllocation_BuId = "FK_JournalAllocation_BuId";
            public const string FK_JournalAllocation_KmkId = "FK_JournalAllocation_KmkId";
            public const string FK_JournalAllocation_HojoId = "FK_JournalAllocation_HojoId";
        }

        /// <summary>
        /// 仕訳データテーブルの制約名です。
        /// </summary>
        internal static class DbConstraintsData {
            /// <summary>
            /// The unique key here and every foreign key except the primary key are handled by the
            /// lookups.
            /// </summary>
            public const string PK_JournalData = "PK_JournalData";
            public const string UK_JounalData_JournalHeaderId_DrCrMode_LineNumber = "UK_JounalData_JournalHeaderId_DrCrMode_LineNumber";
            public const string FK_JournalData_JournalHeaderId = "FK_JournalData_JournalHeaderId";
            public const string FK_JournalData_BuId = "FK_JournalData_BuId";
            public const string FK_JournalData_KmkId = "FK_JournalData_KmkId";
            public const string FK_JournalData_HojoId = "FK_JournalData_HojoId";
            public const string FK_JournalData_TaxClassId = "FK_JournalData_TaxClassId";
            public const string FK_JournalData_TaxKmkId = "FK_JournalData_TaxKmkId";
            public const string FK_JournalData_MatchBuId = "FK_JournalData_MatchBuId";
            public const string FK_JournalData_MatchKmkId = "FK_JournalData_MatchKmkId";
            public const string FK_JournalData_MatchHojoId = "FK_JournalData_MatchHojoId";
            public const string FK_JournalData_MatchTaxClassId = "FK_JournalData_MatchTaxClassId";
            public const string FK_JournalData_MatchTaxKmkId = "FK_JournalData_MatchTaxKmkId";
        }

        /// <summary>
        /// 仕訳データ外貨情報テーブルの制約名です。
        /// </summary>
        internal static class DbConstraintsFCInfo {
            /// <summary>
            /// Neither the primary key nor the unique key of this table is handled, so their
            /// violations are rethrown unchanged.
            /// </summary>
            public const string PK_JournalDataFCInfo = "PK_JournalDataFCInfo";
            public const string UK_JournalDataFCInfo_JournalHeaderId_DrCrMode_LineNumber = "UK_JournalDataFCInfo_JournalHeaderId_DrCrMode_LineNumber";
            public const string FK_JournalDataFCInfo_JournalHeaderId = "FK_JournalDataFCInfo_JournalHeaderId";
            public const string FK_JournalDataFCInfo_ForeignCurrencyId = "FK_JournalDataFCInfo_ForeignCurrencyId";
            public const string FK_JournalDataFCInfo_ExchangeRateId = "FK_JournalDataFCInfo_ExchangeRateId";
        }

        /// <summary>
        /// 仕訳ヘッダーテーブルの制約名です。
        /// </summary>
        internal static class DbConstraintsHeader {
            /// <summary>
            /// This table has no unique-key constant; only its foreign keys are translated.
            /// </summary>
            public const string PK_JournalHeader = "PK_JournalHeader";
            public const string FK_JournalHeader_InputUserBuId = "FK_JournalHeader_InputUserBuId";
            public const string FK_JournalHeader_InputAreaUserId = "FK_JournalHeader_InputAreaUserId";
            public const string FK_JournalHeader_DeleteUserBuId = "FK_JournalHeader_DeleteUserBuId";
            public const string FK_JournalHeader_DeleteAreaUserId = "FK_JournalHeader_DeleteAreaUserId";
            public const string FK_JournalHeader_ApprovalAreaUserId1 = "FK_JournalHeader_ApprovalAreaUserId1";
            public const string FK_JournalHeader_ApprovalAreaUserId2 = "FK_JournalHeader_ApprovalAreaUserId2";
            public const string FK_JournalHeader_ApprovalAreaUserId3 = "FK_JournalHeader_ApprovalAreaUserId3";
            public const string FK_JournalHeader_ApprovalAreaUserId4 = "FK_JournalHeader_ApprovalAreaUserId4";
            public const string FK_JournalHeader_HsId = "FK_JournalHeader_HsId";
            public const string FK_JournalHeader_OldId = "FK_JournalHeader_OldId";
        }

        /// <summary>
        /// 仕訳摘要テーブルの制約名です。
        /// </summary>
        internal static class DbConstraintsRem {
            /// <summary>
            /// The remark unique key maps to code "010"; the two foreign keys map to "007".
            /// </summary>
            public const string PK_JournalRem = "PK_JournalRem";
            public const string UK_JournalRem_JournalHeaderId_LineNumber = "UK_JournalRem_JournalHeaderId_LineNumber";
            public const string FK_JournalRem_JournalHeaderId = "FK_JournalRem_JournalHeaderId";
            public const string FK_JournalRem_LabelId = "FK_JournalRem_LabelId";
        }
        #endregion
    }
}
