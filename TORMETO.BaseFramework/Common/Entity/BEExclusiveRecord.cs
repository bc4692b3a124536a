using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 排他レコード (名前と対象で識別する業務ロック) を表します。
    /// </summary>
    [Serializable]
    public class BEExclusiveRecord : BusinessEntityBase
    {
        #region コンストラクタ

        /// <summary>
        /// 空の排他レコードを作成します。
        /// </summary>
        public BEExclusiveRecord()
        {
        }

        /// <summary>
        /// 排他レコードの ID を指定して作成します (ID で解除するとき)。
        /// </summary>
        /// <param name="id">排他レコードの ID</param>
        public BEExclusiveRecord(int id)
        {
            Id = id;
        }

        /// <summary>
        /// 名前を指定して作成します (対象 ID は 0)。
        /// </summary>
        /// <param name="name">ロック名</param>
        public BEExclusiveRecord(string name)
        {
            Name = name;
        }

        /// <summary>
        /// 名前と対象 ID を指定して作成します。
        /// </summary>
        /// <param name="name">ロック名</param>
        /// <param name="targetId">対象 ID</param>
        public BEExclusiveRecord(string name, int targetId)
        {
            Name = name;
            TargetId = targetId;
        }

        #endregion

        #region プロパティ

        /// <summary>排他レコードの ID を取得または設定します。</summary>
        public int Id { get; set; }

        /// <summary>ロック名を取得または設定します。</summary>
        public string Name { get; set; }

        /// <summary>対象 ID を取得または設定します。</summary>
        public int TargetId { get; set; }

        /// <summary>対象の複合キーを取得または設定します。設定すると TargetId より優先します。</summary>
        public MultipleKey TargetMultipleKey { get; set; }

        /// <summary>ロックした処理の詳細を取得または設定します。</summary>
        public string ProgramDetails { get; set; }

        /// <summary>ロックしたユーザー ID を取得または設定します。</summary>
        public string UserId { get; set; }

        /// <summary>ロックしたセッションの呼び出し元 ID を取得または設定します。</summary>
        public string CallerId { get; set; }

        /// <summary>ロックした日時を取得または設定します。</summary>
        public DateTime LockTime { get; set; }

        /// <summary>
        /// 対象を表すキー文字列を取得します。
        /// </summary>
        public string TargetKey
        {
            get { return TargetMultipleKey != null ? TargetMultipleKey.ToString() : TargetId.ToString(); }
        }

        #endregion
    }
}
