/*
 * Keeps calculation values in a write-once table keyed by item number, so that reading a never-set
 * value or setting one twice throws a TaxCalcException instead of passing silently. The
 * short-keyed indexer adds a DataRow on the first write and stores the value there. The second
 * indexer tests a key's value against a State, and ProgramingMissCheck reports rows that never got
 * a value once calculation is done. A stored null counts as set, so null and never-set stay
 * distinct.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TaxCalcTool
{
    // 注意書き！
    //  初期化されていない値が、エラー検出の足かせになることからの脱却に挑戦

    /// <summary>
    /// 計算用テーブルを表わすクラスです。
    /// </summary>
    internal sealed class TaxCalcTable : IEnumerable<string>
    {
        /// <summary>
        /// キーに対応した計算用データを保持しておくためのテーブルです。
        /// このテーブルの肝は、Keyに対応するValueに初期化に対する情報も格納しているということです。
        /// DataRowでは、初期化済みであるか？ ということが保持されています。
        /// </summary>
        private Dictionary<int, DataRow> m_Table = new Dictionary<int ,DataRow>();

        /// <summary>
        /// 計算用テーブルの実体にアクセスするためのインデクサです。
        /// </summary>
        public decimal? this[short key]
        {
            // Reading needs a row for the key and a value already written to it; a missing key
            // throws here, with the key in the message.
            get
            {
                // キーによるデータの探索
                // 見つからなければ、ほとんどの場合、プログラムの間違いを意味していることとなる

                if (!m_Table.ContainsKey(key))
                {
                    StringBuilder message = new StringBuilder(string.Format("指定したキー[{0}]は存在しません。", key));
                    message.AppendLine("値の取得で想定しないキーを指定したか、対象となるキーの初期化部分を見直してください。");
                    
                    throw new TaxCalcException(message.ToString());
                }

                // DataRow.Value throws if the row exists but was never assigned.
                return m_Table[key].Value;
            }
            // The first write for a key adds the row; a second write to the same key throws from
            // DataRow.Value, so each item can be set only once, null included.
            set
            {
                if (!m_Table.ContainsKey(key))
                {
                    m_Table.Add(key, new DataRow());
                }

                // 操作の基本としては Value に値を格納する
                m_Table[key].Value = value;
            }
        }

        /// <summary>
        /// インデクサで指定したキーに対して、状態の比較を行います。
        /// </summary>
        /// <param name="key"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public bool this[short key, State state]
        {
            // Tests a key's value against a State without returning the value; a missing key
            // throws just as in the value indexer.
            get
            {
                // 検査のために DataRow を取ってくる
                if (!m_Table.ContainsKey(key))
                {
                    StringBuilder message = new StringBuilder(string.Format("指定したキー[{0}]は存在しません。", key));
                    message.AppendLine("値の取得で想定しないキーを指定したか、対象となるキーの初期化部分を見直してください。");

                    throw new TaxCalcException(message.ToString());
                }

                switch (state)
                {
                    case State.HasValue:
                        // False for a key that was set to null; it throws if the row was never
                        // assigned.
                        return m_Table[key].HasValue;

                    case State.IsZero:
                        // These cases read Value first, so a never-assigned row throws before
                        // Operator is reached.
                        return Operator.IsZero(m_Table[key].Value);

                    case State.IsMinus:
                        return Operator.IsMinus(m_Table[key].Value);

                    case State.IsGreaterOrEqualZero:
                        return Operator.IsGreaterOrEqualZero(m_Table[key].Value);

                    case State.IsGreaterThanZero:
                        return Operator.IsGreaterThanZero(m_Table[key].Value);

                    default:
                        // Reached only by a State outside the five named members, such as a cast
                        // integer.
                        throw new ArgumentException("state に不正な値が渡されました。");
                }
            }
        }

        /// <summary>
        /// 計算完了後に行われる初期化されていない値のチェック
        /// ※ 最後のチェックでエラーが出るという事なので、プログラムの不備、
        ///    ソースのどこかに記述の誤りがあったことを意味します。
        /// </summary>
        public void ProgramingMissCheck()
        {
            // Gathers every key whose row has IsInitialize false and throws once listing them all,
            // e.g. keys 12 and 40 give "[12,40]"; if there are none, it returns normally.
            List<string> errorNumbers = new List<string>();

            foreach (var pair in m_Table)
            {
                if (!pair.Value.IsInitialize)
                {
                    errorNumbers.Add(pair.Key.ToString());
                }
            }

            if (errorNumbers.Count != 0)
            {
                StringBuilder message = new StringBuilder("最終的に初期化されなかったデータが存在します。データ番号の一覧：");
                message.AppendLine(string.Format("[{0}]", string.Join(",", errorNumbers.ToArray())));

                throw new TaxCalcException(message.ToString());
            }
        }

        /// <summary>
        /// このクラスが IEnumerable であることを示すための
        /// IEnumerable&lt;なんとか&gt; を実装したメソッドです。
        /// </summary>
        public IEnumerator<string> GetEnumerator()
        {
            // Each item is the KeyValuePair text of key and row, e.g. "[12, 1000]" or "[12,
            // null]", in the dictionary's own enumeration order.
            foreach (var pair in m_Table)
            {
                yield return pair.ToString();
            }
        }

        /// <summary>
        /// IEnumerator を実装したメソッドです。
        /// IEnumerator は非ジェネリック版 IEnumerable の実装に必要となるようです。
        /// </summary>
        /// <returns></returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator reuses the generic one.
            return this.GetEnumerator();
        }


        /// <summary>
        /// 計算結果テーブルを構成する一行分のクラスです。
        /// </summary>
        private class DataRow
        {
            /// <summary>
            /// 計算結果データを表す変数です。
            /// Nullable属性というちょっと特殊な値になっているのは、
            /// 計算結果テーブルの値に対する初期化のチェックをする仕掛けを
            /// 内包しているためデフォルト値の char? や int? などとは考え方が異なります。
            /// </summary>
            private decimal? m_Value;

            /// <summary>
            /// 値が保持されているかどうか
            /// </summary>
            public bool HasValue
            {
                // Refuses to answer before the first write, which keeps never-set apart from
                // set-to-null.
                get
                {
                    if (!IsInitialize)
                    {
                        throw new TaxCalcException(string.Format("初期化が行われる前に HasValue（データを保持しているかどうか）の確認が実行されました。"));
                    }

                    return m_Value.HasValue;
                }
            }

            /// <summary>
            /// 初期化がされたかどうかを表す情報です。
            /// </summary>
            public bool IsInitialize { get; private set; }

            /// <summary>
            /// 値を表すメンバに対するプロパティです。
            /// </summary>
            public decimal? Value
            {
                get
                {
                    if (!IsInitialize)
                    {
                        throw new TaxCalcException(string.Format("初期化が行われる前に値の取得が実行されました。"));
                    }

                    // Value に対して初期化の済んでいない使用が行われたときは例外を投げるようにしています。
                    return m_Value;
                }
                set
                {
                    // Write-once rule: any assignment after the first throws, even one with the
                    // same value.
                    if (IsInitialize)
                    {
                        throw new TaxCalcException(string.Format("既に初期化されています。※二度目の値を設定しようとしました。"));
                    }

                    // The flag is raised after this store, so assigning null still marks the row
                    // as set.
                    m_Value = value;

                    // 値の書き込みが行われたときに初期化が行われていると判定するようにしています。
                    IsInitialize = true;
                }
            }

            /// <summary>
            /// データ一行分の文字表記化を行います。
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {
                // Unlike Value and HasValue, ToString does not throw for an unassigned row; it
                // returns marker text, so enumerating a partly filled table still works.
                if (!IsInitialize)
                {
                    return "この番号のデータはまだ初期化されていない";
                }

                // A row set to null prints "null"; otherwise the decimal's own text is used.
                if (HasValue)
                {
                    return Value.ToString();
                }

                return "null";
            }
        }
    }
}
