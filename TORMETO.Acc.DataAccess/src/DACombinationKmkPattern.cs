using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// CombinationKmkPattern のデータアクセスです。
    /// </summary>
    public class DACombinationKmkPattern : DAAccBase
    {
        /// <summary>BatchInsert</summary>
        public List<BECombinationKmkPattern> BatchInsert(List<BECombinationKmkPattern> combinationKmkPatternList) => throw NotFilled(nameof(BatchInsert));

        /// <summary>Delete</summary>
        public void Delete(BECombinationKmkPattern combinationKmkPattern) => throw NotFilled(nameof(Delete));

        /// <summary>Insert</summary>
        public BECombinationKmkPattern Insert(BECombinationKmkPattern combinationKmkPattern) => throw NotFilled(nameof(Insert));

        /// <summary>Select</summary>
        public List<BECombinationKmkPattern> Select(BECombinationKmkPatternCondition combinationKmkPatternCondition, bool forUpdate = false) => throw NotFilled(nameof(Select));
    }
}
