/*
 * Checks QueryBuilder's form-style encoding of added pairs, its Replace and Remove edits, and the
 * Build shortcut that turns an object's public properties into a query.
 */
using System.Web;
using Xunit;

namespace TORMETO.Hub.Tests;

public class QueryBuilderTests
{
	[Fact]
	public void ToString_EncodesKeepsRepeatsAndDropsEmptyValues()
	{
		var q = new QueryBuilder().Add("q", "a b&c").Add("tag", "x").Add("tag", "請求書").Add("empty", "").Add("kept", "", ignoreEmptyValue: false);

		// Spaces become +, & becomes %26, and non-ASCII text is percent-encoded as lowercase UTF-8
		// bytes. Both tag values stay, in the order they were added.
		Assert.Equal("q=a+b%26c&tag=x&tag=%e8%ab%8b%e6%b1%82%e6%9b%b8", q.ToString());
		// Replace drops the old q and appends the new pair at the end. Removing an absent key
		// changes nothing.
		Assert.Equal("tag=x&tag=%e8%ab%8b%e6%b1%82%e6%9b%b8&q=new", q.Replace("q", "new").Remove("missing").ToString());
		Assert.Throws<ArgumentException>(() => q.Add("", "v"));
	}

	[Fact]
	public void Build_UsesPublicPropertiesAndSkipsNulls()
	{
		// Properties appear in declaration order, and the null type property is skipped.
		Assert.Equal("name=a.txt&size=3", QueryBuilder.Build(new { name = "a.txt", size = 3, type = (string)null }));
		Assert.Throws<ArgumentNullException>(() => QueryBuilder.Build(null));
	}
}
