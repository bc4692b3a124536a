/*
 * Base for string-backed enumeration values that compare without regard to case. Equality,
 * hashing, ordering and the operators all use Value under OrdinalIgnoreCase, and JSON goes through
 * StringEnumValueConverter.
 */
using System.Diagnostics;
using Newtonsoft.Json;

namespace System;


/// <summary>列挙体の基本クラスです。</summary>
[JsonConverter(typeof(StringEnumValueConverter))]
[DebuggerDisplay("{Value}")]
public abstract class EnumValue : IEquatable<EnumValue>, IComparable<EnumValue>
{
	/// <summary>指定された値を使用して、EnumValue クラスの新しいインスタンスを初期化します。</summary>
	/// <param name="value">値。</param>
	/// <exception cref="ArgumentException"><paramref name="value"/> は <see langword="null"/> または空文字列です。</exception>
	public EnumValue(string value)
	{
		if (string.IsNullOrEmpty(value))
			throw new ArgumentException("'value' を NULL または空にすることはできません。");
		this.Value = value;
	}

	/// <summary>値を取得します。</summary>
	public string Value { get; }

	public bool Equals(EnumValue other)
		=> other is not null && string.Equals(this.Value, other?.Value, StringComparison.OrdinalIgnoreCase);

	public override bool Equals(object obj)
		=> obj is null || obj.GetType() != this.GetType() ? false : this.Equals(obj as EnumValue);

	/// <summary>
	/// Zero means not yet computed, so a value whose hash really is 0 is recomputed on each call.
	/// </summary>
	private int m_hashcode;
	public override int GetHashCode()
		=> (m_hashcode == 0) ? (m_hashcode = StringComparer.OrdinalIgnoreCase.GetHashCode(this.Value ?? string.Empty)) : m_hashcode;

	public override string ToString() => this.Value;

	public static bool operator ==(EnumValue left, EnumValue right)
		=> (left is not null && right is not null) ? left.Equals(right) : object.ReferenceEquals(left, right);

	public static bool operator !=(EnumValue left, EnumValue right)
		=> !(left == right);

	/// <summary>
	/// A null other sorts before every instance, because string.Compare ranks null lowest.
	/// </summary>
	public int CompareTo(EnumValue other)
		=> string.Compare(this.Value, other?.Value, StringComparison.OrdinalIgnoreCase);
}
