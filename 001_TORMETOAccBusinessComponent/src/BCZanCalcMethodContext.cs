/*
 * Report-method context for balance calculation. It can work out which accounts belong to a given
 * account group type. GetCalculationKmkList reads the company's trial balance pattern, its layout,
 * its account attribute groups and its accounts, all filtered by DefaultKmkAttributePattern. It
 * then asks the trial balance component for axes and keeps every account matching any group type
 * of the axis whose GroupType equals the request. If CalculationKmkList has been set on the
 * context, that list is returned instead and no lookups are made.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Constraints;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 残高集計メソッドのフレームワーク用処理クラスで使用するコンテキスト
    /// </summary>
    internal class BCZanCalcMethodContext : BCReportMethodContext
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCZanCalcMethodContext()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">処理結果</param>
        public BCZanCalcMethodContext(BusinessResult result)
            : base(result)
        {
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 業務エンティティ名を取得します。
        /// </summary>
        public override string EntityName
        {
            get { return "残高集計"; }
        }

        /// <summary>
        /// 残高集計対象の科目リスト
        /// </summary>
        public List<BEKmk> CalculationKmkList { get; set; }

        /// <summary>
        /// 指定した科目群の集計対象リストを取得します
        /// </summary>
        /// <param name="groupType"></param>
        /// <param name="beComp"></param>
        /// <returns>集計対象</returns>
        public List<BEKmk> GetCalculationKmkList(long groupType, BEComp beComp)
        {
            // When a caller has set CalculationKmkList, it is returned as it is, and groupType and
            // beComp are ignored.
            if (this.CalculationKmkList != null)
            {
                return this.CalculationKmkList;
            }
            List<BEKmk> kmkList = new List<BEKmk>();

            // 科目属性パターンを取得
            BETrialBalancePatternCondition beTrialPatternCondition = new BETrialBalancePatternCondition();
            beTrialPatternCondition.DataPattern = beComp.DefaultKmkAttributePattern;
            var beTrialPatternResult = BCFactory.Instance.CreateBCTrialBalancePattern().Find(beTrialPatternCondition);

            // 試算表レイアウトを取得
            BETrialBalanceLayoutAndEditCondition beLayoutCondition = new BETrialBalanceLayoutAndEditCondition();
            // Target[0] is read directly, so the trial balance pattern lookup for
            // DefaultKmkAttributePattern must return at least one entry.
            beLayoutCondition.TrialBalanceHeaderId = beTrialPatternResult.Target[0].Id;
            var beLayoutResult = BCFactory.Instance.CreateBCTrialBalancePattern().FindLayout(beLayoutCondition);

            // 科目属性群を取得
            BEKmkAttributeGroupCondition beKmkAttrGrpCondition = new BEKmkAttributeGroupCondition();
            beKmkAttrGrpCondition.Pattern = beComp.DefaultKmkAttributePattern;
            var beKmkAttrGrpListResult = BCFactory.Instance.CreateBCKmkAttributeGroup().Find(beKmkAttrGrpCondition);

            // 科目リストを取得
            BEKmkCondition beKmkCondition = new BEKmkCondition();
            beKmkCondition.Pattern = beComp.DefaultKmkAttributePattern;
            var beKmkListResult = BCFactory.Instance.CreateBCKmk().Find(beKmkCondition);

            // 科目別ID指定で軸情報を取得
            BETrialBalanceAxisCondition kugiritedAxisCondition = new BETrialBalanceAxisCondition();
            kugiritedAxisCondition.Header = beTrialPatternResult.Target[0];
            // Only layout rows whose DisplayItemType is KugiritedPrint go into the axis request.
            // Other layout rows play no part in which axes come back.
            kugiritedAxisCondition.LayoutList = beLayoutResult.Target.FindAll(
                delegate(BETrialBalanceLayout layout)
                {
                    return layout.DisplayItemType == DisplayItemType.KugiritedPrint;
                });
            kugiritedAxisCondition.KmkAttributeGroupList = beKmkAttrGrpListResult.Target;
            kugiritedAxisCondition.KmkList = beKmkListResult.Target;
            // The three flags are combined with bitwise OR, so all three options are requested
            // together in one axis call.
            kugiritedAxisCondition.Option = AxisOptionFlags.IsSumKmkId
                                          | AxisOptionFlags.IsSumNotListed
                                          | AxisOptionFlags.IsForCalcZan;
            kugiritedAxisCondition.Comp = beComp;
            var kugiritedAxisResult = BCFactory.Instance.CreateBCTrialBalanceInternal().GetAxis_Internal(kugiritedAxisCondition);

            // 指定した科目群の軸を取得
            BETrialBalanceAxis teargetAxis = kugiritedAxisResult.Target.Find(
                delegate(BETrialBalanceAxis item)
                {
                    // Find takes the first axis with a matching GroupType. Any later axis with the
                    // same GroupType is ignored.
                    return item.GroupType == groupType;
                });

            if (teargetAxis != null)
            {
                // Each account is tested against every group type of the chosen axis.
                beKmkListResult.Target.ForEach(delegate(BEKmk kmk)
                {
                    foreach (long currentGroupType in teargetAxis.GroupTypeList)
                    {
                        if (kmk.IsGroupType(currentGroupType))
                        {
                            kmkList.Add(kmk);
                            // Returning from the delegate after the first match means an account
                            // is added at most once. With GroupTypeList {A, B} and an account in
                            // both groups, it appears once.
                            return;
                        }
                    }
                });
            }

            // If no axis matches groupType, the empty list is returned. The result is not stored
            // in CalculationKmkList, so each call repeats the lookups.
            return kmkList;
        }

        #endregion
    }
}
