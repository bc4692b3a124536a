using System;
using System.Globalization;

namespace TORMETO.BaseFramework
{
	/// <summary>
	/// 時間を hhmmss 形式（時 * 10000 + 分 * 100 + 秒）の整数で表します。時は 24 を超えても構いません。
	/// </summary>
	[Serializable]
	public struct IntTime : IComparable, IComparable<IntTime>, IEquatable<IntTime>
	{
		#region フィールド

		private readonly int m_Value;

		#endregion

		#region コンストラクタ

		/// <summary>
		/// hhmmss 形式の整数から作成します。
		/// </summary>
		public IntTime(int value)
		{
			this.m_Value = value;
		}

		/// <summary>
		/// 時・分・秒から作成します。
		/// </summary>
		public IntTime(int hour, int minute, int second)
		{
			this.m_Value = hour * 10000 + minute * 100 + second;
		}

		#endregion

		#region プロパティ

		/// <summary>
		/// 時。
		/// </summary>
		public int Hour
		{
			get { return this.m_Value / 10000; }
		}

		/// <summary>
		/// 分。
		/// </summary>
		public int Minute
		{
			get { return this.m_Value / 100 % 100; }
		}

		/// <summary>
		/// 秒。
		/// </summary>
		public int Second
		{
			get { return this.m_Value % 100; }
		}

		#endregion

		#region メソッド

		/// <summary>
		/// 複合書式（{0} = 時, {1} = 分, {2} = 秒）で文字列にします。
		/// </summary>
		public string ToString(string format)
		{
			return string.Format(CultureInfo.InvariantCulture, format, this.Hour, this.Minute, this.Second);
		}

		/// <summary>
		/// hhmmss の数値文字列を返します。
		/// </summary>
		public override string ToString()
		{
			return this.m_Value.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// 比較します。
		/// </summary>
		public int CompareTo(IntTime other)
		{
			return this.m_Value.CompareTo(other.m_Value);
		}

		/// <summary>
		/// 比較します。
		/// </summary>
		public int CompareTo(object obj)
		{
			return obj is IntTime ? this.CompareTo((IntTime)obj) : 1;
		}

		/// <summary>
		/// 等しいかどうかを返します。
		/// </summary>
		public bool Equals(IntTime other)
		{
			return this.m_Value == other.m_Value;
		}

		/// <summary>
		/// 等しいかどうかを返します。
		/// </summary>
		public override bool Equals(object obj)
		{
			return obj is IntTime && this.Equals((IntTime)obj);
		}

		/// <summary>
		/// ハッシュ値。
		/// </summary>
		public override int GetHashCode()
		{
			return this.m_Value;
		}

		#endregion

		#region 演算子

		/// <summary>整数から変換します。</summary>
		public static implicit operator IntTime(int value) { return new IntTime(value); }
		/// <summary>整数へ変換します。</summary>
		public static explicit operator int(IntTime time) { return time.m_Value; }
		/// <summary>等しい。</summary>
		public static bool operator ==(IntTime a, IntTime b) { return a.m_Value == b.m_Value; }
		/// <summary>等しくない。</summary>
		public static bool operator !=(IntTime a, IntTime b) { return a.m_Value != b.m_Value; }
		/// <summary>より小さい。</summary>
		public static bool operator <(IntTime a, IntTime b) { return a.m_Value < b.m_Value; }
		/// <summary>より大きい。</summary>
		public static bool operator >(IntTime a, IntTime b) { return a.m_Value > b.m_Value; }
		/// <summary>以下。</summary>
		public static bool operator <=(IntTime a, IntTime b) { return a.m_Value <= b.m_Value; }
		/// <summary>以上。</summary>
		public static bool operator >=(IntTime a, IntTime b) { return a.m_Value >= b.m_Value; }

		#endregion
	}
}
