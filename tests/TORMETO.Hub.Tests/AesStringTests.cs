/*
 * Checks that encrypting a string is salted, so two encryptions of the same text differ yet both
 * decrypt back, that null encrypts to null, and that each invalid input fails to decrypt, giving
 * null or the supplied default.
 */
using System.Security.Cryptography;
using Xunit;

namespace TORMETO.Hub.Tests;

/// <summary>AesString with the key/IV of the test TORMETO.HubCore.dll.config.</summary>
public class AesStringTests
{
	[Fact]
	public void Encrypt_IsSaltedAndDecryptsBack()
	{
		var a = "更新キー-123".EncryptoAes();
		var b = "更新キー-123".EncryptoAes();

		Assert.NotEqual(a, b);
		Assert.Equal("更新キー-123", a.DecryptoAes());
		Assert.True(b.TryDecryptoAes(out var plain));
		Assert.Equal("更新キー-123", plain);
		Assert.Null(((string)null).EncryptoAes());
	}

	[Theory]
	[InlineData("not base64!")]
	[InlineData("AAAAAAAAAAAAAAAAAAAAAA==")]
	[InlineData(null)]
	public void Decrypt_OfInvalidText_Fails(string encrypted)
	{
		Assert.False(encrypted.TryDecryptoAes(out var plain));
		Assert.Null(plain);
		Assert.Equal("default", encrypted.DecryptoAes("default"));
	}
}
