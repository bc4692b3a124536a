/*
 * Stores reservations of accounts or sub-accounts in the ReserveKmkHojo table. One reservation
 * object is spread over one row per reserved id and gathered back into one object on read.
 * BatchInsert writes a row for each id in ReserveIdList, putting the id into HojoId or KmkId
 * according to the type chosen by IdColumn. Select reverses this by grouping neighbouring rows
 * with the same AreaUserId, Name and OrderNumber. The deletes remove rows by owner, by type and
 * owner, or by referenced sub-account or account ids, and SelectContainMasterCount counts rows
 * pointing at one id.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// ReserveKmkHojo のデータアクセスです。
    /// </summary>
    public class DAReserveKmkHojo : DAAccBase
    {
        /// <summary>BatchInsert</summary>
        public List<BEReserveKmkHojo> BatchInsert(ReserveKmkHojoType reserveKmkHojoType, List<BEReserveKmkHojo> reserveKmkHojoList)
        {
            // 予約の一件が、予約した科目（補助）ごとの行になる
            foreach (BEReserveKmkHojo reserveKmkHojo in reserveKmkHojoList)
            {
                // An entry with an empty ReserveIdList writes no row, so it cannot come back from
                // Select. Each row gets its own new Id, while name, type and order are repeated on
                // every row of the entry.
                foreach (int id in reserveKmkHojo.ReserveIdList)
                {
                    this.ExecuteNonQuery("INSERT INTO \"ReserveKmkHojo\" (\"Id\", \"AreaUserId\", \"Name\", \"Type\", \"OrderNumber\", \"" + IdColumn(reserveKmkHojoType) + "\", \"UpdateTime\") VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
                        this.NewId("ReserveKmkHojo"), reserveKmkHojo.AreaUserId, reserveKmkHojo.Name, reserveKmkHojoType, reserveKmkHojo.OrderNumber, id, DateTime.Now);
                }
            }
            // The same list is returned as passed in; the ids taken from NewId are not stored on
            // the entries.
            return reserveKmkHojoList;
        }

        /// <summary>Delete</summary>
        public void Delete(int userUniqueId)
        {
            this.ExecuteNonQuery("DELETE FROM \"ReserveKmkHojo\" WHERE \"AreaUserId\" = @p0", userUniqueId);
        }

        /// <summary>Delete</summary>
        public void Delete(ReserveKmkHojoType reserveKmkHojoType, int value)
        {
            // The int argument is matched against AreaUserId, so this removes one owner's
            // reservations of one type.
            this.ExecuteNonQuery("DELETE FROM \"ReserveKmkHojo\" WHERE \"Type\" = @p0 AND \"AreaUserId\" = @p1", reserveKmkHojoType, value);
        }

        /// <summary>DeleteRefHojoReserveKmkHojo</summary>
        public void DeleteRefHojoReserveKmkHojo(List<int> intList)
        {
            this.ExecuteNonQuery("DELETE FROM \"ReserveKmkHojo\" WHERE \"HojoId\" = ANY(@p0)", ToArray(intList));
        }

        /// <summary>DeleteRefKmkReserveKmkHojo</summary>
        public void DeleteRefKmkReserveKmkHojo(List<int> intList)
        {
            this.ExecuteNonQuery("DELETE FROM \"ReserveKmkHojo\" WHERE \"KmkId\" = ANY(@p0)", ToArray(intList));
        }

        /// <summary>Select</summary>
        public List<BEReserveKmkHojo> Select(ReserveKmkHojoType reserveKmkHojoType, BEReserveKmkHojoCondition reserveKmkHojoCondition, DatabaseCollationType databaseCollationType)
        {
            return this.Select(reserveKmkHojoType, reserveKmkHojoCondition, false, databaseCollationType);
        }

        /// <summary>Select</summary>
        public List<BEReserveKmkHojo> Select(ReserveKmkHojoType reserveKmkHojoType, BEReserveKmkHojoCondition reserveKmkHojoCondition, bool forUpdate, DatabaseCollationType databaseCollationType)
        {
            List<object> values = new List<object>();
            // The Type filter is always present, so rows of other reservation types are never
            // mixed into the grouping below.
            string sql = "SELECT \"AreaUserId\", \"Name\", \"OrderNumber\", \"" + IdColumn(reserveKmkHojoType) + "\" FROM \"ReserveKmkHojo\" WHERE \"Type\" = " + Param(values, reserveKmkHojoType);
            // A null condition or an AreaUserId of 0 reads the reservations of every owner for
            // this type.
            if (reserveKmkHojoCondition != null && reserveKmkHojoCondition.AreaUserId != 0)
            {
                sql += " AND \"AreaUserId\" = " + Param(values, reserveKmkHojoCondition.AreaUserId);
            }
            List<BEReserveKmkHojo> list = new List<BEReserveKmkHojo>();
            // Ordering by AreaUserId, OrderNumber and Name keeps the rows of one reservation next
            // to each other, which the grouping loop relies on. Id last gives a stable order of
            // ids inside a group, and FOR UPDATE locks every row read.
            using (System.Data.Common.DbCommand command = this.CreateCommand(sql + " ORDER BY \"AreaUserId\", \"OrderNumber\", \"Name\", \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray()))
            using (System.Data.Common.DbDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    BEReserveKmkHojo last = list.Count == 0 ? null : list[list.Count - 1];
                    int areaUserId = reader.GetInt32(0);
                    string name = reader.IsDBNull(1) ? null : reader.GetString(1);
                    short orderNumber = reader.IsDBNull(2) ? (short)0 : reader.GetInt16(2);
                    // A new object starts whenever owner, name or order differs from the previous
                    // row. For example, rows (5,"A",1,10), (5,"A",1,11) and (5,"B",2,12) give two
                    // objects: A with ids 10 and 11, and B with 12. Two reservations sharing
                    // owner, name and order merge into one.
                    if (last == null || last.AreaUserId != areaUserId || last.Name != name || last.OrderNumber != orderNumber)
                    {
                        last = new BEReserveKmkHojo() { AreaUserId = areaUserId, Name = name, OrderNumber = orderNumber };
                        list.Add(last);
                    }
                    // A row whose id column is NULL still opens or continues its group but adds no
                    // id.
                    if (!reader.IsDBNull(3))
                    {
                        last.ReserveIdList.Add(reader.GetInt32(3));
                    }
                }
            }
            return list;
        }

        /// <summary>SelectContainMasterCount</summary>
        public int SelectContainMasterCount(ReserveKmkHojoType reserveKmkHojoType, int id)
        {
            // The count ignores Type and looks only at the column chosen for the given type, so
            // any row referring to this id is counted.
            return Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(*) FROM \"ReserveKmkHojo\" WHERE \"" + IdColumn(reserveKmkHojoType) + "\" = @p0", id));
        }
    

        #region private methods

        /// <summary>
        /// 予約の種類が予約する ID の列（補助の予約は補助、ほかは科目）を返す。
        /// </summary>
        private static string IdColumn(ReserveKmkHojoType reserveKmkHojoType)
        {
            // The returned name is put straight into the SQL text, not bound as a parameter, so it
            // can only ever be one of these two constants.
            return reserveKmkHojoType == ReserveKmkHojoType.HojoKari ? "HojoId" : "KmkId";
        }

        #endregion
    }
}
