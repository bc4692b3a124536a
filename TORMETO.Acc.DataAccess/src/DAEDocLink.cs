/*
 * Stores EDocLink rows that attach a URL to a record identified by a link type and link Id.
 * Deletion and lookup go by that type-and-Id pair rather than by the row Id. The Select filter is
 * built inline from WHERE 1 = 1, so each optional test can start with AND.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// EDocLink のデータアクセスです。
    /// </summary>
    public class DAEDocLink : DAAccBase
    {
        /// <summary>BatchInsert</summary>
        public List<BEEDocLink> BatchInsert(List<BEEDocLink> eDocLinkList)
        {
            // Rows are inserted one at a time through Insert, in list order, and the same list is
            // returned.
            foreach (BEEDocLink eDocLink in eDocLinkList)
            {
                this.Insert(eDocLink);
            }
            return eDocLinkList;
        }

        /// <summary>Delete</summary>
        public void Delete(EDocLinkType eDocLinkType)
        {
            this.ExecuteNonQuery("DELETE FROM \"EDocLink\" WHERE \"LinkType\" = @p0", eDocLinkType);
        }

        /// <summary>Delete</summary>
        public void Delete(BEEDocLink eDocLink)
        {
            // Matches on LinkType and LinkId, so every row sharing that pair is removed, whatever
            // its Id.
            this.ExecuteNonQuery("DELETE FROM \"EDocLink\" WHERE \"LinkType\" = @p0 AND \"LinkId\" = @p1", eDocLink.LinkType, eDocLink.LinkId);
        }

        /// <summary>Insert</summary>
        public BEEDocLink Insert(BEEDocLink eDocLink)
        {
            return this.InsertEntity("EDocLink", eDocLink, "LinkType", "LinkId", "URL");
        }

        /// <summary>Select</summary>
        public List<BEEDocLink> Select(BEEDocLinkCondition eDocLinkCondition, bool forUpdate = false)
        {
            List<object> values = new List<object>();
            StringBuilder where = new StringBuilder(" WHERE 1 = 1");
            if (eDocLinkCondition != null && eDocLinkCondition.Id != 0)
            {
                where.Append(" AND \"Id\" = ").Append(Param(values, eDocLinkCondition.Id));
            }
            // EDocLinkType.None, like an Id or LinkId of 0, means that field is not filtered.
            if (eDocLinkCondition != null && eDocLinkCondition.LinkType != EDocLinkType.None)
            {
                where.Append(" AND \"LinkType\" = ").Append(Param(values, eDocLinkCondition.LinkType));
            }
            if (eDocLinkCondition != null && eDocLinkCondition.LinkId != 0)
            {
                where.Append(" AND \"LinkId\" = ").Append(Param(values, eDocLinkCondition.LinkId));
            }
            // Rows are ordered by LinkType and LinkId, and FOR UPDATE locks them until the
            // transaction ends.
            return this.Query<BEEDocLink>("SELECT * FROM \"EDocLink\"" + where + " ORDER BY \"LinkType\", \"LinkId\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
        }
    }
}
