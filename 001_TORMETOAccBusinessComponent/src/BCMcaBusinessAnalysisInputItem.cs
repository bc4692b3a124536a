/*
 * Business component that reads and updates business analysis input items through a shared method
 * context. Get can add the startup lock constraint when forUpdate is set, checks constraints,
 * reads all rows and returns them with the exclusive-record state from the context. Modify
 * registers a chain of constraints for required input, spec, lock ownership, existing ids,
 * unchanged data and digit counts, and returns early if checking reports an error. The id,
 * unchanged and digit constraints each call Retrieve(false) on the context, so the database rows
 * are loaded into SourceDict once and shared. Modify then copies each target's Value onto its
 * matching source row and sends those rows to BatchUpdate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 経営分析表入力項目を処理するビジネス コンポーネントです。
    /// </summary>
    [ExceptionContext(BCMcaBusinessAnalysisInputItem.Info, BCMcaBusinessAnalysisInputItem.ErrCode, ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext(SessionMode.Required)]
    [OperationLogContext]
    public class BCMcaBusinessAnalysisInputItem : ContextBoundObject, IBCMcaBusinessAnalysisInputItem
    {
        #region 定数

        /// <summary>
        /// 情報名
        /// </summary>
        internal const string Info = "経営分析表入力項目";

        /// <summary>
        /// 他の例外と区別するためのコード
        /// </summary>
        internal const string ErrCode = "BCMBI";
        /// <summary>
        /// Appended to each method code to build the MethodException error code, e.g.
        /// MethodCode_Modify "BCMBI020" plus "900" gives "BCMBI020900".
        /// </summary>
        internal const string ExpErrCode = "900";

        /// <summary>
        /// Modify のメソッド コード
        /// </summary>
        const string MethodCode_Modify = ErrCode + "020";

        /// <summary>
        /// Get のメソッド コード
        /// </summary>
        const string MethodCode_Get = ErrCode + "060";

        /// <summary>
        /// DBコンストレイント定数
        /// </summary>
        internal static class DbConstraints
        {
            /// <summary>
            /// 入力項目マスタ.IDが重複している場合の制約名
            /// </summary>
            public const string PK_McaBusinessAnalysisInputItem = "PK_McaBusinessAnalysisInputItem";

            /// <summary>
            /// 入力項目マスタ.コードが重複している場合の制約名
            /// </summary>
            public const string UK_McaBusinessAnalysisInputItem_Code = "UK_McaBusinessAnalysisInputItem_Code";
        }

        #endregion

        #region ビジネス メソッド

        #region Modify
        /// <summary>
        /// 経営分析表入力項目を処理(更新)します。
        /// </summary>
        /// <param name="beInputItemList">経営分析表入力項目リスト</param>
        /// <returns>処理結果</returns>
        [MethodException((ExceptionVerbType)ExceptionVerb.Update, ErrCode = MethodCode_Modify + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<List<BEMcaBusinessAnalysisInputItem>> Modify(List<BEMcaBusinessAnalysisInputItem> beInputItemList)
        {
            // Declared outside the lambda so it can serve as the out variable of TryGetValue in
            // the ForEach below.
            BEMcaBusinessAnalysisInputItem source;

            var result = new BusinessEntityResult<List<BEMcaBusinessAnalysisInputItem>>();
            // メソッドコンテキストを作る
            var methodContext = new BCMcaBusinessAnalysisInputItemMethodContext(result);
            methodContext.MethodCode = MethodCode_Modify;
            // The constraints read this list through the context, and the update loop walks it
            // afterwards.
            methodContext.Targets = beInputItemList;

            // 制約クラスの設定

            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEMcaBusinessAnalysisInputItem>()); // 引数の必須入力
            methodContext.Constraints.Add(new ExceptionConstraintCollectionSpec<BEMcaBusinessAnalysisInputItem>()); // 引数の仕様チェック
            methodContext.Constraints.Add(new ExceptionConstraint未ロック書き込み()); // 取得せずに更新
            // This constraint and the two after it call Retrieve(false), and whichever runs first
            // fills SourceDict for the others and for the update loop.
            methodContext.Constraints.Add(new ExceptionConstraint存在しないID()); // 存在しないID
            methodContext.Constraints.Add(new Constraint未変更3()); // 未変更
            methodContext.Constraints.Add(new ExceptionConstraint数値の桁数()); // 数値の桁数

            // 制約の検証
            result = (BusinessEntityResult<List<BEMcaBusinessAnalysisInputItem>>)methodContext.CheckConstraints();
            // An error status from checking returns the result as is, so nothing is written.
            if (result.Status == BusinessStatus.Error) return result;

            var updateList = new List<BEMcaBusinessAnalysisInputItem>();

            // A target whose Id is not in SourceDict is skipped without error here.
            methodContext.Targets.ForEach(target =>
            {
                if (!methodContext.SourceDict.TryGetValue(target.Id, out source)) return;
                // Only Value is taken from the caller. Every other field sent to BatchUpdate is
                // the copy read from the database, so the caller cannot change them through
                // Modify.
                source.Value = target.Value;
                updateList.Add(source);
            });

            int iCount = 0;
            //更新リストをデータベースと突き合わせし一致していれば個別に更新する。
            result.Target = DAFactory.Instance.CreateDAMcaBusinessAnalysisInputItem().BatchUpdate(updateList, ref iCount);
            // result.Target holds the list returned by BatchUpdate, which replaces the caller's
            // list.
            return result;
        }
        #endregion

        #region Get

        /// <summary>
        /// 経営分析表入力項目を処理(取得)します。
        /// </summary>
        /// <param name="forUpdate">更新の準備のためにデータを取得するかどうかのフラグ</param>
        /// <returns>処理結果</returns>
        [MethodException((ExceptionVerbType)ExceptionVerb.Get, ErrCode = MethodCode_Get + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityWithLockResult<List<BEMcaBusinessAnalysisInputItem>> Get(bool forUpdate)
        {
            var result = new BusinessEntityWithLockResult<List<BEMcaBusinessAnalysisInputItem>>();
            var methodContext = new BCMcaBusinessAnalysisInputItemMethodContext(result);
            methodContext.MethodCode = MethodCode_Get;

            // 制約クラスの設定
            if (forUpdate)
            {
                // Only forUpdate adds a constraint. Without it, CheckConstraints runs with nothing
                // added here, and the later Select is called with false in both cases.
                methodContext.Constraints.Add(new ConstraintBeginAllLocks()); // 起動時ロック
            }

            // 制約の検証
            result = (BusinessEntityWithLockResult<List<BEMcaBusinessAnalysisInputItem>>)methodContext.CheckConstraints();
            // On error the result returns without the rows or the lock fields set.
            if (result.Status == BusinessStatus.Error) return result;

            // 経営分析表入力項目をDBから取得します
            result.Target = DAFactory.Instance.CreateDAMcaBusinessAnalysisInputItem().Select(false);

            // 排他コードを設定する
            result.ExclusiveRecord = methodContext.ExclusiveRecord;
            // ExclusiveRecord and IsRepeatedLock are copied from the context so the caller gets
            // the lock state that the constraints produced.
            result.IsRepeatedLock = methodContext.IsRepeatedLock;
            return result;
        }
        #endregion
        #endregion

        #region ビジネス コンポーネントのメソッド
        #region 例外制約

        #region 未ロック書き込み
        /// <summary>
        /// 経営分析入力項目の未ロック書き込みを制限する制約
        /// </summary>
        private class ExceptionConstraint未ロック書き込み : IBusinessConstraint
        {
            #region IConstraint メンバ
            /// <summary>
            /// The record name is the same string as the context's LockName, so the check targets
            /// the lock taken for this master.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                BusinessBoolResult result
                    = BCCommonFactory.Instance.CreateBCExclusiveRecord().IsCallerLocking
                        (new BEExclusiveRecord("McaBusinessAnalysisInputItem"), true);

                // The check passes only when the call completed and reported true. An error
                // status, or a completed call reporting false, throws GetNotLocked.
                if (result.Status == BusinessStatus.Completed && result.BusinessValue) return;

                throw new TormetoBCException(ErrorMessageException.GetNotLocked);
            }
            #endregion
        }
        #endregion

        #region 存在しないID
        /// <summary>
        /// 経営分析表入力項目の存在しないID を制限する制約
        /// </summary>
        private class ExceptionConstraint存在しないID : IBusinessConstraint
        {
            #region IConstraint メンバ
            public void Check(BCMethodContext methodContext)
            {
                var context
                    = methodContext as BCMcaBusinessAnalysisInputItemMethodContext;

                // A missing context, null or empty targets, or a database read with no rows skips
                // the check instead of failing it.
                if (context == null || context.Targets == null || !context.Targets.Any()) return;
                if (!context.Retrieve(false)) return;

                // The first target Id missing from the database rows throws, ending the loop and
                // the constraint chain.
                context.Targets.ForEach(target =>
                    {
                        if (!context.SourceDict.ContainsKey(target.Id)) // 入力用フィールド項目DBに存在するデータのみ対象
                        {
                            throw new TormetoBCException(ErrorMessageException.GetExistMasterIdMessage(Info,
                                                                                                   target.Id.ToString()));
                        }
                    });
            }
            #endregion
        }
        #endregion

        #region 数値の桁数
        /// <summary>
        /// 数値の整数桁数が登録内容と異なるかチェックします
        /// </summary>
        private class ExceptionConstraint数値の桁数 : IBusinessConstraint
        {
            #region IBusinessConstraint メンバ
            /// <summary>
            /// Limits come from the Unit of the stored row, not from the caller's entity.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                var context = methodContext as BCMcaBusinessAnalysisInputItemMethodContext;

                if (context == null || context.Targets == null || !context.Targets.Any()) return;
                if (!context.Retrieve(false)) return;

                context.Targets.ForEach(target =>
                    {
                        BEMcaBusinessAnalysisInputItem source;

                        if (!context.SourceDict.TryGetValue(target.Id, out source)) return;
                        // 入力用フィールド項目DBに存在するデータのみ対象

                        var thTarget = Math.Floor(Math.Abs(target.Value)).ToString().Length; // マイナス符合を外した整数桁
                        // thTarget, set on the line above, is the length of the integer part of
                        // the absolute value, e.g. Value -123.45 → 123.45 → 123 → "123" → 3. If
                        // the source unit allows 2 integer digits, 2 < 3 fails.
                        var thSource =
                            BEMcaBusinessAnalysisInputItem.GetIntegerDigit(source.Unit);
                        var tdTarget = target.Value;
                        // The second test passes the value and the decimal digit count derived
                        // from the source unit to EntityValidator.IsSafeZeroEnd. Failing either
                        // test throws with the item name.
                        if (thSource < thTarget || !EntityValidator.IsSafeZeroEnd(tdTarget, BEMcaBusinessAnalysisInputItem.GetDecimalDigit(source.Unit)))
                        {
                            throw new TormetoBCException(string.Format("{0} '{1}' の整数桁数または小数桁数に誤りがあります。", Info, source.Name));
                        }
                    });
            }
            #endregion
        }
        #endregion

        #endregion

        #region 更新前データチェック制約
        /// <summary>
        /// 更新対象が、最新のデータかどうかを判定します。
        /// </summary>
        private class Constraint未変更3 : IBusinessConstraint
        {
            #region IConstraint メンバ
            public void Check(BCMethodContext methodContext)
            {
                var context = methodContext as BCMcaBusinessAnalysisInputItemMethodContext;

                // A single null entry skips the whole check, unlike the other constraints, which
                // only test for an empty list.
                if (context == null || context.Targets == null ||
                    context.Targets.Any(item => item == null)) return;
                if (!context.Retrieve(false)) return;

                // One helper context is reused for every entity, and its Target and Source are
                // overwritten on each pass before ConstraintUpdate compares them.
                var target = new BCMethodContext();
                foreach (var entity in context.Targets)
                {
                    // ターゲットのチェック
                    BEMcaBusinessAnalysisInputItem source;
                    if (!context.SourceDict.TryGetValue(entity.Id, out source)) continue;

                    target.Target = entity;
                    target.Source = source;

                    // 入力用フィールド項目DBに存在するデータのみ対象
                    if (target.CheckConstraint(new ConstraintUpdate()).Status == BusinessStatus.Error)
                    {
                        // The first stale entity records error "004" on the context instead of
                        // throwing and stops the loop, so later entities are not compared.
                        context.SetConstraintError("004", ErrorMessageConstraint.GetUpdateMessage3(Info, source));
                           return;
                    }
                }
            }
            #endregion
        }
        #endregion

        #endregion
    }
}
