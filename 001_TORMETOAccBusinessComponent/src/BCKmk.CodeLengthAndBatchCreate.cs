/*
 * Changes how account codes are stored (their length and zero fill) and then writes change logs,
 * refreshes the cash-flow and financing settings from the company's default attribute pattern,
 * creates accounts in bulk and updates their head/branch office IDs. Each modifying method follows
 * the same order: build a result and a BCKmkMethodContext, register constraints, take the timed
 * "Kmk" lock, check the constraints, call the data access layer, and call Unlock on success.
 * Database unique-key and foreign-key violations are turned into constraint errors on the context.
 * Unknown constraint names are rethrown unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// 勘定科目ビジネスコンポーネントです。
	/// </summary>
	/// <remarks>
	/// 公開メソッドはデータアクセスコンポーネントの具象クラスを直接参照してはならない。
	/// 公開メソッドはスーパートランザクション属性をデフォルトの不可でなく、必ずコーディングすること。
	/// 公開メソッドはデータアクセスコンポーネントのSelect()またはFind()を直接利用しない。
	/// 公開メソッドは自らが知らない入力変数値を設定してはならない。
	/// 公開メソッドはちょうど一つのビジネスエンティティを生成し、パラメータ検査関数に渡さなければならない。
	/// 公開メソッドはインスタンスフィールド変数を使用してはならない。
	/// 公開メソッド実行中にビジネスコンポーネント間通信を行ってはならない。
	/// </remarks>
	public partial class BCKmk : ContextBoundObject, IBCKmkInternal, IBCKmk
	{
        #region コード長調整

        /// <summary>
        /// コードを初期化し、桁数を調整します。
        /// </summary>
        /// <param name="codeLength">コードの桁数を指定します。</param>
        /// <param name="fillZero">ゼロフィルするかどうかを指定します。</param>
        /// <param name="underDigits">内部補修桁数を指定します。</param>
        [MethodException(VerbType = ExceptionVerbType.Modify, ErrCode = ErrCode + "611900")]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessResult InitializeCode(int codeLength, bool fillZero, int underDigits)
        {
            BusinessResult result = new BusinessResult();

            // The context is bound to this result and collects the constraint outcome. Only
            // codeLength and underDigits are stored on it for the checks below; fillZero is passed
            // straight to the update calls.
            BCKmkMethodContext methodContext = new BCKmkMethodContext(result);
            methodContext.MethodCode = MethodCode_InitializeCode;
            methodContext.CodeLength = codeLength;
            methodContext.UnderDigits = underDigits;

            // 排他ロックの取得有無検査
            methodContext.Constraints.Add(new ConstraintBeginAllLocks());
            //内部補修桁数
            methodContext.Constraints.Add(new ExceptionConstraintUnderDigits());
            // コード桁数設定値が不正値
            methodContext.Constraints.Add(new ExceptionConstraintKmkCodeLengthSetting());

            #region 時限排他

            // The lock is taken before CheckConstraints because ConstraintBeginAllLocks, added
            // first, tests whether the exclusive locks are held.
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Kmk");  // 時限排他ロック

            #endregion

            // The checked result replaces the one created above, so on success the method returns
            // whatever CheckConstraints produced.
            result = methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            #region コード長調整

            // 基本情報補助桁数を変更する
            AccBusinessResult iResult = BCFactory.Instance.CreateBCCompInternal().ChangeCodeLength_Internal(ChangeCodeLengthType.Kmk, codeLength, fillZero);
            // The company-level code length is changed before any account row is touched. If that
            // fails, the three characters of its error code from index 8 become this method's
            // constraint code. For an 11-character code that is its last three characters. The
            // inner result is kept as InnerResult.
            if (iResult.Status == BusinessStatus.Error)
            {
                //補助科目桁数変更時、関連が登録されている場合
                methodContext.SetConstraintError(iResult.ErrorCode.Substring(8, 3), iResult.ErrorMessage);
                //勘定科目のエラーを親のビジネスコンポーネントから子のビジネスコンポーネントにスローできるようにする。
                result.InnerResult = iResult;
                return result;
            }


            // Shortening or padding codes can make two rows collide on a unique key. The catch
            // below maps the key name to a constraint error instead of letting the exception
            // escape.
            try
            {
                // データの更新
                DAKmk daKmk = DAFactory.Instance.CreateDAKmk();
                daKmk.AdjustCodeLengthFillZero(codeLength, underDigits, fillZero);
            }
            catch (DuplicateKeyConstraintException ex)
            {
                // 親の勘定科目が補助科目化された場合
                ConstraintUnique cu = null;
                // "001" reports a clash on the code and "008" a clash on the extended code, both
                // within the same income type.
                switch (ex.Constraint)
                {
                    case "UK_Kmk_Code_IncomeType":
                        cu = new ConstraintUnique("001", ErrorMessageConstraint.GetUniqueCodeMessage2(Info, "桁数を変更"));
                        break;
                    case "UK_Kmk_ExtendedCode_IncomeType":
                        cu = new ConstraintUnique("008", ErrorMessageConstraint.GetUniqueExtendedCodeMessage2(Info, "桁数を変更"));
                        break;
                    default:
                        // A bare throw rethrows the exception with its original stack trace for
                        // any key this method does not map.
                        throw;
                }

                return methodContext.SetConstraintError(cu);
            }

            #endregion

            // The lock is released only on this successful path.
            methodContext.Unlock();

            return result;

        }

        #endregion

        #region 科目コード一括変更に伴うコード長調整

        /// <summary>
        /// 科目コード一括再設定に伴う科目コードの長さ調整。
        /// </summary>
        /// <param name="codeLength">科目コードの長さ。</param>
        [MethodException(VerbType = ExceptionVerbType.Modify, ErrCode = ErrCode + "612900")]
        [TransactionSupport(TransactionMode.Required)]
        BusinessResult IBCKmkInternal.AdjustCodeLength_Internal(int codeLength)
        {
            BusinessResult result = new BusinessResult();

            BCKmkMethodContext methodContext = new BCKmkMethodContext(result);
            methodContext.MethodCode = MethodCode_AdjustCodeLength;

            // 排他ロックの取得有無検査
            methodContext.Constraints.Add(new ConstraintBeginAllLocks());

            #region 時限排他

            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Kmk");  // 時限排他ロック

            #endregion

            result = methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            DAKmk da = DAFactory.Instance.CreateDAKmk();
            // This snapshot of every account before the length change is what the change log
            // compares against after the update.
            List<BEKmk> beOldKmkList = da.Select(null);

            #region コード長調整

            // The length is always adjusted here with no internal digits (0) and with zero fill
            // on. Only codeLength comes from the caller.
            try
            {
                // データの更新
                da.AdjustCodeLengthFillZero(codeLength, 0, true);
            }
            catch (DuplicateKeyConstraintException ex)
            {
                // 親の勘定科目が補助科目化された場合
                ConstraintUnique cu = null;
                switch (ex.Constraint)
                {
                    case "UK_Kmk_Code_IncomeType":
                        cu = new ConstraintUnique("001", ErrorMessageConstraint.GetUniqueCodeMessage2(Info, "桁数を変更"));
                        break;
                    case "UK_Kmk_ExtendedCode_IncomeType":
                        cu = new ConstraintUnique("008", ErrorMessageConstraint.GetUniqueExtendedCodeMessage2(Info, "桁数を変更"));
                        break;
                    default:
                        throw;
                }

                return methodContext.SetConstraintError(cu);
            }

            #endregion

            #region マスタ変更ログ登録

            // The rows are re-read after the update so each new code can be paired with its old
            // code by Id.
            List<BEKmk> beNewKmkList = da.Select(null);

            // Old rows are keyed by Id, so pairing an old row with a new one is a single lookup
            // per row.
            Dictionary<int, BEKmk> sourceDic = beOldKmkList.ToDictionary(source => source.Id);

            // The database collation is fetched so that code comparisons below follow the same
            // equality rules as the database.
            BusinessResult<DatabaseCollationType> resultCollate = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(null);
            DatabaseCollationType collationType = resultCollate.BusinessValue;

            List<BEMasterLog> masterLogList = new List<BEMasterLog>();

            beNewKmkList.ForEach(target =>
            {
                BEKmk source;
                // Rows with no pre-update counterpart are skipped and get no log entry.
                if (!sourceDic.TryGetValue(target.Id, out source)) return;
                // Codes that compare equal under the database collation are treated as unchanged,
                // so only real code changes are logged.
                if (StringTool.Equals(target.Code, source.Code, collationType)) return;

                // Each changed account yields one Revise entry of kind Code, holding the old and
                // new code, name and formal name. The parent codes are left empty.
                BEMasterLog masterLog = new BEMasterLog()
                {
                    Kind = MasterLogKind.Code,
                    Type = MasterLogType.Revise,
                    NewCode = target.Code,
                    NewName = target.Name,
                    NewFormalName = target.FormalName,
                    NewParentCode = string.Empty,
                    OldCode = source.Code,
                    OldName = source.Name,
                    OldFormalName = source.FormalName,
                    OldParentCode = string.Empty
                };

                masterLogList.Add(masterLog);
            });

            // The log component is called only when at least one code changed, so an adjustment
            // that changes nothing writes no log.
            if (masterLogList.Count > 0)
            {
                BusinessResult iResult = BCFactory.Instance.CreateBCMasterLogInternal().Create_Internal(masterLogList, true);

                // Here the whole error code from index 8 onward becomes the constraint code, not
                // just three characters as in InitializeCode.
                if (iResult.Status == BusinessStatus.Error)
                {
                    //勘定科目マスタ変更ログに登録できない場合
                    methodContext.SetConstraintError(iResult.ErrorCode.Substring(8), iResult.ErrorMessage);
                    //勘定科目マスタ変更ログのエラーを親のビジネスコンポーネントから子のビジネスコンポーネントにスローできるようにする。
                    result.InnerResult = iResult;
                    return result;
                }
            }

            #endregion

            // The lock is released only after both the code update and the change log have
            // succeeded.
            methodContext.Unlock();

            return result;
        }

        #endregion
        #region キャッシュフロー設定

        /// <summary>
        /// キャッシュフロ項目更新メソッド
        /// </summary>
        [MethodException(VerbType = ExceptionVerbType.Modify, ErrCode = ErrCode + "918900")]
        [TransactionSupport(TransactionMode.Required)]
        AccBusinessResult IBCKmkInternal.UpdateCF_Internal()
        {
            AccBusinessResult result = new AccBusinessResult();

            BCKmkMethodContext methodContext = new BCKmkMethodContext(result);
            methodContext.MethodCode = MethodCode_UpdateCf;
            methodContext.Constraints.Add(new ConstraintBeginAllLocks());

            #region 時限排他
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Kmk");   // 時限排他ロック

            // 勘定科目更新処理
            result = (AccBusinessResult)methodContext.CheckConstraints();
            // On a failed check, the name of the user holding the account master lock is copied
            // onto the result so the caller can report who blocks the update.
            if (result.Status == BusinessStatus.Error)
            {
                // 勘定科目マスタ更新制限ロック取得ユーザ名を格納する
                result.ExclusiveLockUser = methodContext.ExclusiveLockUser;
                return result;
            }
            #endregion

            // The company record supplies DefaultKmkAttributePattern. If it cannot be loaded, the
            // method returns without updating.
            if (!methodContext.RetrieveComp())
                return result;

            //更新
            // データの更新
            DAKmk daKmk = DAFactory.Instance.CreateDAKmk();
            // Cash-flow settings for the accounts are rewritten according to the company's default
            // attribute pattern.
            daKmk.UpdateCfSetting(methodContext.Comp.DefaultKmkAttributePattern);

            methodContext.Unlock(); // ロック解除
            return result;
        }
        #endregion

        #region 資金繰項目更新

        /// <summary>
        /// 資金繰項目更新メソッド
        /// </summary>
        [MethodException(VerbType = ExceptionVerbType.Modify, ErrCode = ErrCode + "919900")]
        [TransactionSupport(TransactionMode.Required)]
        AccBusinessResult IBCKmkInternal.UpdateFinancing_Internal()
        {
            AccBusinessResult result = new AccBusinessResult();

            BCKmkMethodContext methodContext = new BCKmkMethodContext(result);
            methodContext.MethodCode = MethodCode_UpdateFinancing;
            methodContext.Constraints.Add(new ConstraintBeginAllLocks());

            #region 時限排他
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Kmk");   // 時限排他ロック

            // 勘定科目更新処理
            result = (AccBusinessResult)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                // 勘定科目マスタ更新制限ロック取得ユーザ名を格納する
                result.ExclusiveLockUser = methodContext.ExclusiveLockUser;
                return result;
            }
            #endregion

            // As in UpdateCF_Internal, the company record must be loaded first because its default
            // attribute pattern drives the update.
            if (!methodContext.RetrieveComp())
                return result;

            //更新
            // データの更新
            DAKmk daKmk = DAFactory.Instance.CreateDAKmk();
            // Financing item IDs are rewritten for the default attribute pattern.
            daKmk.UpdateFinancingId(methodContext.Comp.DefaultKmkAttributePattern);

            methodContext.Unlock(); // ロック解除

            return result;
        }

        #endregion

        #region 一括作成

        #region Internalメソッド

        /// <summary>
        /// 一括作成を実行します。
        /// </summary>
        /// <param name="beComp">会社ビジネスエンティティを指定します。</param>
        /// <param name="beKmkList">一括作成対象コレクションを指定します。</param>
        /// <remarks>
        /// 外部定数・外部変数連携区分に連携有の科目属性を持つものは、新規には作成できない。
        /// </remarks>
        /// <returns>一括作成結果ビジネスエンティティ。</returns>
        [MethodException(VerbType = ExceptionVerbType.Create, ErrCode = ErrCode + "601900")]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BEKmk>> IBCKmkInternal.BatchCreate_Internal(BEComp beComp, List<BEKmk> beKmkList)
        {
            BusinessEntityResult<List<BEKmk>> result = new BusinessEntityResult<List<BEKmk>>();

            BCKmkMethodContext methodContext = new BCKmkMethodContext(result);
            // The whole list is set as Targets for the collection-level checks. Each item is later
            // set one at a time as Target for the per-item checks.
            methodContext.Targets = beKmkList;
            methodContext.MethodCode = MethodCode_BatchCreate;
            methodContext.Comp = beComp;

            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEKmk>());
            methodContext.Constraints.Add(new ExceptionConstraintCollectionSpec<BEKmk>());

            #region 時限排他

            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Kmk");  // 時限排他ロック

            #endregion

            // Only the list itself is checked here, for null and for its collection spec. The
            // per-account rules are checked after the lookup data is loaded.
            BusinessResult checkResult = methodContext.CheckConstraints();
            if (checkResult.Status == BusinessStatus.Error)
            {
                return result;
            }

            #region データ取得

            // Lookup data (tax, attributes, existing accounts, cash-flow and financing items) is
            // loaded onto the context. The loop of short-circuiting ORs stops at the first lookup
            // that fails.
            if (!methodContext.RetrieveUnrelatedConsumptionTax()
                || !methodContext.RetrieveKmkAttributeDic()
                || !methodContext.RetrieveKmkDic()
                || !methodContext.RetrieveCashFlowItemDic()
                || !methodContext.RetrieveFinancingItemDic())
            {
                return result;
            }

            #endregion

            // 科目と補助科目区分の関連付けに必要な並び順に並び替える
            beKmkList.Sort(CompareKmkConnection); // 行削除不可のため先に並び順を行う

            // ビジネスエンティティの科目属性設定（科目属性設定を含めたビジネスルール検査を行うため、ここでの科目属性設定は不要）
            methodContext.Constraints.Clear();
            // The collection constraints are cleared and replaced with per-account rules.
            // Otherwise every item check would also re-run the list checks.
            methodContext.Constraints.Add(new ExceptionConstraintKmkCodeLength());
            methodContext.Constraints.Add(new ExceptionConstraintKmkCodeNumberCodeLength());
            methodContext.Constraints.Add(new ExceptionConstraintConstantVariableCostMode());
            methodContext.Constraints.Add(new ExceptionConstraintCFSetting());
            methodContext.Constraints.Add(new ExceptionConstraintFinancingSetting());
            methodContext.Constraints.Add(new ExceptionConstraintGenYokinTaxClass());
            methodContext.Constraints.Add(new ConstraintConnectionKmkSetting());

            // Exists stops at the first account whose checks fail. Accounts before it have already
            // been modified and may already be in KmkDic.
            if (beKmkList.Exists(target =>
            {
                methodContext.Target = target;

                // These are cleared per account so values from the previous account cannot leak
                // into this account's checks. After a passing check the code reads
                // TargetAttribute, so it relies on the checks filling it in.
                methodContext.TargetAttribute = null;
                methodContext.ConnectionKmk = null;

                checkResult = methodContext.CheckConstraints();

                if (checkResult.Status == BusinessStatus.Error) return true;
                // An empty or null extended code defaults to the account's code.
                if (string.IsNullOrEmpty(target.ExtendedCode)) target.ExtendedCode = target.Code;

                // UseMode is false only when the company does not use production-cost accounts and
                // the account's attribute is in the CostProductionNo90 group. Every other account
                // is created in use.
                if (!methodContext.Comp.ProductionCostKmkMode
                    && methodContext.TargetAttribute.IsGroupType(KmkAttributeGroupType.CostProductionNo90))
                {
                    target.UseMode = false;
                }
                else
                {
                    target.UseMode = true;
                }

                // Registering each checked account in KmkDic lets later accounts in the same batch
                // find it, for example as a connected account. The sort above puts referenced
                // accounts first.
                if (target.Id != 0) methodContext.KmkDic.Add(target.Id, target); // 相互同時作成を考慮

                return false;
            }))
            {
                return result;
            }

            List<BEKmk> beKmkListResult = null;

            try
            {
                // データの更新
                DAKmk da = DAFactory.Instance.CreateDAKmk();
                // The sameCodeCount output is not used by this method.
                beKmkListResult = da.BatchInsert(beKmkList, out int sameCodeCount);
            }
            catch (DuplicateKeyConstraintException ex)
            {
                // 同名の科目が存在する場合
                ConstraintUnique cu = null;
                // The unique-key mapping is the same as for the length change, but the message
                // names the batch-create operation.
                switch (ex.Constraint)
                {
                    case "UK_Kmk_Code_IncomeType":
                        cu = new ConstraintUnique("001", ErrorMessageConstraint.GetUniqueCodeMessage2(Info, "一括作成"));
                        break;
                    case "UK_Kmk_ExtendedCode_IncomeType":
                        cu = new ConstraintUnique("008", ErrorMessageConstraint.GetUniqueExtendedCodeMessage2(Info, "一括作成"));
                        break;
                    default:
                        throw;
                }

                return (BusinessEntityResult<List<BEKmk>>)methodContext.SetConstraintError(cu);
            }
            catch (ReferenceConstraintException ex)
            {
                ConstraintReferenceTo cf = null;
                // Each foreign key is mapped to error "007", with a message naming the master
                // table the missing reference belongs to. The debit and credit keys share one
                // message.
                switch (ex.Constraint)
                {
                    case "FK_Kmk_DrTaxClassId":
                    case "FK_Kmk_CrTaxClassId":
                        cf = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "税区分"));
                        break;
                    case "FK_Kmk_HsId":
                        cf = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "本社支社情報"));
                        break;
                    case "FK_Kmk_ConnectionKmkId":
                        cf = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "関連科目"));
                        break;
                    case "FK_Kmk_DrCfDirectId":
                    case "FK_Kmk_CrCfDirectId":
                    case "FK_Kmk_DrCfIndirectId":
                    case "FK_Kmk_CrCfIndirectId":
                    case "FK_Kmk_PlCfIndirectId":
                        cf = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "キャッシュ・フロー集計情報"));
                        break;
                    case "FK_Kmk_DrFinancingId":
                    case "FK_Kmk_CrFinancingId":
                        cf = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "資金繰実績集計情報"));
                        break;
                    default:
                        throw;
                }

                return (BusinessEntityResult<List<BEKmk>>)methodContext.SetConstraintError(cf);
            }

            // The inserted rows are reloaded through Find, in chunks of at most 2000 IDs per IN
            // query, using the default attribute pattern. The result therefore carries the full
            // stored state.
            List<BEKmk> reloadKmkList = new List<BEKmk>();
            BEKmkCondition beCondition = null;
            beKmkListResult.ForEach(target =>
            {
                // A new condition is started lazily, both for the first ID and again after each
                // full chunk.
                if (beCondition == null)
                {
                    beCondition = new BEKmkCondition();
                    beCondition.Pattern = methodContext.Comp.DefaultKmkAttributePattern;
                    beCondition.IdOperator = WhereQueryOperator.In;
                }

                beCondition.IdCollection.Add(target.Id);

                // With 4500 inserted rows, Find runs when the 2000th and the 4000th IDs are added.
                // The remaining 500 are fetched after the loop.
                if (beCondition.IdCollection.Count == 2000)
                {
                    BusinessEntityResult<List<BEKmk>> kmkResult = Find(beCondition);
                    reloadKmkList.AddRange(kmkResult.Target);

                    beCondition = null;
                }
            });

            // This flushes a final partial chunk. If the count is an exact multiple of 2000, or
            // the list is empty, the condition is null and nothing more is fetched.
            if (beCondition != null)
            {
                BusinessEntityResult<List<BEKmk>> kmkResult = Find(beCondition);
                reloadKmkList.AddRange(kmkResult.Target);
            }

            // The returned list follows chunk order, concatenating whatever Find returns for each
            // chunk.
            result.Target = reloadKmkList;

            return result;
        }

        #endregion

        #endregion

        #region 法人以外の科目の本支社IDを学校法人の科目の本支社IDで更新する

        /// <summary>
        /// 法人以外の科目の本支社IDを学校法人の科目の本支社IDで更新します。
        /// </summary>
        /// <param name="beKmkList">科目ビジネスエンティティリストを指定します。</param>
        [MethodException(VerbType = ExceptionVerbType.Modify, ErrCode = ErrCode + "920900")]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BEKmk>> IBCKmkInternal.UpdateOrgID_Internal(List<BEKmk> beKmkList)
        {
            // Target starts as an empty list, so the early return below still gives callers a
            // non-null list.
            BusinessEntityResult<List<BEKmk>> result = new BusinessEntityResult<List<BEKmk>> { Target = new List<BEKmk>() };

            //科目ビジネスエンティティが存在しないか科目数が0の場合は処理を抜ける
            if (beKmkList == null || beKmkList.Count == 0)
                return result;

            // The data access layer updates all accounts in one batch, and its returned list
            // becomes the result target.
            result.Target = DAFactory.Instance.CreateDAKmk().BatchUpdateOrgId(beKmkList);

            return result;

        }

        #endregion
    }
}
