/*
 * Holds the data, locks and validation rules for allocation-basis records when they are created,
 * updated, erased, fetched, counted or batch-created, one record in Target or many in Targets.
 * Each Validate method clears the shared Constraints list, adds checks in a fixed order and runs
 * CheckConstraints, casting the base result to the result type its caller expects. Erasing uses a
 * pair of calls: BatchAllLocksRefMaster stores the locks it takes in m_LockedRecords, and
 * BatchUnlock later releases them and clears the field. The master-lock overrides read MasterLocks
 * and, for calculated items, a dictionary loaded on first use; they raise the entity's lock types
 * and blank its name and kana when either type reaches Locked. When a called component fails, its
 * error is copied into this context's BusinessResult with the inner result attached, and the
 * method reports false.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// コーディング配賦基準の BCMethodContext です。
    /// </summary>
    class BCAllocationBasisMethodContext : BCMasterLockMasterMethodContextBase, ICollectionMethodContext<BEAllocationBasis>
    {
	    /// <summary>
	    /// 消し忘れ排除時の、排他レコード一時保存用変数
	    /// </summary>
	    private List<BEExclusiveRecord> m_LockedRecords;
    
        #region エラーメッセージ
        /// <summary>
        /// Each message takes the record's Code as {0} and Name as {1}. Each one belongs to a rule
        /// that a given kind of basis needs a matching id, and both the single-record and the
        /// collection version of that check use it.
        /// </summary>
        private static readonly string ExceptionErrorMessage_KmkId = @"配賦基準 '{0} {1}' の配賦基準に科目実績配賦が設定されています。" + Environment.NewLine + 
                                                                     "科目IDを指定してください。";

        /// <summary>
        /// Used when a basis of the aggregated kind has GroupType 0.
        /// </summary>
        private static readonly string ExceptionErrorMessage_ExistsGroupType = @"配賦基準 '{0} {1}' の配賦基準に集計科目実績配賦が設定されています。" + Environment.NewLine + 
                                                                               "集計グループを指定してください。";
    
        /// <summary>
        /// Used when a basis of the calculated-item kind has AllocationCalculatedItemId 0.
        /// </summary>
        private static readonly string ExceptionErrorMessage_CalculatedItemId = @"配賦基準 '{0} {1}' の配賦基準に計算項目実績配賦が設定されています。" + Environment.NewLine +
                                                                                "実績計算項目IDを指定してください。";

        /// <summary>
        /// Used when AllocationBasisEntryList is null or has no items.
        /// </summary>
        private const string ExceptionErrorMessage_EntryCount = "配賦基準 '{0} {1}' に配賦基準内容を指定してください。";
        #endregion

        #region publicメソッド
        #region コンストラクタ
        // MEMO:MethodContextのコンストラクタについて
        //
        //  DACとBCは1対1、BCは固有のMCと1対1の関連ですが、BCはMCよりもライフサイクルが長く、
        //  複数のMCに対応しなければならない局面にも対応する必要があるためBC内からMCをnewすることはありません。
        //  BCでnewされたMCがそのBC内で保持され続けることになったり、それを避けるために他のクラスから参照可能な
        //  MCフィールドを使用するような機構は様々な不具合や振る舞いを見えづらくする元となるので使用しないようにしてください。

        /// <summary>
        /// コーディング配賦基準の BCMethodContext クラスのコンストラクタです。
        /// </summary>
        public BCAllocationBasisMethodContext()
        {
        }

        /// <summary>
        /// コーディング配賦基準の BCMethodContext クラスのコンストラクタです。
        /// </summary>
        /// <param name="result">退避する結果オブジェクト</param>
        public BCAllocationBasisMethodContext(BusinessResult result) :
            base(result)
        {
        }
        #endregion

        /// <summary>
        /// 選択のマスタ名を返します。
        /// </summary>
        /// <remarks>
        /// 継承して再設定(override)してください。
        /// </remarks>
        public override string MasterName
        {
            get { return "配賦基準"; }
        }

        /// <summary>
        /// 名前バインドで使用されるために再実装した、マスター名変数です。
        /// </summary>
        public override string LockName
        {
            get { return "AllocationBasis"; }
        }

        /// <summary>
        /// 処理対象のオブジェクトです。
        /// </summary>
        public List<BEAllocationBasis> Targets { get; set; }
        /// <summary>
        /// データベースの照合順序フラグを返します。
        /// </summary>
        public DatabaseCollationType DatabaseCollationType { get; private set; }
        /// <summary>
        /// 実績計算項目設定Listを返します。
        /// </summary>
        public Dictionary<int, BEAllocationCalculatedItem> AllocationCalculatedItemDictionary { get; private set; }

	    #region overrideメソッド
        /// <summary>
        /// 登録されている配賦基準用のマスターロック時の指定項目を返します。
        /// </summary>
        protected override MasterLockItemType GetMasterLockSelectType
        {
            // Reports AllocationBasis as the master-lock item kind through the base class's
            // override point.
            get { return MasterLockItemType.AllocationBasis; }
        }
	
	    /// <summary>
        /// 指定された ID の業務エンティティを、永続化されている値で再取得し、
        /// 内部プロパティの Source に格納します。
        /// </summary>
        /// <param name="id">取得対象の ID</param>
        /// <param name="forUpdate">同時処理制御を行うかどうかを示す値</param>
        /// <returns>取得に成功した場合は true 、
        /// それ以外の場合は false</returns>
        public override bool Retrieve(int id, bool forUpdate)
        {
            // The condition filters on Id alone.
            BEAllocationBasisCondition condition = new BEAllocationBasisCondition
            {
                Id = id
            };

            // forUpdate is passed straight to the data-access select. The select returns a list,
            // and only its first element is used.
            List<BEAllocationBasis> list = DAFactory.Instance.CreateDAAllocationBasis().SelectWrapper(condition, forUpdate);

            // An empty list means no record has that id. In that case Source keeps whatever it
            // held before, and false is returned.
            if (list.Count > 0)
            {
                Source = list[0];
                return true;
            }

            return false;
        }
	    #endregion

        /// <summary>
        /// 実績計算項目設定Listを取得して、呼出し元にセットします。
        /// </summary>
        /// <param name="idList">対象 Id のリスト</param>
        /// <returns>リターンコード</returns>
        public bool RetrieveAllocationCalculatedItem(List<int> idList)
        {
            #region 未取得時しか処理しない
            // Loads at most once for each context. Once the dictionary is set, later calls return
            // true without a query, even for other ids. For example, if CheckMasterLockCore loads
            // id 5, a later call for id 7 returns true, and 7 is present only if the first query
            // returned it. An empty idList also returns true and leaves the dictionary null.
            if (AllocationCalculatedItemDictionary != null
                || idList.Count == 0)
            {
                return true;
            }
            #endregion

            BEAllocationCalculatedItemCondition condtion = new BEAllocationCalculatedItemCondition();
            // The ids are sent as a collection together with the Like operator, and the
            // calculated-item component interprets that pair.
            condtion.IdCollection = idList;
            condtion.IdOperator = WhereQueryOperator.Like;
            // The lookup goes through the calculated-item business component, so a failure arrives
            // as an Error status on the result rather than as an exception here.
            BusinessEntityResult<List<BEAllocationCalculatedItem>> result = BCFactory.Instance.CreateBCAllocationCalculatedItem().Find(condtion);

            if (result.Status == BusinessStatus.Error)
            {
                // Takes the three characters starting at index 8 of the inner error code as this
                // context's constraint code, and keeps the whole inner result for the caller. The
                // other error branches in this class follow the same pattern.
                base.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                BusinessResult.InnerResult = result;
                return false;
            }

            // ToDictionary keys on Id and throws if the result holds two items with the same Id.
            AllocationCalculatedItemDictionary = result.Target.ToDictionary(target => target.Id);
            return true;
        }

        /// <summary>
        /// データベースの照合順序フラグを取得し、BusinessResult に格納して返します。
        /// </summary>
        /// <returns>org.net の照合順序フラグ格納済みの BusinessResult</returns>
        public BusinessResult RetrieveDatabaseCollationType()
        {
            // Asks the database manager for the collation, passing an empty argument.
            BusinessResult<DatabaseCollationType> result = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(string.Empty);
            if (result.Status == BusinessStatus.Error)
            {
                base.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                BusinessResult.InnerResult = result;
                // This branch returns the same BusinessResult object as the success path, so
                // callers must check its status, because no bool is returned.
                return BusinessResult;
            }

            // モデルの変換
            this.DatabaseCollationType = result.BusinessValue;

            // On success DatabaseCollationType is set and the result carries no error.
            return BusinessResult;
        }
    
        /// <summary>
        /// 削除時の、各マスタ使用状況チェックです。
        /// </summary>
        /// <remarks>
        /// 例外が発生した場合は false を返し、その他の場合は true を返します。
        /// BCMethodContextの異常は、このメソッドでは考慮しません。
        /// </remarks>
        /// <returns>削除処理が実行できるかどうか。</returns>
        public bool BatchAllLocksRefMaster()
        {
            // Keys are the lock names sent to the exclusive-record component. Values are display
            // names used only in the conflict message. There is currently one entry.
            var markerTuples = new Dictionary<string, string>() {
                { "AllocationPattern", "配賦パターン" }
            };

            // Tries to take batch locks on every listed referencing master in a single call.
            var result = BCCommonFactory.Instance.CreateBCExclusiveRecord()
                .BatchAllLocks_Internal(markerTuples.Keys.ToList());

            if (result.Status == BusinessStatus.Error)
            {
                base.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                BusinessResult.InnerResult = result;
                return false;
            }

            // If the status is not Error but IsLocked is false, another holder owns a lock. The
            // first ExclusiveRecords entry tells which master is held and by which user.
            if (!result.IsLocked)
            {
                // The indexer throws if the returned record's Name is not one of the keys above.
                var lockDisplayName = markerTuples[result.ExclusiveRecords[0].Name];
                // The holder's user id is turned into a user name for the message.
                var lockName = BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(result.ExclusiveRecords[0].UserId);

                // Code "002" is used, with a message built from the master display name, the
                // holder's name, this master's name and the operation being blocked.
                base.SetConstraintError("002", ErrorMessageConstraint.GetLockMessage4(lockDisplayName, lockName, "配賦基準", "削除"));
                BusinessResult.InnerResult = result;
                return false;
            }

            // Keeps the acquired locks so that BatchUnlock can release them. Calling this again
            // before BatchUnlock replaces the earlier list.
            m_LockedRecords = result.LockedRecords;
            return true;
        }

	    /// <summary>
	    /// 削除時の、連動マスタメンテナンスです。
        /// </summary>
        /// <remarks>
        /// 例外が発生した場合は false を返し、その他の場合は true を返します。
        /// BCMethodContextの異常は、このメソッドでは考慮しません。
        /// </remarks>
        /// <returns>連動マスタメンテナンスが実行できるかどうか。</returns>
	    public bool ModifyRelationMaster(int allocationBasisId)
	    {
		    // Asks the allocation-pattern component to adjust its entries that refer to this basis
		    // id. The single id is wrapped in a list, and false is passed through as given.
		    var result = BCFactory.Instance.CreateBCAllocationPatternInternal().ModifyEntry_Internal(
                EntryItemType.AllocationBasis, new List<int>() { allocationBasisId }, false);

            if (result.Status == BusinessStatus.Error)
            {
                base.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                BusinessResult.InnerResult = result;
                return false;
            }
		
		    // Success here only means the call did not report Error.
		    return true;
	    }
    
        /// <summary>
        /// リストでバッチロック解除します。
        /// </summary>
        /// <returns>バッチロック解除の成否</returns>
        /// <remarks>
        /// 例外が発生した場合は、BusinessResult にエラーを格納します。
        /// その他の場合は BusinessResult に何も格納しません。
        /// </remarks>
        public bool BatchUnlock()
        {
    	    // 該当無し？
		    if ((m_LockedRecords == null) || (m_LockedRecords.Count == 0))
		    {
			    // Returns true when nothing is locked or the locks were already released, so a
			    // second call after a successful unlock does nothing.
			    return true;
		    }

		    BusinessResult unlockResult = null;

            // Exists stops at the first record whose unlock result is Error. Records after that
            // one are not attempted, and unlockResult then holds that failing result for the error
            // below.
            if (m_LockedRecords.Exists(lockedRecord =>
                {
                    // A new exclusive-record component is created for each record.
                    unlockResult = BCCommonFactory.Instance.CreateBCExclusiveRecord().Unlock(lockedRecord);
                    return unlockResult.Status == BusinessStatus.Error;
                }))
            {
                base.SetConstraintError(unlockResult.ErrorCode.Substring(8, 3), unlockResult.ErrorMessage);
                base.BusinessResult.InnerResult = unlockResult;
                return false;
            }

            // The list is cleared only after every unlock succeeds. On failure the field still
            // holds all records, including the ones already released, and a later call attempts
            // them again.
            m_LockedRecords = null;

            return true;
        }
        #endregion

        #region チェック
        /// <summary>
        /// 登録時のチェックを行います。
        /// </summary>
        /// <returns>BusinessEntityResult オブジェクト</returns>
        public BusinessEntityResult<BEAllocationBasis> ValidateCreateConstraints()
        {
            // 前の制約条件クリア
            Constraints.Clear();

            // パフォーマンス向上のため、Not*String か実例外を先にチェック
            Constraints.Add(new ExceptionConstraintNotNull());
            // The NotNull and Spec checks come before the rules for the individual kinds of basis.
            Constraints.Add(new ExceptionConstraintSpec());

            // The four kind-specific rules each throw when their field is missing. The first rule
            // that fails decides which message is reported.
            Constraints.Add(new ExceptionConstraintKmkId());
            Constraints.Add(new ExceptionConstraintExistsGroupType());
            Constraints.Add(new ExceptionConstraintCalculatedItemId());
            Constraints.Add(new ExceptionConstraintEntryCount());

            // 入力時ロックエンティティのチェックをこの位置に入れること
            Constraints.Add(new ConstraintInputLockEntity(ConstraintCheckType.Register));

            // 制約条件チェック実行
            return (BusinessEntityResult<BEAllocationBasis>)(object)CheckConstraints();
        }

        /// <summary>
        /// 更新時のチェックを行います。
        /// </summary>
        /// <returns>BusinessEntityResult オブジェクト</returns>
        public BusinessEntityResult<BEAllocationBasis> ValidateModifyConstraints()
        {
            // The cast result is used only to build the not-exist and update messages for this
            // record.
            var item = Target as BEAllocationBasis;

            // 前の制約条件クリア
            Constraints.Clear();

            // パフォーマンス向上のため、Not*String か実例外を先にチェック
            Constraints.Add(new ExceptionConstraintNotNull());
            Constraints.Add(new ExceptionConstraintSpec());

            // Update validation starts a lock, then checks that the record exists (code 003) and
            // that it passes the update check (code 004), before running the same field rules used
            // for creation.
            Constraints.Add(new ConstraintBeginLock());
            Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage3("配賦基準", item)));
            Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage3( "配賦基準", item)));
            // Only update validation adds the code check.
            Constraints.Add(new ExceptionConstraintCode());
            Constraints.Add(new ExceptionConstraintKmkId());
            Constraints.Add(new ExceptionConstraintExistsGroupType());
            Constraints.Add(new ExceptionConstraintCalculatedItemId());
            Constraints.Add(new ExceptionConstraintEntryCount());

            // 入力時ロックエンティティのチェックをこの位置に入れること
            Constraints.Add(new ConstraintInputLockEntity(ConstraintCheckType.Register));

            // 制約条件チェック実行
            return (BusinessEntityResult<BEAllocationBasis>)(object)CheckConstraints();
        }

        /// <summary>
        /// 削除時のチェックを行います。
        /// </summary>
        /// <returns>BusinessEntityResult オブジェクト</returns>
        public BusinessResult ValidateEraseConstraints()
        {
            // The cast result is used only for the message text in the existence and update
            // checks.
            var item = Target as BEAllocationBasis;

            // 前の制約条件クリア
            Constraints.Clear();

            // パフォーマンス向上のため、Not*String か実例外を先にチェック
            Constraints.Add(new ExceptionConstraintNotNull());
            Constraints.Add(new ExceptionConstraintSpec());

            // Erase runs the lock, existence and update checks but none of the field rules,
            // because the record's contents are not being saved.
            Constraints.Add(new ConstraintBeginLock());
            Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage3("配賦基準", item)));
            Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage3("配賦基準", item)));

            // The input-lock entity check runs last, with the Erase check type.
            Constraints.Add(new ConstraintInputLockEntity(ConstraintCheckType.Erase));

            // 制約条件チェック実行
            return CheckConstraints();
        }

        /// <summary>
        /// 管理IDの更新時の入力チェックをします。
        /// </summary>
        /// <returns>BusinessEntityResult オブジェクト</returns>
        public BusinessEntityResult<BEAllocationBasis> ValidateChangeCodeConstraints()
        {
            // The cast result is used only to build the not-exist and update messages.
            var item = Target as BEAllocationBasis;

            // 前の制約条件クリア
            Constraints.Clear();

            // パフォーマンス向上のため、Not*String か実例外を先にチェック
            Constraints.Add(new ExceptionConstraintNotNull());
            Constraints.Add(new ExceptionConstraintSpec());

            // Code changes are checked only for lock, existence and update. The field rules are
            // not re-run.
            Constraints.Add(new ConstraintBeginLock());
            Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage3("配賦基準", item)));
            Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage3("配賦基準", item)));

            // 制約条件チェック実行
            return (BusinessEntityResult<BEAllocationBasis>)(object)CheckConstraints();
        }

        /// <summary>
        /// 複数件取得時の入力チェックをします。
        /// </summary>
        /// <returns>BusinessEntityResult オブジェクト</returns>
        public BusinessEntityResult<List<BEAllocationBasis>> ValidateFindConstraints()
        {
            // 前の制約条件クリア
            Constraints.Clear();

            // Find validates only the search condition's specification.
            Constraints.Add(new ExceptionConstraintConditionSpec());

            // 制約条件チェック実行
            return (BusinessEntityResult<List<BEAllocationBasis>>)(object)CheckConstraints();
        }

        /// <summary>
        /// 1件取得時の入力チェックをします。
        /// </summary>
        /// <param name="forUpdate">同時変更チェック時刻を取得するか否か</param>
        /// <returns>BusinessEntityWithLockResult オブジェクト</returns>
        public BusinessEntityWithLockResult<BEAllocationBasis> ValidateGetConstraints(bool forUpdate)
        {
            // 前の制約条件クリア
            Constraints.Clear();

            // A lock is started only when the caller asks for update-ready data.
            if (forUpdate)
            {
                Constraints.Add(new ConstraintBeginLock());
            }

            // Passes false where update and erase pass true, and uses the one-argument not-exist
            // message, which takes no record.
            Constraints.Add(new ConstraintExist(false, "003", ErrorMessageConstraint.GetNotExistMessage1("配賦基準")));

            // 制約条件チェック実行
            return (BusinessEntityWithLockResult<BEAllocationBasis>)(object)CheckConstraints();
        }

        /// <summary>
        /// 件数取得時の入力チェックをします。
        /// </summary>
        /// <returns>BusinessIntResult オブジェクト</returns>
        public BusinessIntResult ValidateGetCountConstraints()
        {
            // 前の制約条件クリア
            Constraints.Clear();

            // Count validation is the same as Find validation: only the condition specification is
            // checked.
            Constraints.Add(new ExceptionConstraintConditionSpec());

            // 制約条件チェック実行
            return (BusinessIntResult)(object)CheckConstraints();
        }

        /// <summary>
        /// 複数件登録の仕様チェックを行います。
        /// </summary>
        /// <returns>org.netリターンコードおよびエラーメッセージが格納されたBusinessResultオブジェクト</returns>
        public BusinessEntityResult<List<BEAllocationBasis>> ValidateBatchCreateConstraints()
        {
            // 前の制約条件クリア
            Constraints.Clear();

            // Batch creation checks Targets, not Target. Each collection rule scans the whole list
            // and reports the first record that fails. For example, if Targets is [A valid, B
            // account-kind with KmkId 0, C same as B], the message names B.
            Constraints.Add(new ExceptionConstraintCollectionNotNull<BEAllocationBasis>());
            Constraints.Add(new ExceptionConstraintCollectionSpec<BEAllocationBasis>());

            // There is no input-lock entity check here, unlike single-record creation.
            Constraints.Add(new ExceptionConstraintCollectionKmkId());
            Constraints.Add(new ExceptionConstraintCollectionExistsGroupType());
            Constraints.Add(new ExceptionConstraintCollectionCalculatedItemId());
            Constraints.Add(new ExceptionConstraintCollectionEntryCount());

            // 制約条件チェック実行
            return (BusinessEntityResult<List<BEAllocationBasis>>)(object)CheckConstraints();
        }
        #endregion

        #region チェッククラス
        /// <summary>仕様チェック(科目Id)</summary>
        private class ExceptionConstraintKmkId : IBusinessConstraint
	    {
            /// <summary>
            /// Targetに科目Idが必須であることをチェックします。
            /// </summary>
            /// <param name="methodContext">業務メソッドコンテキスト</param>
            /// <remarks>
            /// 制約がNGの場合は、例外 TormetoBCException を throw します。
            /// </remarks>
            public void Check(BCMethodContext methodContext)
            {
                // A null Target, or a Target of another type, raises the argument exception
                // instead of a rule failure.
                var item = methodContext.Target as BEAllocationBasis;

                if (item == null)
                {
                    throw new TormetoArgumentException(
                        @"BCMethodContext の Target にセットされた値が BEAllocationBasis 型かどうかを確認してください。");
                }

                // 科目実績の場合、科目Idは必須
                if (AllocationPatternTool.IsAllocationBasisKmk(item.AllocationBasis)
                    && item.KmkId == 0)
                {
                    // Raised at Warning level only for a basis of the account kind whose KmkId is
                    // 0. Bases of other kinds with KmkId 0 pass.
                    throw new TormetoBCException(
                       string.Format(ExceptionErrorMessage_KmkId, item.Code, item.Name), EventLogEntryType.Warning);
                }
            }
        }
    
        /// <summary>仕様チェック(科目Id)(コレクション)</summary>
        private class ExceptionConstraintCollectionKmkId : IBusinessConstraint
	    {
            /// <summary>
            /// Targetに科目Idが必須であることをチェックします。
            /// </summary>
            /// <param name="methodContext">業務メソッドコンテキスト</param>
            /// <remarks>
            /// 制約がNGの場合は、例外 TormetoBCException を throw します。
            /// </remarks>
            public void Check(BCMethodContext methodContext)
            {
                var mc = methodContext as BCAllocationBasisMethodContext;
                // The `as` result is used below, and this `is` test rejects any other context type
                // before it is used.
                if (!(methodContext is BCAllocationBasisMethodContext))
                {
                    throw new TormetoArgumentException(
                        @"想定外の methodContext が渡されました。");
                }

                // List.Find returns the first match in list order, or null when every record
                // passes.
                var findResult = mc.Targets.Find(target =>
                    AllocationPatternTool.IsAllocationBasisKmk(target.AllocationBasis)
                    && target.KmkId == 0);

                if (findResult != null)
                {
                    throw new TormetoBCException(
                        string.Format(ExceptionErrorMessage_KmkId, findResult.Code, findResult.Name),
                        EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>グループ有無チェック</summary>
        private class ExceptionConstraintExistsGroupType : IBusinessConstraint
        {
            /// <summary>
            /// Targetにグループ有無が必須であることをチェックします。
            /// </summary>
            /// <param name="methodContext">業務メソッドコンテキスト</param>
            /// <remarks>
            /// 制約がNGの場合は、例外 TormetoBCException を throw します。
            /// </remarks>
            public void Check(BCMethodContext methodContext)
            {
                var item = methodContext.Target as BEAllocationBasis;

                if (item == null)
                {
                    throw new TormetoArgumentException(
                        @"BCMethodContext の Target にセットされた値が BEAllocationBasis 型かどうかを確認してください。");
                }

                // 集計科目実績の場合、集計グループは必須
                if (AllocationPatternTool.IsAllocationBasisCalculation(item.AllocationBasis)
                    && item.GroupType == 0)
                {
                    // Thrown only when the basis is of the aggregated kind and GroupType is 0.
                    // Other kinds may leave GroupType at 0.
                    throw new TormetoBCException(
                       string.Format(ExceptionErrorMessage_ExistsGroupType, item.Code, item.Name), EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>グループ有無チェック(コレクション)</summary>
        private class ExceptionConstraintCollectionExistsGroupType : IBusinessConstraint
        {
            /// <summary>
            /// Targetにグループ有無が必須であることをチェックします。
            /// </summary>
            /// <param name="methodContext">業務メソッドコンテキスト</param>
            /// <remarks>
            /// 制約がNGの場合は、例外 TormetoBCException を throw します。
            /// </remarks>
            public void Check(BCMethodContext methodContext)
            {
                var mc = methodContext as BCAllocationBasisMethodContext;
                if (!(methodContext is BCAllocationBasisMethodContext))
                {
                    throw new TormetoArgumentException(
                        @"想定外の methodContext が渡されました。");
                }

                var findResult = mc.Targets.Find(target =>
                    AllocationPatternTool.IsAllocationBasisCalculation(target.AllocationBasis)
                    && target.GroupType == 0);
                // Null means no record in Targets is of the aggregated kind with GroupType 0.
                if (findResult != null)
                {
                    throw new TormetoBCException(
                        string.Format(ExceptionErrorMessage_ExistsGroupType, findResult.Code, findResult.Name),
                        EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>仕様チェック(実績計算項目Id)</summary>
        private class ExceptionConstraintCalculatedItemId : IBusinessConstraint
        {
            /// <summary>
            /// Targetに実績計算項目Idが必須であることをチェックします。
            /// </summary>
            /// <param name="methodContext">業務メソッドコンテキスト</param>
            /// <remarks>
            /// 制約がNGの場合は、例外 TormetoBCException を throw します。
            /// </remarks>
            public void Check(BCMethodContext methodContext)
            {
                var item = methodContext.Target as BEAllocationBasis;

                if (item == null)
                {
                    throw new TormetoArgumentException(
                        @"BCMethodContext の Target にセットされた値が BEAllocationBasis 型かどうかを確認してください。");
                }

                // 実績計算項目の場合、実績計算項目Idは必須
                if (AllocationPatternTool.IsAllocationBasisCalculatedItem(item.AllocationBasis)
                    && item.AllocationCalculatedItemId == 0)
                {
                    // Thrown only for the calculated-item kind with AllocationCalculatedItemId 0.
                    throw new TormetoBCException(
                       string.Format(ExceptionErrorMessage_CalculatedItemId, item.Code, item.Name), EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>仕様チェック(実績計算項目Id)(コレクション)</summary>
        private class ExceptionConstraintCollectionCalculatedItemId : IBusinessConstraint
        {
            /// <summary>
            /// Targetに実績計算項目Idが必須であることをチェックします。
            /// </summary>
            /// <param name="methodContext">業務メソッドコンテキスト</param>
            /// <remarks>
            /// 制約がNGの場合は、例外 TormetoBCException を throw します。
            /// </remarks>
            public void Check(BCMethodContext methodContext)
            {
                var mc = methodContext as BCAllocationBasisMethodContext;
                if (!(methodContext is BCAllocationBasisMethodContext))
                {
                    throw new TormetoArgumentException(
                        @"想定外の methodContext が渡されました。");
                }

                // Finds the first record of the calculated-item kind whose calculated-item id is
                // 0.
                var findResult = mc.Targets.Find(target =>
                    AllocationPatternTool.IsAllocationBasisCalculatedItem(target.AllocationBasis)
                    && target.AllocationCalculatedItemId == 0);

                if (findResult != null)
                {
                    throw new TormetoBCException(
                        string.Format(ExceptionErrorMessage_CalculatedItemId, findResult.Code, findResult.Name),
                        EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>
        /// 仕様チェック(配賦基準内容の件数)
        /// </summary>
        private class ExceptionConstraintEntryCount : IBusinessConstraint
        {
            /// <summary>
            /// Targetに配賦基準内容の1件以上を指定していることをチェックします。
            /// </summary>
            /// <param name="methodContext">業務メソッドコンテキスト</param>
            /// <remarks>
            /// 制約がNGの場合は、例外 TormetoBCException を throw します。
            /// </remarks>
            public void Check(BCMethodContext methodContext)
            {
                var item = methodContext.Target as BEAllocationBasis;

                if (item == null)
                {
                    throw new TormetoArgumentException(
                        @"BCMethodContext の Target にセットされた値が BEAllocationBasis 型かどうかを確認してください。");
                }

                // 内容をチェック
                if (item.AllocationBasisEntryList == null ||
                    item.AllocationBasisEntryList.Count == 0)
                {
                    // Both a null list and an empty list fail, so every basis needs at least one
                    // entry.
                    throw new TormetoBCException(
                       string.Format(ExceptionErrorMessage_EntryCount, item.Code, item.Name), EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>
        /// 仕様チェック(配賦基準内容の件数)(コレクション)
        /// </summary>
        private class ExceptionConstraintCollectionEntryCount : IBusinessConstraint
        {
            /// <summary>
            /// Targetに配賦基準内容の1件以上を指定していることをチェックします。
            /// </summary>
            /// <param name="methodContext">業務メソッドコンテキスト</param>
            /// <remarks>
            /// 制約がNGの場合は、例外 TormetoBCException を throw します。
            /// </remarks>
            public void Check(BCMethodContext methodContext)
            {
                var mc = methodContext as BCAllocationBasisMethodContext;
                if (!(methodContext is BCAllocationBasisMethodContext))
                {
                    throw new TormetoArgumentException(
                        @"想定されていない型のMethodContextが渡されました。");
                }

                // Finds the first record whose entry list is null or empty. Its Code and Name fill
                // the message.
                var addItem = mc.Targets.Find(target =>
                    target.AllocationBasisEntryList == null ||
                    target.AllocationBasisEntryList.Count == 0);
                if (addItem != null)
                {
                    throw new TormetoBCException(
                    string.Format(ExceptionErrorMessage_EntryCount, addItem.Code, addItem.Name), EventLogEntryType.Warning);
                }
            }
        }
        #endregion

        #region ロック判定
        /// <summary>
        /// 配賦基準用のkmkId/buIdロック判定をして、coverEntityします。
        /// </summary>
        /// <param name="entity">値が格納された業務エンティティオブジェクト</param>
        protected override void CheckMasterLockCore(IKmkMasterLock entity)
        {
            // MasterLocks is loaded on first use. If loading fails, the method returns and leaves
            // the entity's lock types and name as they were.
            if (MasterLocks == null)
            {
                if (!RetrieveMasterLocks())
                {
                    return;                
                }
            }

            var item = entity as BEAllocationBasis;
            if (item == null)
            {
                throw new TormetoArgumentException("想定されていない型の IKmkMasterLock が渡されました。");
            }

            // Direct account id takes precedence. The calculated-item path runs only when KmkId is
            // 0 or negative. For example, with KmkId 12 and calculated item 5, only account 12 is
            // checked.
            HashSet<int> kmkIdHashSet = new HashSet<int>();
            if (item.KmkId > 0)
            {
                kmkIdHashSet.Add(item.KmkId);
            }
            else if (item.AllocationCalculatedItemId > 0)
            {
                // When no dictionary is loaded yet, it is loaded for this item's calculated-item
                // id alone.
                if (AllocationCalculatedItemDictionary == null)
                {
                    if (!RetrieveAllocationCalculatedItem(new List<int>()
                        {
                            item.AllocationCalculatedItemId
                        }))
                    {
                        return;
                    }
                }

                BEAllocationCalculatedItem allocationCalculatedItem;
                // If the id is not in the dictionary, the set stays empty and the method returns
                // at the count check below.
                if (AllocationCalculatedItemDictionary.TryGetValue(
                    item.AllocationCalculatedItemId, out allocationCalculatedItem))
                {
                    // ロックしかしないので、HashSetのDistinct化は不要（もともと一意であるべき）
                    kmkIdHashSet = new HashSet<int>(
                        allocationCalculatedItem.AllocationCalculatedItemEntryList.Select(
                            target => target.KmkId));
                }
            }

            // When there are no accounts to compare, no lock is applied and CoverEntity is not
            // called either.
            if (kmkIdHashSet.Count == 0)
            {
                return;
            }

            MasterLocks.ForEach(
                maserLock =>
                {
                    if (kmkIdHashSet.Contains(maserLock.LockKmkId))
                    {
                        // The lock type is raised only when the current value orders below the
                        // lock's type, so after the loop KmkLockType holds the highest type among
                        // the matching locks, or its starting value if that was already higher.
                        if (item.KmkLockType.CompareTo(maserLock.LockType) == -1)
                        {
                            item.KmkLockType = maserLock.LockType;
                        }
                    }

                });

            // Blanks the name and kana if the result reached Locked.
            CoverEntity(item);
        }

        /// <summary>
        /// 配賦基準用のkmkId/buIdロック判定をして、coverEntityします。
        /// </summary>
        /// <param name="entity">値が格納された業務エンティティオブジェクト</param>
        protected override void CheckMasterLockCore(IBuMasterLock entity)
        {
            // Same first-use loading as the account override. A failed load leaves the entity
            // untouched.
            if (MasterLocks == null)
            {
                if (!RetrieveMasterLocks())
                {
                    return;                
                }
            }

            var item = entity as BEAllocationBasis;
            if (item == null)
            {
                throw new TormetoArgumentException("想定されていない型の IBuMasterLock が渡されました。");
            }

            // ロックしかしないので、HashSetのDistinct化は不要（もともと一意であるべき）
            var buIdHashSet = new HashSet<int>(item.AllocationBasisEntryList.Select(target => target.BuId));

            // Unlike the account path, there is no early return for an empty set, so CoverEntity
            // always runs here. It can still blank the name if KmkLockType was already Locked.
            MasterLocks.ForEach(
                maserLock =>
                {
                    if (buIdHashSet.Contains(maserLock.LockBuId))
                    {
                        // As with the account override, BuLockType keeps the highest type among
                        // locks whose business-unit id matches an entry.
                        if (item.BuLockType.CompareTo(maserLock.LockType) == -1)
                        {
                            item.BuLockType = maserLock.LockType;
                        }
                    }

                });

            // Blanks the name and kana when either lock type is Locked.
            CoverEntity(item);
        }

        /// <summary>
        /// マスタロックに何かしらひっかかれば、名称・カナをクリアします。
        /// </summary>
        /// <param name="entity">対象エンティティ</param>
	    private void CoverEntity(BEAllocationBasis entity)
	    {
            // Either an account Locked or a BU Locked hides the name and kana. Weaker lock types
            // leave them visible.
            if (entity.KmkLockType == MasterLockType.Locked || entity.BuLockType == MasterLockType.Locked)
            {
                // The entity passed in is changed in place, so the caller sees the blank name and
                // kana directly.
                entity.Name = string.Empty;
                entity.Kana= string.Empty;
            }
	    }		
	    #endregion
    }
}
