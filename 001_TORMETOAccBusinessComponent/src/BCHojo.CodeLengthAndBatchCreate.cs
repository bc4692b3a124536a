/*
 * Maintains the records handled by BCHojo in bulk. It can rewrite their codes to a new length and
 * log each code that changed, reset a CF id from the company's default pattern, report whether
 * rows that reference CF entries exist, insert a batch of new records, and update an organisation
 * id for many rows. Most of the mutating methods share one pattern: build a BCHojoMethodContext
 * over a fresh result, add constraints, take the "Hojo" sync lock, run CheckConstraints, then stop
 * and return at the first step that reports an error. The caller therefore reads failures from the
 * result's status. Database unique-key and foreign-key violations from DAHojo are turned into
 * constraint errors by constraint name, and any name not listed is rethrown. BatchCreate_Internal
 * is a thin entry into BatchCreateCore, which can also take preloaded account and record lists.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using TORMETO.Acc.BusinessComponent;
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.Acc.DataAccess;
    using TORMETO.BaseFramework;
    using TORMETO.BaseFramework.BusinessComponent;
    using TORMETO.BusinessComponent.Services;

    /// <summary>
    /// 補助科目のコンポーネントを表します。
    /// </summary>
    public partial class BCHojo : ContextBoundObject, IBCHojo, IBCHojoInternal
    {
        #region AdjustCodeLength

        /// <summary>
        /// 補助科目のコードの桁数を調整する。
        /// </summary>
        /// <param name="codeLength">変更する桁数</param>
        /// <returns>ビジネス例外結果</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = "BCHJO612900")]
        [TORMETO.BaseFramework.TransactionSupport(TransactionMode.Required)]
        BusinessResult IBCHojoInternal.AdjustCodeLength_Internal(int codeLength)
        {
            BusinessResult businessResult = new BusinessResult();
            BCHojoMethodContext methodContext = new BCHojoMethodContext(businessResult);
            methodContext.MethodCode = MethodCode_AdjustCodeLength;
            methodContext.CodeLength = codeLength;
            // Both constraints are evaluated together by CheckConstraints, which is called only
            // after the sync lock below is taken, so the exclusive check runs while the lock is
            // held.
            methodContext.Constraints.Add(new ConstraintBeginAllLocks());
            methodContext.Constraints.Add(new ConstraintUniqueAdjustHojoCodeLength());

            // 同期ロックをかける
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Hojo");

            // コンストレイントチェックを行う(排他)
            businessResult = methodContext.CheckConstraints();
            // On a failed check the constraint result is returned before any row is read or
            // rewritten.
            if (businessResult.Status == BusinessStatus.Error) return businessResult;

            // コードの桁数を変更
            DAHojo daHojo = DAFactory.Instance.CreateDAHojo();

            // 変更前の補助科目リスト取得
            List<BEHojo> beforeHojoList = daHojo.Select(null);

            // The list read just above is the only copy of the old codes. It must be taken before
            // AdjustCodeLengthFillZero runs, because the comparison further down pairs it with the
            // rewritten rows by Id.
            try
            {
                // The rewrite can make two rows equal under a unique key. The database reports
                // this as DuplicateKeyConstraintException, which is caught below instead of
                // escaping.
                daHojo.AdjustCodeLengthFillZero(codeLength);
            }
            catch (DuplicateKeyConstraintException ex)
            {
                ConstraintUnique constraintUnique;
                // Both unique keys that are handled map to the same error number and message. The
                // caller is told the length change caused a collision, not which key collided.
                switch (ex.Constraint)
                {
                    case "UK_HojoUnion_Code_Name":               // 一意制約_補助科目_コード_名称
                        constraintUnique = new ConstraintUnique("526", ErrorMessage_ChengeCodeLengthCommonHojo);
                        break;
                    case "UK_HojoUnion_ExtendedCode_Name":       // 一意制約_補助科目_拡張コード_名称
                        constraintUnique = new ConstraintUnique("526", ErrorMessage_ChengeCodeLengthCommonHojo);
                        break;
                    // その他の制約エラーは上位へスローする
                    default:
                        // A bare throw rethrows the same exception object, keeping its stack trace
                        // for the layer above.
                        throw;
                }
                // エラー番号を設定してbusinessResultを返す
                return methodContext.SetConstraintError(constraintUnique);
            }

            // 変更後の補助科目リスト取得
            List<BEHojo> afterHojoList = daHojo.Select(null);

            // 変更前後の補助科目を補助科目IDをキーにマッピングした辞書へ変換
            Dictionary<int, BEHojo> sourceDic = beforeHojoList.ToDictionary(source => source.Id);

            // 科目を科目IDをキーにマッピングした辞書へ変換
            // 補助科目はすでに科目を取得していることから処理の共通化はしない方針で進める。
            // 共通化すると、引数が長くなったりクエリ数が増える等してしまう。
            BusinessEntityResult<List<BEKmk>> kmkResult = BCFactory.Instance.CreateBCKmk().Find(null);
            // If the account lookup fails, its error number and message are copied into this
            // method's context, and the inner result is attached so the original failure stays
            // visible. Substring(8) keeps what follows the eighth character; a code shaped like
            // this file's ErrCode values, such as BCHJO612900, would give 900.
            if (kmkResult.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(kmkResult.ErrorCode.Substring(8), kmkResult.ErrorMessage);
                businessResult.InnerResult = kmkResult;
                return businessResult;
            }

            // Keyed by account Id so each rewritten row can find its parent's code. ToDictionary
            // throws ArgumentException if two accounts share an Id.
            Dictionary<int, BEKmk> kmkDic = kmkResult.Target.ToDictionary(kmk => kmk.Id);

            // 照合順序取得
            if (!methodContext.RetrieveCollationType()) return businessResult;

            // マスタログ作成データ格納リスト
            List<BEMasterLog> masterLogList = new List<BEMasterLog>();

            // 変更前後の補助科目でコードが異なるものをマスタログの作成対象とする
            afterHojoList.ForEach(
                target =>
                {
                    // A log entry is made only when the row existed before (matched by Id), its
                    // parent account is found by KmkId, and its old and new codes differ under the
                    // company's collation. For example, a code that went from 12 to 0012 gives
                    // OldCode 12 and NewCode 0012. Rows added or removed between the two reads are
                    // skipped.
                    BEHojo source;
                    BEKmk beKmk;
                    // 変更前後の補助科目でコードを比較しマスタログ作成対象を選出する。
                    if (sourceDic.TryGetValue(target.Id, out source) &&
                        kmkDic.TryGetValue(target.KmkId, out beKmk) &&
                        !StringTool.Equals(target.Code, source.Code, methodContext.CollationType))
                    {
                        // Only the code changes here, so the old and new name and formal name come
                        // from the two snapshots, and both parent codes use the same current
                        // parent code.
                        BEMasterLog beMasterLog = new BEMasterLog
                        {
                            Kind = MasterLogKind.Hojo,
                            Type = MasterLogType.Update,
                            NewCode = target.Code,
                            NewName = target.Name,
                            NewFormalName = target.FormalName,
                            NewParentCode = beKmk.Code,
                            OldCode = source.Code,
                            OldName = source.Name,
                            OldFormalName = source.FormalName,
                            OldParentCode = beKmk.Code,
                        };
                        masterLogList.Add(beMasterLog);
                    }
                });

            // The log writer is called only when at least one code really changed. A failure there
            // is copied into the context the same way as the account lookup failure above.
            if (masterLogList.Count > 0)
            {
                BusinessResult masterLogResult = BCFactory.Instance.CreateBCMasterLogInternal().Create_Internal(masterLogList, true);
                if (masterLogResult.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(masterLogResult.ErrorCode.Substring(8), masterLogResult.ErrorMessage);
                    businessResult.InnerResult = masterLogResult;
                    return businessResult;
                }
            }
            // Unlock is reached only after the rewrite and the logging have both succeeded.
            methodContext.Unlock();
            return businessResult;
        }

        #endregion

        #region ContainsCRKmk_Internal

        /// <summary>
        /// CF科目を参照しているCF情報の存在確認を行います。
        /// </summary>
        /// <returns>判定結果を持つBusinessBoolResult型</returns>
        [MethodException(ExceptionVerbType.Other, ErrCode = "BCHJO915900")]
        [TORMETO.BaseFramework.TransactionSupport(TransactionMode.RequiresNew)]
        public BusinessBoolResult ContainsCRKmk_Internal()
        {
            // Only reports the boolean from ExistsCRKmkHojo. No lock or constraint check is taken,
            // and the result always has a success status.
            return new BusinessBoolResult
            {
                BusinessValue = DAFactory.Instance.CreateDAHojo().ExistsCRKmkHojo(),
            };
        }

        #endregion

        #region UpdateCF

        /// <summary>
        /// 会社マスタのキャッシュフロー配置に設定されている値に基づいて、
        /// 補助科目のCF科目IDの値を更新します。
        /// </summary>
        /// <returns>ビジネス結果例外クラス</returns>
        /// <remarks>排他制御情報を持ったビジネス結果クラスのインスタンス(AccBusinessResult)を<br />
        /// 受け取る。正常に処理が実行された場合は処理例外結果クラスのインスタンスにnullを返す。</remarks>
        [MethodException(ExceptionVerbType.Modify, ErrCode = "BCHJO918900")]
        [TORMETO.BaseFramework.TransactionSupport(TransactionMode.RequiresNew)]
        AccBusinessResult IBCHojoInternal.UpdateCF_Internal()
        {
            // An AccBusinessResult is used, not a plain BusinessResult, so the user holding the
            // exclusive lock can be reported back.
            AccBusinessResult result = new AccBusinessResult();
            BCHojoMethodContext methodContext = new BCHojoMethodContext(result);
            methodContext.MethodCode = MethodCode_UpdateCf;

            // コンストレイント
            methodContext.Constraints.Add(new ConstraintBeginAllLocks());

            // 同期ロックをかける
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Hojo");

            // コンストレイントチェックを行う(排他)
            result = (AccBusinessResult)methodContext.CheckConstraints();
            // When the exclusive check fails, the lock owner recorded by the context is copied
            // onto the result so the caller can show who holds the lock.
            if (result.Status == BusinessStatus.Error)
            {
                result.ExclusiveLockUser = methodContext.ExclusiveLockUser;
                return result;
            }

            // RetrieveComp must succeed first, because the next step reads methodContext.Comp.
            if (!methodContext.RetrieveComp())
                return result;

            DAHojo daHojo = DAFactory.Instance.CreateDAHojo();
            // The CF ids are recomputed in the data layer from the company's
            // DefaultKmkAttributePattern. This method does not inspect which rows changed.
            daHojo.UpdateCfId(methodContext.Comp.DefaultKmkAttributePattern);

            methodContext.Unlock();
            return result;
        }

        #endregion

        #region BatchCreate

        /// <summary>
        /// 補助科目の一括作成を行います。
        /// </summary>
        /// <param name="beComp">会社BE</param>
        /// <param name="beHojoList">補助科目BEリスト</param>
        /// <returns>ビジネスエンティティ結果</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = "BCHJO601900")]
        [TORMETO.BaseFramework.TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BEHojo>> IBCHojoInternal.BatchCreate_Internal(BEComp beComp, List<BEHojo> beHojoList)
        {
            // Passing null for both lists makes the core load the accounts and the existing
            // records itself.
            return BatchCreateCore(beComp, beHojoList, null, null);
        }

        /// <summary>
        /// 補助科目の一括作成を行います。
        /// </summary>
        /// <param name="beComp">会社BE</param>
        /// <param name="beHojoList">補助科目BEリスト</param>
        /// <param name="beKmkList">科目BEリスト</param>
        /// <param name="dbRecordHojoList">登録済み補助科目BEリスト</param>
        /// <returns>ビジネスエンティティ結果</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = "BCHJO601900")]
        [TORMETO.BaseFramework.TransactionSupport(TransactionMode.Required)]
        private BusinessEntityResult<List<BEHojo>> BatchCreateCore(BEComp beComp, List<BEHojo> beHojoList, List<BEKmk> beKmkList, List<BEHojo> dbRecordHojoList)
        {
            // Works in two phases. First every input record is validated in memory against the
            // existing rows and against the records earlier in the same batch. Only if all of them
            // pass are the union rows and then the records inserted. A single failing record stops
            // the whole batch before anything is written.
            BusinessEntityResult<List<BEHojo>> businessEntityResult = new BusinessEntityResult<List<BEHojo>>();
            BCHojoMethodContext methodContext = new BCHojoMethodContext(businessEntityResult);
            methodContext.Targets = beHojoList;
            methodContext.MethodCode = MethodCode_BatchCreate;
            methodContext.Comp = beComp;

            // コンストレイント
            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEHojo>());
            // These collection-level constraints are checked only once. They are cleared further
            // down and replaced with per-record constraints.
            methodContext.Constraints.Add(new ExceptionConstraintCollectionSpec<BEHojo>());

            // 同期ロックをかける
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Hojo");

            // コンストレイントチェックを行う(排他)
            BusinessResult checkResult = methodContext.CheckConstraints();
            if (checkResult.Status == BusinessStatus.Error) return businessEntityResult;

            // The collation type drives the string comparer built below, and the company supplies
            // the account pattern.
            if (!methodContext.RetrieveCollationType()) return businessEntityResult;
            if (!methodContext.RetrieveComp()) return businessEntityResult;

            Dictionary<int, BEKmk> kmkDic = null;
            // A caller-supplied account list is used as is. Otherwise only accounts matching the
            // company's DefaultKmkAttributePattern are loaded, so a record whose KmkId lies
            // outside that set is not in kmkDic.
            if (beKmkList == null)
            {
                BusinessEntityResult<List<BEKmk>> beKmksResult = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition()
                {
                    Pattern = methodContext.Comp.DefaultKmkAttributePattern,
                });
                if (beKmksResult.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(beKmksResult.ErrorCode.Substring(8), beKmksResult.ErrorMessage);
                    businessEntityResult.InnerResult = beKmksResult;
                    return businessEntityResult;
                }
                kmkDic = beKmksResult.Target.ToDictionary(target => target.Id);
            }
            else
            {
                kmkDic = beKmkList.ToDictionary(target => target.Id);
            }

            // 補助科目リストを取得
            List<BEHojo> allHojoList = null;
            // A caller-supplied list is copied into a new list, so the records appended during
            // validation do not alter the caller's list.
            if (dbRecordHojoList == null)
            {
                BusinessEntityResult<List<BEHojo>> hojoResult = Find(null);
                allHojoList = hojoResult.Target;
            }
            else
            {
                allHojoList = new List<BEHojo>();
                allHojoList.AddRange(dbRecordHojoList);
            }
            // コード、拡張コードのキーを照合順序をもとに作成する。
            // 照合順序で同じ補助科目を作成できないように制御するため。
            // ※　照合順序：ver11.2.0　以上のみ。それ以前の照合順序の場合はDefaultのContinuousである。
            IEqualityComparer<string> comparer = StringTool.CreateEqualityComparer(methodContext.CollationType);

            // Two maps, each keyed by account Id, then by code or by extended code using the
            // collation comparer, so uniqueness is enforced per account. They are seeded with
            // existing rows, and an existing duplicate within one account makes Add throw
            // ArgumentException.
            Dictionary<int, Dictionary<string, BEHojo>> kmkIdKeyCodeKeyHojoDic = new Dictionary<int, Dictionary<string, BEHojo>>();
            Dictionary<int, Dictionary<string, BEHojo>> kmkIdKeyExCodeKeyHojoDic = new Dictionary<int, Dictionary<string, BEHojo>>();
            allHojoList.ForEach(beHojo =>
            {
                // コードをキーにマッピングした科目単位辞書から科目IDで対象科目を検索する
                // 科目単位辞書がなければ科目単位辞書を新規作成
                Dictionary<string, BEHojo> codeKeyHojoDic;
                if (!kmkIdKeyCodeKeyHojoDic.TryGetValue(beHojo.KmkId, out codeKeyHojoDic))
                {
                    codeKeyHojoDic = new Dictionary<string, BEHojo>(comparer);
                    kmkIdKeyCodeKeyHojoDic.Add(beHojo.KmkId, codeKeyHojoDic);
                }
                codeKeyHojoDic.Add(beHojo.Code, beHojo);
                // 拡張コードをキーにマッピングした科目単位辞書から科目IDで対象科目を検索する
                // 科目単位辞書がなければ科目単位辞書を新規作成
                Dictionary<string, BEHojo> exCodeKeyHojoDic;
                if (!kmkIdKeyExCodeKeyHojoDic.TryGetValue(beHojo.KmkId, out exCodeKeyHojoDic))
                {
                    exCodeKeyHojoDic = new Dictionary<string, BEHojo>(comparer);
                    kmkIdKeyExCodeKeyHojoDic.Add(beHojo.KmkId, exCodeKeyHojoDic);
                }
                exCodeKeyHojoDic.Add(beHojo.ExtendedCode, beHojo);
            });
            // Keys have the form [code][name]; code 100 with name Cash gives "[100][Cash]".
            // Existing shared records and batch records with the same pair are matched through
            // this dictionary, and ToDictionary throws if two overlapping records give the same
            // key.
            var overlappingHojoList = HojoTool.PickOutOverlappingHojo(allHojoList);
            Dictionary<string, BEHojo> commonHojoDic = overlappingHojoList.ToDictionary(
                target => string.Format("[{0}][{1}]", target.Code, target.Name), comparer);
            // Maps each batch record that introduces a new code and name pair to the later batch
            // records that reuse that pair, so they can receive its HojoUnionId once the union
            // rows are inserted.
            Dictionary<BEHojo, List<BEHojo>> insertHojoUnionDic = new Dictionary<BEHojo, List<BEHojo>>();

            // 同名の補助科目がなくて同じ科目id内でコード重複のみ
            // 意味あるかどうか不明ですが，とりあえずEbisuを踏襲
            // ここだけ特殊で，同じ科目内でのコード重複のみになり
            // ほかは補助科目内で一意のコードになります．
            methodContext.Constraints.Clear();
            // From here CheckConstraints runs only these per-record constraints, against
            // methodContext.Target and methodContext.Kmk.
            methodContext.Constraints.Add(new ExceptionConstraintHojoCodeLength());
            methodContext.Constraints.Add(new ExceptionConstraintHojoCodeNumberCodeLength());
            methodContext.Constraints.Add(new ExceptionConstraintUnjustKmkId());
            methodContext.Constraints.Add(new ExceptionConstraintHojoGenYokinTaxClass());
            methodContext.Constraints.Add(new ConstraintHojoUnusedKmk());
            // 件数分チェック(メッセージ配列としてビジネスレスポンスへ格納)
            if (beHojoList.Exists(beHojo =>
            {
                // Exists stops at the first record whose lambda returns true, which always marks
                // an error, and the method then returns without inserting anything.
                methodContext.Target = beHojo;
                // The indexer throws KeyNotFoundException when the record's KmkId is not among the
                // loaded accounts, and this happens before the constraints run.
                methodContext.Kmk = kmkDic[beHojo.KmkId];
                // コンストレイントチェックを行う(改行なし)
                checkResult = methodContext.CheckConstraints();
                if (checkResult.Status == BusinessStatus.Error)
                {
                    return true;
                }

                // 拡張コードにデフォルト値を設定
                if (string.IsNullOrEmpty(beHojo.ExtendedCode))
                {
                    // Defaulting happens before the extended-code uniqueness check. A record left
                    // blank therefore collides with any record in the same account whose extended
                    // code equals this record's code.
                    beHojo.ExtendedCode = beHojo.Code;
                }

                // 共通補助科目辞書から一致するものを取得
                string commonHojoKey = string.Format("[{0}][{1}]", beHojo.Code, beHojo.Name);
                BEHojo commonHojo;
                // 共通補助科目辞書にコードの一致するものがなければ以降の処理は実行しない
                if (commonHojoDic.TryGetValue(commonHojoKey, out commonHojo))
                {
                    // SetCommonHojoItem is applied using the matched record. Only a match on a
                    // record from this batch has an entry in insertHojoUnionDic; a match on an
                    // existing row queues nothing.
                    SetCommonHojoItem(beHojo, commonHojo);
                    List<BEHojo> insertHojoList;
                    if (insertHojoUnionDic.TryGetValue(commonHojo, out insertHojoList))
                    {
                        insertHojoList.Add(beHojo);
                    }
                }
                else
                {
                    // 共通補助科目辞書にコードを登録
                    commonHojoDic.Add(commonHojoKey, beHojo);
                    // The first batch record with a new pair becomes the root of a union row, with
                    // an empty list for later records that share it.
                    insertHojoUnionDic.Add(beHojo, new List<BEHojo>());
                }

                // コードをキーにマッピングした補助科目単位辞書から科目IDで対象補助科目を検索する
                // 補助科目単位辞書がなければ補助科目単位辞書を新規作成
                Dictionary<string, BEHojo> codeKeyHojoDic;
                // Creates the per-account map on first use for an account that had no existing
                // rows.
                if (!kmkIdKeyCodeKeyHojoDic.TryGetValue(beHojo.KmkId, out codeKeyHojoDic))
                {
                    codeKeyHojoDic = new Dictionary<string, BEHojo>(comparer);
                    kmkIdKeyCodeKeyHojoDic.Add(beHojo.KmkId, codeKeyHojoDic);
                }
                // コードが重複する時
                if (codeKeyHojoDic.ContainsKey(beHojo.Code))
                {
                    // Example: two records in the same account both with code 10. The first is
                    // registered and the second fails here with error 001, ending the batch.
                    methodContext.SetConstraintError("001", TORMETO.BaseFramework.BusinessComponent.ErrorMessageConstraint.GetUniqueCodeMessage2(Info, "一括作成"));
                    return true;
                }
                else
                {
                    codeKeyHojoDic.Add(beHojo.Code, beHojo);
                }

                // 拡張コードをキーにマッピングした科目単位辞書から科目IDで対象補助科目を検索する
                // 補助科目単位辞書がなければ補助科目単位辞書を新規作成
                Dictionary<string, BEHojo> exCodeKeyHojoDic;
                if (!kmkIdKeyExCodeKeyHojoDic.TryGetValue(beHojo.KmkId, out exCodeKeyHojoDic))
                {
                    exCodeKeyHojoDic = new Dictionary<string, BEHojo>(comparer);
                    kmkIdKeyExCodeKeyHojoDic.Add(beHojo.KmkId, exCodeKeyHojoDic);
                }
                // 拡張コードが重複する時
                if (exCodeKeyHojoDic.ContainsKey(beHojo.ExtendedCode))
                {
                    // Same rule for extended codes, reported as error 008.
                    methodContext.SetConstraintError("008", TORMETO.BaseFramework.BusinessComponent.ErrorMessageConstraint.GetUniqueExtendedCodeMessage2(Info, "一括作成"));
                    return true;
                }
                else
                {
                    exCodeKeyHojoDic.Add(beHojo.ExtendedCode, beHojo);
                }
                allHojoList.Add(beHojo);
                return false;
            })) return businessEntityResult;

            try
            {
                // 補助科目結合情報の一括登録
                DAHojo daHojo = new DAHojo();
                // Union rows are inserted before the records so their HojoUnionId values exist.
                // Each returned object is used to index insertHojoUnionDic, so it must be one of
                // that dictionary's keys, and its HojoUnionId is copied to the records queued
                // under it.
                daHojo.BatchInsertHojoUnion(insertHojoUnionDic.Keys.ToList()).ForEach(
                    beHojo =>
                    {
                        insertHojoUnionDic[beHojo].ForEach(target => target.HojoUnionId = beHojo.HojoUnionId);
                    });
                // 補助科目の一括登録
                businessEntityResult.Target = daHojo.BatchInsertHojo(beHojoList);
            }
            catch (DuplicateKeyConstraintException ex)
            {
                // A duplicate code and name pair, or a duplicate union and account pair, is
                // reported as the code-uniqueness error 001. A duplicate extended code and name
                // pair gives 008, matching the in-memory checks above.
                ConstraintUnique constraintUnique;
                switch (ex.Constraint)
                {
                    case "UK_HojoUnion_Code_Name":               // 一意制約_補助科目_コード_名称
                    case "UK_Hojo_HojoUnionId_KmkId":            // 一意制約_補助科目_補助科目結合ID_科目ID
                        constraintUnique = new ConstraintUnique("001", TORMETO.BaseFramework.BusinessComponent.ErrorMessageConstraint.GetUniqueCodeMessage2(Info, "一括作成"));
                        break;
                    case "UK_HojoUnion_ExtendedCode_Name":       // 一意制約_補助科目_拡張コード_名称
                        constraintUnique = new ConstraintUnique("008", TORMETO.BaseFramework.BusinessComponent.ErrorMessageConstraint.GetUniqueExtendedCodeMessage2(Info, "一括作成"));
                        break;
                    // その他の制約エラーは上位へスローする
                    default:
                        throw;
                }
                // エラー番号を設定してbusinessEntityResult を返す
                return (BusinessEntityResult<List<BEHojo>>)methodContext.SetConstraintError(constraintUnique);
            }
            catch (ReferenceConstraintException ex)
            {
                // Every handled foreign-key violation becomes error 007. Only the name of the
                // master that was not found changes with the constraint.
                ConstraintReferenceTo constraintReferenceTo;
                switch (ex.Constraint)
                {
                    case "FK_Hojo_KmkId":                 // 参照制約_補助科目_科目
                        constraintReferenceTo = new ConstraintReferenceTo("007", TORMETO.BaseFramework.BusinessComponent.ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "勘定科目"));
                        break;
                    case "FK_Hojo_HojoUnionId":           // 参照制約_補助科目_補助科目結合
                        constraintReferenceTo = new ConstraintReferenceTo("007", TORMETO.BaseFramework.BusinessComponent.ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "補助科目結合"));
                        break;
                    case "FK_Hojo_DrTaxClassId":          // 参照制約_補助科目_借方税区分
                    case "FK_Hojo_CrTaxClassId":          // 参照制約_補助科目_貸方税区分
                        constraintReferenceTo = new ConstraintReferenceTo("007", TORMETO.BaseFramework.BusinessComponent.ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "税区分"));
                        break;
                    case "FK_Hojo_HsId":                  // 参照制約_補助科目_本社支社情報
                        constraintReferenceTo = new ConstraintReferenceTo("007", TORMETO.BaseFramework.BusinessComponent.ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "本社支社情報"));
                        break;
                    case "FK_Hojo_DrCfDirectId":          // 参照制約_補助科目_直接法　借方
                    case "FK_Hojo_CrCfDirectId":          // 参照制約_補助科目_直接法　貸方
                    case "FK_Hojo_DrCfIndirectId":        // 参照制約_補助科目_間接法　借方
                    case "FK_Hojo_CrCfIndirectId":        // 参照制約_補助科目_間接法　貸方
                    case "FK_Hojo_PlCfIndirectId":        // 参照制約_補助科目_間接法　ＰＬ項目
                        constraintReferenceTo = new ConstraintReferenceTo("007", TORMETO.BaseFramework.BusinessComponent.ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "キャッシュ・フロー集計情報"));
                        break;
                    // その他の制約エラーは上位へスローする
                    default:
                        throw;
                }
                // エラー番号を設定してbusinessResultを返す
                return (BusinessEntityResult<List<BEHojo>>)methodContext.SetConstraintError(constraintReferenceTo);
            }

            // On success, Target holds the list returned by BatchInsertHojo.
            return businessEntityResult;
        }

        #endregion

        #region UpdateOrgID
        /// <summary>
        /// 補助科目単位で引数の組織IDを補助科目の組織IDに反映させる
        /// </summary>
        /// <param name="beHojoList">補助科目BEリスト（Id、組織ID）</param>
        /// <returns>ビジネスエンティティ結果</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = "BCHJO920900")]
        [TORMETO.BaseFramework.TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BEHojo>> IBCHojoInternal.UpdateOrgID_Internal(List<BEHojo> beHojoList)
        {
            // Target starts as an empty list, so null or empty input returns a non-null empty list
            // with no database call.
            BusinessEntityResult<List<BEHojo>> result = new BusinessEntityResult<List<BEHojo>>()
            {
                Target = new List<BEHojo>(),
            };

            if (beHojoList == null || beHojoList.Count == 0)
                // 更新対象が存在しない場合は処理を実施しない
                return result;

            // No lock or constraint check is taken here; the rows are passed directly to
            // BatchUpdateOrgId, and its return value replaces the empty list.
            result.Target = DAFactory.Instance.CreateDAHojo().BatchUpdateOrgId(beHojoList);

            return result;
        }

        #endregion
    }
}
