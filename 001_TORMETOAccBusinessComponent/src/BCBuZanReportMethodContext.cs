/*
 * Holds the state and steps that BCBuZanReport runs for the department balance report, on top of
 * BCReportMethodContext. The report class sets Condition and MethodCode first, and each method
 * here reads Condition back as a BEAccCondition. Calls go in this order: master caching,
 * constraint checks, then two balance fetches that store their lists in KmkBuZanList and
 * KmkZanList, where a false return means the stored list is null. Both balance fetches and the
 * candidate lookup build their request through CreateZanCalcCondition and send it to the internal
 * balance component.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.Constraints;

namespace TORMETO.Acc.BusinessComponent
{
    internal class BCBuZanReportMethodContext : BCReportMethodContext
    {
        public BCBuZanReportMethodContext() : base() { }

        public BCBuZanReportMethodContext(BusinessResult result) : base(result) { }

        #region プロパティ

        /// <summary>
        /// Reports the report's Name constant as the entity name.
        /// </summary>
        public override string EntityName
        {
            get
            {
                return BCBuZanReport.Name;
            }
        }

        /// <summary>
        /// Per-department balances of the reported account, set by RetrieveKmkBuZanCalc; null if
        /// that fetch failed.
        /// </summary>
        public List<BEZanCalc> KmkBuZanList { get; private set; }

        /// <summary>
        /// Account-level balances, set by RetrieveKmkZanCalc; the report reads the reported
        /// account's entry from here for its difference row.
        /// </summary>
        public List<BEZanCalc> KmkZanList { get; private set; }

        #endregion

        #region メソッド

        /// <summary>
        /// Account masters are always cached, and department or department-group masters are added
        /// only for the matching BuCalcType, so a null condition caches accounts only. On failure,
        /// the cacher's error code from its ninth character onward is recorded and false is
        /// returned.
        /// </summary>
        public bool SyncCacheMasters_CalculateOutput()
        {
            BEAccCondition beCondition = this.Condition as BEAccCondition;

            BCReportLocalMastersSyncCacher syncCacher = new BCReportLocalMastersSyncCacher();
            syncCacher.SyncCachers.Add(new KmkSyncCacher());

            if ((beCondition != null) && (beCondition.BuCalcType == BuCalcType.Bu))
            {
                syncCacher.SyncCachers.Add(new BuSyncCacher());
            }

            if ((beCondition != null) && (beCondition.BuCalcType == BuCalcType.BuGroup))
            {
                syncCacher.SyncCachers.Add(new BuGroupSyncCacher());
            }

            // ローカルマスタリソース取得
            if (!syncCacher.SyncCacheLocalMasters())
            {
                this.SetConstraintError(syncCacher.Result.ErrorCode.Substring(8),syncCacher.Result.ErrorMessage);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 制約をチェックします。（集計処理）
        /// </summary>
        /// <returns>バリデーションのチェック結果</returns>
        public BusinessResult ValidateConstraints_CalculateOutput()
        {
            // The lambda below captures condition, and ExceptionConstraintConditionNotNull is
            // added ahead of the constraint that calls Validate_BuZanReport on it.
            BEAccCondition condition = this.Condition as BEAccCondition;

            // 制約設定
            // パラメータのNullチェック
            this.Constraints.Add(new ExceptionConstraintConditionNotNull());
            // パラメータエンティティのプロパティの値チェック
            this.Constraints.Add(new ExceptionConstraintCondition(() => condition.Validate_BuZanReport(false, true)));

            // 科目部門科目内訳パターン組合せをチェック
            this.Constraints.Add(new ConstraintBuPatternConsistency());

            // 科目の指示存在チェック
            this.Constraints.Add(new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.Kmk
                                                                      , ConstraintExsistRefMasterCondition.ConditionType.Condition));

            // 指示存在かつロックのチェック
            this.Constraints.Add(new ConstraintRefMasterLockRefMaster(ConstraintRefMasterLockRefMaster.CheckType.Kmk
                                                                    , ConstraintRefMasterLockRefMaster.EntityType.Condition));

            // 指示先のロック
            this.Constraints.Add(new ConstraintRefMasterLock(ConstraintRefMasterLock.CheckEntityType.Bu
                                                           , ConstraintRefMasterLock.MessageType.Calc));

            // 取得対象の科目が部門管理科目かどうかをチェック
            this.Constraints.Add(new ConstraintBuManageKmkConsistencyPL());

            // The group-existence checks are added only in group mode, so department mode never
            // checks groups.
            if ((condition != null) && (condition.BuCalcType == BuCalcType.BuGroup))
            {
                // 部門グループ存在チェック
                this.Constraints.Add(new ConstraintExistBuGroup());

                // 全階層対象の部門グループ存在チェック
                this.Constraints.Add(new ConstraintExistEntryInAllBuGroup());
            }

            return this.CheckConstraints();
        }

        /// <summary>
        /// 制約をチェックします。（候補科目取得時）
        /// </summary>
        /// <param name="kmkOutputCondition">科目出力条件</param>
        /// <returns>バリデーションのチェック結果</returns>
        public BusinessResult ValidateConstraints_FindOutputCandidate(KmkOutputCondition kmkOutputCondition)
        {
            // Unlike the calculation checks, this also requires kmkOutputCondition to be non-null
            // and to pass its entity spec check, and it passes false as the second argument to
            // Validate_BuZanReport.
            BEAccCondition condition = this.Condition as BEAccCondition;

            // 制約設定
            // パラメータNULLチェック
            this.Constraints.Add(new ExceptionConstraintConditionNotNull());
            // プロパティNULLチェック
            this.Constraints.Add(new ExceptionConstraintEntityNotNull(ExceptionConstraintEntityNotNull.CheckEntityType.Condition, kmkOutputCondition));
            // プロパティの値チェック
            this.Constraints.Add(new ExceptionConstraintCondition(() => condition.Validate_BuZanReport(false, false)));
            // 科目出力条件シート項目仕様チェック
            this.Constraints.Add(new ExceptionConstraintEntitySpec(kmkOutputCondition, "条件指示"));

            return this.CheckConstraints();
        }

        /// <summary>
        /// 科目部門残高計算を取得します。
        /// </summary>
        /// <returns>科目部門残高計算リスト</returns>
        public bool RetrieveKmkBuZanCalc()
        {
            BEAccCondition condition = this.Condition as BEAccCondition;

            // Requests balances split by account and department, restricted to the single account
            // named in the condition.
            BEZanCalcCondition zanCalcCondition = this.CreateZanCalcCondition(CalcWayForZanCalc.KmkBu, new List<int>() { condition.Kmk });
            this.KmkBuZanList = this.GetZanClac(zanCalcCondition);

            // False means GetZanClac returned null, either because the component could not be
            // obtained or because the calculation reported an error.
            return this.KmkBuZanList != null;
        }

        /// <summary>
        /// 科目残高計算を取得します。
        /// </summary>
        /// <returns>科目残高計算リスト</returns>
        public bool RetrieveKmkZanCalc()
        {
            BEAccCondition condition = this.Condition as BEAccCondition;

            // Same request in account-only mode, which also turns on IsOccurInOrder in
            // CreateZanCalcCondition.
            BEZanCalcCondition zanCalcCondition = this.CreateZanCalcCondition(CalcWayForZanCalc.Kmk, new List<int>() { condition.Kmk });
            this.KmkZanList = this.GetZanClac(zanCalcCondition);

            return this.KmkZanList != null;
        }

        /// <summary>
        /// 残高計算条件エンティティを作成します。
        /// </summary>
        /// <param name="calcWay">集計方法</param>
        /// <param name="kmkIdList">科目ＩＤリスト</param>
        /// <returns>残高計算条件</returns>
        private BEZanCalcCondition CreateZanCalcCondition(CalcWayForZanCalc calcWay, List<int> kmkIdList)
        {
            // The report condition is dereferenced directly, so Condition must be a non-null
            // BEAccCondition here; only its dates, journal class range, manage class types and tax
            // flag carry over into the request.
            BEAccCondition condition = this.Condition as BEAccCondition;

            // 残高計算条件組み立て
            BEZanCalcCondition zanCalcCondition = new BEZanCalcCondition()
            {
                // データ区分：通常(Default値)
                DataType = DataTypeForZanCalc.Original,
                // 集計科目：科目のみorパターン(Default値)
                CalcWay = calcWay,
                // 検索対象：通常データのみ残高集計(Default値)
                CalcTypes = CalcTypeForZanCalcFlags.OriginalOnly,
                // 科目属性区分：科目全て(Default値)
                KmkAttributeType = KmkAttributeType.All,
                // 累計対象設定：科目のみモードの場合
                IsOccurInOrder = CalcWayForZanCalc.Kmk == calcWay,
                // 指定された残高計算条件のプロパティを設定
                CalcDateFrom = condition.CalcDateFrom,
                CalcDateTo = condition.CalcDateTo,
                JournalClassFrom = condition.JournalClassFrom,
                JournalClassTo = condition.JournalClassTo,
                ManageClassTypes = condition.ManageClassType,
                IsInTax = condition.OtherCondition.IsInTax
            };
            zanCalcCondition.KmkIdList.AddRange(kmkIdList);
            return zanCalcCondition;

        }

        /// <summary>
        /// 残高情報を取得する。
        /// </summary>
        /// <param name="condition">残高計算条件</param>
        /// <returns>残高情報リスト</returns>
        private List<BEZanCalc> GetZanClac(BEZanCalcCondition condition)
        {
            // コンポーネントを取得する。
            if (!this.RetrieveComp()) return null;

            // BusinessEntityResult<List<BEZanCalc>> 科目残高取得
            BusinessEntityResult<List<BEZanCalc>> calcResult
                = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(condition, this.Comp);
            // On an error status, the error is recorded through SetConstraintError using the code
            // from its ninth character onward, and null tells the caller that the fetch failed.
            if (calcResult.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(calcResult.ErrorCode.Substring(8), calcResult.ErrorMessage);
                return null;
            }
            return calcResult.Target;
        }
        
        /// <summary>
        /// 出力候補科目ＩＤリストを取得します。
        /// </summary>
        /// <param name="kmkIdList">取得対象科目ＩＤリスト</param>
        /// <returns>出力候補科目コードリスト</returns>
        public List<int> GetOutputCandidateKmkIdList(List<int> kmkIdList)
        {
            // COMPを取得します。
            if (!this.RetrieveComp()) return null;

            // BusinessEntityResult<List<Int32>> 指定された科目から取得対象となる科目ＩＤをリストで取得
            BusinessEntityResult<List<int>> existsKmkZanResult
                = BCFactory.Instance.CreateBCZanCalcInternal().ExistsKmkZan_Internal(this.CreateZanCalcCondition(CalcWayForZanCalc.KmkBu, kmkIdList), this.Comp);
            // An error status returns null without recording a constraint error, and
            // FindOutputCandidate treats that null as an early exit.
            if (existsKmkZanResult.Status == BusinessStatus.Error) return null;

            return existsKmkZanResult.Target;
        }

        #endregion
    }
}
