/*
 * Gathers and checks everything the bill maturity report needs before it runs. It holds the
 * condition, the logged-on user's area user record and the current data area. When the previous
 * period is included, it also holds the linked previous data area and that area's user record.
 * Each Retrieve method fills one property and returns false instead of throwing when a lookup
 * fails; the two previous-area methods return true at once if their property is already filled.
 * ValidateConstraints builds a list of constraint objects and hands it to the inherited
 * CheckConstraints. Two nested constraints reject a period ending more than ten years after the
 * fiscal year end, and a Japanese-calendar period whose start and end era indices differ by two or
 * more.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 手形期日管理帳票化メソッドコンテキストのクラスです。
    /// </summary>
    internal class BCBillMaturityReportMethodContext
        : BCReportMethodContext
        , IPreviousAndCurrentDataAreaMethodContext
    {
        #region コンストラクタ

        /// <summary>
        /// パラメータなしコンストラクタ
        /// </summary>
        public BCBillMaturityReportMethodContext()
        {
        }

        /// <summary>
        /// 業務処理結果で初期化するコンストラクタ
        /// </summary>
        /// <param name="result">業務処理結果</param>
        public BCBillMaturityReportMethodContext(BusinessResult result)
            : base(result)
        {
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// エンティティ名称
        /// </summary>
        public override string EntityName
        {
            get { return "手形期日管理帳票"; }
        }

        /// <summary>
        /// 条件情報
        /// </summary>
        public new BEAccCondition Condition
        {
            // A plain cast, so a condition of any other type stored in the base property makes
            // this getter throw InvalidCastException; a null condition comes back as null.
            get { return (BEAccCondition)base.Condition; }
            set { base.Condition = value; }
        }

        #region 会社期、データエリア補割プロパティ

        /// <summary>
        /// エリアユーザ情報
        /// </summary>
        public BECommonAreaUser AreaUser
        {
            get;
            set;
        }

        /// <summary>
        /// 現在のデータエリア
        /// </summary>
        public BECommonDataArea CurrentDataArea
        {
            get;
            set;
        }

        /// <summary>
        /// 前期リンクのデータエリア
        /// </summary>
        public BECommonDataArea PreviousDataArea
        {
            get;
            set;
        }

        /// <summary>
        /// 前期リンクのデータエリアのエリアユーザ情報
        /// </summary>
        public BECommonAreaUser PreviousAreaUser
        {
            get;
            set;
        }
        #endregion

        #endregion

        #region 補割メソッド

        /// <summary>
        /// エリアユーザ情報を設定します。
        /// </summary>
        /// <returns>エリアユーザ取得成功か失敗</returns>
        public bool RetrieveAreaUser()
        {
            // Searches area user records by the logged-on user id taken from the current call
            // context.
            var areaUserResult = TORMETO.BaseFramework.BusinessComponent.BCCommonFactory.Instance.CreateBCCommonAreaUser()
                                .Find(new BECommonAreaUserCondition()
                                {
                                    UserId = TORMETO.BaseFramework.CallContextAccessor.GetBPContext().LogOnUserId
                                });
            //処理が失敗した場合
            if (areaUserResult.Status == BusinessStatus.Error)
            {
                // Records the failed result on this context and reports false so the caller can
                // stop.
                this.SetAccConstraintError(areaUserResult);
                return false;
            }

            // Only the first returned record is kept, even when several match the user id.
            this.AreaUser = areaUserResult.Target[0];
            return true;
        }

        /// <summary>
        /// 現在のデータエリアを設定します。
        /// </summary>
        /// <returns>現在のデータエリア取得成功か失敗</returns>
        public bool RetrieveCurrentDataArea()
        {
            // The data area name comes from the call context; an empty or null name returns false
            // without recording any error.
            var currentData = TORMETO.BaseFramework.CallContextAccessor.GetBPContext();
            if (string.IsNullOrEmpty(currentData.LogOnDataArea))
            {
                return false;
            }

            // The lookup is limited to data areas in Normal status, so an area that exists in
            // another status also yields null and false.
            var currentDataArea = BCCommonFactory.Instance.CreateBCCommonDataArea().
                GetByName_Internal(currentData.LogOnDataArea, DataAreaStatus.Normal, false);
            if (currentDataArea == null)
            {
                return false;
            }

            this.CurrentDataArea = currentDataArea;
            return true;
        }

        /// <summary>
        /// 前期リンクのデータエリアを設定します。
        /// </summary>
        /// <returns>前期リンクのデータエリア取得成功か失敗</returns>
        public bool RetrievePreviousDataArea()
        {
            // An already filled property short-circuits, so the lookup runs at most once per
            // context.
            if (this.PreviousDataArea != null)
            {
                return true;
            }

            // RetrieveComp loads Comp, whose PreviousAreaName links to the prior period's data
            // area; without that link there is no previous area.
            if (!this.RetrieveComp())
            {
                return false;
            }

            if (string.IsNullOrEmpty(this.Comp.PreviousAreaName))
            {
                return false;
            }

            // Unlike RetrieveCurrentDataArea, this passes null for the status argument instead of
            // DataAreaStatus.Normal.
            var previousDataArea = BCCommonFactory.Instance.CreateBCCommonDataArea().GetByName_Internal(this.Comp.PreviousAreaName, null, false);
            if (previousDataArea == null)
            {
                return false;
            }

            this.PreviousDataArea = previousDataArea;
            return true;
        }

        /// <summary>
        /// 前期リンクのデータエリアのエリアユーザ情報を設定します。
        /// </summary>
        /// <returns>前期リンクのデータエリアのエリアユーザ情報取得成功か失敗</returns>
        public bool RetrievePreviousAreaUser()
        {
            if (this.PreviousAreaUser != null)
            {
                return true;
            }

            // Reads this.Comp without loading it, so RetrievePreviousDataArea or RetrieveComp must
            // have succeeded on this context first.
            var previousAreaUserResult = BCFactory.Instance.CreateBCAreaUser().IsAreaUser(this.Comp.PreviousAreaName);
            if (previousAreaUserResult.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(previousAreaUserResult);
                return false;
            }

            // Here Target is a single record rather than a list as in RetrieveAreaUser.
            this.PreviousAreaUser = previousAreaUserResult.Target;
            return true;
        }
        #endregion

        #region 制約チェックメソッド

        /// <summary>
        /// 集計条件に対して制約チェックを行います。
        /// </summary>
        /// <returns>制約エラーの有無</returns>
        public bool ValidateConstraints()
        {
            List<IBusinessConstraint> constraintList = new List<IBusinessConstraint>();
            constraintList.Add(new ExceptionConstraintConditionNotNull());
            // The lambda defers Validate_BillMaturityReport until the constraint evaluates it, so
            // building the list does not touch a possibly null Condition.
            constraintList.Add(new ExceptionConstraintCondition(() => this.Condition.Validate_BillMaturityReport(false)));
            constraintList.Add(new ConstraintCannotCalcEndDate());
            constraintList.Add(new ConstraintCannotCalcTermGengo());
            // Needs its own null check because the list is built before any constraint is
            // evaluated; the six previous-period constraints are only added when
            // IsCalcPreviousArea is set.
            if (this.Condition != null && this.Condition.IsCalcPreviousArea)
            {
                constraintList.Add(new ConstraintExistPreviousDataArea(ConstraintExistPreviousDataArea.CheckType.None));
                constraintList.Add(new ConstraintPastDataAreaStatus());
                constraintList.Add(new ConstraintPastDataAreaVersion());
                constraintList.Add(new ConstraintDifferenceChainId());
                constraintList.Add(new ConstraintChainPreviousCompTerm());
                constraintList.Add(new ConstraintPreviousAreaUser());
            }

            // Returns true when no constraint left the result in Error status and false otherwise,
            // so true means the condition can be reported.
            if (this.CheckConstraints(constraintList).Status == BusinessStatus.Error)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 集計期が期末日から10年の範囲内に収めているか制約チェックを行います。
        /// </summary>
        private class ConstraintCannotCalcEndDate : IBusinessConstraint
        {
            /// <summary>
            /// 制約エラーが発生しないかを検証します。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキストの基底クラス</param>
            public void Check(BCMethodContext methodContext)
            {
                // The cast makes this constraint usable only with this context type; any other
                // context raises an argument exception.
                var mc = methodContext as BCBillMaturityReportMethodContext;
                if (mc == null)
                {
                    throw AccExceptionFactory.CreateArgumentException("methodContext");
                }

                // If the company period cannot be loaded the check is skipped and no error is set.
                if (!mc.RetrieveComp())
                {
                    return;
                }

                var endDate = mc.Comp.EndDate;
                var calcDateTo = mc.Condition.CalcDateTo;
                // The comparison is strict, so exactly ten years passes: with an end date of
                // 2020-03-31 the limit is 2030-03-31, a CalcDateTo of 2030-03-31 is accepted and
                // 2030-04-01 sets error 545.
                if (endDate.AddYears(10) < calcDateTo)
                {
                    mc.SetConstraintError("545", "集計期間の終了日が期末日から10年を超えているため、集計できません。");
                }
            }
        }

        /// <summary>
        /// 集計期の和暦の値のIndexを取得し、
        /// index値が連続しているか（和暦が連続しているか）を判定する制約チェッククラスです。
        /// </summary>
        private class ConstraintCannotCalcTermGengo : IBusinessConstraint
        {
            /// <summary>
            /// 集計期の和暦の値のIndexを取得し、
            /// index値が連続しているか（和暦が連続しているか）を判定し、制約チェック結果をメソッドコンテキストに設定します。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            public void Check(BCMethodContext methodContext)
            {
                var mc = methodContext as BCBillMaturityReportMethodContext;
                if (mc == null)
                {
                    throw AccExceptionFactory.CreateArgumentException("methodContext");
                }

                //西暦ならチェック不要
                if (mc.Condition.KoyomiModeSetting == KoyomiMode.Seireki)
                {
                    return;
                }

                var gengoIndex = this.GetGengoIndex(mc.Condition.CalcDateFrom);

                // A difference of 2 or more between the end and start indices is treated as three
                // or more eras in the period: indices 3 and 5 give 2 and set error 546, while 3
                // and 4 pass.
                if (this.GetGengoIndex(mc.Condition.CalcDateTo) - gengoIndex >= 2)
                {
                    mc.SetConstraintError("546", "集計期間に3つ以上の元号が含まれるため、集計できません。");
                }
            }

            /// <summary>
            /// 元号のリストのIndexを取得します。
            /// </summary>
            /// <param name="intDate">西暦Int型日付</param>
            /// <returns>元号のリストのIndex</returns>
            private int GetGengoIndex(IntDate intDate)
            {
                // Converts the IntDate parts to a DateTime; an impossible year, month or day makes
                // this constructor throw ArgumentOutOfRangeException.
                var dateTime = new DateTime(intDate.Year, intDate.Month, intDate.Day);
                return WarekiDateInfo.Instance.GetIndex(dateTime);
            }
        }
        #endregion
    }
}
