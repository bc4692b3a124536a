using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// メソッドが成功したときに書く操作ログを指定します。
    /// 概要の書式の @名前 は BPContext.SetOpLogSummary で設定した値に置き換わります。
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public sealed class OperationLogEntryAttribute : Attribute
    {
        #region コンストラクタ

        /// <summary>
        /// 種類と概要を指定せずに作成します (メソッド内で CurrentOpLog に設定します)。
        /// </summary>
        public OperationLogEntryAttribute()
        {
        }

        /// <summary>
        /// 種類と概要の書式を指定して作成します。
        /// </summary>
        /// <param name="type">操作ログの種類</param>
        /// <param name="info">概要の書式</param>
        public OperationLogEntryAttribute(OperationLogType type, string info)
        {
            Type = type;
            Info = info;
        }

        #endregion

        #region プロパティ

        /// <summary>操作ログの種類を取得します。</summary>
        public OperationLogType Type { get; private set; }

        /// <summary>概要の書式を取得します。</summary>
        public string Info { get; private set; }

        /// <summary>ほかの操作ログ対象のメソッドから呼ばれたときも書くかどうかを取得または設定します。</summary>
        public bool ForceTarget { get; set; }

        /// <summary>最初に呼ばれたメソッドのときは書かないかどうかを取得または設定します。</summary>
        public bool IgnoreRootTarget { get; set; }

        #endregion
    }
}
