/*
 * Reads subsidiary-account records and changes their codes. The three list and count methods can
 * read from the previous data area, and the two single-record reads apply master-lock checks to
 * what they return. Most methods follow the same steps: build a BCHojoMethodContext around the
 * result object, register constraints, call CheckConstraints, and return at once when the status
 * is Error. The two code-change methods also take a "Hojo" sync lock before checking. They map
 * database duplicate-key errors to constraint errors, then record operation-log values after
 * updating. GetSimple skips constraints entirely and reads directly through the data-access layer.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Constraints;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 補助科目（Business Component）
    /// </summary>
    public partial class BCHojo : ContextBoundObject, IBCHojo, IBCHojoInternal
    {
        /// <summary>
        /// 補助科目情報を取得します。
        /// </summary>
        /// <param name="beCondition">補助科目条件</param>
        /// <returns>補助科目一覧</returns>
        [MethodException(ExceptionVerbType.Other, ErrCode = ErrCode + "050900")]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<List<BEHojo>> Find(BEHojoCondition beCondition)
        {
            // 返却用変数を定義します。
            var result = new BusinessEntityResult<List<BEHojo>>();

            // メソッドコンテキストを生成する。
            var context = new BCHojoMethodContext(result)
            {
                Condition = beCondition,
                MethodCode = MethodCode_Find
            };

            // 補助科目条件に対する制約チェック処理を追加する。
            context.Constraints.Add(new ExceptionConstraintConditionSpec());
            // Find, FindSimple and GetCount register the same three condition constraints in this
            // order, so a change to one list should be mirrored in the others.
            context.Constraints.Add(new ExceptionConstraintHojoPreviousArea());
            context.Constraints.Add(new ConstraintExistPreviousDataArea(ConstraintExistPreviousDataArea.CheckType.Condition));

            // CheckConstraints hands back the result object, cast here to this method's result
            // type; on Error nothing has been read and the data area has not been switched.
            result = (BusinessEntityResult<List<BEHojo>>)context.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {//制約エラーまたは例外発生
                return result;
            }

            // 呼び出し元が前期補助を要求した場合、BPがそれを反映します。
            var bpcontext = CallContextAccessor.GetBPContext();
            // A null condition skips the switch, and the switch happens only after the checks
            // pass, so a failed check never leaves the connection on another area.
            if (beCondition != null && beCondition.AreaType == AreaType.Previous)
            {
                // The switch is made before the try, and the finally repeats the same test, so
                // each ChangeDatabase is paired with exactly one ChangeBackDatabase.
                bpcontext.ChangeDatabase(context.Comp.PreviousAreaName);
            }

            try
            {
                // 補助科目取得処理
                var list = DAFactory.Instance.CreateDAHojo().Select(beCondition);

                // Master locks are fetched only when the context does not already hold them; if
                // fetching fails the method returns with no Target, and the finally still restores
                // the area.
                if (context.MasterLocks == null && !context.RetrieveMasterLocks())
                    return result;

                // 業務マスタロック制御-リスト-------------------
                context.CheckMasterLock(list);
                // -------------------------------------

                result.Target = list;
            }
            finally
            {
                // 前期補助科目へのデータエリア変更を元に戻します。
                if (beCondition != null && beCondition.AreaType == AreaType.Previous)
                {
                    // Restoring inside finally means an exception from the select or the lock
                    // check still returns the connection to its earlier area.
                    bpcontext.ChangeBackDatabase();
                }
            }

            // 終了
            return result;
        }

        /// <summary>
        /// 補助科目情報を取得します。（軽量版）
        /// </summary>
        /// <param name="beCondition">補助科目条件</param>
        /// <returns>補助科目（軽量版）一覧</returns>
        [MethodException(ExceptionVerbType.Other, ErrCode = ErrCode + "051900")]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<List<BEHojoSimple>> FindSimple(BEHojoCondition beCondition)
        {
            // 返却用変数を定義します。
            var result = new BusinessEntityResult<List<BEHojoSimple>>();

            // メソッドコンテキストを生成する。
            var context = new BCHojoMethodContext(result)
            {
                Condition = beCondition,
                MethodCode = MethodCode_FindSimple
            };

            // 補助科目条件に対する制約チェック処理を追加する。
            context.Constraints.Add(new ExceptionConstraintConditionSpec());
            context.Constraints.Add(new ExceptionConstraintHojoPreviousArea());
            context.Constraints.Add(new ConstraintExistPreviousDataArea(ConstraintExistPreviousDataArea.CheckType.Condition));

            // Same flow as Find, but SelectSimple yields the lighter BEHojoSimple rows.
            result = (BusinessEntityResult<List<BEHojoSimple>>)context.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {//制約エラーまたは例外発生
                return result;
            }

            // 呼び出し元が前期補助を要求した場合、BPがそれを反映します。
            var bpcontext = CallContextAccessor.GetBPContext();
            if (beCondition != null && beCondition.AreaType == AreaType.Previous)
            {
                bpcontext.ChangeDatabase(context.Comp.PreviousAreaName);
            }

            try
            {
                // 補助科目取得処理
                var list = DAFactory.Instance.CreateDAHojo().SelectSimple(beCondition);

                // As in Find, an early return here still runs the finally block below.
                if (context.MasterLocks == null && !context.RetrieveMasterLocks())
                    return result;

                // 業務マスタロック制御-リスト-------------------
                context.CheckMasterLock(list);
                // -------------------------------------

                result.Target = list;
            }
            finally
            {
                // 前期補助科目へのデータエリア変更を元に戻します。
                if (beCondition != null && beCondition.AreaType == AreaType.Previous)
                {
                    bpcontext.ChangeBackDatabase();
                }
            }

            // 終了
            return result;
        }

        /// <summary>
        /// 補助科目を取得します。
        /// </summary>
        /// <param name="id">補助科目内連番</param>
        /// <param name="hojoUnionId">補助科目統合内連番</param>
        /// <param name="forUpdate">更新用取得かどうか</param>
        /// <returns>補助科目</returns>
        [MethodException(ExceptionVerbType.Other, ErrCode = ErrCode + "060900")]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityWithLockResult<BEHojo> Get(int id, int hojoUnionId, bool forUpdate)
        {
            // 返却用変数を定義します。
            var result = new BusinessEntityWithLockResult<BEHojo>();

            // Get identifies the record by TargetId and LockUnionId rather than a condition, and
            // it never switches data area.
            var context = new BCHojoMethodContext(result)
            {
                LockUnionId = hojoUnionId,
                TargetId = id,
                MethodCode = MethodCode_Get
            };

            // With forUpdate true, the lock constraint is registered ahead of the existence check;
            // with false, only ConstraintExist runs, so Get(5, 2, false) checks existence alone.
            if (forUpdate)
            {
                // ロック制御のみの制約
                context.Constraints.Add(new ConstraintBeginLock());
            }
            // 取得内容が存在することを確認
            context.Constraints.Add(
                new ConstraintExist(false, "003", ErrorMessageConstraint.GetNotExistMessage1(Info))
            );

            // The union-id disagreement check is added last and only for update reads.
            if (forUpdate)
            {
                //統合ロック中、排他対象が存在して別補助統合の場合エラー
                context.Constraints.Add(new ConstraintDisagreementHojoUnionId());
            }

            // 制約のチェックを実施します。
            result = (BusinessEntityWithLockResult<BEHojo>)context.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {//制約エラーまたは例外発生
                return result;
            }

            // Source is read from the context only after the checks succeed, and it is cast
            // directly, so a value of any other type would throw here.
            var val = (BEHojo)context.Source;

            if (context.MasterLocks == null && !context.RetrieveMasterLocks())
                return result;

            // 業務マスタロック制御 -------------------
            context.CheckMasterLock(val);
            // -------------------------------------

            result.Target = val;
            // Only Get copies ExclusiveRecord into its lock-carrying result type, for the caller's
            // later update.
            result.ExclusiveRecord = context.ExclusiveRecord;

            return result;
        }

        /// <summary>
        /// 補助科目を取得します。（軽量版）
        /// </summary>
        /// <param name="id">補助科目内連番</param>
        /// <returns>補助科目（軽量版）</returns>
        [MethodException(ExceptionVerbType.Other, ErrCode = ErrCode + "061900")]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<BEHojoSimple> GetSimple(int id)
        {
            // 返却用変数を定義します。
            var result = new BusinessEntityResult<BEHojoSimple>();

            // No constraints are registered and CheckConstraints is never called, so an unknown id
            // cannot produce an Error status from this method.
            var context = new BCHojoMethodContext(result)
            {
                TargetId = id,
                MethodCode = MethodCode_GetSimple
            };

            // The condition matches Id exactly, so at most the rows with that id come back, read
            // from the current area only.
            var list = DAFactory.Instance.CreateDAHojo().SelectSimple(new BEHojoCondition()
            {
                Id = id,
                IdOperator = WhereQueryOperator.Equal
            });

            // With zero rows the result is returned with Target left at its default and no error
            // set.
            if (list.Count > 0)
            {
                // Only the first row is used; any further rows are ignored.
                var val = list[0];

                // Master locks are fetched only when a row exists, so a miss does no lock lookup.
                if (context.MasterLocks == null && !context.RetrieveMasterLocks())
                    return result;

                // 業務マスタロック制御 -------------------
                context.CheckMasterLock(val);
                // -------------------------------------

                result.Target = val;
            }

            return result;
        }

        /// <summary>
        /// 補助科目情報数を取得します。
        /// </summary>
        /// <param name="beCondition">補助科目条件</param>
        /// <returns>数値（補助科目情報数）</returns>
        [MethodException(ExceptionVerbType.Other, ErrCode = ErrCode + "070900")]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessIntResult GetCount(BEHojoCondition beCondition)
        {
            // 返却用変数を定義します。
            var result = new BusinessIntResult();

            // メソッドコンテキストを生成する。
            var context = new BCHojoMethodContext(result)
            {
                Condition = beCondition,
                MethodCode = MethodCode_GetCount
            };

            // 補助科目条件に対する制約チェック処理を追加する。
            context.Constraints.Add(new ExceptionConstraintConditionSpec());
            context.Constraints.Add(new ExceptionConstraintHojoPreviousArea());
            context.Constraints.Add(new ConstraintExistPreviousDataArea(ConstraintExistPreviousDataArea.CheckType.Condition));

            // Same constraint flow as Find; on Error the count stays unset.
            result = (BusinessIntResult)context.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {//制約エラーまたは例外発生
                return result;
            }

            // 呼び出し元が前期補助を要求した場合、BPがそれを反映します。
            var bpcontext = CallContextAccessor.GetBPContext();
            if (beCondition != null && beCondition.AreaType == AreaType.Previous)
            {
                bpcontext.ChangeDatabase(context.Comp.PreviousAreaName);
            }

            // Unlike the list methods, the count path does no master-lock check and stores only
            // the number.
            try
            {
                // 補助科目情報数取得処理
                result.BusinessValue = DAFactory.Instance.CreateDAHojo().SelectCount(beCondition);
            }
            finally
            {
                // 前期補助科目へのデータエリア変更を元に戻します。
                if (beCondition != null && beCondition.AreaType == AreaType.Previous)
                {
                    // Paired with the switch above through the same condition, as in Find.
                    bpcontext.ChangeBackDatabase();
                }
            }

            // 終了
            return result;
        }

        /// <summary>
        /// 補助科目の補助科目コードを変更します。
        /// </summary>
        /// <param name="beHojo">補助科目</param>
        /// <returns>補助科目</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = ErrCode + "040900")]
        [OperationLogEntry(OperationLogType.Modify, "補助科目[@OldCode @OldName]を[@Code]にコード変更")]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEHojo> ChangeCode(BEHojo beHojo)
        {
            // 返却用の値
            var result = new BusinessEntityResult<BEHojo>();

            var context = new BCHojoMethodContext(result)
            {
                Target = beHojo,
                MethodCode = MethodCode_ChangeCode
            };

            // The collation must be known before registering constraints, because CollationType is
            // passed into the two uniqueness constraints below; if it cannot be retrieved, the
            // method returns at once.
            if (!context.RetrieveCollationType())
                return result;

            // nullを許さない。
            context.Constraints.Add(new ExceptionConstraintNotNull());
            // 仕様不正チェック
            context.Constraints.Add(new ExceptionConstraintSpec());
            // 補助科目コードバイト数チェック
            context.Constraints.Add(new ExceptionConstraintHojoCodeLength());
            // 補助科目数コード用コードバイト数チェック
            context.Constraints.Add(new ExceptionConstraintHojoCodeNumberCodeLength());

            // ロック制御のみの制約
            context.Constraints.Add(new ConstraintBeginLock());
            // 取得内容が存在することを確認
            context.Constraints.Add(
                new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage3(Info, beHojo))
                );

            // 更新できることを確認
            context.Constraints.Add(
                new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage3(Info, beHojo))
                );

            //補助科目コードに同じものが存在しないことを確認
            context.Constraints.Add(new ConstraintUniqueHojoCodeByChangeCode(context.CollationType));

            //補助科目拡張コードに同じものが存在しないことを確認
            context.Constraints.Add(new ConstraintUniqueHojoExtendedCode(ConstraintUniqueHojoExtendedCode.CheckMethodType.ChangeCode, context.CollationType));

            // 他のユーザーが補助科目の変更処理を行ってこないようにロックする。
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Hojo");

            // The "Hojo" sync lock is taken before the checks run, so the uniqueness checks and
            // the update happen while it is held.
            result = (BusinessEntityResult<BEHojo>)context.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {//制約エラーまたは例外発生
                return result;
            }
            // Example: stored Code and ExtendedCode both "A01" and new Code "B02" gives
            // ExtendedCode "B02"; a stored ExtendedCode of "X9" stays "X9". The comparison uses
            // CollationType.
            var source = context.Source as BEHojo;

            // source.Codeとsource.ExtendedCodeが同じコードだった場合
            if (StringTool.Equals(source.Code, source.ExtendedCode, context.CollationType))
            {
                // 入力された値をExtendedCodeに入力
                beHojo.ExtendedCode = beHojo.Code;
            }
            else
            {
                // 変更前のExtendedCodeを入力
                beHojo.ExtendedCode = source.ExtendedCode;
            }
            // HojoUnionId comes from the stored record, replacing whatever the caller sent.
            beHojo.HojoUnionId = source.HojoUnionId;

            try
            {
                // 更新処理
                var updateCount = 0;
                // The data-access ChangeCode returns the updated entity, which becomes the
                // result's Target.
                result.Target = DAFactory.Instance.CreateDAHojo().ChangeCode(beHojo, out updateCount);
            }
            catch (DuplicateKeyConstraintException exception)
            {
                // 補助科目コードを同じものに変更しようとしたときに表示するエラーメッセージを設定。
                ConstraintUnique errorInfo = null;
                // The database can still reject a duplicate after the constraint checks, so the
                // violated unique key's name selects the message.
                switch (exception.Constraint)
                {
                    // A code and name clash becomes error "300", with a message built from the new
                    // code and name.
                    case "UK_HojoUnion_Code_Name":
                        errorInfo = new ConstraintUnique(
                            "300",
                            string.Format("補助科目 '{0} {1}' は既に別の補助科目として登録されているため、変更できません。",
                                          beHojo.Code,
                                          beHojo.Name));
                        break;
                    // An extended-code clash becomes error "008", naming the extended code that
                    // was just derived.
                    case "UK_HojoUnion_ExtendedCode_Name":
                        errorInfo = new ConstraintUnique(
                            "008",
                            ErrorMessageConstraint.GetUniqueExtendedCodeMessage1(Info, beHojo.ExtendedCode));
                        break;
                    default:
                        // Any other constraint name is rethrown unchanged, keeping the original
                        // exception.
                        throw;
                }
                // SetConstraintError returns the result with the constraint error set; no master
                // log is written and no unlock happens on this path.
                return (BusinessEntityResult<BEHojo>)context.SetConstraintError(errorInfo);
            }

            // 会計マスタロック存在チェック
            if (!context.RetrieveKmk(source.KmkId))
                return result;

            // The master log is written only after the update and the Kmk check succeed; if it
            // fails, the method returns before unlocking.
            if (!InsertMasterLog(beHojo, context, result))
                return result;

            // The context unlock runs only when the update and master log have both succeeded.
            context.Unlock();

            // ★ 操作ログ用情報 ★
            context.BPContext.SetOpLogSummary("@OldCode", source.Code);
            // These values fill the @OldCode, @OldName and @Code placeholders in the
            // OperationLogEntry template, using the stored record for old values and the input for
            // the new code.
            context.BPContext.SetOpLogSummary("@OldName", source.Name);
            context.BPContext.SetOpLogSummary("@Code", beHojo.Code);

            // 返却用値を返します。
            return result;
        }

        /// <summary>
        /// 補助科目の拡張コードを変更します。
        /// </summary>
        /// <param name="beHojo">補助科目</param>
        /// <returns>補助科目</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = ErrCode + "041900")]
        [OperationLogEntry(OperationLogType.Modify, "補助科目[@OldCode @OldName]を[@Code]に拡張コード変更")]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEHojo> ChangeExtendedCode(BEHojo beHojo)
        {
            // 返却用の値
            var result = new BusinessEntityResult<BEHojo>();

            var context = new BCHojoMethodContext(result)
            {
                Target = beHojo,
                MethodCode = MethodCode_ChangeExtendedCode
            };

            // As in ChangeCode, collation must be known before the uniqueness constraint is built;
            // this method has no code-length checks.
            if (!context.RetrieveCollationType())
                return result;

            // nullを許さない。
            context.Constraints.Add(new ExceptionConstraintNotNull());
            // 仕様不正チェック
            context.Constraints.Add(new ExceptionConstraintSpec());

            // ロック制御のみの制約
            context.Constraints.Add(new ConstraintBeginLock());
            // 取得内容が存在することを確認
            context.Constraints.Add(
                new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage3(Info, beHojo))
                );

            // 更新できることを確認
            context.Constraints.Add(
                new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage3(Info, beHojo))
                );

            //補助科目拡張コードに同じものが存在しないことを確認
            context.Constraints.Add(new ConstraintUniqueHojoExtendedCode(ConstraintUniqueHojoExtendedCode.CheckMethodType.ChangeExtendedCode, context.CollationType));

            // 他のユーザーが補助科目の変更処理を行ってこないようにロックする。
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Hojo");

            // The checks run after the "Hojo" sync lock is taken, as in ChangeCode.
            result = (BusinessEntityResult<BEHojo>)context.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {//制約エラーまたは例外発生
                return result;
            }
            // Source holds the stored record, whose old extended code and name feed the operation
            // log.
            var source = context.Source as BEHojo;

            // The union id is taken from the stored record so the update targets the existing
            // union.
            beHojo.HojoUnionId = source.HojoUnionId;

            try
            {
                // 更新処理
                var updateCount = 0;
                // Only the extended code changes here; Code is left as sent and is not checked
                // again.
                result.Target = DAFactory.Instance.CreateDAHojo().ChangeExtendedCode(beHojo, out updateCount);
            }
            catch (DuplicateKeyConstraintException exception)
            {
                // 補助科目拡張コードを同じものに変更しようとしたときに表示するエラーメッセージを設定。
                ConstraintUnique errorInfo = null;
                // Only the extended-code unique key is mapped to a constraint error.
                switch (exception.Constraint)
                {
                    case "UK_HojoUnion_ExtendedCode_Name":
                        errorInfo = new ConstraintUnique(
                            "008",
                            ErrorMessageConstraint.GetUniqueExtendedCodeMessage1(Info, beHojo.ExtendedCode));
                        break;
                    default:
                        // Any other duplicate-key violation is rethrown unchanged.
                        throw;
                }
                return (BusinessEntityResult<BEHojo>)context.SetConstraintError(errorInfo);
            }

            // Unlike ChangeCode, no Kmk check or master log precedes the unlock.
            context.Unlock();

            // ★ 操作ログ用情報 ★
            context.BPContext.SetOpLogSummary("@OldCode", source.ExtendedCode);
            context.BPContext.SetOpLogSummary("@OldName", source.Name);
            // For this operation the log's @OldCode and @Code placeholders hold the old and new
            // extended codes, not the main code.
            context.BPContext.SetOpLogSummary("@Code", beHojo.ExtendedCode);

            // 返却用値を返します。
            return result;
        }
    }
}
