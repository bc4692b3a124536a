using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BusinessComponent;
using TORMETO.BusinessEntity;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 勘定科目コンバートBCインターフェース
    /// </summary>
    public interface IBCConvert
    {
		/// <summary>
        /// BE消費税分類リストを取得する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beCondition">検索条件</param>
        /// <returns>BE消費税分類リスト取得</returns>
        BusinessEntityResult<List<BETaxClass>> Find(string databaseName,BETaxClassCondition beCondition);

		/// <summary>
        /// BE勘定科目属性リストを取得する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beCondition">検索条件</param>
        /// <returns>BE勘定科目属性リスト取得</returns>
        BusinessEntityResult<List<BEKmkAttribute>> Find(string databaseName,BEKmkAttributeCondition beCondition);
		/// <summary>
        /// BEキャッシュフロー集計コードリストを取得する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beCondition">検索条件</param>
        /// <returns>BEキャッシュフロー集計コードリスト取得</returns>
        BusinessEntityResult<List<BECashFlowItem>> Find(string databaseName,BECashFlowItemCondition beCondition);
		/// <summary>
        /// BE貸借対照表行体・編集・設定情報リストを取得する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beCondition">検索条件</param>
        /// <returns>BE貸借対照表行体・編集・設定情報リスト取得</returns>
        BusinessEntityResult<List<BECashFlowLayout>> Find(string databaseName,BECashFlowLayoutAndEditCondition beCondition);
		/// <summary>
        /// BE財務調書科目コードリストを取得する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beCondition">検索条件</param>
        /// <returns>BE財務調書科目コードリスト取得</returns>
        BusinessEntityResult<List<BEFinancingItem>> Find(string databaseName,BEFinancingItemCondition beCondition);
		/// <summary>
        /// BE財務調書行体・編集・設定情報リストを取得する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beCondition">検索条件</param>
        /// <returns>BE財務調書行体・編集・設定情報リスト取得</returns>
        BusinessEntityResult<List<BEFinancingLayout>> Find(string databaseName,BEFinancingLayoutAndEditCondition beCondition);
		/// <summary>
        /// BE勘定科目リストを取得する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beCondition">検索条件</param>
        /// <returns>BE勘定科目リスト取得</returns>
        BusinessEntityResult<List<BEKmk>> Find(string databaseName,BEKmkCondition beCondition);
		/// <summary>
        /// BE共通_プログラムレベル情報リストを取得する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beCondition">検索条件</param>
        /// <returns>BE共通_プログラムレベル情報リスト取得</returns>
        BusinessEntityResult<List<BECommonProgramLevel>> Find(string databaseName,BECommonProgramLevelCondition beCondition);
		/// <summary>
        /// BE共通_システムユーザ情報リストを取得する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beCondition">検索条件</param>
        /// <returns>BE共通_システムユーザ情報リスト取得</returns>
        BusinessEntityResult<List<BECommonSystemUser>> Find(string databaseName,BECommonSystemUserCondition beCondition);
		/// <summary>
        /// BEエリア_担当者リストを取得する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beCondition">検索条件</param>
        /// <returns>BEエリア_担当者リスト取得</returns>
        BusinessEntityResult<List<BEAreaUser>> Find(string databaseName,BEAreaUserCondition beCondition);
		/// <summary>
        /// BE経営分析式情報リストを取得する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <returns>経営分析式情報リスト取得</returns>
        BusinessEntityResult<List<BEBusinessAnalysisExpression>> FindBusinessAnalysisExpression(string databaseName);
		/// <summary>
        /// BE経営分析項目情報リストを取得する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <returns>経営分析項目情報リスト取得</returns>
        BusinessEntityResult<List<BEBusinessAnalysisItem>> FindBusinessAnalysisItem(string databaseName);
		/// <summary>
        /// BE証憑番号リストを取得する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beCondition">検索条件</param>
        /// <returns>BE証憑番号リスト取得</returns>
        BusinessEntityResult<List<BEJournalNumber>> Find(string databaseName,BEJournalNumberCondition beCondition);
		/// <summary>
        /// BE表題セットリストを取得する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beCondition">検索条件</param>
        /// <returns>BE表題セットリスト取得</returns>
        BusinessEntityResult<List<BETitleSet>> Find(string databaseName,BETitleSetCondition beCondition);
		/// <summary>
        /// BE評価替出力情報リストを取得する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beCondition">検索条件</param>
        /// <returns>BE評価替出力情報リスト取得</returns>
        BusinessEntityResult<List<BEValuationOut>> Find(string databaseName,BEValuationOutCondition beCondition);
		/// <summary>
        /// BE税抜経理方式特例適用情報リストを取得する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beCondition">検索条件</param>
        /// <returns>BE税抜経理方式特例適用情報リスト取得</returns>
        BusinessEntityResult<List<BETaxInfo>> Find(string databaseName, BETaxInfoCondition beCondition);
		/// <summary>
        /// BE試算表行体・編集・設定情報リストを取得する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beCondition">検索条件</param>
        /// <returns>BE試算表行体・編集・設定情報リスト取得</returns>
        BusinessEntityResult<List<BETrialBalanceLayout>> Find(string databaseName,BETrialBalanceLayoutAndEditCondition beCondition);
		/// <summary>
        /// BE決算書行体・編集・設定情報リストを取得する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beCondition">検索条件</param>
        /// <returns>BE決算書行体・編集・設定情報リスト取得</returns>
        BusinessEntityResult<List<BEFinancialStatementsLayout>> Find(string databaseName,BEFinancialStatementsLayoutAndEditCondition beCondition);

        /// <summary>
        /// BE補助科目リストを取得する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beCondition">検索条件</param>
        /// <returns>BE補助科目リスト取得</returns>
        BusinessEntityResult<List<BEHs>> Find(string databaseName, BEHsCondition beCondition);
		#region 予算機能
        /// <summary>
        /// BE予算区分リストを取得する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beCondition">検索条件</param>
        /// <returns>BE予算区分リスト取得</returns>
        BusinessEntityResult<List<BEBudgetClass>> Find(string databaseName, BEBudgetClassCondition beCondition);
		#endregion

        /// <summary>
        /// 企業情報を取得する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="forUpdate">排他を行うかどうか</param>
        /// <returns>企業情報取得</returns>
        BusinessEntityWithLockResult<BEXComp> GetXComp(string databaseName,bool forUpdate);
		/// <summary>
        /// キャッシュフロー設定情報を取得する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="id">ＩＤ</param>
        /// <param name="forUpdate">排他を行うかどうか</param>
        /// <returns>キャッシュフロー設定情報取得</returns>
		BusinessEntityWithLockResult<BECashFlowHeader> GetCashFlowHeader(string databaseName,int id,bool forUpdate);
		/// <summary>
        /// 財務調書設定情報を取得する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="id">ＩＤ</param>
        /// <param name="forUpdate">排他を行うかどうか</param>
        /// <returns>財務調書設定情報取得</returns>
		BusinessEntityWithLockResult<BEFinancingHeader> GetFinancingHeader(string databaseName,int id,bool forUpdate);
		/// <summary>
        /// 試算表設定情報を取得する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="id">ＩＤ</param>
        /// <param name="forUpdate">排他を行うかどうか</param>
        /// <returns>試算表設定情報取得</returns>
		BusinessEntityWithLockResult<BETrialBalanceHeader> GetTrialBalanceHeader(string databaseName,int id,bool forUpdate);
		/// <summary>
        /// 決算書設定情報を取得する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="id">ＩＤ</param>
        /// <param name="forUpdate">排他を行うかどうか</param>
        /// <returns>決算書設定情報取得</returns>
		BusinessEntityWithLockResult<BEFinancialStatementsHeader> GetFinancialStatementHeader(string databaseName,int id,bool forUpdate);
        /// <summary>
        /// 経営分析レイアウト情報を取得する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="forUpdate">排他を行うかどうか</param>
        /// <returns>経営分析レイアウト情報取得</returns>
        BusinessEntityWithLockResult<List<BEMcaBusinessAnalysisLayout>> GetMcaBusinessAnalysisLayout(string databaseName, bool forUpdate);
        /// <summary>
        /// 経営分析入力項目情報を取得する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="forUpdate">排他を行うかどうか</param>
        /// <returns>経営分析入力項目情報取得</returns>
        BusinessEntityWithLockResult<List<BEMcaBusinessAnalysisInputItem>> GetMcaBusinessAnalysisInputItem(string databaseName, bool forUpdate);

		/// <summary>
        /// BE補助科目リストを一括作成する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beHsList">BE補助科目リスト</param>
        /// <returns>BE補助科目リスト</returns>
        BusinessEntityResult<List<BEHs>> BatchCreate(string databaseName, List<BEHs> beHsList);

		/// <summary>
        /// BE部門リストを一括作成する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
		/// <param name="beComp">企業情報</param>
        /// <param name="beBuList">BE部門リスト</param>
        /// <returns>BE部門リスト</returns>
        BusinessEntityResult<List<BEBu>> BatchCreate(string databaseName, BEComp beComp, List<BEBu> beBuList);
		/// <summary>
        /// BE勘定科目リストを一括作成する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
		/// <param name="beComp">企業情報</param>
        /// <param name="beKmkList">BE勘定科目リスト</param>
        /// <returns>BE勘定科目リスト</returns>
        BusinessEntityResult<List<BEKmk>> BatchCreate(string databaseName, BEComp beComp, List<BEKmk> beKmkList);
		/// <summary>
        /// BE補助科目リストを一括作成する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
		/// <param name="beComp">企業情報</param>
        /// <param name="beHojoList">BE補助科目リスト</param>
        /// <returns>BE補助科目リスト</returns>
        BusinessEntityResult<List<BEHojo>> BatchCreate(string databaseName, BEComp beComp, List<BEHojo> beHojoList);
		/// <summary>
        /// BE残高情報リストを一括作成する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
		/// <param name="beComp">企業情報</param>
        /// <param name="beBeginningBalanceList">BE残高情報リスト</param>
        /// <returns>処理結果</returns>
		BusinessResult BatchCreate(string databaseName, BEComp beComp, List<BEBeginningBalance> beBeginningBalanceList);
		/// <summary>
        /// BE摘要リストを一括作成する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beRemList">BE摘要リスト</param>
        /// <returns>BE摘要リスト</returns>
        BusinessEntityResult<List<BERem>> BatchCreate(string databaseName, List<BERem> beRemList);
		/// <summary>
        /// 自動仕訳情報リストを一括作成する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beAutoList">自動仕訳情報リスト</param>
        /// <returns>自動仕訳情報リスト</returns>
        BusinessEntityResult<List<BEAuto>> BatchCreate(string databaseName, List<BEAuto> beAutoList);
		/// <summary>
        /// 計上情報リストを一括作成する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beReserveList">計上情報リスト</param>
        /// <returns>計上情報リスト</returns>
        BusinessEntityResult<List<BEReserve>> BatchCreate(string databaseName, List<BEReserve> beReserveList);
		/// <summary>
        /// BE部門グループリストを一括作成する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
		/// <param name="beComp">企業情報</param>
        /// <param name="beBuGroupList">BE部門グループリスト</param>
        /// <returns>BE部門グループリスト</returns>
        BusinessEntityResult<List<BEBuGroup>> BatchCreate(string databaseName, BEComp beComp, List<BEBuGroup> beBuGroupList);
		/// <summary>
        /// BE予算経理摘要項目情報リストと予算設定情報リストを一括作成する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
		/// <param name="beComp">企業情報</param>
        /// <param name="beBudgetRemItemList">BE予算経理摘要項目情報リスト</param>
        /// <param name="beBudgetList">BE予算設定情報リスト</param>
        /// <returns>処理結果</returns>
		BusinessResult BatchCreate(string databaseName, BEComp beComp, List<BEBudgetRemItem> beBudgetRemItemList, List<BEBudget> beBudgetList);
        /// <summary>
        /// 過去仕訳帳データ財務会計期間情報リストを一括作成する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beComp">企業情報</param>
        /// <param name="bePastZanList">過去仕訳帳データ財務会計期間情報リスト</param>
        /// <returns>処理結果</returns>
        BusinessResult BatchCreate(string databaseName, BEComp beComp, List<BEPastZan> bePastZanList);
        /// <summary>
        /// BE補助科目リストを一括更新する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beHsJournalHeaderLinkInfo">BE補助科目リスト</param>
        /// <returns>BE補助科目リスト</returns>
        BusinessEntityResult<List<BEHsJournalHeaderLinkInfo>> BatchCreate(string databaseName, List<BEHsJournalHeaderLinkInfo> beHsJournalHeaderLinkInfo);
		/// <summary>
        /// BE振替設定情報リストを一括作成する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beBankTransferList">BE振替設定情報リスト</param>
        /// <returns>BE振替設定情報リスト</returns>
        BusinessEntityResult<List<BEBankTransfer>> BatchCreate(string databaseName, List<BEBankTransfer> beBankTransferList);
		/// <summary>
        /// BE銀行情報リストを一括作成する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beBankInformationList">BE銀行情報リスト</param>
        /// <returns>BE銀行情報リスト</returns>
        BusinessEntityResult<List<BEBankInformation>> BatchCreate(string databaseName, List<BEBankInformation> beBankInformationList);


		/// <summary>
        /// BEキャッシュフロー集計コードを作成する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beCashFlowItem">BEキャッシュフロー集計コード</param>
        /// <returns>BEキャッシュフロー集計コード</returns>
        BusinessEntityResult<BECashFlowItem> Create(string databaseName, BECashFlowItem beCashFlowItem);
		/// <summary>
        /// BE財務調書科目コードを作成する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beFinancingItem">BE財務調書科目コード</param>
        /// <returns>BE財務調書科目コード</returns>
        BusinessEntityResult<BEFinancingItem> Create(string databaseName, BEFinancingItem beFinancingItem);
		/// <summary>
        /// BEエリア_担当者を作成する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beAreaUser">BEエリア_担当者</param>
        /// <returns>BEエリア_担当者</returns>
        BusinessEntityResult<BEAreaUser> Create(string databaseName, BEAreaUser beAreaUser);
		/// <summary>
        /// BE履歴情報リストを作成する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beMasterLogList">BE履歴情報リスト</param>
        /// <returns>BE履歴情報リスト</returns>
        BusinessEntityResult<List<BEMasterLog>> Create(string databaseName, List<BEMasterLog> beMasterLogList);
        /// <summary>
        /// BEエリア_担当者リストを作成する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beAreaUserList">BEエリア_担当者リスト</param>
        /// <returns>BEエリア_担当者リスト</returns>
        BusinessEntityResult<List<BEAreaUser>> UnSafeCreate(string databaseName, List<BEAreaUser> beAreaUserList);
		/// <summary>
        /// BE金融機関指定作成前情報を作成する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beBankAccount">BE金融機関入力前情報</param>
        /// <param name="bankCode">銀行コード</param>
        /// <param name="branchName">支店名</param>
        /// <param name="branchCode">支店コード</param>
        /// <returns>BE金融機関指定作成前情報</returns>
        BusinessEntityResult<BEBankAccountInformation> Create(string databaseName, BEBankAccount beBankAccount, string bankCode, string branchName, string branchCode);
		/// <summary>
        /// BE表題セットを作成する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beTitleSet">BE表題セット</param>
        /// <returns>BE表題セット</returns>
        BusinessEntityResult<BETitleSet> Create(string databaseName, BETitleSet beTitleSet);
        /// <summary>
        /// BEコード情報取得条件を作成する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beListCondition">BEコード情報取得条件</param>
        /// <returns>BEコード情報取得条件</returns>
        BusinessEntityResult<BEListCondition> Create(string databaseName, BEListCondition beListCondition);
        /// <summary>
        /// BE計上科目・補助科目リストを作成する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="type">計上科目・計上補助科目区分</param>
        /// <param name="beReserveKmkHojoList">BE計上科目・補助科目リスト</param>
        /// <returns>BE計上科目・補助科目リスト</returns>
        BusinessEntityResult<List<BEReserveKmkHojo>> Create(string databaseName, ReserveKmkHojoType type, List<BEReserveKmkHojo> beReserveKmkHojoList);

		/// <summary>
        /// BE日ざんリストを作成する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beDateZanList">BE日ざんリスト</param>
        /// <returns>BE日ざんリスト</returns>
        BusinessEntityResult<List<BEDateZan>> Create(string databaseName, List<BEDateZan> beDateZanList);
		/// <summary>
        /// BE共通_データ領域作成情報を作成する
        /// </summary>
        /// <param name="beSetup">BE共通データ領域作成情報</param>
        /// <returns>BE共通データ領域作成情報</returns>
        BusinessEntityResult<BECommonDataArea> Create(BECommonDataAreaSetup beSetup);
		#region エラー再開機能対応
        /// <summary>
        /// BE共通_データ領域作成情報を作成完了する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <returns>BE共通データ領域作成情報</returns>
        BusinessEntityResult<BECommonDataArea> CompleteCreation(string databaseName);
		#endregion


		/// <summary>
        /// BE企業情報を変更する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beXComp">企業情報</param>
        /// <returns>企業情報</returns>
        BusinessEntityResult<BEComp> Modify(string databaseName, BEXComp beXComp);
		/// <summary>
        /// BE部門グループを変更する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beBuGroup">BE部門グループ</param>
        /// <returns>BE部門グループ</returns>
        BusinessEntityResult<BEBuGroup> Modify(string databaseName, BEBuGroup beBuGroup);
		/// <summary>
        /// BEキャッシュフロー集計コードを変更する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beCashFlowItem">BEキャッシュフロー集計コード</param>
        /// <returns>BEキャッシュフロー集計コード</returns>
        BusinessEntityResult<BECashFlowItem> Modify(string databaseName, BECashFlowItem beCashFlowItem);
		/// <summary>
        /// BE財務調書科目コードを変更する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beFinancingItem">BE財務調書科目コード</param>
        /// <returns>BE財務調書科目コード</returns>
        BusinessEntityResult<BEFinancingItem> Modify(string databaseName, BEFinancingItem beFinancingItem);

		/// <summary>
        /// BE共通_プログラムレベル情報を変更する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beCommonPrgramLevel">BE共通_プログラムレベル情報</param>
        /// <returns>BE共通_プログラムレベル情報</returns>
        BusinessEntityResult<BECommonProgramLevel> Modify(string databaseName, BECommonProgramLevel beCommonPrgramLevel);
		/// <summary>
        /// BEエリア_担当者を変更する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beAreaUser">BEエリア_担当者</param>
        /// <returns>BEエリア_担当者</returns>
        BusinessEntityResult<BEAreaUser> Modify(string databaseName, BEAreaUser beAreaUser);
		/// <summary>
        /// BE経営分析式情報リストを変更する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beBusinessAnalysisExpressionList">BE経営分析式情報リスト</param>
        /// <returns>BE経営分析式情報リスト</returns>
        BusinessEntityResult<List<BEBusinessAnalysisExpression>> Modify(string databaseName, List<BEBusinessAnalysisExpression> beBusinessAnalysisExpressionList);
		/// <summary>
        /// BE経営分析項目情報を変更する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beBusinessAnalysisItem">BE経営分析項目情報</param>
        /// <returns>BE経営分析項目情報</returns>
        BusinessEntityResult<BEBusinessAnalysisItem> Modify(string databaseName, BEBusinessAnalysisItem beBusinessAnalysisItem);
		/// <summary>
        /// BE証憑番号を変更する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beJournalNumber">BE証憑番号</param>
        /// <returns>BE証憑番号</returns>
        BusinessEntityResult<BEJournalNumber> Modify(string databaseName, BEJournalNumber beJournalNumber);
		/// <summary>
        /// BE表題セットを変更する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beTitleSet">BE表題セット</param>
        /// <returns>BE表題セット</returns>
        BusinessEntityResult<BETitleSet> Modify(string databaseName, BETitleSet beTitleSet);
		/// <summary>
        /// BE評価替出力情報を変更する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beValuationOut">BE評価替出力情報</param>
        /// <returns>BE評価替出力情報</returns>
        BusinessEntityResult<BEValuationOut> Modify(string databaseName, BEValuationOut beValuationOut);
        /// <summary>
        /// BE税抜経理方式特例適用情報リストを変更する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beTaxInfoList">BE税抜経理方式特例適用情報リスト</param>
        /// <returns>BE税抜経理方式特例適用情報リスト</returns>
        BusinessEntityResult<List<BETaxInfo>> Modify(string databaseName, List<BETaxInfo> beTaxInfoList);
		/// <summary>
        /// BE試算表設定情報を変更する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="operationType">処理区分</param>
        /// <param name="beHeader">BE試算表ヘッダー</param>
        /// <param name="beEditItem">BE試算表行体・編集情報</param>
        /// <returns>BE試算表パターン</returns>
        BusinessEntityResult<BETrialBalancePattern> Modify(string databaseName, OperationType operationType, BETrialBalanceHeader beHeader, BETrialBalanceEditItem beEditItem);
		/// <summary>
        /// BE決算書設定情報を変更する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="operationType">処理区分</param>
        /// <param name="beHeader">BE決算書ヘッダー</param>
        /// <param name="beEditItem">BE決算書行体・編集行体</param>
        /// <param name="bookType">作成帳簿種別</param>
        /// <returns>BE決算書パターン</returns>
        BusinessEntityResult<BEFinancialStatementsPattern> Modify(string databaseName, OperationType operationType, BEFinancialStatementsHeader beHeader, BEFinancialStatementsEditItem beEditItem, BookType bookType);
		/// <summary>
        /// BEキャッシュフロー設定情報を変更する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="operationType">処理区分</param>
        /// <param name="beHeader">BEキャッシュフローヘッダー</param>
        /// <param name="beEditItem">BEキャッシュフロー行体・編集情報</param>
        /// <returns>BEキャッシュフローパターン</returns>
        BusinessEntityResult<BECashFlowPattern> Modify(string databaseName, OperationType operationType, BECashFlowHeader beHeader, BECashFlowEdit beEditItem);
		/// <summary>
        /// 財務調書設定情報を変更する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="operationType">処理区分</param>
        /// <param name="beHeader">BE財務調書ヘッダー</param>
        /// <param name="beEditItem">BE財務調書行体・編集情報</param>
        /// <returns>BE財務調書パターン</returns>
        BusinessEntityResult<BEFinancingPattern> Modify(string databaseName, OperationType operationType, BEFinancingHeader beHeader, BEFinancingEdit beEditItem);
		/// <summary>
        /// テーブルの最大IDを変更する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="tableName">テーブル名</param>
        /// <param name="id">最大値</param>
        /// <returns>処理結果</returns>
		BusinessIntResult ModifyMaxId(string databaseName, string tableName, int id);
        /// <summary>
        /// BE補助科目リストを変更する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beHs">BE補助科目</param>
        /// <returns>BE補助科目リスト</returns>
        BusinessEntityResult<BEHs> ModifyOutputTimeCount(string databaseName, BEHs beHs);
		#region 予算機能
        /// <summary>
        /// BE予算区分を変更する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beBudgetClass">BE予算区分</param>
        /// <returns>BE予算区分</returns>
        BusinessEntityResult<BEBudgetClass> Modify(string databaseName, BEBudgetClass beBudgetClass);
		#endregion

        /// <summary>
        /// 経営分析レイアウト情報リストを変更する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="mcaBusinessAnalysisLayoutList">経営分析レイアウト情報リスト</param>
        /// <returns>経営分析レイアウト情報リスト</returns>
        BusinessEntityResult<List<BEMcaBusinessAnalysisLayout>> Modify(string databaseName, List<BEMcaBusinessAnalysisLayout> mcaBusinessAnalysisLayoutList);
        /// <summary>
        /// 経営分析入力項目情報リストを変更する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="mcaBusinessAnalysisInputItemList">経営分析入力項目情報リスト</param>
        /// <returns>経営分析入力項目情報リスト</returns>
        BusinessEntityResult<List<BEMcaBusinessAnalysisInputItem>> Modify(string databaseName, List<BEMcaBusinessAnalysisInputItem> mcaBusinessAnalysisInputItemList);

        /// <summary>
        /// BEキャッシュフロー集計コードのコードを変更する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beCashFlowItem">BEキャッシュフロー集計コード</param>
        /// <returns>BEキャッシュフロー集計コード</returns>
        BusinessEntityResult<BECashFlowItem> ChangeCode(string databaseName, BECashFlowItem beCashFlowItem);
		/// <summary>
        /// BE財務調書科目コードのコードを変更する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beFinancingItem">BE財務調書科目コード</param>
        /// <returns>BE財務調書科目コード</returns>
        BusinessEntityResult<BEFinancingItem> ChangeCode(string databaseName, BEFinancingItem beFinancingItem);

        /// <summary>
        /// 消費税適用期間の企業を初期化する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <returns>消費税適用期間の企業</returns>
		BusinessEntityResult<List<BEPastCompTerm>> InitializePastCompTerm(string databaseName);
		/// <summary>
        /// BE経営分析項目情報リストを給付金対象経費に初期化する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <returns>処理結果</returns>
		BusinessResult InitializeBusinessAnalysisItem(string databaseName);


		/// <summary>
        /// 排他を行う
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beExclusiveRecord">BE排他データ</param>
        /// <returns>排他結果情報</returns>
        BIExclusiveRecordResult LockExclusiveRecord(string databaseName, BEExclusiveRecord beExclusiveRecord);
		/// <summary>
        /// 排他を解除する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beExclusiveRecord">BE排他データ</param>
        /// <returns>処理結果</returns>
        BusinessResult UnlockExclusiveRecord(string databaseName, BEExclusiveRecord beExclusiveRecord);
		/// <summary>
        /// 共通データ領域の排他を解除する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <returns>処理結果</returns>
        BusinessResult UnlockCommonDataArea(string databaseName);

		/// <summary>
        /// ログ履歴から全てのログ情報を削除する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <returns>処理結果(件数)</returns>
        BusinessIntResult EraseLog(string databaseName);
		/// <summary>
        /// 操作ログ情報を作成する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beOperationLog">操作ログ情報</param>
        /// <param name="isSystem">処理結果</param>
        /// <returns>操作ログ情報</returns>
        BusinessEntityResult<BEOperationLog> CreateOperationLog(string databaseName, BEOperationLog beOperationLog, bool isSystem);
		/// <summary>
        /// 消費税情報を確定登録する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beJournalList">BE仕訳情報リスト</param>
        /// <param name="writeLog">ログを出力するか</param>
        /// <returns>処理結果</returns>
        BusinessResult UnSafeTransfer(string databaseName, List<BEJournal> beJournalList, bool writeLog);
		/// <summary>
        /// 期間を指定して日ざん情報を計算する
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="fromDate">開始日</param> 
        /// <param name="toDate">終了日</param> 
        /// <returns>計算結果</returns>
        BusinessResult CalculateDateZan(string databaseName, IntDate fromDate, IntDate toDate);

        /// <summary>
        /// バックアップの開始をマスタ担当者に通知します。(他担当者ロック不可します。)
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="beCondition">バックアップ条件</param>
        /// <returns>処理結果</returns>
		BIBackupResult BeginBackup(string databaseName, BEBackupCondition beCondition);
        /// <summary>
        /// バックアップ対象ファイル名を全て取得します。
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="backupKey">バックアップキー</param>
        /// <returns>処理結果</returns>
		BIBackupResult FindAllTables(string databaseName, string backupKey);
        /// <summary>
        /// テーブル上下限情報を出力
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="backupKey">バックアップキー</param>
        /// <param name="tableName">テーブル名</param>
        /// <returns>処理結果</returns>
        BIBackupResult ExportTable(string databaseName, string backupKey, string tableName);
        /// <summary>
        /// 指定テーブルバックアップ用のデータ取得
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="backupKey">バックアップキー</param>
        /// <param name="tableName">テーブル名</param>
        /// <param name="dataOffset">データの開始位置</param>
        /// <param name="dataSize">データのサイズ</param>
        /// <returns>処理結果</returns>
        BIBackupResult GetTableBlock(string databaseName, string backupKey, string tableName, long dataOffset, long dataSize);
        /// <summary>
        /// テーブルクリーニング
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="backupKey">バックアップキー</param>
        /// <param name="tableName">テーブル名</param>
        /// <returns>処理結果</returns>
        BusinessResult CleanupTable(string databaseName, string backupKey, string tableName);
        /// <summary>
        /// バックアップの終了を通知します。
        /// </summary>
        /// <param name="databaseName">データベース名</param>
        /// <param name="backupKey">バックアップキー</param>
        /// <returns>処理結果</returns>
        BusinessResult EndBackup(string databaseName, string backupKey);

        #region データ変換機能
        /// <summary>
        /// データ変換機能
        /// </summary>
        /// <param name="beSetup">セットアップ情報</param>
        /// <returns>処理結果</returns>
        BusinessResult ConvertDataArea(BECommonDataAreaSetup beSetup);
        #endregion

        #region ALIS用一括データ更新機能
        /// <summary>
        /// ALIS用一括データ更新機能
        /// </summary>
        /// <param name="databaseName">対象データを格納しているDB名</param>
        /// <param name="dataVersion">データバージョン</param>
        BusinessEntityResult<List<string>> UpdateData(string databaseName, string dataVersion);
        #endregion

		#region 会社別ロック機能対応
        /// <summary>
        /// Checks whether a legacy data area can be taken as a conversion source, and returns the
        /// outcome as a plain BusinessResult with no entity payload. Unlike most members of this
        /// interface, it takes no database name. The target is identified only by the
        /// BELegacyDatabaseInformation passed in. It belongs to the per-company lock support and
        /// sits beside ConvertDataArea, so callers can validate a source before asking for the
        /// conversion itself.
        /// </summary>
        BusinessResult ValidateConvertTarget(BELegacyDatabaseInformation beLegacyDatabaseInformation);
		#endregion

    }
}
