/*
 * Encrypts strings with AES under a key and IV loaded once from the application settings,
 * returning Base64 text. Encryption appends 16 random bytes to the UTF-8 plaintext before
 * encrypting, and both decrypt methods strip those 16 bytes afterwards. All three methods rely on
 * the same salt_length.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;

namespace System.Security.Cryptography;

/// <summary>文字列を AES で暗号化・復号する機能を格納するクラスです。</summary>
public static class AesString
{
	/// <summary>構成ファイルから読み込んだ AES の鍵。</summary>
	private static readonly byte[] Key;
	/// <summary>構成ファイルから読み込んだ AES の初期化ベクトル。</summary>
	private static readonly byte[] IV;
	/// <summary>平文の末尾に付加するランダムなソルトの長さ。</summary>
	private const int salt_length = 16;

	static AesString()
	{
		// Each Base64 setting must decode to at most 256 bytes, or TryFromBase64String fails and
		// the constructor throws. After that, any use of the class fails with
		// TypeInitializationException.
		var key = new byte[256];
		var iv = new byte[256];

		if (!Convert.TryFromBase64String(TORMETO.Hub.Settings.Default.AesKey ?? string.Empty, key, out var written))
			throw new InvalidOperationException("TORMETO.HubCore.dll.config に正常な AesKey が設定されていません。");
		Array.Resize(ref key, written);

		if (!Convert.TryFromBase64String(TORMETO.Hub.Settings.Default.AesIV ?? string.Empty, iv, out written))
			throw new InvalidOperationException("TORMETO.HubCore.dll.config に正常な AesIV が設定されていません。");
		Array.Resize(ref iv, written);

		Key = key.ToArray();
		IV = iv.ToArray();
	}

	/// <summary>指定された文字列を暗号化し、Base64 文字列として返します。</summary>
	/// <param name="plain">平文。</param>
	/// <returns>暗号文。<paramref name="plain"/> が null ならば null。</returns>
	public static string EncryptoAes(this string plain)
	{
		if (plain is null)
			return null;

		using var aes = Aes.Create();
		using var random = RandomNumberGenerator.Create();
		using var encryptor = aes.CreateEncryptor(Key, IV);

		// 平文の末尾にランダムなソルトを付加してから暗号化する
		var bytes = Encoding.UTF8.GetBytes(plain);
		Array.Resize(ref bytes, bytes.Length + salt_length);
		random.GetBytes(bytes, bytes.Length - salt_length, salt_length);
		// Example: "abc" gives 3 + 16 = 19 bytes, which the default PKCS7 padding pads to 32 bytes
		// of ciphertext, or 44 Base64 characters.
		return Convert.ToBase64String(encryptor.TransformFinalBlock(bytes, 0, bytes.Length));
	}

	/// <summary>指定された暗号文の復号を試みます。</summary>
	/// <param name="encrypted">Base64 形式の暗号文。</param>
	/// <param name="plain">復号された平文。</param>
	/// <returns>復号に成功したならば true。</returns>
	public static bool TryDecryptoAes(this string encrypted, [NotNullWhen(true)] out string plain)
	{
		plain = null;
		if (encrypted is null)
			return false;

		try
		{
			using var aes = Aes.Create();
			using var decryptor = aes.CreateDecryptor(Key, IV);

			var data = Convert.FromBase64String(encrypted);
			var bytes = decryptor.TransformFinalBlock(data, 0, data.Length);
			// Decrypted data shorter than 16 bytes makes the new length negative, so the resize
			// throws and the catch returns false.
			Array.Resize(ref bytes, bytes.Length - salt_length);
			plain = Encoding.UTF8.GetString(bytes);
			return true;
		}
		catch
		{
			// Invalid Base64, a failed decryption or a short result all end here, leaving plain as
			// null.
			return false;
		}
	}

	/// <summary>指定された暗号文を復号します。</summary>
	/// <param name="encrypted">Base64 形式の暗号文。</param>
	/// <param name="defaultValue">復号できない場合に返す値。</param>
	/// <returns>復号された平文。復号できなければ <paramref name="defaultValue"/>。</returns>
	public static string DecryptoAes(this string encrypted, string defaultValue = null)
	{
		if (encrypted is null)
			return defaultValue;

		try
		{
			using var aes = Aes.Create();
			using var decryptor = aes.CreateDecryptor(Key, IV);

			var data = Convert.FromBase64String(encrypted);
			var bytes = decryptor.TransformFinalBlock(data, 0, data.Length);
			Array.Resize(ref bytes, bytes.Length - salt_length);
			return Encoding.UTF8.GetString(bytes);
		}
		catch
		{
			return defaultValue;
		}
	}
}
