/*
 * Abstract base for the contexts that register, modify or delete master data; it makes EntityName
 * return MasterName. Subclasses override MasterName, and both constructors only pass through to
 * BCMethodContext.
 */
namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// マスターの登録・修正・削除のメソッドコンテキストです。エンティティの名前はマスターの名前です。
    /// </summary>
    public abstract class BCMasterMethodContext : BCMethodContext
    {
        /// <summary>
        /// 新しい処理結果で作成します。
        /// </summary>
        protected BCMasterMethodContext()
        {
        }

        /// <summary>
        /// 処理結果を指定して作成します。
        /// </summary>
        /// <param name="result">処理結果</param>
        protected BCMasterMethodContext(BusinessResult result)
            : base(result)
        {
        }

        /// <summary>マスターの名前を取得します。既定では空文字列です。</summary>
        public virtual string MasterName
        {
            // Unless overridden, EntityName is empty too, so lock messages show no entity name.
            get { return string.Empty; }
        }

        /// <summary>エンティティの名前 (マスターの名前) を取得します。</summary>
        public override string EntityName
        {
            // Anything that reads EntityName, such as the lock error message, gets the master's
            // name.
            get { return MasterName; }
        }
    }
}
