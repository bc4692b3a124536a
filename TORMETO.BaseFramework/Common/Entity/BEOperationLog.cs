/*
 * Builds one operation-log entry: who acted, in which data area and program, a summary, and a
 * numbered list of before/after detail rows. Details come from explicit AddDetailValue calls or
 * from SetDetailsByEntity. SetDetailsByEntity walks an entity's public properties by reflection
 * and adds a row for each one whose text differs, and the ConvertToDetailValue event can override
 * how a value becomes text. FormatSummary fills the summary template from the SummaryValues
 * dictionary when no fixed Summary is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 操作ログを表します。
    /// </summary>
    [Serializable]
    public class BEOperationLog : BusinessEntityBase
    {
        #region フィールド

        private readonly Dictionary<string, string> m_SummaryValues = new Dictionary<string, string>();

        #endregion

        #region プロパティ

        /// <summary>操作ログの ID を取得または設定します。</summary>
        public int Id { get; set; }

        /// <summary>記録した日時を取得または設定します。</summary>
        public DateTime EntryTime { get; set; }

        /// <summary>操作したユーザー ID を取得または設定します。</summary>
        public string UserId { get; set; }

        /// <summary>操作したデータ領域を取得または設定します。</summary>
        public string DataArea { get; set; }

        /// <summary>操作したプログラムの ID を取得または設定します。</summary>
        public string ProgramId { get; set; }

        /// <summary>操作の種類を取得または設定します。</summary>
        public OperationLogType Type { get; set; }

        /// <summary>重要度を取得または設定します。</summary>
        public OperationLogLevel Level { get; set; }

        /// <summary>概要を取得または設定します。</summary>
        public string Summary { get; set; }

        /// <summary>概要の書式 (@名前 を SetOpLogSummary の値で置き換えます) を取得または設定します。</summary>
        public string SummaryFormat { get; set; }

        /// <summary>対象の名前を取得または設定します。</summary>
        public string TargetEntityName { get; set; }

        /// <summary>明細を取得または設定します。</summary>
        public List<BEOperationLogDetail> Details { get; set; } = new List<BEOperationLogDetail>();

        /// <summary>概要の @名前 に入れる値を取得します。</summary>
        internal Dictionary<string, string> SummaryValues
        {
            get { return m_SummaryValues; }
        }

        #endregion

        #region イベント

        /// <summary>
        /// SetDetailsByEntity で項目の値を明細の文字列にするときに呼ばれます。null を返すと既定の変換を使います。
        /// </summary>
        public event Func<PropertyInfo, object, string> ConvertToDetailValue;

        #endregion

        #region メソッド

        /// <summary>
        /// 明細を追加します。
        /// </summary>
        /// <param name="itemName">項目名</param>
        /// <param name="oldValue">変更前の値</param>
        /// <param name="newValue">変更後の値</param>
        public void AddDetailValue(string itemName, object oldValue, object newValue)
        {
            // RowNo is one more than the current count, so rows added only through this method are
            // numbered 1, 2, 3 in order. Null values are stored as empty strings.
            Details.Add(new BEOperationLogDetail
            {
                RowNo = Details.Count + 1,
                ItemName = itemName,
                OldValue = oldValue == null ? string.Empty : oldValue.ToString(),
                NewValue = newValue == null ? string.Empty : newValue.ToString()
            });
        }

        /// <summary>
        /// 書式で整えた値の明細を追加します。
        /// </summary>
        /// <param name="itemName">項目名</param>
        /// <param name="format">値の書式 ("{0}桁" など)</param>
        /// <param name="oldValue">変更前の値</param>
        /// <param name="newValue">変更後の値</param>
        public void AddDetailValue(string itemName, string format, object oldValue, object newValue)
        {
            // string.Format formats a null argument as empty. With format "{0}桁", the values 8 and
            // null become "8桁" and "桁", and these strings then pass through the plain overload.
            AddDetailValue(itemName, string.Format(format, oldValue), string.Format(format, newValue));
        }

        /// <summary>
        /// 2 つのエンティティの公開プロパティを比べ、値が違う項目を明細に追加します。
        /// </summary>
        /// <param name="oldEntity">変更前のエンティティ</param>
        /// <param name="newEntity">変更後のエンティティ</param>
        public void SetDetailsByEntity(object oldEntity, object newEntity)
        {
            // Properties come from the new entity's type, or from the old entity's type when the
            // new one is null. The same PropertyInfo reads both objects, so oldEntity must be of
            // that type or derive from it.
            object sample = newEntity ?? oldEntity;
            if (sample == null)
            {
                return;
            }
            foreach (PropertyInfo property in sample.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Write-only properties, indexers and collection properties are skipped. String is
                // also IEnumerable, so it is exempted explicitly and still compared.
                if (!property.CanRead || property.GetIndexParameters().Length > 0 ||
                    (typeof(IEnumerable).IsAssignableFrom(property.PropertyType) && property.PropertyType != typeof(string)))
                {
                    continue;
                }
                // A missing entity counts as all empty strings. Logging a creation therefore
                // records every property with non-empty text, and a deletion does the reverse.
                string oldValue = oldEntity == null ? string.Empty : ToDetailValue(property, property.GetValue(oldEntity, null));
                string newValue = newEntity == null ? string.Empty : ToDetailValue(property, property.GetValue(newEntity, null));
                // Values are compared as text: null and empty count as equal, and objects whose
                // ToString gives the same text are never logged. For example, a DataAreaStatus
                // property Status changed from Normal to Invalid adds the row ("Status", "Normal",
                // "Invalid").
                if (oldValue != newValue)
                {
                    AddDetailValue(property.Name, oldValue, newValue);
                }
            }
        }

        /// <summary>
        /// 概要の書式の @名前 を設定された値で置き換えた概要を作成します。
        /// </summary>
        /// <returns>概要</returns>
        internal string FormatSummary()
        {
            // A non-empty Summary takes precedence over the format. When there is no format
            // either, Summary is returned as is, and it may be null or empty.
            if (!string.IsNullOrEmpty(Summary) || SummaryFormat == null)
            {
                return Summary;
            }
            // 長い名前から置き換えて、@Code と @CodeName のような前方一致を取り違えないようにします。
            return Regex.Replace(SummaryFormat, @"@\w+", match =>
            {
                string value;
                // A name with no stored value is left in place with its @. With {"@Code": "A01"},
                // "@Code 登録" becomes "A01 登録", while "@Name" would stay unchanged.
                return m_SummaryValues.TryGetValue(match.Value, out value) ? value : match.Value;
            });
        }

        private string ToDetailValue(PropertyInfo property, object value)
        {
            // The event delegate is copied to a local before the null check, so an unsubscribe
            // between the check and the call cannot leave it null. With several handlers
            // subscribed, only the last one's return value is used.
            Func<PropertyInfo, object, string> handler = ConvertToDetailValue;
            string text = handler != null ? handler(property, value) : null;
            // A null from the handler falls back to ToString, and a null value becomes an empty
            // string.
            return text ?? (value == null ? string.Empty : value.ToString());
        }

        #endregion
    }
}
