/*
 * Collects query-string name/value pairs in a collection that allows repeated names. It renders
 * them as URL-encoded name=value pairs joined by '&'. Add, Remove and Replace return the same
 * builder so calls can be chained. Build fills a builder from an object's public instance
 * properties, formatting each value as a string.
 */
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Web;

namespace System.Web;

[DebuggerDisplay("{ToString()}")]
public class QueryBuilder
{
	private readonly NameValueCollection m_Items = new NameValueCollection();

	public QueryBuilder Add(string name, string value, bool ignoreEmptyValue = true)
	{
		if (String.IsNullOrEmpty(name))
		{
			throw new ArgumentException("'name' を NULL または空にすることはできません。", nameof(name));
		}

		// When ignoreEmptyValue is true, null or empty values are skipped; otherwise they are
		// stored as empty strings.
		if (!String.IsNullOrEmpty(value) || !ignoreEmptyValue)
		{
			this.m_Items.Add(name, value ?? String.Empty);
		}

		return this;
	}

	public QueryBuilder Remove(string name)
	{
		this.m_Items.Remove(name);
		return this;
	}

	public QueryBuilder Replace(string name, string value)
	{
		this.m_Items.Remove(name);
		return this.Add(name, value);
	}

	public override string ToString()
	{
		// Each value of a repeated name becomes its own pair, and empty values are dropped here
		// anyway: a=1, a=2, b="" renders as a=1&a=2.
		var items = this.m_Items.AllKeys
					    .SelectMany(key => this.m_Items.GetValues(key),
								    (key, value) => new
								                    {
									                    key,
									                    value,
								                    })
					    .Where(i => !String.IsNullOrEmpty(i.value))
					    .Select(i => HttpUtility.UrlEncode(i.key) + "=" + HttpUtility.UrlEncode(i.value));

		return String.Join("&", items);
	}

	public static string Build(object? obj)
	{
		if (obj == null)
		{
			throw new ArgumentNullException(nameof(obj));
		}

		var qb = new QueryBuilder();
		var properties = obj.GetType()
						    .GetProperties(BindingFlags.Public | BindingFlags.Instance);
		foreach (var property in properties)
		{
			try
			{
				var name = property.Name;
				// A null property value formats as an empty string, which Add skips; a property
				// whose getter throws is left out.
				var value = $"{property.GetValue(obj)}";
				_ = qb.Add(name, value);
			}
			catch
			{
				// do nothing
			}
		}

		return qb.ToString();
	}
}
