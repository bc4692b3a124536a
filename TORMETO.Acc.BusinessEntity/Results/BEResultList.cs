/*
 * Generic form of the typed result lists: any entity type T gets the same Target list and
 * inherited ExclusiveLockUser.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>エンティティごとの処理結果の一覧です。</summary>
    [Serializable]
    public class BEResultList<T> : AccBusinessResult
    {
        #region プロパティ

        public List<BusinessEntityResult<T>> Target { get; set; } = new List<BusinessEntityResult<T>>();

        #endregion
    }
}
