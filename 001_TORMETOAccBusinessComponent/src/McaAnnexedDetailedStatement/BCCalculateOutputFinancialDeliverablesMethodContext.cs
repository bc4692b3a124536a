/*
 * Execution context for the MAS080 calculation of the annexed detailed statement. It holds the
 * BEAccCondition and the requested sheet flags, and offers steps to sync the master caches,
 * validate constraints, load the account and department masters, and fetch 増減残 data.
 * RequiredKmkZanCalc and RequiredKmkBuZanCalc decide, from the sheet flags and the company's
 * department mode, which data is needed. SyncCacheMasters, LoadMasters and GetZanCalc all consult
 * the per-department predicate, so the department cache, the department list and the
 * per-department fetch stay in step. Failures are copied onto the context through
 * SetAccConstraintError and reported to callers as false or as an Error status.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.Constraints;

namespace TORMETO.Acc.BusinessComponent.McaAnnexedDetailedStatement
{
    /// <summary>
    /// 病院附属明細書 - 計算の実行コンテキスト
    /// </summary>
    internal class BCCalculateOutputFinancialDeliverablesMethodContext : BCReportMethodContext
    {
        /// <summary>
        /// 帳票種別
        /// </summary>
        private readonly MASFdOutputSheetTypeFlags m_SheetTypeFlags;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">結果オブジェクト</param>
        /// <param name="beCondition">条件情報</param>
        /// <param name="sheetTypeFlags">帳票種別</param>
        public BCCalculateOutputFinancialDeliverablesMethodContext(
            BusinessResult result, BEAccCondition beCondition, MASFdOutputSheetTypeFlags sheetTypeFlags)
            : base(result)
        {
            // Condition goes through the property below, which stores it in the base class.
            this.Condition = beCondition;
            this.MethodCode = "BCMAS080";
            // The sheet flags are fixed here and drive every Required decision as well as the
            // combination check in ValidateConstraints.
            this.m_SheetTypeFlags = sheetTypeFlags;
        }

        #region Properties
        /// <summary>
        /// 条件指示情報を取得、設定します。
        /// </summary>
        /// <value>条件指示情報。</value>
        public BEAccCondition Condition
        {
            // The getter casts base.Condition, so a value of another type stored through the base
            // throws InvalidCastException here.
            get { return (BEAccCondition)base.Condition; }
            set { base.Condition = value; }
        }
        #endregion

        #region SyncCache
        /// <summary>
        /// キャッシュの同期
        /// </summary>
        /// <param name="comp">自社情報</param>
        /// <returns>結果フラグ</returns>
        public bool SyncCacheMasters(BEComp comp)
        {
            // The account cache is always synced; the department cache is synced only when
            // per-department data will be fetched, for example TaisakuHoaBuShushi with mode PL or
            // All.
            BCReportLocalMastersSyncCacher cacher = new BCReportLocalMastersSyncCacher();
            cacher.SyncCachers.Add(new KmkSyncCacher());
            if (this.RequiredKmkBuZanCalc(comp.BuManageMode))
            {
                // 部門別増減残を参照するため、部門のキャッシュも必要となる
                cacher.SyncCachers.Add(new BuSyncCacher());
            }
            if (!cacher.SyncCacheLocalMasters())
            {
                // cacher.Result holds the failure; copying it onto the context makes it the
                // caller's result before false is returned.
                this.SetAccConstraintError(cacher.Result);
                return false;
            }
            
            return true;
        }
        #endregion

        #region Validation
        /// <summary>
        /// 制約違反の検証
        /// </summary>
        /// <returns>結果フラグ</returns>
        public bool ValidateConstraints()
        {
            List<IBusinessConstraint> constraintList = new List<IBusinessConstraint>();
            // The condition null check comes first, then the sheet combination check, then
            // master-lock checks for accounts and departments with the calculation message.
            constraintList.Add(new ExceptionConstraintConditionNotNull());
            constraintList.Add(new ExceptionConstraint帳票の選択の不正な組み合わせ(this.m_SheetTypeFlags));
            constraintList.Add(new ConstraintRefMasterLock(ConstraintRefMasterLock.CheckEntityType.Kmk, ConstraintRefMasterLock.MessageType.Calc));
            constraintList.Add(new ConstraintRefMasterLock(ConstraintRefMasterLock.CheckEntityType.Bu, ConstraintRefMasterLock.MessageType.Calc));

            // Only an Error status fails; a Warning from any constraint still returns true.
            return this.CheckConstraints(constraintList).Status != BusinessStatus.Error;
        }
        #endregion

        #region LoadInternal
        /// <summary>
        /// マスター類の読み込み
        /// </summary>
        /// <param name="comp">自社情報</param>
        /// <returns>結果フラグ</returns>
        public bool LoadMasters(BEComp comp)
        {
            // 部門別増減残を参照するため、部門キャッシュはここで先読みしておく
            // 印刷対象となる科目の部門別増減残を一件でも参照すれば必要となる
            // キャッシュの先読みを行っておくと、部門別増減残参照処理よりも早く部門キャッシュを作るため、
            // あとで部門別増減残の参照を行った際にキャッシュの作りことをしない。
            // 一件も参照しないのに部門キャッシュを作るとパフォーマンスが落ちるのでここで先読みする。
            if (!this.RetrieveKmkList(DataPatternTool.GetMcaAnnexedDetailedStatementFinancialDeliverablesPattern(), true))
            {
                // Accounts are read with the financial-deliverables data pattern, and a failure
                // stops loading before departments are read.
                return false;
            }
            // The full department list is read only when the per-department fetch will follow,
            // which matches the cache decision in SyncCacheMasters.
            if (RequiredKmkBuZanCalc(comp.BuManageMode))
            {
                // 部門集計せずに部門情報が必要になった場合
                // 部門指定条件で使用するので、すべての部門情報が必要となる
                if (!this.RetrieveBuList())
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region 計算処理

        #region GetZanCalc
        /// <summary>
        /// 必要な増減残を取得
        /// </summary>
        /// <param name="comp">自社情報</param>
        /// <param name="kmkList">科目情報リスト</param>
        /// <param name="buList">部門情報リスト</param>
        /// <returns>結果情報</returns>
        public KmkAndKmkBuZanCalc GetZanCalc(BEComp comp, List<BEKmk> kmkList, List<BEBu> buList)
        {
            KmkAndKmkBuZanCalc result = new KmkAndKmkBuZanCalc();

            List<BEZanCalc> kmkZanCalcList = new List<BEZanCalc>();
            // Worked example: flags Kamoku and TaisakuHoaBuShushi with mode All need both fetches.
            // TaisakuHoaBuShushi alone with mode NotManage needs only the account fetch, and with
            // mode PL only the per-department fetch.
            if (this.RequiredKmkZanCalc(comp.BuManageMode))
            {
                // 科目別増減残の取得
                var getResult = this.GetKmkZanCalc(comp, kmkList);
                // On failure the result returns with its default Error status and empty lists; the
                // error is already recorded on the context.
                if (getResult.Status == BusinessStatus.Error) { return result; }
                // Target is taken only after the status check, because on error GetKmkZanCalc
                // returns before joining.
                kmkZanCalcList = getResult.Target;
            }

            List<BEZanCalc> kmkBuZanCalcList = new List<BEZanCalc>();
            if (this.RequiredKmkBuZanCalc(comp.BuManageMode))
            {
                // 部門別科目別増減残の取得
                var getResult = this.GetKmkBuZanCalc(comp, kmkList, buList);
                if (getResult.Status == BusinessStatus.Error) { return result; }
                kmkBuZanCalcList = getResult.Target;
            }

            // Completed is set only after every required fetch has succeeded, and lists that were
            // not needed stay empty.
            result.Status = BusinessStatus.Completed;
            result.KmkZanCalcList = kmkZanCalcList;
            result.KmkBuZanCalcList = kmkBuZanCalcList;

            return result;
        }
        /// <summary>
        /// 科目別増減残の取得が必要か
        /// </summary>
        private bool RequiredKmkZanCalc(BuManageMode buManageMode)
        {
            // 確定金額、調整金額、出力科目 の場合
            if (m_SheetTypeFlags.HasFlag(MASFdOutputSheetTypeFlags.Kakuteikingaku)
                || m_SheetTypeFlags.HasFlag(MASFdOutputSheetTypeFlags.Kingaku)
                || m_SheetTypeFlags.HasFlag(MASFdOutputSheetTypeFlags.Kamoku)
                || m_SheetTypeFlags.HasFlag(MASFdOutputSheetTypeFlags.Chosei))
            { 
                // Any one of these four flags is enough, whatever the department mode.
                return true;
            }

            // 対策本部の収支　かつ　部門管理しない場合
            if (m_SheetTypeFlags.HasFlag(MASFdOutputSheetTypeFlags.TaisakuHoaBuShushi) 
                && buManageMode == BuManageMode.NotManage)
            {
                // With no department management, the TaisakuHoaBuShushi sheet is served from
                // account-level data.
                return true;
            }

            // それ以外の場合
            return false;
        }
        /// <summary>
        /// 部門別科目別増減残の取得が必要か
        /// </summary>
        private bool RequiredKmkBuZanCalc(BuManageMode buManageMode)
        {
            // 対策本部の収支　かつ　部門管理する場合
            if (m_SheetTypeFlags.HasFlag(MASFdOutputSheetTypeFlags.TaisakuHoaBuShushi) 
                && buManageMode != BuManageMode.NotManage)
            {
                // This is the complement of the TaisakuHoaBuShushi branch in RequiredKmkZanCalc:
                // for that sheet, exactly one of the two fetches is triggered, depending on
                // whether the mode is NotManage.
                return true;
            }

            // それ以外の場合
            return false;
        }
        #endregion

        #region GetKmkZanCalc
        /// <summary>
        /// 科目別増減残の取得
        /// </summary>
        /// <param name="comp">自社情報</param>
        /// <param name="kmkList">科目情報リスト</param>
        /// <returns>増減残情報リスト(科目情報設定済)</returns>
        private BusinessEntityResult<List<BEZanCalc>> GetKmkZanCalc(BEComp comp, List<BEKmk> kmkList)
        {
            BEZanCalcCondition condition = this.CreateKmkZanCalcCondition(comp);
            // Calculated by the internal ZanCalc component against the comp passed in, over its
            // whole period.
            var getResult = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(condition, comp);
            if (getResult.Status == BusinessStatus.Error)
            {
                // The error is copied to the context here, so GetZanCalc only needs to test the
                // status.
                this.SetAccConstraintError(getResult);
                return getResult;
            }

            // Join with kmkList runs only on success.
            getResult.Target.Join(kmkList);
            return getResult;
        }
        /// <summary>
        /// 部門集計しない場合の科目増減残取得条件情報を作成
        /// </summary>
        /// <returns>増減残取得条件</returns>
        private BEZanCalcCondition CreateKmkZanCalcCondition(BEComp comp)
        {
            BEZanCalcCondition condition = this.CreateZanCalcConditionBase(comp);
            condition.CalcWay = CalcWayForZanCalc.Kmk;
            // The account-level fetch adds KeiPseudo to DataOnly; the per-department fetch asks
            // for DataOnly alone.
            condition.CalcTypes = CalcTypeForZanCalcFlags.DataOnly | CalcTypeForZanCalcFlags.KeiPseudo;
            return condition;
        }
        /// <summary>
        /// 増減残情報取得条件 生成処理(共通部分)
        /// </summary>
        /// <returns>増減残取得条件共通部分</returns>
        private BEZanCalcCondition CreateZanCalcConditionBase(BEComp comp)
        {
            // Summed data over comp.StartDate to comp.EndDate, with the tax setting taken from
            // this.Condition, so Condition and its OtherCondition must be non-null by the time any
            // fetch runs.
            return new BEZanCalcCondition()
            {
                DataType = DataTypeForZanCalc.Sum,
                IsOccurInOrder = false,
                CalcDateFrom = comp.StartDate,
                CalcDateTo = comp.EndDate,
                IsInTax = this.Condition.OtherCondition.IsInTax,
            };
        }
        #endregion

        #region GetKmkBuZanCalc
        /// <summary>
        /// 部門別科目別増減残の取得
        /// </summary>
        /// <param name="comp">自社情報</param>
        /// <param name="kmkList">科目情報リスト</param>
        /// <param name="buList">部門情報リスト</param>
        /// <returns>増減残情報リスト(部門情報、科目情報設定済)</returns>
        private BusinessEntityResult<List<BEZanCalc>> GetKmkBuZanCalc(BEComp comp, List<BEKmk> kmkList, List<BEBu> buList)
        {
            // 部門別科目別増減残取得条件情報を作成
            BEZanCalcCondition condition = this.CreateKmkBuZanCalcCondition(comp);

            // 戻り値
            var getResult = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(condition, comp);
            if (getResult.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(getResult);
                return getResult;
            }

            // Both departments and accounts are joined onto the per-department rows.
            getResult.Target.Join(buList, kmkList);
            return getResult;
        }
        /// <summary>
        /// 部門集計する　かつ　部門ごとの科目別の集計 の場合の科目増減残取得条件情報を作成
        /// </summary>
        /// <returns>増減残取得条件</returns>
        private BEZanCalcCondition CreateKmkBuZanCalcCondition(BEComp comp)
        {
            BEZanCalcCondition condition = this.CreateZanCalcConditionBase(comp);
            // 計算区分は部門ごとの科目別の集計を行う
            condition.CalcWay = CalcWayForZanCalc.KmkBu;
            // DataOnly only, without KeiPseudo.
            condition.CalcTypes = CalcTypeForZanCalcFlags.DataOnly;
            
            return condition;
        }
        #endregion

        #endregion

        #region SubClasses
        /// <summary>
        /// 科目別、部門別科目別取得のデータと、結果のステータス情報
        /// </summary>
        public class KmkAndKmkBuZanCalc
        {
            /// <summary>
            /// 科目別増減残リスト
            /// </summary>
            public List<BEZanCalc> KmkZanCalcList { get; set; } = new List<BEZanCalc>();
            /// <summary>
            /// 部門毎科目別増減残リスト
            /// </summary>
            public List<BEZanCalc> KmkBuZanCalcList { get; set; } = new List<BEZanCalc>();
            /// <summary>
            /// 取得結果ステータス
            /// </summary>
            public BusinessStatus Status { get; set; } = BusinessStatus.Error;
        }
        #endregion

        #region ExceptionConstraints
        /// <summary>
        /// 帳票の選択の不正な組み合わせエラー検出時の例外クラス
        /// </summary>
        private class ExceptionConstraint帳票の選択の不正な組み合わせ : IBusinessConstraint
        {
            private readonly MASFdOutputSheetTypeFlags m_SheetTypeFlags;

            public ExceptionConstraint帳票の選択の不正な組み合わせ(MASFdOutputSheetTypeFlags sheetTypeFlags)
            {
                this.m_SheetTypeFlags = sheetTypeFlags;
            }

            public void Check(BCMethodContext methodContext)
            {
                try
                {
                    // CheckFlags throws TormetoBEException on an invalid combination; that
                    // exception is turned into a warning here.
                    AccEntityValidator.CheckFlags(this.m_SheetTypeFlags, true, typeof(MASFdOutputSheetTypeFlags), string.Empty, this.m_SheetTypeFlags);
                }
                catch (TormetoBEException)
                {
                    // Any TormetoBEException from CheckFlags ends up as this one fixed message.
                    throw new TormetoBCException("帳票の選択は設定可能な組み合わせではありません。", EventLogEntryType.Warning);
                }
            }
        }
        #endregion
    }
}
