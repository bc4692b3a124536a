namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 一括コピーの対象となるテーブルの列を表します。
    /// </summary>
    public class DbTableColumn
    {
        /// <summary>
        /// 列名を指定して初期化します。
        /// </summary>
        public DbTableColumn(string name)
        {
            this.Name = name;
        }

        /// <summary>
        /// 列名を取得します。
        /// </summary>
        public string Name { get; private set; }
    }
}
