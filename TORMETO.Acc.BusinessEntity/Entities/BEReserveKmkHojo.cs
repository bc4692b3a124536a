/*
 * Holds AreaUserId, Name and OrderNumber with a list of Kmk (Hojo) IDs. The list is deduplicated
 * lazily, each time the ReserveIdList getter runs.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEReserveKmkHojo です。</summary>
    [Serializable]
    public class BEReserveKmkHojo : BusinessEntityBase
    {
        #region コンストラクタ

        public BEReserveKmkHojo()
        {
        }

        #endregion

        #region フィールド

        private List<int> m_ReserveIdList = new List<int>();

        #endregion

        #region プロパティ

        public int AreaUserId { get; set; }
        public string Name { get; set; }
        public short OrderNumber { get; set; }

        /// <summary>
        /// 予約した科目 (補助) の ID です。同じ ID は最初の 1 つだけにします。ReserveKmkHojoType は 1 つの種類を 3 つの名前で
        /// 持つので、種類を Enum.GetValues で回す期末更新の移行 (TransferDetailReserveKmkHojo) は同じ ID を名前の数だけ加えます。
        /// </summary>
        public List<int> ReserveIdList
        {
            get
            {
                if (m_ReserveIdList != null)
                {
                    HashSet<int> ids = new HashSet<int>();
                    // HashSet.Add returns false for an ID already seen, so RemoveAll drops every
                    // later copy and keeps the order of first appearance: 3, 5, 3, 7, 5 becomes 3,
                    // 5, 7. The setter stores the list as given, and a null list is returned as it
                    // is.
                    m_ReserveIdList.RemoveAll(id => !ids.Add(id));
                }
                return m_ReserveIdList;
            }
            set
            {
                m_ReserveIdList = value;
            }
        }

        #endregion
    }
}
