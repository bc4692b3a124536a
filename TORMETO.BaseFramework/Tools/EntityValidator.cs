using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// エンティティの値の検証です。
    /// </summary>
    public static class EntityValidator
    {
        /// <summary>
        /// 年が日付として扱える範囲 (1 から 9998) かどうかを返します。
        /// </summary>
        /// <param name="year">年</param>
        /// <returns>扱える場合 true</returns>
        public static bool IsSafeYear(int year)
        {
            return 1 <= year && year <= 9998;
        }

        /// <summary>
        /// 値が列挙型に定義された値かどうかを返します。
        /// </summary>
        /// <param name="value">値 (列挙型の値か整数)</param>
        /// <param name="enumType">列挙型</param>
        /// <returns>定義されている場合 true</returns>
        public static bool IsSafeEnum(object value, Type enumType)
        {
            return value != null && Enum.IsDefined(enumType, Convert.ChangeType(value, Enum.GetUnderlyingType(enumType)));
        }

        /// <summary>
        /// フラグが許された値だけでできていることを確かめ、違えば TormetoBEException を投げます。
        /// </summary>
        /// <param name="value">フラグ</param>
        /// <param name="flagsType">フラグの型</param>
        /// <param name="name">値の名前 (メッセージ用)</param>
        /// <param name="allowed">許されたフラグ</param>
        public static void CheckFlags(Enum value, Type flagsType, string name, Enum allowed)
        {
            long bits = Convert.ToInt64(value);
            long defined = 0;
            foreach (object field in Enum.GetValues(flagsType))
            {
                defined |= Convert.ToInt64(field);
            }
            if ((bits & ~(defined & Convert.ToInt64(allowed))) != 0)
            {
                throw new TormetoBEException((string.IsNullOrEmpty(name) ? flagsType.Name : name) + " に使えない値が指定されています。");
            }
        }

        /// <summary>
        /// 値が小数 digits 桁より下に 0 でない数字を持たないかどうかを返します。
        /// </summary>
        /// <param name="value">値</param>
        /// <param name="digits">小数の桁数</param>
        /// <returns>持たない場合 true</returns>
        public static bool IsSafeZeroEnd(decimal value, int digits)
        {
            return Tool.RoundDown(value, digits) == value;
        }
    }
}
