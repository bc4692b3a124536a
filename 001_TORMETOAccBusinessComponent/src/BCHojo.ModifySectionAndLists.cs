/*
 * Holds the BCHojo operations that move a BEHojo between common and per-subject sections, return
 * lists of common or bank-transfer BEHojo rows, resync the cache, count common rows and create
 * many rows in one call. Each public method wraps its result object in a BCHojoMethodContext, and
 * the context helpers (collation lookup, parent lookup, master locks, constraint checks,
 * SetConstraintError) write errors into that same result, so a failed helper is followed by a
 * plain return of result. ModifySection runs validation constraints, then existence and uniqueness
 * constraints, then a section-specific check, writes through DAHojo, records a master log and only
 * then releases the locks held by its two contexts. BatchCreate loops with List.Exists so that a
 * true return from its delegate can stop the batch.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using TORMETO.BaseFramework;
    using TORMETO.BaseFramework.BusinessComponent;
    using TORMETO.BusinessComponent;
    using TORMETO.BusinessComponent.Integration;
    using TORMETO.Acc.DataAccess;
    using TORMETO.Acc.BusinessEntity;

    /// <summary>
    /// 補助科目のビジネス処理を表すビジネスコンポーネント クラスへの参照を表します。
    /// </summary>
    public partial class BCHojo : ContextBoundObject, IBCHojo, IBCHojoInternal
    {
        #region 区分変更メソッド

        /// <summary>
        /// 指定した補助科目エンティティを区分が異なる補助科目エンティティに変更します。
        /// </summary>
        /// <param name="beHojo">変更する内容を格納した補助科目エンティティ クラスのインスタンス。</param>
        /// <param name="beHojoOrg">変更前の補助科目エンティティ クラスのインスタンス。</param>
        /// <param name="commonSection">true = 共通補助へ変更、false = 科目別補助へ変更。</param>
        /// <returns>補助科目エンティティを格納したBusinessEntityResultクラスのインスタンス。</returns>
        /// <exception cref="TORMETO.BaseFramework.BusinessComponentException">ExceptionConstraintSpec</exception>
        /// <exception cref="TORMETO.BaseFramework.BusinessComponentException">ExceptionConstraintHojoCodeLength</exception>
        /// <exception cref="TORMETO.BaseFramework.BusinessComponentException">ExceptionConstraintHojoCodeNumberCodeLength</exception>
        /// <exception cref="TORMETO.BaseFramework.BusinessComponentException">ConstraintBeginLock</exception>
        /// <exception cref="TORMETO.BaseFramework.BusinessComponentException">ConstraintExist</exception>
        /// <exception cref="TORMETO.BaseFramework.BusinessComponentException">ConstraintUpdate</exception>
        /// <exception cref="TORMETO.BaseFramework.BusinessComponentException">ChangeToSameSection</exception>
        /// <exception cref="TORMETO.BaseFramework.BusinessComponentException">ConstraintChangeToSameSection</exception>
        /// <exception cref="TORMETO.BaseFramework.BusinessComponentException">ConstraintUniqueHojoCode</exception>
        /// <exception cref="TORMETO.BaseFramework.BusinessComponentException">ConstraintUniqueHojoExtendedCode</exception>
        /// <exception cref="TORMETO.BaseFramework.BusinessComponentException">ConstraintReferenceBy</exception>
        [MethodException(ExceptionVerbType.Create, ErrCode = ErrCode + "042900")]
        [OperationLogEntry(OperationLogType.Modify, "補助科目[@Code @Name]を[@Section]に変更")]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEHojo> ModifySection(BEHojo beHojo, BEHojoSimple beHojoOrg, bool commonSection)
        {
            // Every context built below is given this same result object, so an error set through
            // either context ends up in what the method returns.
            BusinessEntityResult<BEHojo> result = new BusinessEntityResult<BEHojo>();
            BCHojoMethodContext methodContext = new BCHojoMethodContext(result);
            methodContext.Target = beHojo;
            // The first context locks the union id the entry belongs to before the change (taken
            // from beHojoOrg), while Target carries the requested new content.
            methodContext.LockUnionId = beHojoOrg.HojoUnionId;
            methodContext.MethodCode = BCHojo.MethodCode_ModifySection;
            // 会社コード、指数に応じて、正規化、正規化後照合順を取得
            if (!methodContext.RetrieveCollationType())
            {
                // RetrieveCollationType has already put its error into result, so returning it as
                // is reports the failure.
                return result;
            }

            // A second context exists only to hold a second lock: when moving into the common
            // section, the destination union id in beHojo also has to be locked, and one context
            // carries only one LockUnionId.
            BCHojoMethodContext methodContext2 = new BCHojoMethodContext(result);
            methodContext2.MethodCode = BCHojo.MethodCode_ModifySection;

            // The named "Hojo" lock is taken before any constraint runs, so every check below
            // happens after it.
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Hojo");

            // First pass: input-only checks (not null, spec, code length and numeric code length)
            // plus ConstraintBeginLock, which uses LockUnionId set above; none of the existence or
            // uniqueness checks run unless these pass.
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            methodContext.Constraints.Add(new ExceptionConstraintHojoCodeLength());
            methodContext.Constraints.Add(new ExceptionConstraintHojoCodeNumberCodeLength());
            methodContext.Constraints.Add(new ConstraintBeginLock());
            // 制約チェックを実施する。
            result = (BusinessEntityResult<BEHojo>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }
            // 制約リストをクリア
            methodContext.Constraints.Clear();

            // Only the move to the common section locks the destination union; a move to the
            // per-subject section leaves methodContext2 without a lock target.
            if (commonSection)
            {
                methodContext2.LockUnionId = beHojo.HojoUnionId;
                methodContext2.Target = beHojo;
                result = (BusinessEntityResult<BEHojo>)methodContext2.CheckConstraint(new ConstraintBeginLock());
                if (result.Status == BusinessStatus.Error) return result;
            }

            // Second pass: the original entry must still exist (003) and be updatable (004), the
            // requested section must differ from the current one, and both the code and the
            // extended code must stay unique under the collation fetched at the start.
            methodContext.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage3(Info, beHojoOrg)));
            methodContext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage3(Info, beHojoOrg)));
            methodContext.Constraints.Add(new ConstraintChangeToSameSection(commonSection));
            methodContext.Constraints.Add(new ConstraintUniqueHojoCode());
            // The extended-code check is given methodContext.CollationType, so a code that only
            // differs from another in a way the collation ignores can still count as a duplicate.
            methodContext.Constraints.Add(new ConstraintUniqueHojoExtendedCode(ConstraintUniqueHojoExtendedCode.CheckMethodType.ChangeExtendedCode, methodContext.CollationType));

            // 制約チェックを実施する。
            result = (BusinessEntityResult<BEHojo>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }
            // beHojoNew is whatever the context's Source holds after the checks, cast with as;
            // from here on it supplies the pre-change code, name, extended code, union id and
            // KmkId.
            BEHojo beHojoNew = methodContext.Source as BEHojo;
            if (commonSection)
            {
                // Moving to the common section needs at least one row already under the
                // destination union id; an empty SelectCommonHojo result is reported as a
                // not-exist error (003) naming the requested entry.
                if (DAFactory.Instance.CreateDAHojo().SelectCommonHojo(beHojo.HojoUnionId, false).Count == 0)
                {
                    methodContext.SetConstraintError("003", ErrorMessageConstraint.GetNotExistMessage3(Info, beHojo));
                    return result;
                }
            }
            else
            {
                // Moving to the per-subject section is refused while any bank transfer refers to
                // the current union id, so the bank transfer lookup runs first.
                var baFurikomiSakiResult = BCFactory.Instance.CreateBCBankTransfer().Find(new BEBankTransferCondition() { HojoUnionId = beHojoNew.HojoUnionId });
                if (baFurikomiSakiResult.Status == BusinessStatus.Error)
                {
                    // A failed lookup is passed on with the part of its error code from the ninth
                    // character onward and its message, and the inner result is attached for the
                    // caller.
                    methodContext.SetConstraintError(baFurikomiSakiResult.ErrorCode.Substring(8), baFurikomiSakiResult.ErrorMessage);
                    result.InnerResult = baFurikomiSakiResult;
                    return result;
                }
                // Any match at all, even one, blocks the change with error 525.
                if (baFurikomiSakiResult.Target.Count > 0)
                {
                    methodContext.SetConstraintError("525", string.Format("補助科目 '{0} {1}' は [振込先] で使用されているため、変更できません。", beHojoNew.Code, beHojoNew.Name));
                    return result;
                }
            }
            // 正規化後コードの作成
            if (StringTool.Equals(beHojoNew.Code, beHojoNew.ExtendedCode, methodContext.CollationType))
            {
                // If the stored code and extended code compare equal under the collation, the
                // extended code follows the new code, e.g. stored code 100 and extended code 100
                // with a new code 200 gives an extended code of 200.
                beHojo.ExtendedCode = beHojo.Code;
            }
            else
            {
                // Otherwise the stored extended code is written back, overwriting whatever the
                // caller put in beHojo.ExtendedCode.
                beHojo.ExtendedCode = beHojoNew.ExtendedCode;  //値を再設定
            }

            // The database keys are still checked here, because a row can change between the
            // constraint checks and the write; known key names become constraint errors and all
            // others are rethrown.
            try
            {
                if (commonSection)
                {
                    // The common-section write also gets the pre-change union id, while the
                    // per-subject write needs only beHojo.
                    result.Target = DAFactory.Instance.CreateDAHojo().ModifySectionForCommon(beHojo, beHojoNew.HojoUnionId);
                }
                else
                {
                    result.Target = DAFactory.Instance.CreateDAHojo().ModifySectionForKmk(beHojo);
                }
            }
            catch (DuplicateKeyConstraintException exc)
            {
                ConstraintUnique constraint = null;
                switch (exc.Constraint)
                {
                    // A code and name clash is reported as error 300 with the code and name in the
                    // message.
                    case "UK_HojoUnion_Code_Name":
                        constraint = new ConstraintUnique("300", string.Format("補助科目 '{0} {1}' は既に別の補助科目として登録されているため、変更できません。", beHojo.Code, beHojo.Name));
                        break;

                    // An extended code clash becomes error 008, the same number the extended-code
                    // message helper produces.
                    case "UK_HojoUnion_ExtendedCode_Name":
                        constraint = new ConstraintUnique("008", ErrorMessageConstraint.GetUniqueExtendedCodeMessage1(Info, beHojo.ExtendedCode));
                        break;

                    default:
                        throw;
                }
                return (BusinessEntityResult<BEHojo>)methodContext.SetConstraintError(constraint);
            }
            catch (ReferenceConstraintException exc)
            {
                // A foreign key from the bank transfer table blocks the write with error 005; any
                // other reference violation is rethrown unchanged.
                ConstraintReferenceBy constraint = null;
                switch (exc.Constraint)
                {
                    case "FK_BankTransfer_HojoUnionId":  // 振込先
                        constraint = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, beHojoNew, "振込先", "変更"));
                        break;
                    default:
                        throw;
                }
                return (BusinessEntityResult<BEHojo>)methodContext.SetConstraintError(constraint);
            }
            // 親科目の情報取得
            if (!methodContext.RetrieveKmk(beHojoNew.KmkId))
            {
                // RetrieveKmk loads the parent subject by the pre-change KmkId into
                // methodContext.Kmk; that one subject is used as both the old and new parent code
                // in the log, since a section change keeps the parent.
                return result;
            }
            // 操作ログを記録
            BEMasterLog beMsterlog = new BEMasterLog
            {
                Kind = MasterLogKind.Hojo,
                Type = MasterLogType.Modify,
                NewCode = beHojo.Code,
                NewName = beHojo.Name,
                NewFormalName = beHojo.FormalName,
                NewParentCode = methodContext.Kmk.Code,
                OldCode = beHojoNew.Code,
                OldName = beHojoNew.Name,
                OldFormalName = beHojoNew.FormalName,
                OldParentCode = methodContext.Kmk.Code,
            };

            // The master log is written before unlocking; if it fails, Target is cleared so a
            // caller cannot take the modified entry as a success even though the write above
            // already ran.
            BusinessResult oplogResult = BCFactory.Instance.CreateBCMasterLogInternal().Create_Internal(new List<BEMasterLog> { beMsterlog }, true);
            if (oplogResult.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(oplogResult.ErrorCode.Substring(8), oplogResult.ErrorMessage);
                result.InnerResult = oplogResult;
                result.Target = null;
                return result;
            }
            // Both contexts are unlocked only on this success path; methodContext2.Unlock is
            // called even when no second lock was taken.
            methodContext.Unlock();
            methodContext2.Unlock();
            // 一時エビデンスにコードと名称を出力する。
            methodContext.BPContext.SetOpLogSummary("@Code", beHojo.Code);
            methodContext.BPContext.SetOpLogSummary("@Name", beHojo.Name);
            string section = commonSection ? "共通補助" : "科目別補助";
            methodContext.BPContext.SetOpLogSummary("@Section", section);
            return result;
        }
        #endregion

        #region リスト取得メソッド

        /// <summary>
        /// 指定されたIDに該当する共通補助の補助科目エンティティのリストを返します。
        /// </summary>
        /// <param name="hojoUnionId">補助科目共通エンティティのID。</param>
        /// <returns>補助科目エンティティのリストを格納したBusinessEntityResultクラスのインスタンス。</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = ErrCode + "311900")]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BEHojo>> GetCommonHojoList(int hojoUnionId)
        {
            // Returns the rows sharing one union id only when at least two exist; a single row or
            // none gives an empty list, and master locks are never fetched in that case.
            BusinessEntityResult<List<BEHojo>> result = new BusinessEntityResult<List<BEHojo>>();
            BCHojoMethodContext methodContext = new BCHojoMethodContext(result);
            methodContext.MethodCode = BCHojo.MethodCode_GetCommonHojoSimpleList;

            List<BEHojo> beCommonHojoList = DAFactory.Instance.CreateDAHojo().SelectCommonHojo(hojoUnionId, false);
            // E.g. a union id shared by three rows returns all three with lock state applied,
            // while a union id used by one row returns an empty list.
            if (beCommonHojoList.Count >= 2)
            {
                // 2件未満は、複数の会社で利用される会計データ固有情報が混ざることはないので、マスターロックチェックをしない
                if (!methodContext.RetrieveMasterLocks())
                {
                    // A failure to load master locks leaves Target unset instead of returning an
                    // empty list.
                    return result;
                }
                methodContext.CheckMasterLock(beCommonHojoList);
                result.Target = beCommonHojoList;
            }
            else
            {
                result.Target = new List<BEHojo>();
            }
            return result;
        }

        /// <summary>
        /// 指定されたIDに該当する共通補助の補助科目エンティティのリストをキャッシュデータから返します。
        /// </summary>
        /// <param name="hojoUnionId">補助科目共通エンティティのID。</param>
        /// <returns>補助科目エンティティのリストを格納したBusinessEntityResultクラスのインスタンス。</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = ErrCode + "316900")]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BEHojo>> GetCommonHojoListCahe(int hojoUnionId)
        {
            BusinessEntityResult<List<BEHojo>> result = new BusinessEntityResult<List<BEHojo>>();
            BCHojoMethodContext methodContext = new BCHojoMethodContext(result);
            methodContext.MethodCode = BCHojo.MethodCode_GetCommonHojoSimpleList;

            // Same as GetCommonHojoList except that true is passed as the second argument of
            // SelectCommonHojo.
            List<BEHojo> beCommonHojoList = DAFactory.Instance.CreateDAHojo().SelectCommonHojo(hojoUnionId, true);
            if (beCommonHojoList.Count >= 2)
            {
                // 2件未満は、複数の会社で利用される会計データ固有情報が混ざることはないので、マスターロックチェックをしない
                if (!methodContext.RetrieveMasterLocks())
                {
                    return result;
                }
                methodContext.CheckMasterLock(beCommonHojoList);
                result.Target = beCommonHojoList;
            }
            else
            {
                result.Target = new List<BEHojo>();
            }
            return result;
        }

        /// <summary>
        /// 指定されたIDに該当する共通補助の補助科目エンティティ（流用単位の項目を含まない簡易版）のリストを返します。
        /// </summary>
        /// <param name="hojoUnionId">補助科目共通エンティティのID。</param>
        /// <param name="hojoCount">補助科目共通エンティティに該当する補助科目の数</param>
        /// <returns>補助科目エンティティのリストを格納したBusinessEntityResultクラスのインスタンス。</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = ErrCode + "312900")]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BEHojoSimple>> GetCommonHojoSimpleList(int hojoUnionId, int hojoCount)
        {
            BusinessEntityResult<List<BEHojoSimple>> result = new BusinessEntityResult<List<BEHojoSimple>>();
            BCHojoMethodContext methodContext = new BCHojoMethodContext(result);
            methodContext.MethodCode = BCHojo.MethodCode_GetCommonHojoSimpleList;

            // The threshold is the caller's hojoCount instead of a fixed 2: with hojoCount 3 and
            // two rows found the list is empty, and with hojoCount 0 even an empty selection goes
            // through the master lock check.
            List<BEHojoSimple> beCommonHojoSimpleList = DAFactory.Instance.CreateDAHojo().SelectCommonHojoSimple(hojoUnionId, false);
            if (beCommonHojoSimpleList.Count >= hojoCount)
            {
                // 2件未満は、複数の会社で利用される会計データ固有情報が混ざることはないので、マスターロックチェックをしない
                if (!methodContext.RetrieveMasterLocks())
                {
                    return result;
                }
                methodContext.CheckMasterLock(beCommonHojoSimpleList);
                result.Target = beCommonHojoSimpleList;
            }
            else
            {
                // Falling short of hojoCount returns an empty list rather than the partial one.
                result.Target = new List<BEHojoSimple>();
            }
            return result;
        }

        /// <summary>
        /// 指定されたIDに該当する共通補助の補助科目エンティティ（流用単位の項目を含まないキャッシュ版）のリストを返します。
        /// </summary>
        /// <param name="hojoUnionId">補助科目共通エンティティのID。</param>
        /// <param name="hojoCount">補助科目共通エンティティに該当する補助科目の数</param>
        /// <returns>補助科目エンティティのリストを格納したBusinessEntityResultクラスのインスタンス。</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = ErrCode + "317900")]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BEHojoSimple>> GetCommonHojoSimpleListCache(int hojoUnionId, int hojoCount)
        {
            BusinessEntityResult<List<BEHojoSimple>> result = new BusinessEntityResult<List<BEHojoSimple>>();
            BCHojoMethodContext methodContext = new BCHojoMethodContext(result);
            methodContext.MethodCode = BCHojo.MethodCode_GetCommonHojoSimpleList;

            // Identical to GetCommonHojoSimpleList apart from passing true to
            // SelectCommonHojoSimple.
            List<BEHojoSimple> beCommonHojoSimpleList = DAFactory.Instance.CreateDAHojo().SelectCommonHojoSimple(hojoUnionId, true);
            if (beCommonHojoSimpleList.Count >= hojoCount)
            {
                // 2件未満は、複数の会社で利用される会計データ固有情報が混ざることはないので、マスターロックチェックをしない
                if (!methodContext.RetrieveMasterLocks())
                {
                    return result;
                }
                methodContext.CheckMasterLock(beCommonHojoSimpleList);
                result.Target = beCommonHojoSimpleList;
            }
            else
            {
                result.Target = new List<BEHojoSimple>();
            }
            return result;
        }

        /// <summary>
        /// 指定されたIDに該当する振込先参照的補助科目(科目情報なし）のリストを返します。
        /// </summary>
        /// <param name="hojoUnionId">補助科目共通エンティティのID。</param>
        /// <returns>補助科目エンティティのリストを格納したBusinessEntityResultクラスのインスタンス。</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = ErrCode + "314900")]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BEHojo>> GetBankTransferList(int hojoUnionId)
        {
            BusinessEntityResult<List<BEHojo>> result = new BusinessEntityResult<List<BEHojo>>();
            BCHojoMethodContext methodContext = new BCHojoMethodContext(result);
            methodContext.MethodCode = BCHojo.MethodCode_GetBankTransferList;

            // Unlike the common lists, master locks are always loaded here, before the selection,
            // with no row count threshold.
            if (!methodContext.RetrieveMasterLocks())
            {
                return result;
            }
            // The selection can return several rows per union id (one per referring subject);
            // CheckMasterLock sets each row's lock state before they are merged below.
            List<BEHojo> beBankTransferHojoList = DAFactory.Instance.CreateDAHojo().SelectBankTransferHojo(hojoUnionId);
            methodContext.CheckMasterLock(beBankTransferHojoList);

            // Rows are merged to one per HojoUnionId; a union id seen once keeps its row and KmkId
            // untouched.
            Dictionary<int, BEHojo> bankTransferHojoDic = new Dictionary<int, BEHojo>();
            beBankTransferHojoList.ForEach(beHojo =>
            {
                BEHojo lockedBeHojo;
                // On a repeat, the code replaces the stored row only when it is Locked and the new
                // one is not, or it is CmnLock and the new one is None; e.g. Locked then CmnLock
                // keeps the CmnLock row, while None then Locked keeps the None row.
                if (bankTransferHojoDic.TryGetValue(beHojo.HojoUnionId, out lockedBeHojo))
                {
                    // ロックタイプ優先度：科目ロック > 共通補助ロック > 非ロック
                    if (lockedBeHojo.KmkLockType == MasterLockType.Locked && beHojo.KmkLockType != MasterLockType.Locked
                     || lockedBeHojo.KmkLockType == MasterLockType.CmnLock && beHojo.KmkLockType == MasterLockType.None)
                    {
                        // ロック状態上書き
                        beHojo.KmkId = 0;
                        // Whichever row survives a repeat has KmkId set to 0, so a merged entry no
                        // longer points at one subject.
                        bankTransferHojoDic[beHojo.HojoUnionId] = beHojo;
                    }
                    else
                    {
                        // The stored row stays in the dictionary; only its KmkId is cleared.
                        lockedBeHojo.KmkId = 0;
                    }
                }
                else
                {
                    bankTransferHojoDic.Add(beHojo.HojoUnionId, beHojo);
                }
            });

            // The result holds one BEHojo per distinct union id.
            result.Target = bankTransferHojoDic.Values.ToList();
            return result;
        }
        #endregion

        #region その他メソッド

        /// <summary>
        /// 全会社共有、同期テーブルの状態を確認し、必要に応じ、補助科目キャッシュを再構築する。
        /// </summary>
        /// <returns>補助科目のテーブルレコード数を示すIntResultクラスのインスタンス</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + "120900")]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessIntResult SyncCache()
        {
            BusinessIntResult result = new BusinessIntResult();
            // BusinessValue is whatever Synchronize returns; nothing here checks it.
            result.BusinessValue = DAFactory.Instance.CreateDAHojo().Synchronize();
            return result;
        }

        /// <summary>
        /// 共通補助件数を取得する
        /// </summary>
        /// <returns>共通補助件数を示すIntResultクラスのインスタンス</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = ErrCode + "322900")]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessIntResult GetCommonHojoCount()
        {
            // No context is built here, so no master lock or collation step applies; the count
            // comes straight from SelectCommonHojoCount.
            return new BusinessIntResult()
            {
                BusinessValue = DAFactory.Instance.CreateDAHojo().SelectCommonHojoCount(),
            };
        }
        #endregion

        #region 一括作成（差込み文書・API）

        /// <summary>
        /// 指定された補助科目リスト分の補助科目エンティティを作成する一括作成メソッド。
        /// </summary>
        /// <param name="beHojoList">処理対象の補助科目エンティティのリスト</param>
        /// <param name="continueInError">エラー発生時の継続処理可否（true = エラー発生時も処理を継続する / false = エラー発生時は処理を継続しない）</param>
        /// <returns>処理対象として渡された補助科目エンティティのリストを格納したBEHojoResultListクラスのインスタンス</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = ErrCode + "601900")]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BEHojoResultList BatchCreate(List<BEHojo> beHojoList, bool continueInError)
        {
            // Creation of each entry goes through a separate BCHojo instance via
            // CreateCoreWrapper, not through this instance.
            BCHojo bcHojo = new BCHojo();
            BusinessEntityResult<BEHojo> result = new BusinessEntityResult<BEHojo>();
            BEHojoResultList resultList = new BEHojoResultList();
            // Operation log entries are collected only for entries that were created, and written
            // together at the end.
            BEOperationLog beOpLog = null;
            List<BEOperationLog> beOpLogList = new List<BEOperationLog>();
            // The four placeholders are filled with the parent subject code and name, then the
            // entry's own code and name.
            string opLogFormat = "補助科目[{0} {1} {2} {3}]を作成";

            // The context wraps resultList, so a collation lookup failure before the loop is
            // reported on the list result itself.
            BCHojoMethodContext methodContext = new BCHojoMethodContext(resultList);
            methodContext.MethodCode = BCHojo.MethodCode_BatchCreate;

            // 会社コード、指数に応じて、正規化、正規化後照合順を取得
            if (!methodContext.RetrieveCollationType())
            {
                return resultList;
            }

            try
            {
                // List.Exists serves as a loop that can stop: returning true ends it, so with
                // continueInError false the first failed entry is the last one processed and later
                // entries get no result at all.
                beHojoList.Exists(delegate(BEHojo beHojo)
                {
                    // The caller's entities are changed in place: ids are reset to 0 so every
                    // entry is created as new, whatever ids it came with.
                    beHojo.Id = 0;
                    beHojo.OrgId = 0;
                    beHojo.HojoUnionId = 0;
                    methodContext.Target = beHojo;

                    // Each entry's parent subject is looked up by its own KmkId, and
                    // methodContext.Kmk then holds that subject for CreateCoreWrapper and for the
                    // log text.
                    if (!methodContext.RetrieveKmk(beHojo.KmkId))
                    {
                        result = new BusinessEntityResult<BEHojo>();
                        // The lookup error sits on the context's BusinessResult, so it is copied
                        // into a fresh per-entry result, keeping the entry as Target to show which
                        // input failed.
                        result.SetErrorInfo(methodContext.BusinessResult.ErrorCode, methodContext.BusinessResult.ErrorMessage);
                        result.InnerResult = methodContext.BusinessResult;
                        // マスタコードをセットする
                        result.Target = beHojo;
                        resultList.Target.Add(result);

                        // false keeps Exists going to the next entry; true stops it.
                        if (continueInError == true)
                        {
                            // エラー発生時の継続処理可否 = エラー時継続ありの場合は、処理を継続する
                            return false;
                        }
                        else
                        {
                            // エラー発生時の継続処理可否 = エラー時継続ない場合は、処理を継続しない
                            return true;
                        }
                    }

                    // CreateCoreWrapper receives the subject and collation from the context; its
                    // result is added to the list whether it succeeds or fails.
                    result = bcHojo.CreateCoreWrapper(beHojo, methodContext.Kmk, methodContext.CollationType);
                    if (result.Status == BusinessStatus.Error)
                    {
                        result.SetErrorInfo(result.ErrorCode, result.ErrorMessage);
                        // マスタコードをセットする
                        result.Target = beHojo;
                        resultList.Target.Add(result);
                        if (continueInError == true)
                        {
                            // エラー発生時の継続処理可否 = エラー時継続ありの場合は、処理を継続する
                            return false;
                        }
                        else
                        {
                            // エラー発生時の継続処理可否 = エラー時継続ない場合は、処理を継続しない
                            return true;
                        }
                    }

                    // A successful entry's result goes into resultList in input order, next to any
                    // failed ones.
                    resultList.Target.Add(result);

                    // 操作ログオブジェクトを作成
                    beOpLog = new BEOperationLog()
                    {
                        TargetEntityName = BCHojo.Info,
                        Type = OperationLogType.Create,
                        Summary = string.Format(opLogFormat,
                                                methodContext.Kmk.Code, methodContext.Kmk.Name,
                                                beHojo.Code, beHojo.Name),
                    };
                    // Only this path adds a log entry, so the count of log entries equals the
                    // count of successful creations.
                    beOpLogList.Add(beOpLog);

                    return false;
                });
            }
            finally
            {
                // 操作ログを記録する
                BCCommonFactory.Instance.CreateBCOperationLog().BatchEntry(beOpLogList);
            }

            // resultList holds one result per processed entry; with continueInError true that is
            // one per input entry.
            return resultList;
        }
        #endregion
    }
}
