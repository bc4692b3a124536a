/*
 * Generic helpers for flag enums: testing whether value has any or all of the given flags, whether
 * it holds flags outside them, and setting or clearing flags. HasFlagOr with no flags gives false,
 * and HasFlagAnd with no flags gives true. FlagOn, FlagOff and HasFlagOther unbox through
 * (int)(object), which succeeds only for enums whose underlying type is int, and HasFlagOther
 * builds on FlagOff.
 */
using System;
using System.Linq;

namespace TORMETO.FileWatcherLib;
public static class EnumExtensions
{
    /// <summary>
    /// 指定された引数の中に含まれるフラグがお互いにORの関係の時 True を返します。
    /// </summary>
    public static bool HasFlagOr<TEnum>(this TEnum value, params TEnum[] flags)
        where TEnum : struct, Enum => flags.Any(e => value.HasFlag(e));

    /// <summary>
    /// 指定された引数の中に含まれるフラグがお互いにANDの関係の時 True を返します。
    /// </summary>
    public static bool HasFlagAnd<TEnum>(this TEnum value, params TEnum[] flags)
            where TEnum : struct, Enum => flags.All(e => value.HasFlag(e));

    /// <summary>
    /// 指定された引数の中に含まれていないフラグがある時 True を返します。
    /// 【例】FileAttributes.Directory.HasFlagOther(FileAttributes.Directory,FileAttributes.Archive)
    /// </summary>
    public static bool HasFlagOther<TEnum>(this TEnum value, params TEnum[] flags)
        where TEnum : struct, Enum
    {
        // Example: Directory|Archive|ReadOnly with flags Directory and Archive clears to ReadOnly,
        // which is nonzero, so the result is true; Directory alone clears to 0, so the result is
        // false.
        value = value.FlagOff(flags);
        return (int)(object)value != 0;
    }

    /// <summary>
    /// 指定された引数の中に含まれるフラグがOFFの時、フラグをONにします。
    /// </summary>
    public static TEnum FlagOn<TEnum>(this TEnum value, params TEnum[] flags)
            where TEnum : struct, Enum
    {
        var val0 = (int)(object)value;
        foreach (var flag in flags)
        {
            // ORing each flag in turn sets every bit of every flag; flags that are already on
            // leave the value unchanged.
            val0 |= (int)(object)flag;
        }

        return (TEnum)(object)val0;
    }

    /// <summary>
    /// 指定された引数の中に含まれるフラグがONの時、フラグをOFFにします。
    /// </summary>
    public static TEnum FlagOff<TEnum>(this TEnum value, params TEnum[] flags)
            where TEnum : struct, Enum
    {
        var val0 = (int)(object)value;
        foreach (var flag in flags)
        {
            // AND NOT clears each flag's bits; clearing a flag that is not set leaves the value
            // unchanged.
            val0 &= ~(int)(object)flag;
        }
        return (TEnum)(object)val0;
    }
}
