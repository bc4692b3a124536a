/*
 * Implements create and modify business logic for sub-account (Hojo) entities, with the error-code
 * constants, master-log helpers and foreign-key error mapping they use. Each public operation
 * builds a BCHojoMethodContext around its result and fills its constraint list. It takes the
 * "Hojo" sync lock, runs the constraints, then loads the parent account (Kmk) before writing
 * anything. Modify also keeps the bank transfer data of the sub-account's union (HojoUnionId) in
 * step before updating through the data access layer. After a successful write, both operations
 * record master-log entries and fill operation-log summary placeholders from the method context.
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
    /// [補助科目]に関するビジネスロジックを実装するクラスです。
    /// <para>PCAシリーズのフレームワークにより異常処理/ログが自動挿入されます。</para>
    /// </summary>
    [ExceptionContext("補助科目", ErrCode, ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext(SessionMode.None)]
    [OperationLogContext]
    public partial class BCHojo : ContextBoundObject, IBCHojo, IBCHojoInternal
    {
        // 補助科目情報
        internal const string Info = "補助科目";
        /// <summary>
        /// Class-level error code passed to ExceptionContext; the per-method codes below extend it
        /// with three digits to make eight characters.
        /// </summary>
        internal const string ErrCode = "BCHJO";

        #region エラーメッセージ
        /// <summary>
        /// Appended to a method code to form the MethodException error code, e.g. MethodCode_Modify
        /// "BCHJO020" + "900" gives "BCHJO020900". The Substring(8, 3) calls below read the three
        /// characters after such an eight-character prefix.
        /// </summary>
        internal const string ExpErrCode = "900";
        internal const string ErrorMessage_ChengeCodeLengthCommonHojo = "コードと名称が別の補助科目と重複するため、桁数を変更できません。";
        #endregion

        #region メソッドコード
   
        // 基本メソッド
        private const string MethodCode_Create = "BCHJO010";
        private const string MethodCode_Modify = "BCHJO020";
        private const string MethodCode_Erase = "BCHJO030";
        private const string MethodCode_Find = "BCHJO050";
        private const string MethodCode_FindSimple = "BCHJO051";
        private const string MethodCode_Get = "BCHJO060";
        private const string MethodCode_GetSimple = "BCHJO061";
        private const string MethodCode_GetCount = "BCHJO070";
        // 拡張メソッド
        private const string MethodCode_ChangeCode = "BCHJO040";
        private const string MethodCode_ChangeExtendedCode = "BCHJO041";
        private const string MethodCode_ModifySection = "BCHJO042";

        private const string MethodCode_GetCommonHojoList = "BCHJO311";
        private const string MethodCode_GetCommonHojoListCache = "BCHJO316";
        private const string MethodCode_GetCommonHojoSimpleList = "BCHJO312";
        private const string MethodCode_GetCommonHojoSimpleListCache = "BCHJO317";
        private const string MethodCode_GetBankTransferList = "BCHJO314";
        private const string MethodCode_GetCommonHojoCount = "BCHJO322";

        
        private const string MethodCode_SyncCache = "BCHJO120";

        // Internalメソッド
        private const string MethodCode_AdjustCodeLength = "BCHJO612";
        private const string MethodCode_ContainsCRKmk_Internal = "BCHJO915";
        private const string MethodCode_UpdateCf = "BCHJO918";
        private const string MethodCode_BatchCreate = "BCHJO601";
        private const string MethodCode_UpdateOrgID = "BCHJO920";
        private const string MethodCode_UpdateAnnual = "BCHJO951";
        private const string MethodCode_ClearHsID = "BCHJO922";
        private const string MethodCode_Update5PercentTaxClass = "BCHJO659";
        private const string MethodCode_Update8PercentTaxClass = "BCHJO676";
        private const string MethodCode_BatchLock = "BCHJO924";
        private const string MethodCode_BatchModifyTaxClass = "BCHJO667";
        #endregion

        #region 補助科目結合

        /// <summary>
        /// 共通補助科目の自動登録項目を設定
        /// </summary>
        /// <param name="editHojo"></param>
        /// <param name="baseCommonHojo"></param>
        private void SetCommonHojoItem(BEHojo editHojo, BEHojo baseCommonHojo)
        {
            // The non-editable items are copied first, then CloseDay and PayDay. A sub-account
            // joined to a common one thus takes the base's names, contact data, union ID and
            // corporate number, plus its closing and payment days.
            SetEditingImpossibleCommonHojoItem(editHojo, baseCommonHojo);
            editHojo.CloseDay = baseCommonHojo.CloseDay;
            editHojo.PayDay = baseCommonHojo.PayDay;
        }

        /// <summary>
        /// 編集不可な自動登録項目の入力
        /// </summary>
        /// <param name="editHojo"></param>
        /// <param name="baseCommonHojo"></param>
        private void SetEditingImpossibleCommonHojoItem(BEHojo editHojo, BEHojo baseCommonHojo)
        {
            // Every field is overwritten from baseCommonHojo unconditionally. Neither entity is
            // checked for null here, so callers must pass both.
            editHojo.Name = baseCommonHojo.Name;
            editHojo.Kana = baseCommonHojo.Kana;
            editHojo.FormalKana = baseCommonHojo.FormalKana;
            editHojo.FormalName = baseCommonHojo.FormalName;

            editHojo.ZipCode = baseCommonHojo.ZipCode;
            editHojo.Address1 = baseCommonHojo.Address1;
            editHojo.Address2 = baseCommonHojo.Address2;
            editHojo.Tel = baseCommonHojo.Tel;
            editHojo.Fax = baseCommonHojo.Fax;
            // Copying HojoUnionId ties editHojo to the same union as the base entry.
            editHojo.HojoUnionId = baseCommonHojo.HojoUnionId;

            editHojo.CorporateMyNumber = baseCommonHojo.CorporateMyNumber;
        }

        #endregion

        #region Create（基本メソッド）

        /// <summary>
        /// 補助科目の新規登録を行います。
        /// </summary>
        /// <param name="beHojo">登録する補助科目情報のビジネスエンティティです。</param>
        /// <param name="isOverWriteCommonHojoItem">共通補助科目の自動取得項目を上書きするかどうか</param>
        /// <returns>処理結果のビジネスエンティティを返します。
        /// 登録処理に成功した場合は登録された補助科目情報のビジネスエンティティを保持し、
        /// 失敗した場合はエラー情報のビジネスエンティティを保持します。</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = "BCHJO010" + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        [TORMETO.BaseFramework.OperationLogEntry(TORMETO.BaseFramework.OperationLogType.Create, "補助科目[@KmkCode @KmkName @Code @Name]を作成")]
        public BusinessEntityResult<BEHojo> Create(BEHojo beHojo,bool isOverWriteCommonHojoItem)
        {
            // The method context wraps this result, so constraint errors set through it surface in
            // the returned result. Target and MethodCode must be set before CheckConstraints runs.
            var result = new BusinessEntityResult<BEHojo>();
            var methodContext = new BCHojoMethodContext(result);
            methodContext.Target = beHojo;
            methodContext.MethodCode = MethodCode_Create;
            //-- 制約の確認に必要なメソッドをココに記述します。

            // NotNull制約
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            //--ロック処理
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Hojo");

            // The "Hojo" lock is already taken when the constraints run. Create registers only the
            // NotNull constraint, unlike the table built in Modify.
            result = (BusinessEntityResult<BEHojo>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // 勘定科目の取得
            if (!methodContext.RetrieveKmk(beHojo.KmkId)) { return result; }

            // データチェック
            beHojo.Id = 0;
            // Id, OrgId and HojoUnionId are forced to 0 so caller-supplied keys never reach
            // CreateCore. If RetrieveKmk above fails, the method has already returned the result
            // unchanged.
            beHojo.OrgId = 0;
            beHojo.HojoUnionId = 0;

            // CreateCore receives the retrieved Kmk and the caller's isOverWriteCommonHojoItem
            // flag; the remaining arguments are fixed nulls and flags for this public path.
            result = this.CreateCore(beHojo, null, null, methodContext.Kmk,null,true,false, isOverWriteCommonHojoItem);
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            //--ビジネスロジック処理記述
            BEMasterLog newMasterLog = new BEMasterLog()
            {
                Kind = MasterLogKind.MasterAppRegister,
                Type = MasterLogType.New,
                NewCode = beHojo.Code,
                NewName = beHojo.Name,
                NewFormalName = beHojo.FormalName,
                NewParentCode = methodContext.Kmk.Code,
                OldCode = string.Empty,
                OldName = string.Empty,
                OldFormalName = string.Empty,
                OldParentCode = string.Empty
            };

            // A single New entry is logged, with empty Old fields and the parent Kmk code as
            // NewParentCode. On failure, Substring(8) keeps everything after the eight-character
            // method-code prefix of the inner error code, and the inner result is attached.
            var masterLogResult = BCFactory.Instance.CreateBCMasterLogInternal().Create_Internal(new List<BEMasterLog>() { newMasterLog }, true);
            if (masterLogResult.Status == BusinessStatus.Error)
            {
                result = (BusinessEntityResult<BEHojo>)methodContext.SetConstraintError(masterLogResult.ErrorCode.Substring(8), masterLogResult.ErrorMessage);
                result.InnerResult = masterLogResult;
                return result;
            }


            //--操作ログ出力
            BPContext context = CallContextAccessor.GetBPContext();
            // These values fill the @KmkCode, @KmkName, @Code and @Name placeholders of this
            // method's OperationLogEntry template.
            context.SetOpLogSummary("@KmkCode", methodContext.Kmk.Code);
            context.SetOpLogSummary("@KmkName", methodContext.Kmk.Name);
            context.SetOpLogSummary("@Code", beHojo.Code);
            context.SetOpLogSummary("@Name", beHojo.Name);

            return result;
        }

        #endregion

        #region Modify（基本メソッド）

        /// <summary>
        /// 補助科目の修正を行います。
        /// </summary>
        /// <param name="beHojo">修正で使用する補助科目情報のビジネスエンティティです。</param>
        /// <returns>処理結果のビジネスエンティティを返します。
        /// 処理に成功した場合は修正された補助科目情報のビジネスエンティティを保持し、
        /// 失敗した場合はエラー情報のビジネスエンティティを保持します。</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_Modify + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        [TORMETO.BaseFramework.OperationLogEntry(TORMETO.BaseFramework.OperationLogType.Modify, "補助科目[@KmkCode @KmkName @Code @Name]を修正")]
        public BusinessEntityResult<BEHojo> Modify(BEHojo beHojo)
        {
            var result = new BusinessEntityResult<BEHojo>();
            var methodContext = new BCHojoMethodContext(result);
            methodContext.Target = beHojo;
            methodContext.MethodCode = MethodCode_Modify;

            BPContext context = CallContextAccessor.GetBPContext();
            CallerIdSettings callerId = CallerIdSettings.Parse(context.Session.CallerId);
            // The program ID from the session's caller ID drives two branches below: "AC30" leaves
            // out ConstraintUpdate, and "A810" leaves out the operation-log summary.
            string programID = callerId["ProgramId"];

            #region 制約条件テーブル

            //-- 制約の確認に必要なメソッドをココに記述します。
            // NotNull制約
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            // 仕様制約
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            // ロック制約
            methodContext.Constraints.Add(new ConstraintBeginLock());
            // マスタの存在
            methodContext.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage3(BCHojo.Info, beHojo)));

            // インストール時の元期首処理では編集不許可チェックを行わない
            if (programID != "AC30")
            {
                // 編集不許可
                methodContext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage3(BCHojo.Info, beHojo)));
            }


            // コード制約
            methodContext.Constraints.Add(new ExceptionConstraintCode());
            // 拡張コード制約
            methodContext.Constraints.Add(new ExceptionConstraintExtendedCode());
            // 勘定科目変更推奨制約
            methodContext.Constraints.Add(new ExceptionConstraintChangeKmkId());
            // 勘定科目不整合制約
            methodContext.Constraints.Add(new ExceptionConstraintUnjustKmkId());
            // 現預金税区分制約
            methodContext.Constraints.Add(new ExceptionConstraintHojoGenYokinTaxClass());
            // 排他制約
            methodContext.Constraints.Add(new ConstraintInputLockEntity(ConstraintCheckType.Register));

            #endregion

            //--ロック処理
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Hojo");

            // The constraints are checked in the order they were added. On any error the method
            // returns before RetrieveKmk or any write, leaving the entity untouched in the
            // database.
            result = (BusinessEntityResult<BEHojo>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // The parent account is loaded for the log summaries; if it cannot be retrieved, the
            // current result is returned as is.
            if (!methodContext.RetrieveKmk(beHojo.KmkId)) { return result; }

            // Source supplies the prior values. ExtendedCode and HojoUnionId are taken from it
            // instead of the input, so this method never changes them, and its Name and FormalName
            // are compared further down for the master log.
            BEHojo source = methodContext.Source as BEHojo;

            beHojo.Code = beHojo.Code; //コードと名称でユニークなのでaspxで修正できないようにしているため
            beHojo.ExtendedCode = source.ExtendedCode;
            beHojo.HojoUnionId = source.HojoUnionId;

            // With NotCreate, the caller's PayDay and CloseDay are discarded and the previous
            // values are kept.
            if (beHojo.BankTransferMode == BankTransferMode.NotCreate)
            {
                beHojo.PayDay = source.PayDay;
                beHojo.CloseDay = source.CloseDay;
            }
          
            // All sub-accounts sharing this HojoUnionId are fetched so the bank transfer decision
            // can see the other members.
            var commonHojoListResult=this.GetCommonHojoList(beHojo.HojoUnionId);
            if (commonHojoListResult.Status == BusinessStatus.Error)
            {
                // Errors from called components are copied into this result with their three-digit
                // detail code and attached as InnerResult.
                methodContext.SetConstraintError(commonHojoListResult.ErrorCode.Substring(8, 3), commonHojoListResult.ErrorMessage);
                result.InnerResult = commonHojoListResult;
                return result;
            }
            // Bank transfer data is kept when this entry, or any other union member (different
            // Id), has mode Create. For example, if this entry is NotCreate but a sibling is
            // Create, Modify_Internal still runs with this entry's FormalName and FormalKana.
            if (beHojo.BankTransferMode == BankTransferMode.Create || commonHojoListResult.Target.Exists(target => target.Id != beHojo.Id && target.BankTransferMode==BankTransferMode.Create))
            { //補助科目を修正するときは共通の振替データも同時に書き換え
                var bankTransferResult = BCFactory.Instance.CreateBCBankTransferInternal().Modify_Internal(beHojo.HojoUnionId, beHojo.FormalName,beHojo.FormalKana);
                if (bankTransferResult.Status == BusinessStatus.Error)
                {
                    // 040のメソッドからの移送
                    methodContext.SetConstraintError(bankTransferResult.ErrorCode.Substring(8, 3), bankTransferResult.ErrorMessage);
                    result.InnerResult = bankTransferResult;
                    return result;
                }
            }
            else
            {
                // Reached only when no member of the union uses Create, so the union's bank
                // transfer data is erased by HojoUnionId.
                var bankTransferResult = BCFactory.Instance.CreateBCBankTransferInternal().Erase_Internal(beHojo.HojoUnionId);
                if (bankTransferResult.Status == BusinessStatus.Error)
                {
                    // 040のメソッドからの移送
                    methodContext.SetConstraintError(bankTransferResult.ErrorCode.Substring(8, 3), bankTransferResult.ErrorMessage);
                    result.InnerResult = bankTransferResult;
                    return result;
                }
            }

            //--データアクセス処理
            try
            {
                int count = 0;
                // result.Target is replaced by the entity the data access layer returns; count is
                // passed by ref and not read afterwards.
                result.Target = DAFactory.Instance.CreateDAHojo().Update(beHojo, ref count);
            }
            catch (DuplicateKeyConstraintException e)
            {
                ConstraintUnique constraint = null;
                // Only the two code/name and extended-code/name unique constraints become a "300"
                // constraint error. Any other constraint name rethrows the original exception.
                switch (e.Constraint)
                {
                    case "UK_HojoUnion_Code_Name":
                    case "UK_HojoUnion_ExtendedCode_Name":
                        constraint = new ConstraintUnique("300", string.Format("補助科目 '{0} {1}' は既に別の補助科目として登録されているため、変更できません。", beHojo.Code, beHojo.Name));
                        break;
                    default:
                        throw;
                }
                return (BusinessEntityResult<BEHojo>)methodContext.SetConstraintError(constraint);
            }
            catch (ReferenceConstraintException e)
            {
                // Known foreign-key names map to a "007" error; a null return means the name is
                // unrecognized, and the exception is rethrown.
                ConstraintReferenceTo constraint = GetConstraintRefTo(e.Constraint, beHojo);
                if (constraint == null)
                {
                    throw;
                }
                return (BusinessEntityResult<BEHojo>)methodContext.SetConstraintError(constraint);
            }

            //--マスタログ作成
            if (!StringTool.Equals(source.Name, beHojo.Name, DatabaseCollationType.Standard) ||
                !StringTool.Equals(source.FormalName, beHojo.FormalName, DatabaseCollationType.Standard))
            {//漢字名・正式名が変わっていたらマスタログ作成
                // The master log is written only when Name or FormalName differs under Standard
                // collation, so a change limited to other fields skips it. InsertMasterLog sets
                // the error on result itself, so here the method only returns.
                if (!InsertMasterLog(beHojo, methodContext, result))
                {
                    return result;
                }
            }
            
            //--ロック開放
            methodContext.Unlock();

            //--操作ログ出力
            if (programID != "A810")
            {//インストール時以外に操作ログを取る
                // The summaries fill the template placeholders, and the detail values pair each
                // old name from Source with the new one.
                context.SetOpLogSummary("@KmkCode",methodContext.Kmk.Code);
                context.SetOpLogSummary("@KmkName",methodContext.Kmk.Name);
                context.SetOpLogSummary("@Code", beHojo.Code);
                context.SetOpLogSummary("@Name", beHojo.Name);
                context.CurrentOpLog.AddDetailValue("補助科目名", source.Name, beHojo.Name);
                context.CurrentOpLog.AddDetailValue("補助科目正式名", source.FormalName, beHojo.FormalName);
            }
            return result;
        }

        /// <summary>
        /// マスターログを登録する
        /// </summary>
        /// <param name="beHojo">補助科目情報</param>
        /// <param name="methodContext">BCHojoMethodContext</param>
        /// <param name="result">BusinessEntityResult</param>
        /// <returns>登録成功 true | 失敗 false</returns>
        private bool InsertMasterLog(BEHojo beHojo, BCHojoMethodContext methodContext, BusinessEntityResult<BEHojo> result)
        {
            // 補助科目結合があるかどうかを調べる
            var commonHojoResult = GetCommonHojoList(beHojo.HojoUnionId);
            // A failure here is copied into result and reported as false, so the caller does not
            // set its own error.
            if (commonHojoResult.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(commonHojoResult.ErrorCode.Substring(8, 3), commonHojoResult.ErrorMessage);
                result.InnerResult = commonHojoResult;
                return false;
            }

            List<BEHojo> hojoList = null;
            // If the union has members, every member gets a log entry; otherwise only the edited
            // entry is logged.
            if (commonHojoResult.Target.Count > 0)
            {
                // 補助科目結合の場合は結合している補助科目をマスターログに記録するためにリストを取得する
                hojoList = commonHojoResult.Target;
            }
            // 補助科目結合が無い場合は補助科目単体でのログ記録となる
            else
            {
                hojoList = new List<BEHojo>() { beHojo };
            }

            // 補助科目に紐づいている勘定科目を取得して辞書に格納する
            BEKmkCondition kmkCondition = new BEKmkCondition()
            {
                IdCollection = hojoList.ConvertAll(hojo => hojo.KmkId),
                IdOperator = WhereQueryOperator.In
            };

            // The account search uses the company's default attribute pattern only when company
            // data is present on the context.
            if (methodContext.Comp != null)
            {
                kmkCondition.Pattern = methodContext.Comp.DefaultKmkAttributePattern;
            }

            // One Find call with an In condition loads every parent account needed by the list.
            var kmkListResult = BCFactory.Instance.CreateBCKmk().Find(kmkCondition);

            if (kmkListResult.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(kmkListResult.ErrorCode.Substring(8, 3), kmkListResult.ErrorMessage);
                result.InnerResult = kmkListResult;
                return false;
            }

            // Keyed by account Id, so CreateMasterLogList can look up each sub-account's parent
            // code.
            var kmkDict = kmkListResult.Target.ToDictionary(kmk => kmk.Id);

            // マスターログを作成する
            List<BEMasterLog> masterLogList = CreateMasterLogList(
                beHojo,
                methodContext.Source as BEHojo,
                kmkDict,
                hojoList
            );

            // On failure, Target is also cleared, so the caller's result no longer carries the
            // updated entity.
            var masterLogResult = BCFactory.Instance.CreateBCMasterLogInternal().Create_Internal(masterLogList, true);
            if (masterLogResult.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(masterLogResult.ErrorCode.Substring(8), masterLogResult.ErrorMessage);
                result.InnerResult = masterLogResult;
                result.Target = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// 共通・個別の補助科目の情報から変更ログを作成
        /// </summary>
        /// <param name="newHojo">変更後</param>
        /// <param name="oldHojo">変更前</param>
        /// <param name="kmkDict">勘定科目の辞書 key: Id | value: BEKmk</param>
        /// <param name="hojoList">補助科目リスト</param>
        /// <returns>変更ログ</returns>
        private List<BEMasterLog> CreateMasterLogList(BEHojo newHojo, BEHojo oldHojo, Dictionary<int, BEKmk> kmkDict, List<BEHojo> hojoList)
        {
            // Each union member yields one Edit entry carrying the edited entry's new and old code
            // and names, but its own parent account code for both NewParentCode and OldParentCode.
            // For a union of two members under accounts 10 and 20, two entries result that differ
            // only in parent code.
            List<BEMasterLog> masterLogList = new List<BEMasterLog>();
            hojoList.ForEach(hojo =>
            {
                BEKmk kmk = null;
                // A member whose KmkId is missing from kmkDict is skipped, so the list can be
                // shorter than hojoList.
                if (kmkDict.TryGetValue(hojo.KmkId, out kmk))
                {
                    BEMasterLog masterLog = new BEMasterLog()
                    {
                        Kind = MasterLogKind.MasterAppRegister,
                        Type = MasterLogType.Edit,
                        NewCode = newHojo.Code,
                        NewName = newHojo.Name,
                        NewFormalName = newHojo.FormalName,
                        NewParentCode = kmk.Code,
                        OldCode = oldHojo.Code,
                        OldName = oldHojo.Name,
                        OldFormalName = oldHojo.FormalName,
                        OldParentCode = kmk.Code
                    };
                    masterLogList.Add(masterLog);
                }
            }
            );

            return masterLogList;
        }

        /// <summary>
        /// 制約別の警告を取得する
        /// </summary>
        /// <param name="constraintName">SP側のエラー名</param>
        /// <param name="beHojo">補助科目情報</param>
        /// <returns>変わる制約</returns>
        private ConstraintReferenceTo GetConstraintRefTo(string constraintName, BEHojo beHojo)
        {
            // Returns null when constraintName matches no case below.
            ConstraintReferenceTo constraint = null;
            switch (constraintName)
            {
                // Every case uses detail code "007" and differs only in the name of the referenced
                // master in the message. Debit/credit and cash-flow key variants share a case.
                case "FK_Hojo_KmkId":
                    constraint = new ConstraintReferenceTo(
                        "007", //ユーザーマスターが存在しません
                        ErrorMessageConstraint.GetNotExistRefMasterMessage3(BCHojo.Info, beHojo, "勘定科目"));
                    break;
                case "FK_Hojo_HojoUnionId":
                    constraint = new ConstraintReferenceTo(
                        "007", //ユーザーマスターが存在しません
                        ErrorMessageConstraint.GetNotExistRefMasterMessage3(BCHojo.Info, beHojo, "補助科目結合"));
                    break;
                case "FK_Hojo_DrTaxClassId":
                case "FK_Hojo_CrTaxClassId":
                    constraint = new ConstraintReferenceTo(
                        "007", //ユーザーマスターが存在しません
                        ErrorMessageConstraint.GetNotExistRefMasterMessage3(BCHojo.Info, beHojo, "税区分"));
                    break;
                case "FK_Hojo_HsId":
                    constraint = new ConstraintReferenceTo(
                        "007", //ユーザーマスターが存在しません
                        ErrorMessageConstraint.GetNotExistRefMasterMessage3(BCHojo.Info, beHojo, "本社支社情報"));
                    break;
                case "FK_Hojo_DrCfDirectId":
                case "FK_Hojo_CrCfDirectId":
                case "FK_Hojo_DrCfIndirectId":
                case "FK_Hojo_CrCfIndirectId":
                case "FK_Hojo_PlCfIndirectId":
                    constraint = new ConstraintReferenceTo(
                        "007", //ユーザーマスターが存在しません
                        ErrorMessageConstraint.GetNotExistRefMasterMessage3(BCHojo.Info, beHojo, "キャッシュ・フロー集計情報"));
                    break;
            }
            return constraint;
        }
        #endregion
    }
}
