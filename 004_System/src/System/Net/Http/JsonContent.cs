using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace System.Net.Http;

/// <summary>application/json のリクエストボディを表すクラスです。</summary>
public class JsonContent : StringContent
{
	/// <summary>JSON を送信するための JsonContent インスタンスを初期化します。</summary>
	/// <param name="json">リクエストボディの JSON。</param>
	public JsonContent(JToken json)
		: base(json.ToString(), Encoding.UTF8, "application/json")
	{
	}

	/// <summary>シリアライズ済みの JSON を送信するための JsonContent インスタンスを初期化します。</summary>
	/// <param name="obj">リクエストボディの JSON を表すオブジェクト。これはシリアライズされて JSON ボディになります。</param>
	public JsonContent(object obj)
		: this((JToken)JsonConvert.SerializeObject(obj))
	{
	}
}
