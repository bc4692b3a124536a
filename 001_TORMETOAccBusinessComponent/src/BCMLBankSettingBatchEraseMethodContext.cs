/*
 * Deletes a list of MoneyLook bank account settings in one batch and writes one operation log
 * entry for each deleted setting. ValidateConstraints builds the checks and passes them to
 * CheckConstraints; they include beginning locks and checking that every target is already stored.
 * Execute converts each setting to an external master relational setting, erases them with one
 * internal batch call, calls Unlock, and then writes the logs. Each step stops at the first result
 * whose Status is Error, so logs are written only after a successful erase. Targets, set by the
 * constructor, is the one list that both erasing and logging read.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.MoneyLook;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// MoneyLook銀行口座設定一括削除クラス
    /// </summary>
    internal class BCMLBankSettingBatchEraseMethodContext : BCMLBankSettingCollectionMethodContextBase<BusinessResult>
    {
        #region コンストラクタ
        /// <summary>
        /// MoneyLook銀行口座設定エンティティ一括削除実行コンテキスト
        /// </summary>
        public BCMLBankSettingBatchEraseMethodContext() : base() { }
        /// <summary>
        /// コードと銀行口座設定エンティティを指定して
        /// 銀行口座設定エンティティ一括削除実行コンテキストのインスタンスを作成します。
        /// </summary>
        /// <param name="methodCode">メソッドコード</param>
        /// <param name="beMLBankSettingList">銀行口座設定エンティティリスト</param>
        public BCMLBankSettingBatchEraseMethodContext(string methodCode, List<BEMLBankSetting> beMLBankSettingList) : base(methodCode)
        {
            // BatchErase and CreateOperationLog both read Targets, so the logged settings are the
            // same ones passed to the erase.
            Targets = beMLBankSettingList;
        }
        #endregion

        #region メソッド
        #region 制約チェック
        /// <summary>
        /// 制約チェック
        /// </summary>
        /// <returns>処理結果</returns>
        public override BusinessResult ValidateConstraints()
        {
            // 制約リスト
            var constraintList = new List<IBusinessConstraint>();

            // 制約追加-例外チェック(対象エンティティがnullでないかどうかを確認)
            constraintList.Add(new ExceptionConstraintCollectionNotNull<BEMLBankSetting>());
            // 制約追加-例外チェック(念のため、対象エンティティが全て同じスペックかどうかを確認)
            constraintList.Add(new ExceptionConstraintCollectionSpec<BEMLBankSetting>());
            // 制約追加-全てのロックを開始
            constraintList.Add(new ConstraintBeginAllLocks());
            // 制約追加-存在チェック1(更新用)(対象エンティティが全てデータベースに登録されているかどうかを確認)
            constraintList.Add(new ConstraintCollection存在チェック1<BEMLBankSetting>(true));
            // 制約追加-マスターロック2 MoneyLook口座*勘定科目
            constraintList.Add(new ConstraintCollectionマスターロック2MoneyLook口座_勘定科目("削除"));

            // CheckConstraints receives the list in this order: the null and spec exceptions come
            // before the lock and existence checks. The master lock constraint gets "削除" as its
            // label, where the modify context passes "登録".
            return CheckConstraints(constraintList);
        }
        #endregion
        #region 実行
        /// <summary>
        /// MoneyLook銀行口座設定のデータベースに登録されている部分を削除します
        /// </summary>
        /// <returns>処理結果</returns>
        public override BusinessResult Execute()
        {

            //一括削除
            BusinessResult result = BatchErase(Targets);
            // An erase error returns before Unlock and before any log is built, so a failed erase
            // leaves no operation log entries.
            if (result.Status == BusinessStatus.Error) { return result; }

            // Unlock sits between erasing and logging. It is skipped when the erase reports an
            // error, but it still runs when logging later fails.
            Unlock();

            // 操作ログ登録
            result = RegisterOperationLog(Targets);
            if (result.Status == BusinessStatus.Error) { return result; }

            // Returns the context's shared BusinessResult, not the local result. Both helpers also
            // return that same object, so the local is used only for its Status.
            return BusinessResult;
        }
        /// <summary>
        /// 一括削除
        /// </summary>
        /// <param name="beMLBankSettingList">銀行口座設定エンティティリスト</param>
        /// <returns>処理結果</returns>
        private BusinessResult BatchErase(List<BEMLBankSetting> beMLBankSettingList)
        {
            // Each setting is converted one-to-one, so the erase call gets exactly as many
            // entities as Targets, in the same order; an empty list gives an empty batch.
            List<BEExternalMasterRelationalSetting> beExternalMasterRelationalSettingList = beMLBankSettingList.ConvertAll<BEExternalMasterRelationalSetting>(beMLBankSetting => beMLBankSetting.ConvertToExternalMasterRelationalSetting());

            // 一括削除
            BusinessResult batchEraseResult = BCFactory.Instance.CreateBCExternalMasterRelationalSettingInternal().BatchErase_Internal(beExternalMasterRelationalSettingList);
            // The internal component's result is not returned. It is passed to
            // SetAccConstraintError, and the context's BusinessResult is returned instead, so
            // Execute's Status check reads that shared object.
            if (batchEraseResult.Status == BusinessStatus.Error)
            {
                // 制約エラー設定と処理結果返却
                this.SetAccConstraintError(batchEraseResult);
                return BusinessResult;
            }

            return BusinessResult;
        }
        /// <summary>
        /// 操作ログを登録する
        /// </summary>
        /// <param name="targetList">削除対象の銀行口座設定エンティティリスト</param>
        /// <returns>処理結果</returns>
        private BusinessResult RegisterOperationLog(List<BEMLBankSetting> targetList)
        {
            // The full list of log entries is built before BatchEntry is called, so all entries
            // for the batch go to it in one call.
            BusinessEntityResult<List<BEOperationLog>> opLogResult = BCCommonFactory.Instance.CreateBCOperationLog().BatchEntry(CreateOperationLog(targetList));
            if (opLogResult.Status == BusinessStatus.Error)
            {
                // 制約エラー設定と処理結果返却
                this.SetAccConstraintError(opLogResult);
                return BusinessResult;
            }
            return BusinessResult;
        }
        /// <summary>
        /// 操作ログを作成
        /// </summary>
        /// <param name="targetList">削除対象の銀行口座設定エンティティリスト</param>
        /// <returns>操作ログエンティティリスト</returns>
        private List<BEOperationLog> CreateOperationLog(List<BEMLBankSetting> targetList)
        {
            var beOpLogList = new List<BEOperationLog>();

            // One entry is made per target, in list order. For example, BankName "A銀行", BranchName
            // "本店" and Number "1234567" give the summary MoneyLook銀行口座設定[A銀行 本店 <deposit type
            // text> 1234567]を削除, where the deposit type text comes from Tool.GetEnumFieldText.
            targetList.ForEach
            (
                target =>
                {
                    var beOpLog = new BEOperationLog
                    {
                        TargetEntityName = "MoneyLook銀行口座設定",
                        Type = OperationLogType.Erase,
                        Summary = string.Format(
                                            "MoneyLook銀行口座設定[{0} {1} {2} {3}]を削除",
                                            target.BankName,
                                            target.BranchName,
                                            Tool.GetEnumFieldText(target.DepositType), //預金種目
                                            target.Number                                                                                   
                                        ),
                    };

                    beOpLogList.Add(beOpLog);
                    return;
                }
            );
                    return beOpLogList;
        }
        #endregion
        #endregion
    }
}
