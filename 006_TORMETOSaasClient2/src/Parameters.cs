/*
 * Builds the JSON bodies for keep-alive, cancel, fetch and execute requests. Callers set
 * properties first, and then toContent turns them into one compact JSON object sent as UTF-8
 * application/json StringContent. Numeric options are left out when zero, and the SQL text and
 * parameter lists when empty. commandid is always present in the cancel, fetch and execute bodies.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using java.sql;
using System.Net.Http;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TORMETO.SaasClient2
{
    class KeepAliveParameter
    {public KeepAliveParameter()
        {
        }

        public IEnumerable<string> JSessionId { get; set; }

        public HttpContent toContent()
        {
            var json = new JObject();

            // A null JSessionId sends an empty array rather than leaving out the jsessionid key.
            json.Add("jsessionid", new JArray(JSessionId ?? new string[0]));

            return new StringContent(json.ToString(Formatting.None), Encoding.UTF8, "application/json");
        }
    }

    class CancelParameter
    {
        public CancelParameter()
        {
        }
        /// <summary>
        /// コマンドID
        /// </summary>
        public string CommandId { get; set; }

        /// <summary>
        /// HTTP Content
        /// </summary>
        public HttpContent toContent()
        {
            var json = new JObject();

            // Added even when CommandId is null, so the key is always present.
            json.Add("commandid", CommandId);

            return new StringContent(json.ToString(Formatting.None), Encoding.UTF8, "application/json");
        }
    }

    class FetchParameter
    {

        public FetchParameter()
        {
        }
        /// <summary>
        /// コマンドID
        /// </summary>
        public string CommandId { get; set; }

        /// <summary>
        /// 最大行数
        /// </summary>
        public int MaxRowCount { get; set; }

        /// <summary>
        /// 最大バイト数
        /// </summary>
        public int MaxMegaBytes { get; set; }

        /// <summary>
        /// HTTP Content
        /// </summary>
        public HttpContent toContent()
        {
            var json = new JObject();

            json.Add("commandid", CommandId);

            // Zero means unset and leaves the key out; any other value, negative included, is sent
            // as is.
            if (MaxRowCount != 0)
                json.Add("maxrowcount", MaxRowCount);

            if (MaxMegaBytes != 0)
                json.Add("maxmegabytes", MaxMegaBytes);

            return new StringContent(json.ToString(Formatting.None), Encoding.UTF8, "application/json");
        }
    }

    class ExecuteParameter
    {
        public ExecuteParameter()
        {
        }
        /// <summary>
        /// コマンドID
        /// </summary>
        public string CommandId { get; set; }

        /// <summary>
        /// SQL
        /// </summary>
        public string Sql { get; set; }

        /// <summary>
        /// 型ID
        /// </summary>
        public IEnumerable<Types> ParameterTypes { get; set; }

        /// <summary>
        /// Value配列
        /// </summary>
        public JArray ParameterValues { get; set; }

        /// <summary>
        /// 最大行数
        /// </summary>
        public int MaxRowCount { get; set; }

        /// <summary>
        /// 最大バイト数
        /// </summary>
        public int MaxMegaBytes { get; set; }
        
        /// <summary>
        /// HTTP Content
        /// </summary>
        public HttpContent toContent()
        {
            var json = new JObject();

            json.Add("commandid", CommandId);
            
            if (!string.IsNullOrEmpty(Sql))
                json.Add("sql", Sql);

            if (MaxRowCount != 0) 
                json.Add("maxrowcount", MaxRowCount);

            if (MaxMegaBytes != 0)
                json.Add("maxmegabytes", MaxMegaBytes);

            // Sent as one comma-separated string built from each element's ToString, not as a JSON
            // array; for example, two types give "A,B".
            if (ParameterTypes?.Any() ?? false)
                json.Add("parametertypes", string.Join(",", ParameterTypes));

            // The JArray goes into the body as a nested array; a null or empty array leaves out
            // the key.
            if (ParameterValues?.Any() ?? false)
                json.Add("parametervalues", ParameterValues);

            return new StringContent(json.ToString(Formatting.None), Encoding.UTF8, "application/json");
        }
    }
}
