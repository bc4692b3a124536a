//*****************************************************************************
// システム        : 購買、仕訳、予算入力、予算入力（配賦）
// ファイル        : BCKmk.cs
// コンポーネント名: 勘定科目ビジネスコンポーネント
//*****************************************************************************

using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.ExceptionHandling;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    #region 勘定科目ビジネスコンポーネント

    /// <summary>
    /// 勘定科目ビジネスコンポーネント
    /// </summary>
    public partial class BCKmk
    {
        #region 制約

        /// <summary>
        /// 制約チェック「関連科目設定」
        /// </summary>
        private sealed class ConstraintConnectionKmkSetting : IBusinessConstraint
        {
            #region IBusinessConstraint メンバ

            /// <summary>
            /// Checks the related account chosen for the account being saved, and records error 303
            /// when that related account has a related account of its own, so a related account can
            /// only be one that has none.
            /// </summary>
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                BCKmkMethodContext bcContext = methodContext as BCKmkMethodContext;

                // When the lookup of the chosen related account reports failure, the check stops
                // here without adding its own error.
                if (!bcContext.RetrieveConnectionKmk())
                {
                    return;
                }

                // A null ConnectionKmk means there is no related account to check, so the save
                // passes this constraint.
                if (bcContext.ConnectionKmk == null) return;

                // A nonzero ConnectionKmkId on the chosen account means it already points at
                // another account. Choosing it would make a chain, which this rule does not allow.
                if (bcContext.ConnectionKmk.ConnectionKmkId != 0)
                {
                    methodContext.SetConstraintError("303", "関連科目が設定されている勘定科目は、関連科目に指定できません。");                    
                }
            }

            #endregion
        }

        /// <summary>
        /// 制約チェック「借方貸方区分の変更は、期首残高画面で行うように促す」
        /// </summary>
        private sealed class ConstraintChangeDrCrMode : IBusinessConstraint
        {
            #region IBusinessConstraint メンバ

            /// <summary>
            /// Compares the edited account (Target) with its stored form (Source). It records error
            /// 501 only when the debit/credit mode changes and a beginning balance already exists
            /// for the account.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                BEKmk target = methodContext.Target as BEKmk;
                BEKmk source = methodContext.Source as BEKmk;
                BCKmkMethodContext bcContext = methodContext as BCKmkMethodContext;

                // 貸借区分が変更されるかを判定。
                if (target.DrCrMode != source.DrCrMode
                    && bcContext.IsExistBeginningBalance())
                {
                    // Because of the short-circuit &&, IsExistBeginningBalance is queried only
                    // after the mode is known to differ, so saves that keep the mode do no balance
                    // lookup. The message includes the target's Code and Name.
                    methodContext.SetConstraintError("501",
                        String.Format("勘定科目 '{0} {1}' に期首残高が登録されているため、貸借区分を変更できません。", target.Code, target.Name));
                }
            }

            #endregion
        }

        /// <summary>
        /// 制約チェック「損益計算書未対応データで、固定費・変動費区分の設定が可能な状態にさせない」
        /// </summary>
        private sealed class ExceptionConstraintConstantVariableCostMode : IBusinessConstraint
        {
            /// <summary>
            /// Maps the company's attribute pattern number and ApplicationInfo.Type to the display
            /// name of the non-operating income or expense group. The name is used only to build
            /// the error message in Check.
            /// </summary>
            private class KmkAttributeGroupTypeNames
            {
                /// <summary>
                /// Pattern number taken from Comp.DefaultKmkAttributePattern. Only 1, 2 and 3 are
                /// recognised below.
                /// </summary>
                private int DataPattern { get; set; }

                public KmkAttributeGroupTypeNames(int dataPattern)
                {
                    this.DataPattern = dataPattern;
                }

                /// <summary>
                /// True for pattern 1 or 2. It throws when the application type is Invalid,
                /// although the properties call it only inside the Business branch.
                /// </summary>
                private bool Is病院会計準則()
                {

                    if (ApplicationInfo.Type == ApplicationType.Invalid)
                    {
                        throw AccExceptionFactory.CreateInvalidOperationException("Type");
                    }

                    // Example: pattern 2 returns true here, so NonOperatingIncome yields "医業外収益"
                    // and NonOperatingExpense yields "医業外費用".
                    return this.DataPattern == 1
                        || this.DataPattern == 2;
                }

                /// <summary>
                /// True only for pattern 3, which selects the "事業外" wording. Like the method above,
                /// it throws when the application type is Invalid.
                /// </summary>
                private bool Is医療法人会計基準()
                {
                    if (ApplicationInfo.Type == ApplicationType.Invalid)
                    {
                        throw AccExceptionFactory.CreateInvalidOperationException("Type");
                    }

                    return this.DataPattern == 3;
                }

                /// <summary>
                /// Group name for non-operating income. An Invalid application type gives the
                /// generic term without reading the pattern. Business picks the term by pattern and
                /// throws ArgumentException for any pattern other than 1 to 3. Any other
                /// application type throws an invalid-enum exception.
                /// </summary>
                public string NonOperatingIncome
                {
                    get
                    {
                        switch (ApplicationInfo.Type)
                        {
                            case ApplicationType.Invalid:

                                // 会社基本情報が取れていない場合は、取得できない想定なのでのエラー処理をしない
                                return "営業外収益";

                            // Patterns are tested in order: 1 or 2 first, then 3. A pattern such
                            // as 0 or 4 reaches the else branch and throws instead of returning a
                            // name.
                            case ApplicationType.Business:
                                if (Is病院会計準則())
                                {
                                    return "医業外収益";
                                }
                                else if (Is医療法人会計基準())
                                {
                                    return "事業外収益";
                                }
                                else
                                {
                                    throw AccExceptionFactory.CreateArgumentException("DataPattern");
                                }

                            default: throw AccExceptionFactory.CreateInvalidEnumException("ApplicationType");
                        }
                    }
                }

                /// <summary>
                /// Expense counterpart of NonOperatingIncome with the same branching: generic term
                /// for Invalid, pattern-based term for Business, and exceptions for unknown
                /// patterns or types.
                /// </summary>
                public string NonOperatingExpense
                {
                    get
                    {
                        switch (ApplicationInfo.Type)
                        {
                            case ApplicationType.Invalid:

                                // 会社基本情報が取れていない場合は、取得できない想定なのでのエラー処理をしない
                                return "営業外費用";

                            case ApplicationType.Business:
                                if (Is病院会計準則())
                                {
                                    return "医業外費用";
                                }
                                else if (Is医療法人会計基準())
                                {
                                    return "事業外費用";
                                }
                                else
                                {
                                    throw AccExceptionFactory.CreateArgumentException("DataPattern");
                                }

                            default: throw AccExceptionFactory.CreateInvalidEnumException("ApplicationType");
                        }
                    }
                }
            }

            /// <summary>
            /// Rejects a variable or mixed fixed/variable cost mode on accounts whose attribute
            /// belongs to the non-operating income or expense group. It throws TormetoBCException
            /// instead of recording an error through SetConstraintError.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                BCKmkMethodContext bcContext = methodContext as BCKmkMethodContext;
                BEKmk targetKmk = methodContext.Target as BEKmk;

                // A context of another type or a Target that is not a BEKmk makes the check a
                // no-op rather than a failure.
                if (bcContext == null || targetKmk == null)
                {
                    return;
                }

                // The attribute lookup runs only when TargetAttribute is not yet loaded. The
                // company lookup always runs. Returns when either one fails.
                if ((bcContext.TargetAttribute == null && bcContext.RetrieveKmkAttribute() == false)
                    || bcContext.RetrieveComp() == false)
                {
                    return;
                }

                // Stays null unless the attribute matches one of the two groups below; every other
                // group returns before the name would be used.
                string attributeGroupTypeName = null;

                // 勘定科目属性グループ区分名称
                KmkAttributeGroupTypeNames attributeGroupTypeNames =
                    new KmkAttributeGroupTypeNames(bcContext.Comp.DefaultKmkAttributePattern);

                // Income is tested before expense, so an attribute for which both IsGroupType
                // calls are true is reported with the income name.
                if (bcContext.TargetAttribute.IsGroupType(KmkAttributeGroupType.NonOperatingIncome))
                {
                    // 営業外収益
                    attributeGroupTypeName = attributeGroupTypeNames.NonOperatingIncome;
                }
                else if (bcContext.TargetAttribute.IsGroupType(KmkAttributeGroupType.NonOperatingExpense))
                {
                    // 営業外費用
                    attributeGroupTypeName = attributeGroupTypeNames.NonOperatingExpense;
                }
                else
                {
                    // Attributes outside the two non-operating groups are not restricted by this
                    // rule, whatever their cost mode.
                    return;
                }

                // Only ForVariableCost and ForConstantAndVariableCost are rejected. Any other mode
                // falls out of the switch and the check passes.
                switch (targetKmk.ConstantVariableCostMode)
                {
                    case ConstantVariableCostMode.ForVariableCost:
                    case ConstantVariableCostMode.ForConstantAndVariableCost:

                        // Example: a code "8100" in the income group with pattern 3 and mode
                        // ForVariableCost gives a message naming "事業外収益" and the mode text from
                        // ToStringEx, split over two lines by Environment.NewLine.
                        throw new TormetoBCException(String.Format("勘定科目 '{0} {1}' は{2}に設定されています。{3}固定費変動費区分に [{4}] を指定できません。",
                            targetKmk.Code,
                            targetKmk.Name,
                            attributeGroupTypeName,
                            Environment.NewLine,
                            targetKmk.ConstantVariableCostMode.ToStringEx()
                            ));
                }
            }
        }

        /// <summary>
        /// 制約チェック「資金繰計算書/CF/間接法/予算固定/予算変動の相互間設定チェック」
        /// </summary>
        private sealed class ExceptionConstraintCFSetting : IBusinessConstraint
        {
            /// <summary>
            /// Looks at the four cash-flow item ids on the account: debit and credit for the direct
            /// method and for the indirect method. It throws when one of them holds an item whose
            /// UniqueItemType is IsNotUnique while the other slots do not hold the same kind. The
            /// message names the slots holding that item and the slots where it may be placed
            /// instead.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                BCKmkMethodContext bcContext = methodContext as BCKmkMethodContext;
                BEKmk targetKmk = methodContext.Target as BEKmk;

                if (bcContext == null || targetKmk == null)
                {
                    return;
                }


                // Filled with items whose UniqueItemType equals IsNotUnique; normalItems gets
                // every other item. Both lists are built either from the context cache or from a
                // database query.
                List<BECashFlowItem> uniqueItems = null;
                List<BECashFlowItem> normalItems = null;
                // Number of slots with an id above zero. Together with normalItems it decides
                // below whether the combination of slots is allowed.
                int itemCount = 0;

                // チェック対象のCFIを取得
                if (bcContext.CashFlowItemDic != null) // キャッシュを条件の参照
                {
                    // Cache path: each slot with an id above zero is looked up in CashFlowItemDic
                    // and sorted into one of the two lists.
                    uniqueItems = new List<BECashFlowItem>();
                    normalItems = new List<BECashFlowItem>();

                    // 直接法
                    if (targetKmk.DrCfDirectId > 0)
                    {
                        // An id missing from the cache is still counted in itemCount but lands in
                        // neither list, so its slot is later listed neither as set nor as allowed.
                        if (bcContext.CashFlowItemDic.ContainsKey(targetKmk.DrCfDirectId))
                        {
                            BECashFlowItem tempItem = bcContext.CashFlowItemDic[targetKmk.DrCfDirectId];
                            // The same classification is repeated for each of the four slots, in a
                            // fixed order: debit direct, credit direct, debit indirect, credit
                            // indirect.
                            if (tempItem.UniqueItemType == CfUniqueItemType.IsNotUnique)
                            {
                                uniqueItems.Add(tempItem);
                            }
                            else
                            {
                                normalItems.Add(tempItem);
                            }
                        }
                        // Counted whether or not the cache held the id, so itemCount reflects how
                        // many slots are filled, not how many items were found.
                        itemCount++;
                    }

                    if (targetKmk.CrCfDirectId > 0)
                    {
                        if (bcContext.CashFlowItemDic.ContainsKey(targetKmk.CrCfDirectId))
                        {
                            BECashFlowItem tempItem = bcContext.CashFlowItemDic[targetKmk.CrCfDirectId];
                            if (tempItem.UniqueItemType == CfUniqueItemType.IsNotUnique)
                            {
                                uniqueItems.Add(tempItem);
                            }
                            else
                            {
                                normalItems.Add(tempItem);
                            }
                        }
                        itemCount++;
                    }

                    // 間接法
                    if (targetKmk.DrCfIndirectId > 0)
                    {
                        if (bcContext.CashFlowItemDic.ContainsKey(targetKmk.DrCfIndirectId))
                        {
                            BECashFlowItem tempItem = bcContext.CashFlowItemDic[targetKmk.DrCfIndirectId];
                            if (tempItem.UniqueItemType == CfUniqueItemType.IsNotUnique)
                            {
                                uniqueItems.Add(tempItem);
                            }
                            else
                            {
                                normalItems.Add(tempItem);
                            }
                        }
                        itemCount++;
                    }

                    if (targetKmk.CrCfIndirectId > 0)
                    {
                        if (bcContext.CashFlowItemDic.ContainsKey(targetKmk.CrCfIndirectId))
                        {
                            BECashFlowItem tempItem = bcContext.CashFlowItemDic[targetKmk.CrCfIndirectId];
                            if (tempItem.UniqueItemType == CfUniqueItemType.IsNotUnique)
                            {
                                uniqueItems.Add(tempItem);
                            }
                            else
                            {
                                normalItems.Add(tempItem);
                            }
                        }
                        itemCount++;
                    }

                    // No slot filled means nothing to compare, so the account passes.
                    if (itemCount == 0) { return; }
                }
                else // DBから取得する
                {
                    // Database path: the non-zero ids are collected into an IN condition and
                    // fetched in one Find call on the cash-flow item component.
                    BECashFlowItemCondition condition = new BECashFlowItemCondition();
                    // In makes the query match any of the ids added to IdCollection below.
                    condition.IdOperator = WhereQueryOperator.In;

                    if (targetKmk.DrCfDirectId > 0)
                    {
                        condition.IdCollection.Add(targetKmk.DrCfDirectId);
                    }
                    if (targetKmk.CrCfDirectId > 0)
                    {
                        condition.IdCollection.Add(targetKmk.CrCfDirectId);
                    }
                    if (targetKmk.DrCfIndirectId > 0)
                    {
                        condition.IdCollection.Add(targetKmk.DrCfIndirectId);
                    }
                    if (targetKmk.CrCfIndirectId > 0)
                    {
                        condition.IdCollection.Add(targetKmk.CrCfIndirectId);
                    }

                    // All four ids zero gives an empty IN list. Returning here avoids querying
                    // with no ids and passes the account.
                    if (condition.IdCollection.Count == 0) return;

                    // itemResult.Target is used directly below, so a Find that returns a null list
                    // would fail at the FindAll calls.
                    BusinessEntityResult<List<BECashFlowItem>> itemResult = 
                        BCFactory.Instance.CreateBCCashFlowItem().Find(condition);

                    // The two FindAll calls split the fetched rows into the same lists the cache
                    // path builds, using opposite tests on UniqueItemType.
                    uniqueItems = itemResult.Target.FindAll(
                        delegate(BECashFlowItem targetItem) { return targetItem.UniqueItemType == CfUniqueItemType.IsNotUnique; });

                    normalItems = itemResult.Target.FindAll(
                        delegate(BECashFlowItem targetItem) { return targetItem.UniqueItemType != CfUniqueItemType.IsNotUnique; });

                    // Takes the number of filled slots from the ids added to the condition,
                    // matching the count the cache path keeps.
                    itemCount = condition.IdCollection.Count;
                }

                // 資金繰専用項目に一つでも設定があれば、エラー
                if (uniqueItems.Count == 0 || (normalItems.Count == 0 && itemCount == 4)) return;


                // Getting here means at least one IsNotUnique item is set, and either a normal
                // item is also set or fewer than all four slots are filled. The only passing case
                // with such an item is all four slots filled and none of them normal. Example:
                // only DrCfDirectId set to an IsNotUnique item gives itemCount 1, so the check
                // goes on to throw.
                string setItem = string.Empty;  // 現在設定されているCFI（書式用）
                // Holds the IsNotUnique item whose Name goes into the message. When several slots
                // match, the last slot tested (credit indirect being last) supplies it.
                BECashFlowItem setedItem = null; // 資金繰専用項目のCFI

                // 設定済のCFIを設定していた項目名
                if (uniqueItems.Exists(delegate(BECashFlowItem targetItem) { return targetItem.Id == targetKmk.DrCfDirectId; }))
                {
                    // Each matching slot appends its label to setItem, so the message can list
                    // more than one slot.
                    setedItem = uniqueItems.Find(delegate(BECashFlowItem targetItem) { return targetItem.Id == targetKmk.DrCfDirectId; });
                    setItem = "CF 直接法 借方集計情報";
                }

                if (uniqueItems.Exists(delegate(BECashFlowItem targetItem) { return targetItem.Id == targetKmk.CrCfDirectId; }))
                {
                    // A separator is added only when a label is already present, so a single slot
                    // yields no leading "、".
                    if (setItem.Length > 0)
                    {
                        setItem += "、";
                    }

                    // Overwrites any item found for the debit direct slot, leaving the latest
                    // matching slot's item for the message.
                    setedItem = uniqueItems.Find(delegate(BECashFlowItem targetItem) { return targetItem.Id == targetKmk.CrCfDirectId; });
                    setItem += "CF 直接法 貸方集計情報";
                }

                if (uniqueItems.Exists(delegate(BECashFlowItem targetItem) { return targetItem.Id == targetKmk.DrCfIndirectId; }))
                {
                    if (setItem.Length > 0)
                    {
                        setItem += "、";
                    }

                    setedItem = uniqueItems.Find(delegate(BECashFlowItem targetItem) { return targetItem.Id == targetKmk.DrCfIndirectId; });
                    setItem += "CF 間接法 借方集計情報";
                }

                if (uniqueItems.Exists(delegate(BECashFlowItem targetItem) { return targetItem.Id == targetKmk.CrCfIndirectId; }))
                {
                    if (setItem.Length > 0)
                    {
                        setItem += "、";
                    }

                    setedItem = uniqueItems.Find(delegate(BECashFlowItem targetItem) { return targetItem.Id == targetKmk.CrCfIndirectId; });
                    setItem += "CF 間接法 貸方集計情報";
                }

                // 対応可能な項目に設定した場合
                string allowItem = string.Empty;
                // A slot counts as allowed when it is empty (id 0) or holds a normal item.
                // Example: debit direct set to an IsNotUnique item and the other three ids 0 gives
                // allowItem listing the other three slots.
                if (targetKmk.DrCfDirectId == 0 || normalItems.Exists(delegate(BECashFlowItem targetItem) { return targetItem.Id == targetKmk.DrCfDirectId; }))
                {
                    allowItem = "CF 直接法 借方集計情報";
                }

                if (targetKmk.CrCfDirectId == 0 || normalItems.Exists(delegate(BECashFlowItem targetItem) { return targetItem.Id == targetKmk.CrCfDirectId; }))
                {
                    if (allowItem.Length > 0)
                    {
                        allowItem += "、";
                    }
                    allowItem += "CF 直接法 貸方集計情報";
                }

                if (targetKmk.DrCfIndirectId == 0 || normalItems.Exists(delegate(BECashFlowItem targetItem) { return targetItem.Id == targetKmk.DrCfIndirectId; }))
                {
                    if (allowItem.Length > 0)
                    {
                        allowItem += "、";
                    }
                    allowItem += "CF 間接法 借方集計情報";
                }

                if (targetKmk.CrCfIndirectId == 0 || normalItems.Exists(delegate(BECashFlowItem targetItem) { return targetItem.Id == targetKmk.CrCfIndirectId; }))
                {
                    if (allowItem.Length > 0)
                    {
                        allowItem += "、";
                    }
                    allowItem += "CF 間接法 貸方集計情報";
                }

                // Always thrown once this point is reached. setedItem is not null here because the
                // uniqueItems list is not empty and its items come from the same ids tested above.
                throw new TormetoBCException(
                    String.Format("勘定科目 '{0} {1}' の{2}に '{3}' が設定されています。" + Environment.NewLine + "{4}に '{3}' を指定してください。",
                                targetKmk.Code,
                                targetKmk.Name,
                                setItem,
                                setedItem.Name,
                                allowItem
                                ));
            }
        }

        /// <summary>
        /// 制約チェック「予算編成大別/財務活動集計項目の相互間設定チェック」
        /// </summary>
        private sealed class ExceptionConstraintFinancingSetting : IBusinessConstraint
        {
            /// <summary>
            /// Compares the debit and credit financing item ids on the account. It throws when one
            /// side holds an IsNotUnique item and the other side a different kind, and names the
            /// side the item should move to.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                BCKmkMethodContext bcContext = methodContext as BCKmkMethodContext;
                BEKmk targetKmk = methodContext.Target as BEKmk;

                if (bcContext == null || targetKmk == null) return;

                // Receives zero, one or two items: the debit side first, then the credit side,
                // when found.
                List<BEFinancingItem> tergetItem = null;

                if (bcContext.FinancingItemDic != null)// キャッシュを条件の参照
                {
                    // Cache path: ids are looked up even when zero, so an id of 0 adds an item
                    // only if the dictionary has a key 0. Equal debit and credit ids add the same
                    // item twice.
                    tergetItem = new List<BEFinancingItem>();

                    // 借方財務活動集計項目を取得
                    if (bcContext.FinancingItemDic.ContainsKey(targetKmk.DrFinancingId))
                    {
                        tergetItem.Add(bcContext.FinancingItemDic[targetKmk.DrFinancingId]);
                    }

                    // 貸方財務活動集計項目を取得
                    if (bcContext.FinancingItemDic.ContainsKey(targetKmk.CrFinancingId))
                    {
                        tergetItem.Add(bcContext.FinancingItemDic[targetKmk.CrFinancingId]);
                    }
                }
                else// DBから取得する
                {
                    // Database path: both ids go into the IN list unconditionally, including zeros
                    // and duplicates.
                    BEFinancingItemCondition condition = new BEFinancingItemCondition();
                    condition.IdOperator = WhereQueryOperator.In;
                    condition.IdCollection.Add(targetKmk.DrFinancingId);
                    condition.IdCollection.Add(targetKmk.CrFinancingId);
                    tergetItem = BCFactory.Instance.CreateBCFinancingItem().Find(condition).Target;
                }

                // With no IsNotUnique item among the set items there is nothing to enforce.
                if (!tergetItem.Exists(delegate(BEFinancingItem targetItem) { return targetItem.UniqueItemType == FnUniqueItemType.IsNotUnique; })) { return; }

                // When every item found is IsNotUnique (for example both sides hold the same such
                // item), setNormalItem is null and the account passes.
                BEFinancingItem setNormalItem = tergetItem.Find(delegate(BEFinancingItem targetItem) { return targetItem.UniqueItemType != FnUniqueItemType.IsNotUnique; });
                if (setNormalItem == null) { return; }

                // First IsNotUnique item in the list. It is the item the message asks to be moved.
                BEFinancingItem setUniqueItem =  tergetItem.Find(delegate(BEFinancingItem targetItem) { return targetItem.UniqueItemType == FnUniqueItemType.IsNotUnique; });

                string setItem = string.Empty;           // 現在設定されているFI（書式用）
                string allowItem = string.Empty;         // 対応するFI（書式用）

                // If the normal item sits on the debit side, the IsNotUnique item must be on the
                // credit side, so the message names credit as set and debit as the place to use.
                // Example: debit id 10 normal, credit id 20 IsNotUnique gives setItem credit and
                // allowItem debit.
                if (setNormalItem.Id == targetKmk.DrFinancingId)
                {
                    setItem = "資金繰実績推移表 貸方集計情報";
                    allowItem = "資金繰実績推移表 借方集計情報";
                }
                else
                {
                    setItem = "資金繰実績推移表 借方集計情報";
                    allowItem = "資金繰実績推移表 貸方集計情報";
                }
                
                // Thrown whenever both kinds are present; the message carries the IsNotUnique
                // item's Name.
                throw new TormetoBCException(
                    String.Format("勘定科目 '{0} {1}' の{2}に '{3}' が設定されています。" + Environment.NewLine + "{4}に '{3}' を指定してください。",
                                targetKmk.Code,
                                targetKmk.Name,
                                setItem,
                                setUniqueItem.Name,
                                allowItem
                                ));
            }
        }

        /// <summary>
        /// 制約チェック「使用しないへの変更可否」
        /// </summary>
        private sealed class ConstraintCanUpdateUseMode : IBusinessConstraint
        {
            #region 定数

            /// <summary>
            /// エラーメッセージ（書式）
            /// </summary>
            private const string ErrorMessageFormat = "{0}が登録されているため、製造原価勘定を [使用しない] に変更できません。";
            #endregion


            #region 存在チェック

            /// <summary>
            /// 補助科目の存在チェック
            /// </summary>
            /// <returns>エラーがあった場合はfalse</returns>
            private bool IsExistHojo(BCKmkMethodContext methodContext)
            {
                // Each IsExist helper asks another component whether data exists through
                // ContainsCRKmk_Internal. On an Error status it records a constraint error and
                // attaches the failing result as InnerResult. It returns false on failure, so
                // callers must read BusinessResult.Status to tell a failure from "no data".
                BusinessBoolResult result = BCFactory.Instance.CreateBCHojo().ContainsCRKmk_Internal();
                if (result.Status == BusinessStatus.Error)
                {
                    // The three-character code is cut from ErrorCode starting at index 8, so
                    // ErrorCode must be at least 11 characters long or Substring throws.
                    methodContext.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                    methodContext.BusinessResult.InnerResult = result;
                    return false;
                }
                // On success the component's BusinessValue is passed through unchanged: true means
                // dependent data exists.
                return result.BusinessValue;
            }


            /// <summary>
            /// 仕訳の存在チェック
            /// </summary>
            /// <returns>エラーがあった場合はfalse</returns>
            private bool IsExistJournal(BCKmkMethodContext methodContext)
            {
                BusinessBoolResult result = BCFactory.Instance.CreateBCJournalInternal().ContainsCRKmk_Internal();
                if (result.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                    methodContext.BusinessResult.InnerResult = result;
                    return false;
                }
                return result.BusinessValue;
            }


            /// <summary>
            /// 残高情報の存在チェック
            /// </summary>
            /// <returns>エラーがあった場合はfalse</returns>
            private bool IsExistZan(BCKmkMethodContext methodContext)
            {
                BusinessBoolResult result = BCFactory.Instance.CreateBCDateZan().ContainsCRKmk_Internal();
                if (result.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                    methodContext.BusinessResult.InnerResult = result;
                    return false;
                }
                return result.BusinessValue;
            }


            /// <summary>
            /// 外貨残高情報の存在チェック
            /// </summary>
            /// <returns>エラーがあった場合はfalse</returns>
            private bool IsExistFCZan(BCKmkMethodContext methodContext)
            {
                BusinessBoolResult result = BCFactory.Instance.CreateBCDateZanFCInfoInternal().ContainsCRKmk_Internal();
                if (result.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                    methodContext.BusinessResult.InnerResult = result;
                    return false;
                }
                return result.BusinessValue;
            }


            /// <summary>
            /// 過年度実績データの存在チェック
            /// </summary>
            /// <returns>エラーがあった場合はfalse</returns>
            private bool IsExistPastZan(BCKmkMethodContext methodContext)
            {
                BusinessBoolResult result = BCFactory.Instance.CreateBCPastZan().ContainsCRKmk_Internal();
                if (result.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                    methodContext.BusinessResult.InnerResult = result;
                    return false;
                }
                return result.BusinessValue;
            }


            /// <summary>
            /// 予算情報の存在チェック
            /// </summary>
            /// <returns>エラーがあった場合はfalse</returns>
            private bool IsExistBudget(BCKmkMethodContext methodContext)
            {
                BusinessBoolResult result = BCFactory.Instance.CreateBCBudget().ContainsCRKmk_Internal();
                if (result.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                    methodContext.BusinessResult.InnerResult = result;
                    return false;
                }
                return result.BusinessValue;
            }


            /// <summary>
            /// 実績計算項目の存在チェック
            /// </summary>
            /// <returns>エラーがあった場合はfalse</returns>
            private bool IsExistAllocationCalculatedItem(BCKmkMethodContext methodContext)
            {
                BusinessBoolResult result = BCFactory.Instance.CreateBCAllocationCalculatedItemInternal().ContainsCRKmk_Internal();
                if (result.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                    methodContext.BusinessResult.InnerResult = result;
                    return false;
                }
                return result.BusinessValue;
            }


            /// <summary>
            /// 配賦基準の存在チェック
            /// </summary>
            /// <returns>エラーがあった場合はfalse</returns>
            private bool IsExistAllocationBasis(BCKmkMethodContext methodContext)
            {
                BusinessBoolResult result = BCFactory.Instance.CreateBCAllocationBasisInternal().ContainsCRKmk_Internal();
                if (result.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                    methodContext.BusinessResult.InnerResult = result;
                    return false;
                }
                return result.BusinessValue;
            }


            /// <summary>
            /// 配賦パターンの存在チェック
            /// </summary>
            /// <returns>エラーがあった場合はfalse</returns>
            private bool IsExistAllocationPattern(BCKmkMethodContext methodContext)
            {
                BusinessBoolResult result = BCFactory.Instance.CreateBCAllocationPatternInternal().ContainsCRKmk_Internal();
                if (result.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                    methodContext.BusinessResult.InnerResult = result;
                    return false;
                }
                return result.BusinessValue;
            }

            #endregion

            #region IBusinessConstraint メンバ

            /// <summary>
            /// Blocks changing the account to "not used" while dependent data exists. Data kinds
            /// are probed one at a time, and the check stops at the first kind found or at the
            /// first failed lookup. Each kind found records error 514 with its own label in the
            /// message.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                BCKmkMethodContext bcContext = methodContext as BCKmkMethodContext;
                if (bcContext == null) return;

                // When the target for the use-mode update cannot be retrieved, none of the
                // existence queries run.
                if (!bcContext.RetrieveUpdateUseModeTarget()) return;

                // A found record sets error 514 and returns, so later, more costly lookups are
                // skipped.
                if (IsExistHojo(bcContext))
                {
                    bcContext.SetConstraintError("514", 
                        String.Format(ConstraintCanUpdateUseMode.ErrorMessageFormat, "補助科目"));
                    return;
                }

                // A false from a helper can mean a failed lookup. The status check after each step
                // stops the sequence so a failure is not followed by more queries or a second
                // error.
                if (bcContext.BusinessResult.Status == BusinessStatus.Error) return;

                if (IsExistJournal(bcContext))
                {
                    bcContext.SetConstraintError("514", 
                        String.Format(ConstraintCanUpdateUseMode.ErrorMessageFormat, "仕訳"));
                    return;
                }

                if (bcContext.BusinessResult.Status == BusinessStatus.Error) return;

                // Balance and foreign-currency balance share the "残高" label. Because of ||, the
                // foreign-currency lookup runs only when IsExistZan returned false.
                if (IsExistZan(bcContext) || IsExistFCZan(bcContext))
                {
                    bcContext.SetConstraintError("514", 
                        String.Format(ConstraintCanUpdateUseMode.ErrorMessageFormat, "残高"));
                    return;
                }

                if (bcContext.BusinessResult.Status == BusinessStatus.Error) return;

                if (IsExistPastZan(bcContext))
                {
                    bcContext.SetConstraintError("514", 
                        String.Format(ConstraintCanUpdateUseMode.ErrorMessageFormat, "過年度実績データ"));
                    return;
                }

                if (bcContext.BusinessResult.Status == BusinessStatus.Error) return;

                if (IsExistBudget(bcContext))
                {
                    bcContext.SetConstraintError("514", 
                        String.Format(ConstraintCanUpdateUseMode.ErrorMessageFormat, "予算データ"));
                    return;
                }

                if (bcContext.BusinessResult.Status == BusinessStatus.Error) return;

                if (IsExistAllocationCalculatedItem(bcContext))
                {
                    bcContext.SetConstraintError("514", 
                        String.Format(ConstraintCanUpdateUseMode.ErrorMessageFormat, "実績計算項目"));
                    return;
                }

                if (bcContext.BusinessResult.Status == BusinessStatus.Error) return;

                if (IsExistAllocationBasis(bcContext))
                {
                    bcContext.SetConstraintError("514", 
                        String.Format(ConstraintCanUpdateUseMode.ErrorMessageFormat, "配賦基準"));
                    return;
                }

                if (bcContext.BusinessResult.Status == BusinessStatus.Error) return;

                // Last probe, so no status check follows it. A failure here leaves only the error
                // recorded by the helper.
                if (IsExistAllocationPattern(bcContext))
                {
                    bcContext.SetConstraintError("514", 
                        String.Format(ConstraintCanUpdateUseMode.ErrorMessageFormat, "配賦パターン"));
                    return;
                }
            }

            #endregion
        }

        /// <summary>
        /// 制約チェック「会社基本情報の勘定科目コード桁数を超えていないかのチェック」
        /// </summary>
        private sealed class ExceptionConstraintKmkCodeLength : IBusinessConstraint
        {
            /// <summary>
            /// Throws when the account code is longer than the code length set in the company's
            /// basic information.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                BCKmkMethodContext bcContext = methodContext as BCKmkMethodContext;
                BEKmk targetKmk = bcContext.Target as BEKmk;

                if (bcContext == null || targetKmk == null)
                {
                    return;
                }

                // When the company information cannot be retrieved, the length limit is not
                // enforced for this save.
                if (!bcContext.RetrieveComp())
                {
                    return;
                }

                // Limit read from the company record as a short and compared with the code's
                // character count.
                short length = bcContext.Comp.KmkCodeLength;
                // Example: KmkCodeLength 5 accepts "12345" and rejects "123456". The message
                // template passes through ReplaceCompanyText before the code and name are
                // inserted.
                if (targetKmk.Code.Length > length)
                {
                    throw new TormetoBCException(
                        String.Format(BaseFramework.Menu.Organization.ReplaceCompanyText("勘定科目 '{0} {1}' は会社基本情報の勘定科目コード桁数を超えています。"), targetKmk.Code, targetKmk.Name));
                }

            }
        }

        #endregion
    }

    #endregion
}
