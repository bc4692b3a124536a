/*
 * Runs parameterised SQL against the common tables through one private Run helper, and Execute,
 * Scalar and Query each hand it a delegate that makes the actual ADO.NET call. Run either reuses
 * the caller's open session from the BP context or opens and disposes a fresh connection built
 * from DbSession's connection string. It opens a fresh connection when no session is open or when
 * independent is true. AddParameters binds values by position as p0, p1 and so on, and sends
 * UntypedText values without a declared type.
 */
using System;
using System.Collections.Generic;
using Npgsql;

namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 共通ビジネスコンポーネントが共通テーブル (public スキーマ) を読み書きするための手段です。
    /// セッションが開いていればそのセッション (とトランザクション) を使い、開いていなければ一時的な接続を使います。
    /// 独立した操作 (排他レコード) は常に自動コミットの接続で行います。
    /// </summary>
    internal static class CommonDb
    {
        #region メソッド

        /// <summary>
        /// 更新系の SQL を実行します。
        /// </summary>
        /// <param name="independent">呼び出しのトランザクションと独立して実行する場合 true</param>
        /// <param name="sql">SQL (パラメーターは @p0, @p1 …)</param>
        /// <param name="values">パラメーターの値</param>
        /// <returns>影響を受けた行数</returns>
        internal static int Execute(bool independent, string sql, params object[] values)
        {
            // Returns ExecuteNonQuery's count of affected rows. With independent true, the
            // statement runs on its own connection and no transaction is opened here, so
            // PostgreSQL commits it at once whatever the caller's session does afterwards.
            return Run(independent, sql, values, command => command.ExecuteNonQuery());
        }

        /// <summary>
        /// 先頭行の先頭列を取得します。
        /// </summary>
        /// <param name="independent">呼び出しのトランザクションと独立して実行する場合 true</param>
        /// <param name="sql">SQL</param>
        /// <param name="values">パラメーターの値</param>
        /// <returns>値 (無ければ null)</returns>
        internal static object Scalar(bool independent, string sql, params object[] values)
        {
            return Run(independent, sql, values, command =>
            {
                object value = command.ExecuteScalar();
                // ExecuteScalar gives null when there is no row and DBNull when the first column
                // is NULL. Both come back as null, so callers cannot tell the two cases apart.
                return value is DBNull ? null : value;
            });
        }

        /// <summary>
        /// 行を読み込んで変換します。
        /// </summary>
        /// <typeparam name="T">変換後の型</typeparam>
        /// <param name="independent">呼び出しのトランザクションと独立して実行する場合 true</param>
        /// <param name="sql">SQL</param>
        /// <param name="map">1 行を変換する関数</param>
        /// <param name="values">パラメーターの値</param>
        /// <returns>変換した行</returns>
        internal static List<T> Query<T>(bool independent, string sql, Func<NpgsqlDataReader, T> map, params object[] values)
        {
            return Run(independent, sql, values, command =>
            {
                List<T> list = new List<T>();
                // Run disposes the command, and on the independent path the connection, as soon as
                // this delegate returns. So the reader is read to the end and disposed here, and
                // every row is materialised into the list first.
                using (NpgsqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // map is called once per row while the reader is positioned on it, so it
                        // must copy out what it needs rather than keep the reader.
                        list.Add(map(reader));
                    }
                }
                return list;
            });
        }

        /// <summary>
        /// null を許す列の文字列を取得します。
        /// </summary>
        internal static string GetString(NpgsqlDataReader reader, int ordinal)
        {
            // Checks IsDBNull first because GetString throws on a NULL column. A NULL gives null,
            // and any stored text, including empty text, is returned as is.
            return reader.IsDBNull(ordinal) ? null : reader.GetString(ordinal);
        }

        private static T Run<T>(bool independent, string sql, object[] values, Func<NpgsqlCommand, T> action)
        {
            BPContext context = CallContextAccessor.GetBPContext();
            // The session path is used only when independent is false and the context reports an
            // open connection. In every other case, including a closed session, the statement runs
            // on a temporary connection.
            if (!independent && context.IsInConnection)
            {
                using (NpgsqlCommand command = context.CreateCommand(sql))
                {
                    AddParameters(command, values);
                    // The command comes from the context, and the call runs inside the context's
                    // ExecuteStatement so it goes through the session rather than a separate
                    // connection.
                    return context.ExecuteStatement(() => action(command));
                }
            }
            // A new connection is opened for each call and disposed when the delegate returns, so
            // nothing carries over between calls.
            using (NpgsqlConnection connection = new NpgsqlConnection(DbSession.GetConnectionString()))
            {
                connection.Open();
                using (NpgsqlCommand command = new NpgsqlCommand(sql, connection))
                {
                    AddParameters(command, values);
                    return action(command);
                }
            }
        }

        private static void AddParameters(NpgsqlCommand command, object[] values)
        {
            // Names follow position: values[0] binds to @p0 and values[1] to @p1, so the
            // placeholders in the SQL must be numbered in argument order. A null value is bound as
            // DBNull, which is SQL NULL.
            for (int i = 0; i < values.Length; i++)
            {
                UntypedText text = values[i] as UntypedText;
                if (text != null)
                {
                    // 型を決めずに送り、列の型への変換はサーバーに任せます。
                    command.Parameters.Add(new NpgsqlParameter("p" + i, NpgsqlTypes.NpgsqlDbType.Unknown) { Value = (object)text.Text ?? DBNull.Value });
                }
                else
                {
                    // AddWithValue lets Npgsql infer the database type from the CLR value. Text
                    // that the server must convert to the column's type has to be wrapped in
                    // UntypedText instead.
                    command.Parameters.AddWithValue("p" + i, values[i] ?? DBNull.Value);
                }
            }
        }

        /// <summary>
        /// 型を決めずにサーバーへ送る文字列のパラメーターです。
        /// </summary>
        internal sealed class UntypedText
        {
            /// <summary>文字列 (null は NULL)。</summary>
            internal string Text;
        }

        #endregion
    }
}
