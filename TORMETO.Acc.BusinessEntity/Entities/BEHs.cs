/*
 * Serializable master record holding a code, name, partner code, comment, creation count and
 * timestamps, exposed through the base framework's id, code, name and update-time interfaces;
 * Clone is its only behaviour.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEHs です。</summary>
    [Serializable]
    public class BEHs : BusinessEntityBase, IEntityUpdateTime, IEntityId, IMasterIntId, IMasterCode, IMasterCodeAndName
    {
        #region コンストラクタ

        public BEHs()
        {
        }

        #endregion

        #region プロパティ

        public string Code { get; set; }
        public string Comment { get; set; }
        public int CreationCount { get; set; }
        public DateTime CreationTime { get; set; }
        public int Id { get; set; }
        public DateTime IntroductionTime { get; set; }
        public string Name { get; set; }
        public string PartnerCode { get; set; }
        public DateTime UpdateTime { get; set; }

        #endregion

        #region メソッド

        public BEHs Clone()
        {
            // Casts the object returned by the base class's CloneBySerializer back to BEHs, so
            // callers get a typed result.
            return (BEHs)CloneBySerializer();
        }

        #endregion
    }
}
