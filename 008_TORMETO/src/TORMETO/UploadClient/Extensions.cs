using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Windows;
using TORMETO.UploadClient;

/// <summary>
/// アプリケーション全体で使用する拡張メソッドを提供します。
/// </summary>
internal static class Extensions
{
    #region Stream

    /// <summary>
    /// ストリーム全体の SHA-512 ハッシュを ResponseFile.hash と同じ形式 (小文字の 16 進文字列) で返します。
    /// ストリームは先頭から読み、読み終えたら先頭に戻します。
    /// </summary>
    public static string ComputeSha512(Stream stream)
    {
        if (stream is null) throw new ArgumentNullException(nameof(stream));

        // The stream must be seekable. Rewinding first makes the hash cover the whole stream,
        // whatever its current position.
        stream.Position = 0;
        var hash = SHA512.HashData(stream);
        stream.Position = 0;
        // Always 128 lowercase hex characters.
        return Convert.ToHexString(hash).ToLowerInvariant();
    }

    #endregion

    #region ObservableCollection

    /// <summary>
    /// 複数の要素を末尾に追加します。
    /// </summary>
    public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
    {
        // Items are copied first so that enumerating a sequence built on the collection itself
        // does not fail.
        foreach (var item in items.ToList()) collection.Add(item);
    }

    /// <summary>
    /// 条件に一致する要素をすべて削除し、削除した件数を返します。
    /// </summary>
    public static int RemoveAll<T>(this ObservableCollection<T> collection, Func<T, bool> predicate)
    {
        // Copied before removing so the collection is not modified while enumerated. Each Remove
        // raises its own change event.
        var removes = collection.Where(predicate).ToList();
        foreach (var item in removes) collection.Remove(item);
        return removes.Count;
    }

    #endregion

    #region 書式

    /// <summary>
    /// バイト数を "1.5 GB" のような表示用の文字列にします。
    /// </summary>
    public static string ToSizeString(this long size)
    {
        string[] units = { "B", "KB", "MB", "GB", "TB", "PB" };
        double value = size;
        var unit = 0;
        // For example, 1536 gives 1.5 KB. Anything of 1024 PB or more stays in PB. Abs makes
        // negative sizes scale too.
        while (Math.Abs(value) >= 1024 && unit < units.Length - 1)
        {
            value /= 1024;
            unit++;
        }
        // Below 1024, the plain integer is shown. Otherwise one optional decimal is shown,
        // formatted with the current culture.
        return unit == 0 ? $"{size} {units[0]}" : $"{value:0.#} {units[unit]}";
    }

    /// <summary>
    /// 西暦の日時文字列にします。区切り文字がカルチャで変わらないよう、インバリアントカルチャ (グレゴリオ暦) で書式化します。
    /// </summary>
    public static string ToSeirekiString(this DateTime value, string format)
    {
        return value.ToString(format, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// サブドメインまたは URL を Hub のエンドポイント URL にします。変換できなければ null を返します。
    /// </summary>
    public static string? ToEndpoint(this string? subdomain) => Utils.SubdomainToEndpoint(subdomain);

    #endregion

    #region Window

    /// <summary>
    /// ウィンドウの状態を変更します。ウィンドウが null のときは何もしません。
    /// </summary>
    public static void SetWindowState(this Window? window, WindowState state)
    {
        if (window is null) return;
        window.WindowState = state;
        // Minimizing does not activate the window.
        if (state != WindowState.Minimized) window.Activate();
    }

    /// <summary>
    /// モーダルウィンドウの結果を設定して閉じます。ウィンドウが null のときは何もしません。
    /// </summary>
    public static void SetDialogResult(this Window? window, bool result)
    {
        if (window is null) return;
        // Setting this closes a window shown with ShowDialog. On a window not shown modally, WPF
        // throws.
        window.DialogResult = result;
    }

    #endregion
}
