/*
 * Business constraints for account items (勘定科目), each implementing IBusinessConstraint, plus the
 * Kmk table's database constraint names. Every Check casts the incoming BCMethodContext to
 * BCKmkMethodContext and usually returns quietly when the cast or a needed entity is missing. Some
 * constraints throw TormetoBCException at once, while others record an error code and message on
 * the context with SetConstraintError and return. Several load company info (Comp), master locks
 * or source lists lazily through the context, so later constraints on the same context can reuse
 * what earlier ones loaded.
 */
using System;
using System.Text.RegularExpressions;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessComponent.Initial;
using System.Linq;
using TORMETO.Acc.BusinessComponent.Master.Kmk;
using System.Collections.Generic;
using TORMETO.BaseFramework.Menu;
using TORMETO.Acc.BusinessComponent.Master.KmkAttribute;
using System.Diagnostics;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 勘定科目ビジネスクラス
    /// </summary>
    public partial class BCKmk : System.ContextBoundObject, IBCKmkInternal, IBCKmk
    {
        // [WF2021 #473740] 勘定科目コード桁数チェックインターフェース
        /// <summary>
        /// 勘定科目コードをユーザ採番対象桁数一致チェック
        /// </summary>
        private sealed class ExceptionConstraintKmkCodeNumberCodeLength : IBusinessConstraint
        {
            /// <summary>
            /// 勘定科目コードとユーザ採番対象桁数が一致しているかをチェック
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                var context = methodContext as BCKmkMethodContext;
                var beKmk = context.Target as BEKmk;

                // Skips the check when the context is not a BCKmkMethodContext or its Target is
                // not a BEKmk.
                if (null == context || null == beKmk)
                {
                    return;
                }

                // 会社基本情報取得
                if (!context.RetrieveComp())
                {
                    // If company info cannot be loaded, RetrieveComp has already recorded the
                    // error on the context, so this check just stops.
                    return;
                }

                // 会社情報=ユーザ採番対象桁数
                if (!context.Comp.KmkCodeFillZero)
                {
                    // The length rule applies only when the company setting KmkCodeFillZero is on.
                    return;
                }

                // 勘定科目コードが数字のみの場合
                Regex ptn = new Regex(@"[^0-9]");
                // The pattern matches any non-digit character, so a code containing one skips the
                // length rule. For example, "A100" is skipped, while "0100" is checked.
                Match match = ptn.Match(beKmk.Code);
                if (match.Success)
                {
                    return;
                }

                // 会社基本情報の勘定科目コード桁数を取得
                short kmkCodeLength = context.Comp.KmkCodeLength;

                // 勘定科目コードと、会社基本情報の対象にしているコード桁数が異なる場合、制約条件エラー
                if (beKmk.Code.Length != kmkCodeLength)
                {
                    // With KmkCodeLength 5, code "0100" has length 4, which differs from 5, so
                    // this throws. The message text goes through Organization.ReplaceCompanyText
                    // before the code and name are filled in.
                    throw new TormetoBCException(string.Format(
                        Organization.ReplaceCompanyText(
                            "勘定科目 '{0} {1}' は会社基本情報の勘定科目コード桁数と一致していません。"),
                        beKmk.Code,
                        beKmk.Name));
                }
            }
        }

        // [WF2021 #476622] 下桁数桁数チェックインターフェース
        /// <summary>
        /// 下桁数桁数チェック
        /// </summary>
        private sealed class ExceptionConstraintUnderDigits : IBusinessConstraint
        {
            /// <summary>
            /// 下桁数桁数をチェック
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                var context = methodContext as BCKmkMethodContext;

                if (null == context)
                {
                    return;
                }

                // 下桁数2桁以下の場合
                if (context.UnderDigits < 3)
                {
                    // Values 0–2 throw here, and 3 or more pass. The error is thrown, not recorded
                    // on the context.
                    throw new TormetoBCException("下桁数は3桁以上を指定してください。");
                }
            }
        }

        // [WF2022 #498670] 勘定科目コード桁数より下桁数が大きい場合は2桁ずれ桁数調整してしまうためチェックインターフェース
        /// <summary>
        /// 勘定科目コード桁数より下桁数が大きい場合は例外
        /// </summary>
        private sealed class ExceptionConstraintKmkCodeLengthSetting : IBusinessConstraint
        {
            /// <summary>
            /// 下桁数桁数をチェック
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                var context = methodContext as BCKmkMethodContext;

                if (null == context)
                {
                    return;
                }

                // 勘定科目コードの採番対象桁数を下桁数が超えている場合
                if (context.CodeLength < context.UnderDigits)
                {
                    // The check fails only when UnderDigits is strictly greater than CodeLength.
                    // For example, CodeLength 6 with UnderDigits 7 throws, and 6 with 6 passes.
                    throw new TormetoBCException(
                        Organization.ReplaceCompanyText("下桁数が会社基本情報の勘定科目コード桁数を超えています。"));
                }
            }
        }

        // [WF2022 #498670] 勘定科目コード切替処理で、切替先勘定科目コード桁数が、切替元勘定科目コード桁数以下となっていない場合にエラーとするチェックインターフェース
        /// <summary>
        /// 勘定科目コード切替処理で、切替先勘定科目コード桁数が、切替元勘定科目コード桁数以下となっていない場合にエラー
        /// </summary>
        private sealed class ConstraintUpdateAnnualKmkCodeLength : IBusinessConstraint
        {
            /// <summary>
            /// 勘定科目コード切替処理で、切替先勘定科目コード桁数が、切替元勘定科目コード桁数以下となっていない場合にエラー
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                var context = methodContext as BCKmkMethodContext;

                if (null == context)
                {
                    return;
                }

                // 会社基本情報取得
                if (context.Comp == null &&
                    !context.RetrieveComp())
                {
                    return;
                }

                // 切替先勘定科目がない場合もスルー
                if (context.Targets.Count == 0)
                {
                    // This guard also matters because Enumerable.Max throws
                    // InvalidOperationException on an empty sequence.
                    return;
                }

                // 切替先勘定科目コードのうち最大桁数を取得し、会社基本情報の範囲を超えている場合
                if (context.Targets.Max(target => target.Code.Length) > context.Comp.KmkCodeLength)
                {
                    string msg;
                    msg = "更新先領域の勘定科目コード桁数が更新元領域より小さいため、更新できません。";
                    msg += Environment.NewLine;
                    msg += "更新先領域のコード桁数を変更してください。";
                    // The error is recorded on the context rather than thrown.
                    context.SetConstraintError("311", msg);
                    return;
                }
            }
        }

        /// <summary>
        /// 登録時現預金属性登録エラーチェックインターフェース
        /// </summary>
        private sealed class ExceptionConstraintGenYokinTaxClass : IBusinessConstraint
        {
            /// <summary>
            /// 登録時現預金属性登録エラーをチェック
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                var target = methodContext.Target as BEKmk;
                var context = methodContext as BCKmkMethodContext;
                if (!context.RetrieveKmkAttribute())
                {
                    return;
                }
                if (!context.RetrieveUnrelatedConsumptionTax())
                {
                    return;
                }

                // For cash and deposit (GenYokin) attributes, both the debit and credit tax class
                // must be the unrelated-consumption-tax class. If either one differs, this throws,
                // with EventLogEntryType.Warning passed to the exception.
                if (context.TargetAttribute.IsGroupType(KmkAttributeGroupType.GenYokin))
                {
                    if (target.CrTaxClassId != context.UnrelatedConsumptionTax.Id ||
                        target.DrTaxClassId != context.UnrelatedConsumptionTax.Id)
                    {
                        throw new TormetoBCException(
                            string.Format("勘定科目 '{0} {1}' は現預金属性です。{2}借方税区分と貸方税区分に [{3}] を指定してください。",
                                target.Code,
                                target.Name,
                                Environment.NewLine,
                                context.UnrelatedConsumptionTax.Caption),
                            EventLogEntryType.Warning);
                    }
                }
            }
        }

        /// <summary>
        /// 前年度科目領域設定チェックインターフェース
        /// </summary>
        private sealed class ExceptionConstraintKmkPreviousArea : IBusinessConstraint
        {
            /// <summary>
            /// 前年度科目領域設定チェックをチェック
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                var context = methodContext as BCKmkMethodContext;
                var cond = methodContext.Condition as BEKmkCondition;
                if (null == context ||
                    null == cond)
                {
                    return;
                }

                // Only requests for the previous-year area are checked. A previous area whose name
                // is null or empty throws.
                if (cond.AreaType == AreaType.Previous)
                {
                    // 会社基本情報取得
                    if (!context.RetrieveComp())
                    {
                        return;
                    }

                    if (string.IsNullOrEmpty(context.Comp.PreviousAreaName)) {
                        throw new TormetoBCException("前年度領域が設定されていないため、前年度のデータは取得できません。");
                    }
                }
            }
        }

        // [WF2022 #497809] 科目属性変更不可チェック
        private sealed class ConstraIntChangeKmkAttribute : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                var target = methodContext.Target as BEKmk;
                var source = methodContext.Source as BEKmk;
                var context = methodContext as BCKmkMethodContext;
                // B/S科目範囲
                var existTarget = 10000000 <= target.KmkAttributeLinkNumber &&
                                         target.KmkAttributeLinkNumber <= 19999999;
                var existSource = 10000000 <= source.KmkAttributeLinkNumber &&
                                         source.KmkAttributeLinkNumber <= 19999999;
                // BS科目からPL科目への変更は不可(初期残高システムの影響のため、初期残高データがある場合)
                if (existSource && !existTarget && context.IsExistBeginningBalance())
                {
                    methodContext.SetConstraintError(
                        "527",
                        string.Format(
                        "勘定科目 '{0} {1}' に期首残高が登録されているため、P/L科目へ勘定科目属性を変更できません。",
                        target.Code,
                        target.Name));
                    return;
                }
                else if (existSource != existTarget && context.IsExistAllocationSource())
                {
                    string afterKmkAttribute = existTarget ? "B/S科目" :
                        "P/L科目";
                    methodContext.SetConstraintError(
                        "527",
                        string.Format(
                        "勘定科目 '{0} {1}' は配賦元科目で使用されているため、{2}へ勘定科目属性を変更できません。",
                        target.Code,
                        target.Name,
                        afterKmkAttribute));
                    return;
                }
            }
        }

        /// <summary>
        /// 勘定科目ロック時の勘定科目IDチェック
        /// </summary>
        private sealed class ConstraintUnspecifiedId : IBusinessConstraint
        {
            /// <summary>
            /// 勘定科目ロック時の勘定科目IDをチェック
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                var context = methodContext as BCKmkMethodContext;
                if (null == context || null == context.Targets)
                {
                    return;
                }

                // An Id of 0 counts as unspecified. All returns true on an empty Targets list, so
                // an empty list passes.
                if (context.Targets.All(beKmk => beKmk.Id != 0))
                {
                    return;
                }

                context.SetConstraintError("529", "勘定科目IDを指定していない勘定科目が含まれているためロックできません。");
            }
        }

        /// <summary>
        /// バッチ処理開始チェックインターフェース
        /// </summary>
        private sealed class ConstraintBeginBatchLock : IBusinessConstraint
        {
            /// <summary>
            /// バッチ処理が開始できない場合はエラー
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                var context = methodContext as BCKmkMethodContext;
                if (null == context)
                {
                    return;
                }

                // 排他制御付きでバッチ処理を開始
                if (context.BeginsBatchLock())
                {
                    return;
                }

                context.SetConstraintError(
                    "002",
                    ErrorMessageConstraint.GetLockMessage1(
                        Info,
                        BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(
                            context.ExclusiveRecordLockUser)));
            }
        }

        /// <summary>
        /// 勘定科目リストに含まれているかチェックするインターフェース
        /// </summary>
        private sealed class ConstraintKmkListExistForIntegration : IBusinessConstraint
        {
            /// <summary>
            /// 更新先勘定科目が更新元勘定科目のリストに含まれているかチェックする
            /// </summary>
            /// <param name="methodContext">処理コンテキスト</param>
            public void Check(BCMethodContext methodContext)
            {
                var context = methodContext as BCKmkMethodContext;
                if (null == context)
                {
                    return;
                }

                // 更新元勘定科目を取得
                context.RetrieveDistinctSourceList();

                // 更新元勘定科目のリストからDictionaryを生成する。

                Dictionary<int, BEKmk> kmkDict = context.SourceList.ToDictionary(beKmk => beKmk.Id);
                // 更新先勘定科目が更新元勘定科目のリストに含まれていない場合、制約違反
                if (!context.Targets.All(targetKmk => kmkDict.ContainsKey(targetKmk.Id)))
                {
                    context.SetConstraintError("003", ErrorMessageConstraint.GetNotExistMessage1(Info));
                }
            }
        }

        /// <summary>
        /// 入力権限を持たない科目がある場合のチェックを行う制約条件
        /// </summary>
        private sealed class ConstraintSetReferenceMasterLock : IBusinessConstraint
        {
            /// <summary>
            /// 入力権限のない科目が含まれている場合エラーとする
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                var context = methodContext as BCKmkMethodContext;
                if (null == context)
                {
                    return;
                }

                // Master locks are loaded only when they are not already on the context. A failed
                // load stops the check without a further error from here.
                if (context.MasterLocks == null && !context.RetrieveMasterLocks())
                {
                    return;
                }

                // The scan stops at the first target whose Id matches a lock's LockKmkId,
                // recording "530" once even when several targets are locked.
                foreach (BEKmk beKmk in context.Targets)
                {
                    if (context.MasterLocks.Exists(masterLock => masterLock.LockKmkId == beKmk.Id))
                    {
                        context.SetConstraintError("530", "入力権限のない [勘定科目] が指定されているため、ロックできません。");
                        return;
                    }
                }
            }
        }

        #region 内部クラス DbConstraints

        /// <summary>
        /// String constants naming the Kmk table's primary-key, unique and foreign-key constraints.
        /// </summary>
        internal static class DbConstraints
        {
            public const string PK_Kmk = "PK_Kmk";
            public const string UK_Kmk_Code_IncomeType = "UK_Kmk_Code_IncomeType";
            public const string UK_Kmk_ExtendedCode_IncomeType = "UK_Kmk_ExtendedCode_IncomeType";
            public const string FK_Kmk_DrTaxClassId = "FK_Kmk_DrTaxClassId";
            public const string FK_Kmk_CrTaxClassId = "FK_Kmk_CrTaxClassId";
            public const string FK_Kmk_HsId = "FK_Kmk_HsId";
            public const string FK_Kmk_ConnectionKmkId = "FK_Kmk_ConnectionKmkId";
            public const string FK_Kmk_DrCfDirectId = "FK_Kmk_DrCfDirectId";
            public const string FK_Kmk_CrCfDirectId = "FK_Kmk_CrCfDirectId";
            public const string FK_Kmk_DrCfIndirectId = "FK_Kmk_DrCfIndirectId";
            public const string FK_Kmk_CrCfIndirectId = "FK_Kmk_CrCfIndirectId";
            public const string FK_Kmk_PlCfIndirectId = "FK_Kmk_PlCfIndirectId";
            public const string FK_Kmk_DrFinancingId = "FK_Kmk_DrFinancingId";
            public const string FK_Kmk_CrFinancingId = "FK_Kmk_CrFinancingId";
        }

        #endregion
    }
}
