/*
 * Updates a list of MoneyLook bank account settings in one batch and logs each change with old and
 * new values per field. ValidateConstraints uses the same checks as deletion plus a uniqueness
 * check on MLAccountId. That check lives in the nested constraint class, which compares the
 * targets with each other and then with stored settings fetched through LoadMLBankSetting. Execute
 * converts the targets to external master relational settings and saves them with one batch modify
 * call. It then puts the saved rows, converted back, into BusinessResult.Target, calls Unlock and
 * writes the logs. Logging pairs each target with the Sources entry that has the same Id to find
 * which of four fields changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.MoneyLook;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// MoneyLook銀行口座設定一括更新クラス
    /// </summary>
    internal class BCMLBankSettingBatchModifyMethodContext : BCMLBankSettingCollectionMethodContextBase<BusinessEntityResult<List<BEMLBankSetting>>>
    {
        #region プロパティ
        /// <summary>
        /// 銀行口座設定エンティティ
        /// </summary>
        protected new BEMLBankSetting Source
        {
            // Hides the base Source behind a typed view. The cast throws InvalidCastException if
            // base.Source holds a non-null object of another type.
            get { return (BEMLBankSetting)base.Source; }
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// 銀行口座設定エンティティ一括更新実行コンテキスト
        /// </summary>
        public BCMLBankSettingBatchModifyMethodContext() : base() { }
        /// <summary>
        /// コードと銀行口座設定エンティティを指定して
        /// 銀行口座設定エンティティ一括更新実行コンテキストのインスタンスを作成します。
        /// </summary>
        /// <param name="methodCode">メソッドコード</param>
        /// <param name="beMLBankSettingList">銀行口座設定エンティティリスト</param>
        public BCMLBankSettingBatchModifyMethodContext(string methodCode, List<BEMLBankSetting> beMLBankSettingList) : base(methodCode)
        {
            Targets = beMLBankSettingList;
        }
        #endregion

        #region メソッド
        #region 制約チェック
        /// <summary>
        /// 制約チェック
        /// </summary>
        /// <returns>処理結果</returns>
        public override BusinessEntityResult<List<BEMLBankSetting>> ValidateConstraints()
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
            // 制約追加-重複チェック(重複ID2:対象エンティティ間のMoneyLook口座IDが一意かどうかを確認)
            constraintList.Add(new ConstraintCollection重複ID2_MoneyLook口座ID());
            // 制約追加-マスターロック2 MoneyLook口座*勘定科目
            constraintList.Add(new ConstraintCollectionマスターロック2MoneyLook口座_勘定科目("登録"));

            // The duplicate check comes after lock acquisition and the existence check. Its class
            // reads Targets and MasterName from this context and calls LoadMLBankSetting. The
            // master lock is labelled "登録" here.
            return CheckConstraints(constraintList);
        }
        #endregion
        #region 実行
        /// <summary>
        /// MoneyLook銀行口座設定のデータベースに登録されている部分を置き換えます。
        /// </summary>
        /// <returns>処理結果</returns>
        public override BusinessEntityResult<List<BEMLBankSetting>> Execute()
        {

            //一括更新
            BusinessEntityResult<List<BEMLBankSetting>> result = BatchModify(Targets);
            // A batch modify error returns before Unlock and logging. In that case
            // BusinessResult.Target has not been replaced, because BatchModify assigns it only on
            // success.
            if (result.Status == BusinessStatus.Error) { return result; }

            // Unlock is reached only after a successful modify and runs before logging, so a later
            // logging failure does not skip it.
            Unlock();

            // 操作ログ登録
            result = RegisterOperationLog(Sources,Targets);
            // Sources supplies the before-values and Targets the after-values. If logging fails,
            // the returned BusinessResult already holds the saved rows in Target.
            if (result.Status == BusinessStatus.Error) { return result; }

            // On success the returned object carries the rows that BatchModify_Internal returned,
            // converted to BEMLBankSetting, rather than the caller's list.
            return BusinessResult;
        }
        /// <summary>
        /// 一括更新
        /// </summary>
        /// <param name="beMLBankSettingList">銀行口座設定エンティティリスト</param>
        /// <returns>銀行口座設定{BEExternalMasterRelationalSetting}</returns>
        private BusinessEntityResult<List<BEMLBankSetting>> BatchModify(List<BEMLBankSetting> beMLBankSettingList)
        {
            // One external setting is made per bank setting, in the same order, so the internal
            // batch sees exactly the entries in Targets.
            List<BEExternalMasterRelationalSetting> beExternalMasterRelationalSettingList = beMLBankSettingList.ConvertAll<BEExternalMasterRelationalSetting>(beMLBankSetting => beMLBankSetting.ConvertToExternalMasterRelationalSetting());

            // 一括更新
            BusinessEntityResult<List<BEExternalMasterRelationalSetting>> batchModifyResult = BCFactory.Instance.CreateBCExternalMasterRelationalSettingInternal().BatchModify_Internal(beExternalMasterRelationalSettingList);
            if (batchModifyResult.Status == BusinessStatus.Error)
            {
                // 制約エラー設定と処理結果返却
                this.SetAccConstraintError(batchModifyResult);
                return BusinessResult;
            }
            // Target is rebuilt from the internal component's returned list. Its count and order
            // follow batchModifyResult.Target, not Targets.
            BusinessResult.Target = batchModifyResult.Target.ConvertAll(beExternalMasterRelationalSetting => new BEMLBankSetting(beExternalMasterRelationalSetting));

            return BusinessResult;
        }
        /// <summary>
        /// 操作ログを登録する
        /// </summary>
        /// <param name="sourceList">変更前の銀行口座設定エンティティリスト</param>
        /// <param name="targetList">変更後の銀行口座設定エンティティリスト</param>
        /// <returns>処理結果</returns>
        private BusinessEntityResult<List<BEMLBankSetting>> RegisterOperationLog(IEnumerable<BEMLBankSetting> sourceList, IEnumerable<BEMLBankSetting> targetList)
        {
            // All entries, including their field details, are built before BatchEntry is called
            // once for the whole batch.
            BusinessEntityResult<List<BEOperationLog>> opLogResult = BCCommonFactory.Instance.CreateBCOperationLog().BatchEntry(CreateOperationLog(sourceList, targetList));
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
        /// <param name="sourceList">変更前の銀行口座設定エンティティリスト</param>
        /// <param name="targetList">変更後の銀行口座設定エンティティリスト</param>
        /// <returns>操作ログエンティティリスト</returns>
        private List<BEOperationLog> CreateOperationLog(IEnumerable<BEMLBankSetting> sourceList, IEnumerable<BEMLBankSetting> targetList)
        {

            //先に対象となるエンティティを辞書型としてキャッシュ
            var sourceDict = sourceList.ToDictionary(source => source.Id);

            // sourceDict is keyed by Id, and ToDictionary throws ArgumentException if two Sources
            // entries share an Id. Each target yields exactly one log entry, in target order.
            // ToList runs the projection at once, so every lookup happens inside this call.
            return targetList
            .Select
            (
                target =>
                {
                    var beOpLog = new BEOperationLog
                    {
                        TargetEntityName = "MoneyLook銀行口座設定",
                        Type = OperationLogType.Modify,
                        Summary = string.Format(
                                            "MoneyLook銀行口座設定[{0} {1} {2} {3}]を修正",
                                            target.BankName,
                                            target.BranchName,
                                            Tool.GetEnumFieldText(target.DepositType), //預金種目
                                            target.Number                                                                                   
                                        ),
                    };

                    //辞書型の中から一致するエンティティを取得
                    BEMLBankSetting source;
                    // A target with no matching Id in Sources still gets a log entry with its
                    // summary. Its Details is left unset, so no field changes are recorded for it.
                    if (sourceDict.TryGetValue(target.Id, out source))
                    {
                        //差分をセットする
                        beOpLog.Details = CreateOperationLogDetails(source, target);
                    }

                    return beOpLog;
                }
            )
            .ToList();
        }
        /// <summary>
        /// 操作ログ明細を作成する
        /// </summary>
        /// <param name="source">変更前の銀行口座設定</param>
        /// <param name="target">変更後の銀行口座設定</param>
        /// <returns>操作ログ明細リスト</returns>
        private List<BEOperationLogDetail> CreateOperationLogDetails(BEMLBankSetting source, BEMLBankSetting target)
        {
            // Only fields that differ add a detail, always in the order bank name, branch name,
            // deposit type, account number. Identical before and after values give an empty list.
            // For example, source BankName "A銀行" against target "B銀行", with the other three fields
            // equal, gives one detail: 銀行名, old A銀行, new B銀行.
            var opLogDetails = new List<BEOperationLogDetail>();

            // 銀行名
            if (!string.Equals(source.BankName, target.BankName))
            {
                // The static string.Equals treats two nulls as equal but null and an empty string
                // as different, so a change from null to "" is logged.
                opLogDetails.Add(new BEOperationLogDetail
                {
                    ItemName = "銀行名",
                    OldValue = source.BankName,
                    NewValue = target.BankName,
                });
            }
            // 支店名
            if (!string.Equals(source.BranchName, target.BranchName))
            {
                opLogDetails.Add(new BEOperationLogDetail
                {
                    ItemName = "支店名",
                    OldValue = source.BranchName,
                    NewValue = target.BranchName,
                });
            }
            // 預金種目
            if (source.DepositType != target.DepositType)
            {
                // The deposit type is compared by value but logged as display text from
                // Tool.GetEnumFieldText, so the detail shows that text and not the raw value.
                opLogDetails.Add(new BEOperationLogDetail
                {
                    ItemName = "預金種目",
                    OldValue = Tool.GetEnumFieldText(source.DepositType), //預金種目
                    NewValue = Tool.GetEnumFieldText(target.DepositType),
                });
            }
            // 口座番号
            if (!string.Equals(source.Number, target.Number))
            {
                opLogDetails.Add(new BEOperationLogDetail
                {
                    ItemName = "口座番号",
                    OldValue = source.Number,
                    NewValue = target.Number,
                });
            }

            return opLogDetails;
        }

        /// <summary>
        /// MoneyLook銀行口座設定を取得する
        /// </summary>
        /// <param name="systemIdList">システムIDのリスト</param>
        /// <returns>銀行口座設定リスト</returns>
        public BusinessEntityResult<List<BEMLBankSetting>> LoadMLBankSetting(IEnumerable<int> systemIdList)
        {
            // Public so the nested constraint class can call it. It searches for stored settings
            // whose system ID is in the given list, using an In condition. ToList copies the IDs,
            // so a lazy sequence such as the one the constraint passes is enumerated once, here.
            var beMLBankSettingCondition = new BEMLBankSettingCondition()
            {
                // システムIDの条件を設定
                SystemIdCollection = systemIdList.ToList(),
                SystemIdOperator = WhereQueryOperator.In,
            };

            //ファクトリを使用して検索
            return BCFactory.Instance.CreateBCMLBankSetting().Find(beMLBankSettingCondition);
        }

        #endregion
        #endregion

        #region 制約クラス
        /// <summary>
        /// 制約クラス 重複チェック(重複ID2:対象エンティティ間のMoneyLook口座IDが一意かどうかを確認)
        /// </summary>
        /// <remarks>
        /// データベースに登録されているエンティティとの重複チェックも行う
        /// </remarks>
        protected sealed class ConstraintCollection重複ID2_MoneyLook口座ID : IBusinessConstraint
        {

            /// <summary>
            /// メソッドコンテキスト内のbusinessAssistentを利用して制約チェックを行います。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            /// <exception cref="TormetoArgumentException">
            /// 実行コンテキストに想定外のオブジェクトが設定されています。
            /// </exception>
            public void Check(BCMethodContext methodContext)
            {
                // The constraint needs Targets, MasterName and LoadMLBankSetting from this context
                // type. Any other context throws TormetoArgumentException instead of being
                // skipped.
                var context = methodContext as BCMLBankSettingBatchModifyMethodContext;
                if (context == null)
                {
                    throw new TormetoArgumentException(
                        "実行コンテキストに想定外のオブジェクトが設定されています。BCMLBankSettingBatchModifyMethodContext を設定してください。");
                }

                // 重複チェック(更新対象同士)
                if (DuplicatedInTargets(context.Targets))
                {
                    // Duplicates among the targets are reported with code "010", and the method
                    // returns without calling LoadMLBankSetting.
                    methodContext.SetConstraintError("010", ErrorMessageConstraint.GetUniqueIdMessage2(context.MasterName));
                    return;
                }

                // データベースに登録されているエンティティを取得
                var findResult = context.LoadMLBankSetting(context.Targets.Select(entity => entity.MLAccountId.SystemId));

                // A failed lookup is passed to SetAccConstraintError, and the comparison with
                // stored settings is skipped.
                if (findResult.Status == BusinessStatus.Error)
                {
                    context.SetAccConstraintError(findResult);
                    return;
                }

                // 重複チェック(データベースに登録されているエンティティとの重複)
                if (DuplicatedInSources(findResult.Target, context.Targets))
                {
                    // This uses the same code "010" and message as a duplicate within the list, so
                    // the two cases share one error code.
                    methodContext.SetConstraintError("010", ErrorMessageConstraint.GetUniqueIdMessage2(context.MasterName));
                    return;
                }
            }

            /// <summary>
            /// 更新対象の銀行口座設定同士のMoneyLook口座IDが一意かどうかを確認します。
            /// </summary>
            /// <param name="targets">	エンティティのリスト</param>
            /// <returns>true:重複チェック制約エラーあり,false:重複チェック制約エラーなし</returns>
            private bool DuplicatedInTargets(IEnumerable<BEMLBankSetting> targets)
            {
                // Duplicates are found by set size. For MLAccountId values X, Y, X the set holds 2
                // items against 3 targets, so the method returns true. Equality is whatever
                // MLAccountId defines, and Count() enumerates targets a second time.
                var mlAccountIdSet = new HashSet<MLAccountId>(targets.Select(target => target.MLAccountId));

                // 制約エラーあり
                if (mlAccountIdSet.Count != targets.Count()) { return true; }

                return false;    //重複チェック制約エラーなし
            }

            /// <summary>
            /// 更新対象の銀行口座設定がデータベースに登録されている対象と重複していないかどうかを確認します。
            /// </summary>
            /// <param name="sourceList">データベースに登録されているエンティティ配列</param>
            /// <param name="targetList">エンティティのリスト</param>
            /// <returns>true:重複チェック制約エラーあり,false:重複チェック制約エラーなし</returns>
            private bool DuplicatedInSources(IEnumerable<BEMLBankSetting> sourceList, IEnumerable<BEMLBankSetting> targetList)
            {
                //データベースに登録されているエンティティを辞書型としてキャッシュ
                var sourceDict = sourceList.ToDictionary(target => target.MLAccountId.SystemId);

                //更新対象のIdのリストをキャッシュ
                var targetIdSet = new HashSet<int>(targetList.Select(target => target.Id));

                // sourceDict is keyed by MLAccountId.SystemId, and ToDictionary throws
                // ArgumentException if two stored settings share a SystemId. A stored row
                // conflicts only when it belongs to neither this target nor any other target. For
                // example, target Id 5 with SystemId 100, while stored SystemId 100 belongs to Id
                // 7, is an error unless Id 7 is also in the update list.
                foreach (BEMLBankSetting target in targetList)
                {
                    BEMLBankSetting post;
                    // SystemIdが辞書にあるかどうかを確認し、あれば取り出す
                    if (sourceDict.ContainsKey(target.MLAccountId.SystemId) )
                    {
                        // 辞書型から一致するエンティティを取得
                        post = sourceDict[target.MLAccountId.SystemId];
                        // データベースに登録されているエンティティが更新対象自身でも、他の更新対象でもない場合
                        if (post.Id != target.Id && !targetIdSet.Contains(post.Id))
                        {
                            // 制約エラーあり
                            return true;
                        }
                    }
                }
                //重複チェック制約エラーなし
                return false;

            }
        }
        #endregion
    }
}
