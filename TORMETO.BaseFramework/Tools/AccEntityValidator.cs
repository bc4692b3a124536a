using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 会計のエンティティの値の検証です。
    /// </summary>
    public static class AccEntityValidator
    {
        /// <summary>
        /// フラグが許された値だけでできていることを確かめ、違えば TormetoBEException を投げます。
        /// </summary>
        /// <param name="value">フラグ</param>
        /// <param name="isRequired">true ならフラグが 1 つも無い値 (0) も許しません</param>
        /// <param name="flagsType">フラグの型</param>
        /// <param name="name">値の名前 (メッセージ用)</param>
        /// <param name="allowed">許されたフラグ</param>
        public static void CheckFlags(object value, bool isRequired, Type flagsType, string name, object allowed)
        {
            if (isRequired && Convert.ToInt64(value) == 0)
            {
                throw new TormetoBEException((string.IsNullOrEmpty(name) ? flagsType.Name : name) + " が指定されていません。");
            }
            EntityValidator.CheckFlags((Enum)Enum.ToObject(flagsType, Convert.ToInt64(value)), flagsType, name, (Enum)Enum.ToObject(flagsType, Convert.ToInt64(allowed)));
        }
    }
}
