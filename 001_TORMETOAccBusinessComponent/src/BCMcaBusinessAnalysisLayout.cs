/*
 * Business component for business-analysis-table layouts. Modify changes the target index value of
 * stored rows, and Get reads every layout row, optionally taking locks first. Modify fills a
 * BCMcaBusinessAnalysisLayoutMethodContext with the incoming list and a chain of constraints, runs
 * CheckConstraints, and returns at once on Error. The row-level constraints each call
 * Retrieve(true), which loads the stored rows into SourceDict only once, so they and the update
 * loop share one snapshot. Most constraints throw TormetoBCException, but Constraint未変更2 records
 * an error on the context instead.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.Acc.DataAccess;
    using TORMETO.BaseFramework;
    using TORMETO.BaseFramework.BusinessComponent;

    /// <summary>
    /// 経営分析表レイアウトビジネスコンポーネントです。
    /// </summary>
    /// <remarks>
    /// 経営分析表レイアウトビジネスコンポーネントの定義を行います。
    /// </remarks>
    [ExceptionContext(Info, ErrCode, ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext(SessionMode.None)]
    [OperationLogContext]
    public class BCMcaBusinessAnalysisLayout : ContextBoundObject, IBCMcaBusinessAnalysisLayout
    {
        /// <summary>
        /// Info is also the master label inside the exception messages built by the constraints
        /// below.
        /// </summary>
        internal const string Info = "経営分析表レイアウト";
        internal const string ErrCode = "BCMBL";
        internal const string ExpErrCode = "900";

        /// <summary>
        /// Method-exception codes are ErrCode + method code + ExpErrCode, so Modify reports "BCMBL"
        /// + "BCMBL020" + "900", giving "BCMBLBCMBL020900".
        /// </summary>
        private const string MethodCode_Modify = "BCMBL020";
        private const string MethodCode_Get = "BCMBL060";

        /// <summary>
        /// 目標指数の修正処理
        /// </summary>
        /// <returns>修正結果BusinessEntityResult</returns>
        /// <remarks>
        /// 渡された経営分析表レイアウト情報をもとに、経営分析表レイアウトの目標指数を変更します。<br/>
        /// 以下の場合は、例外（TormetoBCException）が発生します。<br/>
        /// <br/>
        /// ・経営分析表レイアウト情報リストが設定されていない場合<br/>
        /// ・経営分析表レイアウト情報が設定されていない場合<br/>
        /// ・未ロック書き込みの場合<br/>
        /// ・存在しないIDの場合<br/>
        /// ・目標指数・指数の編集欄が未変更2の場合<br/>
        /// ・目標指数の不正な出力区分の場合<br/>
        /// ・目標指数の文字数の場合<br/>
        /// </remarks>
        [MethodException(ExceptionVerbType.Modify, ErrCode = (ErrCode + MethodCode_Modify + ExpErrCode))]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<List<BEMcaBusinessAnalysisLayout>> Modify(List<BEMcaBusinessAnalysisLayout> beLayoutList)
        {
            BusinessEntityResult<List<BEMcaBusinessAnalysisLayout>> result = new BusinessEntityResult<List<BEMcaBusinessAnalysisLayout>>();
            // The result object is handed to the context, read back by cast from CheckConstraints
            // below, and then reused to carry the update output.
            BCMcaBusinessAnalysisLayoutMethodContext methodContext = new BCMcaBusinessAnalysisLayoutMethodContext(result);
            methodContext.MethodCode = MethodCode_Modify;
            // Targets is taken as given; each row-level constraint below returns without checking
            // when it is null or empty.
            methodContext.Targets = beLayoutList;
            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEMcaBusinessAnalysisLayout>());
            methodContext.Constraints.Add(new ExceptionConstraintCollectionSpec<BEMcaBusinessAnalysisLayout>());
            // The lock check looks for the record name and key 0 used in
            // ExceptionConstraint未ロック書き込み, so a caller must already hold that lock before
            // modifying.
            methodContext.Constraints.Add(new ExceptionConstraint未ロック書き込み());

            // MasterContextの規定の例外制約チェック
            methodContext.Constraints.Add(new ExceptionConstraint存在しないID());
            // Unlike the surrounding constraints, this one records error "004" on the context
            // instead of throwing.
            methodContext.Constraints.Add(new Constraint未変更2());

            // ||目標指数||
            // 不正な出力区分
            methodContext.Constraints.Add(new ExceptionConstraint不正な出力区分());

            // 目標指数の文字数
            methodContext.Constraints.Add(new ExceptionConstraint目標指数の桁数());

            // 業務制約チェック
            result = (BusinessEntityResult<List<BEMcaBusinessAnalysisLayout>>)methodContext.CheckConstraints();
            // An Error status at this point comes from a recorded constraint error such as "004";
            // nothing has been updated yet.
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // ここから各エンティティのUpdate()に与えるパラメータ情報の作成処理
            // ****************************************

            // Updateを一括で処理するパターンのエンティティ

            methodContext.Retrieve(true);
            // 更新対象一覧
            List<BEMcaBusinessAnalysisLayout> beUpdateList = new List<BEMcaBusinessAnalysisLayout>();
            // 渡されたリスト全件ループ
            methodContext.Targets.ForEach(
                target =>
                {
                    // Targets are matched to stored rows by Id through the SourceDict loaded
                    // during the constraint checks. An Id that is not found is skipped, since the
                    // return only leaves this lambda call.
                    BEMcaBusinessAnalysisLayout source;
                    // 修正前をSourceDictから探す
                    if (!methodContext.SourceDict.TryGetValue(target.Id, out source))
                    {
                        // RD側でチェック済なので起きないはず
                        return;
                    }

                    // Only Value is carried across; every other field sent in target is ignored,
                    // and the stored row's own values go to Update. For example, target Id 5 with
                    // Value 12.5 updates stored row 5 to 12.5.
                    source.Value = target.Value;
                    // 更新対象追加
                    beUpdateList.Add(source);
                });

            // ****************************************
            // ここまで各エンティティのUpdate()に与えるパラメータ情報の作成処理

            // DA呼び出し
            result.Target = DAFactory.Instance.CreateDAMcaBusinessAnalysisLayout().Update(
                beUpdateList);

            // result.Target now holds what Update returned, not the incoming list.
            return result;
        }

        /// <summary>
        /// 経営分析表レイアウト情報取得処理
        /// </summary>
        /// <param name="forUpdate">更新アクセスによる排他処理の利用可否</param>
        /// <returns>取得結果BusinessEntityWithLockResult</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = (ErrCode + MethodCode_Get + ExpErrCode))]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityWithLockResult<List<BEMcaBusinessAnalysisLayout>> Get(bool forUpdate)
        {
            BusinessEntityWithLockResult<List<BEMcaBusinessAnalysisLayout>> result =
                new BusinessEntityWithLockResult<List<BEMcaBusinessAnalysisLayout>>();
            BCMcaBusinessAnalysisLayoutMethodContext methodContext =
                new BCMcaBusinessAnalysisLayoutMethodContext(result);
            methodContext.MethodCode = MethodCode_Get;

            // Only an update-mode read adds ConstraintBeginAllLocks; a plain read runs
            // CheckConstraints with nothing added here.
            if (forUpdate)
            {
                methodContext.Constraints.Add(new ConstraintBeginAllLocks());
            }

            result = (BusinessEntityWithLockResult<List<BEMcaBusinessAnalysisLayout>>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // The read passes false whatever forUpdate is, so any locking for forUpdate comes from
            // the constraint above, not from this Select.
            result.Target = DAFactory.Instance.CreateDAMcaBusinessAnalysisLayout().Select(
                false);

            // Lock details are taken from the context after CheckConstraints has run, so the
            // caller receives them together with the rows.
            result.ExclusiveRecord = methodContext.ExclusiveRecord;
            result.IsRepeatedLock = methodContext.IsRepeatedLock;

            return result;
        }

        /// <summary>
        /// 未ロック書き込みの例外制約
        /// </summary>
        private class ExceptionConstraint未ロック書き込み : IBusinessConstraint
        {
            /// <summary>
            /// 呼び出し元がロックを取得しているかチェックします。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            public void Check(BCMethodContext methodContext)
            {
                // The record name "McaBusinessAnalysisLayout" matches the context's LockName, and
                // the fixed key 0 means a single lock record stands for all layout rows.
                BusinessBoolResult lockResult = BCCommonFactory.Instance.CreateBCExclusiveRecord().IsCallerLocking(
                    new BEExclusiveRecord("McaBusinessAnalysisLayout", 0), true);
                // Only a Completed status with value true passes; an error status or a false value
                // throws GetNotLocked.
                if (lockResult.Status == BusinessStatus.Completed && lockResult.BusinessValue)
                {
                    return;
                }

                throw new TormetoBCException(ErrorMessageException.GetNotLocked);
            }
        }

        /// <summary>
        /// 存在しないIDの例外制約
        /// </summary>
        private class ExceptionConstraint存在しないID : IBusinessConstraint
        {
            /// <summary>
            /// 修正対象のIDが登録済みかチェックします。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            public void Check(BCMethodContext methodContext)
            {
                BCMcaBusinessAnalysisLayoutMethodContext layoutContext = methodContext as BCMcaBusinessAnalysisLayoutMethodContext;
                // A context of another type, or a null or empty target list, leaves nothing for
                // this check to do.
                if (layoutContext == null || layoutContext.Targets == null || !layoutContext.Targets.Any())
                {
                    return;
                }

                // Retrieve(true) loads SourceDict on first use, and constraints checked later
                // reuse it.
                layoutContext.Retrieve(true);
                // The first target whose Id has no stored row is reported. With stored Ids 1 to 10
                // and targets 3 and 99, the message names 99.
                BEMcaBusinessAnalysisLayout missing = layoutContext.Targets.FirstOrDefault(
                    target => !layoutContext.SourceDict.ContainsKey(target.Id));
                if (missing != null)
                {
                    throw new TormetoBCException(ErrorMessageException.GetExistMasterIdMessage(Info, missing.Id.ToString()));
                }
            }
        }

        /// <summary>
        /// 未変更の制約
        /// </summary>
        private class Constraint未変更2 : IBusinessConstraint
        {
            /// <summary>
            /// 修正対象と登録済みデータの更新可否をチェックします。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            public void Check(BCMethodContext methodContext)
            {
                BCMcaBusinessAnalysisLayoutMethodContext layoutContext = methodContext as BCMcaBusinessAnalysisLayoutMethodContext;
                if (layoutContext == null || layoutContext.Targets == null || !layoutContext.Targets.Any())
                {
                    return;
                }

                layoutContext.Retrieve(true);
                // A separate BCMethodContext is filled with each target and its stored row, so
                // that ConstraintUpdate compares one pair at a time.
                BCMethodContext updateContext = new BCMethodContext();
                foreach (BEMcaBusinessAnalysisLayout target in layoutContext.Targets)
                {
                    BEMcaBusinessAnalysisLayout source;
                    if (layoutContext.SourceDict.TryGetValue(target.Id, out source))
                    {
                        updateContext.Target = target;
                        updateContext.Source = source;
                        // The first failing pair records "004" with the stored row's message and
                        // ends the check, so later targets go unchecked. Targets without a stored
                        // row are skipped here and left to ExceptionConstraint存在しないID.
                        if (updateContext.CheckConstraint(new ConstraintUpdate()).Status == BusinessStatus.Error)
                        {
                            layoutContext.SetConstraintError("004", ErrorMessageConstraint.GetUpdateMessage2(Info, source));
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 不正な出力区分の例外制約
        /// </summary>
        private class ExceptionConstraint不正な出力区分 : IBusinessConstraint
        {
            /// <summary>
            /// 目標指数を修正できない出力区分で目標指数が変更されていないかチェックします。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            public void Check(BCMethodContext methodContext)
            {
                BCMcaBusinessAnalysisLayoutMethodContext layoutContext = methodContext as BCMcaBusinessAnalysisLayoutMethodContext;
                if (layoutContext == null || layoutContext.Targets == null || !layoutContext.Targets.Any())
                {
                    return;
                }

                layoutContext.Retrieve(true);
                foreach (BEMcaBusinessAnalysisLayout target in layoutContext.Targets)
                {
                    BEMcaBusinessAnalysisLayout source;
                    // Only Index rows may change Value. A row of another type still passes when
                    // its Value equals the stored one, so unchanged rows of any type can be sent.
                    if (layoutContext.SourceDict.TryGetValue(target.Id, out source)
                        && source.Type != McaBusinessAnalysisLayoutType.Index
                        && target.Value != source.Value)
                    {
                        throw new TormetoBCException(string.Format("{0} '{1}' の目標指数を修正できません。", Info, source.Name));
                    }
                }
            }
        }

        /// <summary>
        /// 目標指数の桁数の例外制約
        /// </summary>
        private class ExceptionConstraint目標指数の桁数 : IBusinessConstraint
        {
            /// <summary>
            /// 目標指数の整数桁数と小数桁数をチェックします。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            public void Check(BCMethodContext methodContext)
            {
                BCMcaBusinessAnalysisLayoutMethodContext layoutContext = methodContext as BCMcaBusinessAnalysisLayoutMethodContext;
                if (layoutContext == null || layoutContext.Targets == null || !layoutContext.Targets.Any())
                {
                    return;
                }

                layoutContext.Retrieve(true);
                foreach (BEMcaBusinessAnalysisLayout target in layoutContext.Targets)
                {
                    BEMcaBusinessAnalysisLayout source;
                    if (layoutContext.SourceDict.TryGetValue(target.Id, out source)
                        && source.Type == McaBusinessAnalysisLayoutType.Index)
                    {
                        // Counts the digits in the integer part of the absolute value: 123.45
                        // gives 123 and length 3, and -0.5 gives 0 and length 1.
                        int integerLength = Math.Floor(Math.Abs(target.Value)).ToString().Length;
                        // The row fails when its integer digits exceed GetIntegerDigit for the
                        // stored Unit, or when EntityValidator.IsSafeZeroEnd rejects the value for
                        // GetDecimalDigit of that Unit. The stored row's Unit and Type decide the
                        // rule, not the incoming row's.
                        if (BEMcaBusinessAnalysisLayout.GetIntegerDigit(source.Unit) < integerLength
                            || !EntityValidator.IsSafeZeroEnd(target.Value, BEMcaBusinessAnalysisLayout.GetDecimalDigit(source.Unit)))
                        {
                            throw new TormetoBCException(string.Format("{0} '{1}' の整数桁数または小数桁数に誤りがあります。", Info, source.Name));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// データベース制約名
        /// </summary>
        internal static class DbConstraints
        {
            public const string PK_McaBusinessAnalysisLayout = "PK_McaBusinessAnalysisLayout";
        }
    }
}
