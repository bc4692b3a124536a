/*
 * Base for the accounting data access classes over PostgreSQL via Npgsql. CreateCommand takes each
 * command from the BPContext returned by CallContextAccessor, binds values positionally as @p0,
 * @p1 and so on, and runs it through ExecuteStatement. Unique and foreign-key violations are
 * rethrown as exceptions that carry the full constraint name. Query maps columns to properties by
 * name through reflection. InsertEntity and UpdateEntity build SQL from a column list: they
 * allocate Ids from the IdGenerator table, keep UpdateTime at microsecond precision for optimistic
 * checks, and honour a "?" prefix that writes 0 as NULL. Param, Compare, AddIdFilter and Where
 * share one values list so parameter numbers stay aligned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using Npgsql;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// 会計系データアクセスの基底クラスです。
    /// 接続とトランザクションは呼び出しの BPContext から受け取ります。
    /// </summary>
    public abstract class DAAccBase
    {
        #region constants

        /// <summary>
        /// 一意制約違反の SQLSTATE
        /// </summary>
        private const string UniqueViolation = "23505";

        /// <summary>
        /// 外部キー制約違反の SQLSTATE
        /// </summary>
        private const string ForeignKeyViolation = "23503";

        /// <summary>
        /// PostgreSQL の識別子の最大長（これを超える制約名は切り詰めて報告される）
        /// </summary>
        private const int MaxIdentifierLength = 63;

        /// <summary>
        /// 最大長を超える制約名（Schema の制約名と同じ）
        /// </summary>
        private static readonly string[] s_LongConstraintNames = new string[]
        {
            "FK_ExternalMasterRelationalSettingElement_ExternalMasterRelationalSettingId",
            "FK_McaBusinessAnalysisCalculationItemEntry_BusinessAnalysisItemId",
            "UK_AllocationCalculatedItemEntry_AllocationCalculatedItemId_LineNumber",
            "UK_AllocationDestination_AllocationPatternId_AllocationSourceId_LineNumber",
            "UK_ExternalMasterRelationalSettingElement_ExternalMasterRelationalSettingId_InformationType_DetailType",
            "UK_FileReceivePatternEntry_FileReceivePatternId_ItemIndex_ItemName",
            "UK_HsJournalHeaderLinkInfo_HsIde_JournalHeaderId_PartnerJournalHeaderId",
            "UK_McaBusinessAnalysisCalculationItemEntry_BusinessAnalysisItemId_LineNumber",
        };

        #endregion

        #region protected methods

        /// <summary>
        /// まだ中身のないデータアクセスのメソッドが投げる例外を作る。
        /// </summary>
        protected NotSupportedException NotFilled(string methodName)
        {
            // The message is the runtime type name plus the method name, for example
            // "DAAccAreaUserOriginal.Select".
            return new NotSupportedException(this.GetType().Name + "." + methodName);
        }

        /// <summary>
        /// 現在のセッションの接続とトランザクションでコマンドを作る。値は @p0, @p1 … のパラメータになる。
        /// </summary>
        protected DbCommand CreateCommand(string sql, params object[] values)
        {
            // This requires a current BPContext, which supplies the connection and transaction.
            DbCommand command = CallContextAccessor.GetBPContext().CreateCommand(sql);
            for (int i = 0; i < values.Length; i++)
            {
                DbParameter parameter = command.CreateParameter();
                // Parameter "p"+i is the one the SQL refers to as @p{i}, so values[0] binds to
                // @p0.
                parameter.ParameterName = "p" + i;
                // null becomes DBNull, enums become int and IntDate becomes int.
                parameter.Value = ToDbValue(values[i]);
                command.Parameters.Add(parameter);
            }
            return command;
        }

        /// <summary>
        /// 更新系の SQL を実行し、影響件数を返す。
        /// </summary>
        protected int ExecuteNonQuery(string sql, params object[] values)
        {
            // The using block disposes the command whether the statement succeeds or throws.
            using (DbCommand command = this.CreateCommand(sql, values))
            {
                try
                {
                    return CallContextAccessor.GetBPContext().ExecuteStatement(() => command.ExecuteNonQuery());
                }
                catch (DbException ex)
                {
                    // Only constraint violations are replaced. Any other DbException is thrown
                    // again as the same object.
                    throw TranslateException(ex);
                }
            }
        }

        /// <summary>
        /// 検索系の SQL を実行し、最初の列の値を返す。
        /// </summary>
        protected object ExecuteScalar(string sql, params object[] values)
        {
            using (DbCommand command = this.CreateCommand(sql, values))
            {
                try
                {
                    // As with any DbCommand, this returns null when there are no rows and DBNull
                    // when the first value is NULL.
                    return CallContextAccessor.GetBPContext().ExecuteStatement(() => command.ExecuteScalar());
                }
                catch (DbException ex)
                {
                    throw TranslateException(ex);
                }
            }
        }

        /// <summary>
        /// 検索系の SQL を実行し、列と同じ名前のプロパティに値を入れたエンティティのリストを返す。
        /// </summary>
        protected List<T> Query<T>(string sql, params object[] values) where T : new()
        {
            List<T> list = new List<T>();
            using (DbCommand command = this.CreateCommand(sql, values))
            {
                try
                {
                    // The lambda fills the outer list, and the reader is closed before control
                    // returns.
                    CallContextAccessor.GetBPContext().ExecuteStatement(() =>
                    {
                        using (DbDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                T entity = new T();
                                for (int i = 0; i < reader.FieldCount; i++)
                                {
                                    // A column with no matching property, or a NULL value, is
                                    // skipped, so that property keeps its default.
                                    SetValue(entity, reader.GetName(i), reader.GetValue(i));
                                }
                                list.Add(entity);
                            }
                        }
                        return list;
                    });
                }
                catch (DbException ex)
                {
                    throw TranslateException(ex);
                }
            }
            return list;
        }

        /// <summary>
        /// エンティティを 1 行追加する。Id が 0 なら払い出した ID を、UpdateTime の列があれば現在時刻をエンティティにも入れる。
        /// 列名の先頭の ? は、0 を「指定なし」（NULL）として書く参照 ID の列を表す。
        /// </summary>
        protected T InsertEntity<T>(string tableName, T entity, params string[] columns)
        {
            // Works on a copy so the caller's column array is not changed.
            List<string> names = new List<string>(columns);
            List<object> values = new List<object>();
            // Id is added automatically only when the entity has an Id property and the caller did
            // not list "Id".
            if (entity.GetType().GetProperty("Id") != null && !names.Contains("Id"))
            {
                // ID の決まっている行（年度更新などで移す行）はその ID のまま登録する
                if (Convert.ToInt32(GetValue(entity, "Id")) == 0)
                {
                    // For example, an entity with Id 0 gets NewId's value written into it before
                    // the INSERT, so the caller sees the new Id afterwards.
                    SetValue(entity, "Id", this.NewId(tableName));
                }
                // Id is placed first, so it binds to @p0.
                names.Insert(0, "Id");
            }
            if (entity.GetType().GetProperty("UpdateTime") != null && !names.Contains("UpdateTime"))
            {
                // The truncated time is stored on the entity, so it matches the stored value
                // exactly for a later UpdateEntity.
                SetUpdateTime(entity);
                names.Add("UpdateTime");
            }
            List<string> parameters = new List<string>();
            for (int i = 0; i < names.Count; i++)
            {
                // The parameter number is taken from values.Count before the add, which keeps @pN
                // equal to values[N].
                parameters.Add("@p" + values.Count);
                // The "?" prefix is read before it is trimmed, so a 0 in such a column is sent as
                // NULL.
                values.Add(GetColumnValue(entity, names[i]));
                // For example, columns {"Name", "?BuId"} produce ("Id", "Name", "BuId",
                // "UpdateTime") VALUES (@p0, @p1, @p2, @p3).
                names[i] = names[i].TrimStart('?');
            }
            this.ExecuteNonQuery("INSERT INTO \"" + tableName + "\" (\"" + string.Join("\", \"", names) + "\") VALUES (" + string.Join(", ", parameters) + ")", values.ToArray());
            return entity;
        }

        /// <summary>
        /// エンティティの行を Id で更新し、影響件数を返す。UpdateTime の列があれば読んだときと同じ行だけを更新し、新しい時刻を入れる。
        /// </summary>
        protected int UpdateEntity(string tableName, object entity, params string[] columns)
        {
            List<object> values = new List<object>();
            List<string> sets = new List<string>();
            foreach (string name in columns)
            {
                // The "?" is removed for the SQL name, but GetColumnValue still receives the
                // prefixed name.
                sets.Add("\"" + name.TrimStart('?') + "\" = @p" + values.Count);
                values.Add(GetColumnValue(entity, name));
            }
            // The Id parameter follows the SET values. For columns {"Name"} it is @p1.
            string where = " WHERE \"Id\" = @p" + values.Count;
            values.Add(GetValue(entity, "Id"));
            bool hasUpdateTime = entity.GetType().GetProperty("UpdateTime") != null;
            object oldTime = null;
            if (hasUpdateTime)
            {
                // The time read earlier is kept so the WHERE matches only the row as it was when
                // loaded.
                oldTime = GetValue(entity, "UpdateTime");
                SetUpdateTime(entity);
                // Continuing the example, this gives SET "Name" = @p0, "UpdateTime" = @p2 WHERE
                // "Id" = @p1 AND "UpdateTime" = @p3.
                sets.Add("\"UpdateTime\" = @p" + values.Count);
                values.Add(GetValue(entity, "UpdateTime"));
                where += " AND \"UpdateTime\" = @p" + values.Count;
                values.Add(oldTime);
            }
            int count = this.ExecuteNonQuery("UPDATE \"" + tableName + "\" SET " + string.Join(", ", sets) + where, values.ToArray());
            // Zero rows means the Id is gone or another writer changed UpdateTime. The old time is
            // restored so the entity still matches the stored row.
            if (hasUpdateTime && count == 0)
            {
                SetValue(entity, "UpdateTime", oldTime);
            }
            return count;
        }

        /// <summary>
        /// 値をパラメータとして足し、SQL に書くパラメータ名を返す。
        /// </summary>
        protected static string Param(List<object> values, object value)
        {
            values.Add(value);
            // The number is the index of the value just added. With two values already in the
            // list, this returns "@p2".
            return "@p" + (values.Count - 1);
        }

        /// <summary>
        /// 列と値を検索条件の演算子で比べる SQL を返す（In / NotIn の値はリスト、Between は最初と最後の値の範囲。Like（Contains）はリストなら含まれるか、文字列ならそのままのパターン）。
        /// </summary>
        protected static string Compare(string column, WhereQueryOperator queryOperator, List<object> values, object value)
        {
            string name = "\"" + column + "\"";
            switch (queryOperator)
            {
                case WhereQueryOperator.NotEqual: return name + " <> " + Param(values, value);
                case WhereQueryOperator.In:
                // In and Or bind the whole list as one array parameter. An empty array makes = ANY
                // false, so no row matches.
                case WhereQueryOperator.Or: return name + " = ANY(" + Param(values, ToArray(value)) + ")";
                // NotIn with an empty list keeps every row whose column is not NULL.
                case WhereQueryOperator.NotIn: return "NOT (" + name + " = ANY(" + Param(values, ToArray(value)) + "))";
                case WhereQueryOperator.Like:
                    // An enumerable that is not a string is treated like In. A string is used as a
                    // raw LIKE pattern, so any wildcards must already be in it.
                    return value is IEnumerable && !(value is string)
                        ? name + " = ANY(" + Param(values, ToArray(value)) + ")"
                        : name + " LIKE " + Param(values, value);
                case WhereQueryOperator.Between:
                    // Only the first and last elements are used: {10, 20} gives BETWEEN 10 AND 20,
                    // a single value gives BETWEEN x AND x, and an empty list throws
                    // IndexOutOfRangeException.
                    Array range = ToArray(value);
                    return name + " BETWEEN " + Param(values, range.GetValue(0)) + " AND " + Param(values, range.GetValue(range.Length - 1));
                case WhereQueryOperator.LessThan: return name + " < " + Param(values, value);
                case WhereQueryOperator.LessThanOrEqual: return name + " <= " + Param(values, value);
                case WhereQueryOperator.GreaterThan: return name + " > " + Param(values, value);
                case WhereQueryOperator.GreaterEqual: return name + " >= " + Param(values, value);
                // Any operator not listed, None included, compares with =.
                default: return name + " = " + Param(values, value);
            }
        }

        /// <summary>
        /// リストを配列のパラメータの値にする（In に 1 つの値が渡されたときは、その値だけの配列）。
        /// </summary>
        protected static Array ToArray(object value)
        {
            Array array = value as Array;
            if (array != null)
            {
                // An existing array is passed through as it is, and its elements are not
                // converted.
                return array;
            }
            List<object> items = new List<object>();
            // A string or a single value is wrapped as one element, so a string is never split
            // into characters.
            foreach (object item in value is IEnumerable && !(value is string) ? (IEnumerable)value : new[] { value })
            {
                items.Add(ToDbValue(item));
            }
            // The element type comes from the first item. An empty list, or one starting with an
            // int, becomes int[], so {1, 2} becomes int[]{1, 2}. Otherwise every item is converted
            // to string, so {"A"} becomes string[]{"A"}.
            if (items.Count == 0 || items[0] is int)
            {
                return items.ConvertAll(Convert.ToInt32).ToArray();
            }
            return items.ConvertAll(Convert.ToString).ToArray();
        }

        /// <summary>
        /// ID の検索条件を足す（演算子が In / NotIn / Or（いずれか）/ Like（含まれる）ならリスト、指定なしなら 0 以外の値と等しい行）。
        /// </summary>
        protected static void AddIdFilter(List<string> where, List<object> values, string column, WhereQueryOperator queryOperator, int value, List<int> collection)
        {
            // For list operators, a null collection becomes an empty list. In then matches
            // nothing, and NotIn matches every non-NULL value.
            if (queryOperator == WhereQueryOperator.In || queryOperator == WhereQueryOperator.NotIn || queryOperator == WhereQueryOperator.Or || queryOperator == WhereQueryOperator.Like)
            {
                where.Add(Compare(column, queryOperator, values, collection ?? new List<int>()));
            }
            else if (queryOperator != WhereQueryOperator.None || value != 0)
            {
                where.Add(Compare(column, queryOperator, values, value));
            }
        }

        /// <summary>
        /// 検索条件のリストを WHERE 句にする（条件がなければ空文字列）。
        /// </summary>
        protected static string Where(List<string> where)
        {
            // The leading space lets the result be appended directly after the table name.
            // Conditions are joined with AND.
            return where.Count == 0 ? string.Empty : " WHERE " + string.Join(" AND ", where);
        }

        /// <summary>
        /// テーブルの次の ID を払い出す（採番構造の現在値とテーブルの最大の ID の大きいほうに 1 を足す）。
        /// </summary>
        protected int NewId(string tableName)
        {
            // The first call for a table inserts MAX(Id)+1. Later calls return GREATEST(counter,
            // MAX(Id)) + 1: counter 10 with max 15 gives 16, and counter 20 with max 15 gives 21.
            // The upsert holds the table's IdGenerator row lock until the transaction ends, so
            // concurrent transactions wait instead of receiving the same ID.
            return Convert.ToInt32(this.ExecuteScalar(
                "INSERT INTO \"IdGenerator\" (\"TableName\", \"CurrentId\") VALUES (@p0, (SELECT COALESCE(MAX(\"Id\"), 0) FROM \"" + tableName + "\") + 1) " +
                "ON CONFLICT (\"TableName\") DO UPDATE SET \"CurrentId\" = GREATEST(\"IdGenerator\".\"CurrentId\", EXCLUDED.\"CurrentId\" - 1) + 1 RETURNING \"CurrentId\"", tableName));
        }

        /// <summary>
        /// 制約違反を業務コンポーネントが制約名で判定する例外に置き換える。
        /// </summary>
        protected static Exception TranslateException(DbException ex)
        {
            // 23505 and 23503 are PostgreSQL's standard SQLSTATE codes. The original exception is
            // kept as the inner exception.
            PostgresException postgres = ex as PostgresException;
            if (postgres != null && postgres.SqlState == UniqueViolation)
            {
                return new DuplicateKeyConstraintException(RestoreConstraintName(postgres.ConstraintName), ex);
            }
            if (postgres != null && postgres.SqlState == ForeignKeyViolation)
            {
                return new ReferenceConstraintException(RestoreConstraintName(postgres.ConstraintName), ex);
            }
            // Any other error, including a DbException that is not a PostgresException, is
            // returned unchanged.
            return ex;
        }

        #endregion

        #region private methods

        /// <summary>
        /// 切り詰められた制約名を業務コンポーネントが判定する元の名前に戻す。
        /// </summary>
        private static string RestoreConstraintName(string constraintName)
        {
            // PostgreSQL reports at most 63 characters of a name, so a shorter name cannot have
            // been truncated.
            if (constraintName == null || constraintName.Length < MaxIdentifierLength)
            {
                return constraintName;
            }
            foreach (string name in s_LongConstraintNames)
            {
                // The reported name is a prefix of the full name, and the first list entry that
                // starts with it wins. If none does, the truncated name is returned.
                if (name.StartsWith(constraintName, StringComparison.Ordinal))
                {
                    return name;
                }
            }
            return constraintName;
        }

        /// <summary>
        /// エンティティのプロパティの値を読む。
        /// </summary>
        private static object GetValue(object entity, string name)
        {
            // The name lookup is case-sensitive, unlike SetValue, and a missing property makes
            // GetProperty return null.
            return entity.GetType().GetProperty(name).GetValue(entity, null);
        }

        /// <summary>
        /// 更新日時をデータベースの精度（マイクロ秒）の今にする。
        /// </summary>
        private static void SetUpdateTime(object entity)
        {
            DateTime now = DateTime.Now;
            // A tick is 100 ns and PostgreSQL keeps microseconds, so the time is cut to a multiple
            // of 10 ticks (…1237 becomes …1230). This lets the in-memory value equal the stored
            // one in UpdateEntity's WHERE.
            SetValue(entity, "UpdateTime", new DateTime(now.Ticks - now.Ticks % 10));
        }

        /// <summary>
        /// 列に書く値を読む（? で始まる列は 0 を NULL にする）。
        /// </summary>
        private static object GetColumnValue(object entity, string column)
        {
            object value = GetValue(entity, column.TrimStart('?'));
            // Only an int 0 in a "?" column becomes null, and ToDbValue then sends NULL. Other
            // values pass through unchanged.
            if (column.StartsWith("?", StringComparison.Ordinal) && value is int && (int)value == 0)
            {
                return null;
            }
            return value;
        }

        /// <summary>
        /// 列の値をエンティティの同じ名前のプロパティの型に合わせて入れる（該当するプロパティのない列と NULL は読み飛ばす）。
        /// </summary>
        private static void SetValue(object entity, string name, object value)
        {
            // Column names match properties case-insensitively.
            PropertyInfo property = entity.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            // Non-public setters are accepted. NULL values leave the property at its current
            // value.
            if (property == null || property.GetSetMethod(true) == null || value == null || value is DBNull)
            {
                return;
            }
            // Nullable property types are unwrapped, so an int? property receives the converted
            // int.
            Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            object converted;
            if (type.IsEnum)
            {
                converted = Enum.ToObject(type, Convert.ToInt32(value));
            }
            else if (type == typeof(IntDate))
            {
                converted = new IntDate(Convert.ToInt32(value));
            }
            else if (type.IsInstanceOfType(value))
            {
                converted = value;
            }
            else
            {
                // This covers cases such as a bigint count going into an int property. A value
                // that cannot be converted throws InvalidCastException.
                converted = Convert.ChangeType(value, type);
            }
            property.GetSetMethod(true).Invoke(entity, new object[] { converted });
        }

        /// <summary>
        /// エンティティの値をパラメータの値にする。
        /// </summary>
        private static object ToDbValue(object value)
        {
            if (value == null)
            {
                // DBNull makes the parameter send SQL NULL.
                return DBNull.Value;
            }
            if (value is Enum)
            {
                return Convert.ToInt32(value);
            }
            if (value is IntDate)
            {
                // IntDate is sent through its explicit conversion to int.
                return (int)(IntDate)value;
            }
            return value;
        }

        #endregion
    }
}
