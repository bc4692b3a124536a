/*
 * Exposes modify, find and get operations for combination Kmk patterns, plus an internal
 * annual-update operation. Each operation creates a result, wraps it in a
 * BCCombinationKmkPatternMethodContext with its method code, runs that context's constraint check
 * (except Get) and returns early on Error, then calls the data-access object from DAFactory.
 * Modify replaces a stored pattern by deleting it and inserting the given one.
 * UpdateAnnual_Internal has the context build its insert list from the patterns and the Bu and Kmk
 * lists. Error codes in the method attributes are a method code followed by ExpErrCode, e.g.
 * "BCCKP020" + "900" = "BCCKP020900".
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using System.Collections.Generic;
using System;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// Info and ErrCode below repeat these two literals.
    /// </summary>
    [ExceptionContext("合算受入科目パターン", "BCCKP", ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext(SessionMode.None)]
    public class BCCombinationKmkPattern
                : ContextBoundObject, IBCCombinationKmkPattern, IBCCombinationKmkPatternInternal
    {
        #region Constant Field
        internal const string Info = "合算受入科目パターン";
        internal const string ErrCode = "BCCKP";
        internal const string ExpErrCode = "900";

        #region Private Constants
        /// <summary>
        /// Method codes given to each method context; the attributes spell the same codes as
        /// literals rather than using these constants.
        /// </summary>
        private const string MethodCode_Modify = "BCCKP020";
        private const string MethodCode_Find = "BCCKP050";
        private const string MethodCode_Get = "BCCKP060";
        private const string MethodCode_UpdateAnnual_Internal = "BCCKP951";
        #endregion
        #endregion

        #region List of IBCCombinationKmkPattern

        [MethodException(ExceptionVerbType.Other, ErrCode = "BCCKP020" + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BECombinationKmkPattern> Modify(BECombinationKmkPattern beCombinationKmkPattern)
        {
            BusinessEntityResult<BECombinationKmkPattern> result
                = new BusinessEntityResult<BECombinationKmkPattern>();
            BCCombinationKmkPatternMethodContext bcMethodContext
                 = new BCCombinationKmkPatternMethodContext(result);
            bcMethodContext.Target = beCombinationKmkPattern;
            bcMethodContext.MethodCode = MethodCode_Modify;
            // result is replaced by the context's check result, so the object returned from here
            // on is that one, not the instance created above.
            result = bcMethodContext.CheckConstraintsForModify();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            DACombinationKmkPattern daCombinationKmkPattern
                = DAFactory.Instance.CreateDACombinationKmkPattern();
            // Delete runs before Insert, so the stored pattern is replaced by the given one; both
            // calls run inside this method's Required transaction mode.
            daCombinationKmkPattern.Delete(beCombinationKmkPattern);
            result.Target = daCombinationKmkPattern.Insert(beCombinationKmkPattern);
            return result;
        }

        [MethodException(ExceptionVerbType.Find, ErrCode = "BCCKP050" + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BECombinationKmkPattern>> Find(BECombinationKmkPatternCondition beCondition)
        {
            BusinessEntityResult<List<BECombinationKmkPattern>> result
                = new BusinessEntityResult<List<BECombinationKmkPattern>>();
            BCCombinationKmkPatternMethodContext bcMethodContext
                = new BCCombinationKmkPatternMethodContext(result);
            bcMethodContext.Condition = beCondition;
            bcMethodContext.MethodCode = MethodCode_Find;
            result = bcMethodContext.CheckConstraintsForFind();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // Reached only after the condition passes the spec check.
            result.Target = DAFactory.Instance.CreateDACombinationKmkPattern().Select(beCondition);
            return result;
        }

        [MethodException(ExceptionVerbType.Find, ErrCode = "BCCKP060" + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessEntityResult<BECombinationKmkPattern> Get(int buId)
        {
            BusinessEntityResult<BECombinationKmkPattern> bcResult = new BusinessEntityResult<BECombinationKmkPattern>();
            BCCombinationKmkPatternMethodContext bcMethodContext = new BCCombinationKmkPatternMethodContext(bcResult);
            bcMethodContext.MethodCode = MethodCode_Get;

            // Get runs no constraint check and ignores Retrieve's return value, so Target is
            // whatever Source holds afterwards.
            bcMethodContext.Retrieve(buId, false);

            bcResult.Target = (BECombinationKmkPattern)bcMethodContext.Source;
            return bcResult;
        }
        #endregion

        /// <summary>
        /// 合算受入科目パターンを更新年度別マスタのデータで更新する(内部用)
        /// </summary>
        /// <param name="beCombinationKmkPatternList">合算受入科目パターンBEリスト</param>
        /// <param name="beBuList">部門情報BEリスト</param>
        /// <param name="beKmkList">科目情報BEリスト</param>
        /// <returns>実行結果</returns>
        [MethodException(ExceptionVerbType.Other, ErrCode = "BCCKP951" + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BECombinationKmkPattern>> IBCCombinationKmkPatternInternal.UpdateAnnual_Internal(
            List<BECombinationKmkPattern> beCombinationKmkPatternList, List<BEBu> beBuList, List<BEKmk> beKmkList)
        {
            // Resultの生成
            BusinessEntityResult<List<BECombinationKmkPattern>> result
               = new BusinessEntityResult<List<BECombinationKmkPattern>>();
            // メソッドコンテキストの生成
            BCCombinationKmkPatternMethodContext bcMethodContext
                = new BCCombinationKmkPatternMethodContext(result);
            // The same list is set here for the check and passed again below to build the update
            // list.
            bcMethodContext.Targets = beCombinationKmkPatternList;
            bcMethodContext.MethodCode = MethodCode_UpdateAnnual_Internal;
            result = bcMethodContext.CheckConstraintForUpdateAnnual();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // 最新化対象リスト取得
            List<BECombinationKmkPattern> updateTargets
                   = bcMethodContext.CreateUpdateCombinationKmkPatternList(beCombinationKmkPatternList, beBuList, beKmkList);
            // When nothing needs updating, no insert runs and the result from the check is
            // returned as it is.
            if (updateTargets.Count < 1)
            {
                return result;
            }

            // エンティティの一括更新
            result.Target
                    = DAFactory.Instance.CreateDACombinationKmkPattern().BatchInsert(updateTargets);
            return result;
        }

        #region Const for Transaction Handling
        #region For DB Constraint
        internal static class DbConstraints
        {
            /// <summary>
            /// 合算受入科目パターン
            /// 前方一致="UK_"
            /// この中に UK_CombinationKmkCode_BuId_SubsidiaryKmkCode
            /// が含まれていれば Message は COMBINATIONKMKPATTERN_EXIST
            /// </summary>
            public const string UK_CombinationKmkCode_BuId_SubsidiaryKmkCode = "UK_CombinationKmkCode_BuId_SubsidiaryKmkCode";
        }
        #endregion
        #endregion
    }
}
