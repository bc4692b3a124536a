// Stand-in for the Hub's OpenID Connect sign-in server (IDaaS): authorization code + PKCE, refresh tokens with rotation,
// RS256-signed id_tokens published through discovery + JWKS, introspection. The one configured user is signed in
// without a login page. Refreshed id_tokens carry the nonce of the original sign-in, as the client checks it.
using System.Collections.Concurrent;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using Microsoft.IdentityModel.Tokens;

namespace HubServer;

/// <summary>Issues and checks codes and tokens.</summary>
public sealed class TokenService
{
	private record Grant(string ClientId, string Nonce, string RedirectUri, string CodeChallenge, DateTime Expires);

	private readonly RsaSecurityKey m_Key = new(RSA.Create(2048)) { KeyId = Guid.NewGuid().ToString("N") };
	private readonly ConcurrentDictionary<string, Grant> m_Codes = new();
	private readonly ConcurrentDictionary<string, Grant> m_RefreshTokens = new();
	private readonly ConcurrentDictionary<string, DateTime> m_AccessTokens = new();
	private readonly HubOptions m_Options;

	public TokenService(HubOptions options) => m_Options = options;

	/// <summary>The public signing key as a JWK.</summary>
	public object Jwks()
	{
		var p = ((RSA)m_Key.Rsa).ExportParameters(false);
		return new { keys = new[] { new { kty = "RSA", use = "sig", alg = "RS256", kid = m_Key.KeyId, n = Base64UrlEncoder.Encode(p.Modulus), e = Base64UrlEncoder.Encode(p.Exponent) } } };
	}

	/// <summary>Checks an authorization request and returns a one-time code, or the OAuth error.</summary>
	public (string? code, string? error) Authorize(string? clientId, string? responseType, string redirectUri, string? nonce, string? challenge, string? challengeMethod)
	{
		if (clientId != m_Options.ClientId) return (null, "unauthorized_client");
		if (responseType != "code") return (null, "unsupported_response_type");
		if (string.IsNullOrEmpty(challenge) || challengeMethod != "S256") return (null, "invalid_request");
		var code = NewSecret();
		m_Codes[code] = new Grant(clientId, nonce ?? "", redirectUri, challenge, DateTime.UtcNow.AddMinutes(5));
		return (code, null);
	}

	/// <summary>Redeems a code or refresh token (form of the token endpoint) for a new token set.</summary>
	public object? Token(IFormCollection form, string issuer)
	{
		Grant? grant;
		switch ((string?)form["grant_type"])
		{
			case "authorization_code":
				if (!m_Codes.TryRemove((string?)form["code"] ?? "", out grant) || grant.Expires < DateTime.UtcNow
					|| grant.RedirectUri != form["redirect_uri"]
					|| Base64UrlEncoder.Encode(SHA256.HashData(Encoding.ASCII.GetBytes((string?)form["code_verifier"] ?? ""))) != grant.CodeChallenge)
					return null;
				break;
			case "refresh_token":
				if (!m_RefreshTokens.TryRemove((string?)form["refresh_token"] ?? "", out grant) || grant.Expires < DateTime.UtcNow)
					return null;
				break;
			default:
				return null;
		}
		if (grant.ClientId != form["client_id"]) return null;

		var accessToken = NewSecret();
		var refreshToken = NewSecret();
		m_AccessTokens[accessToken] = DateTime.UtcNow.AddSeconds(m_Options.AccessTokenLifetime);
		m_RefreshTokens[refreshToken] = grant with { Expires = DateTime.UtcNow.AddDays(30) };
		var now = DateTime.UtcNow;
		var idToken = new JwtSecurityTokenHandler().CreateEncodedJwt(new SecurityTokenDescriptor
		{
			Issuer = issuer,
			Audience = grant.ClientId,
			IssuedAt = now,
			NotBefore = now,
			Expires = now.AddSeconds(m_Options.AccessTokenLifetime),
			Subject = new ClaimsIdentity(new[]
			{
				new Claim("sub", m_Options.UserId), new Claim("nonce", grant.Nonce),
				new Claim("preferred_username", m_Options.UserName), new Claim("login_name", m_Options.LoginName),
			}),
			SigningCredentials = new SigningCredentials(m_Key, SecurityAlgorithms.RsaSha256),
		});
		return new
		{
			access_token = accessToken, token_type = "Bearer", expires_in = m_Options.AccessTokenLifetime,
			refresh_token = refreshToken, id_token = idToken,
			personal = new { company_name = m_Options.CompanyName, preferred_username = m_Options.UserName, login_name = m_Options.LoginName },
		};
	}

	/// <summary>True when the access token (or a refresh token) is known and not expired.</summary>
	public bool IsActive(string? token)
		=> token is not null && (m_AccessTokens.TryGetValue(token, out var expires) && expires > DateTime.UtcNow
			|| m_RefreshTokens.TryGetValue(token, out var grant) && grant.Expires > DateTime.UtcNow);

	private static string NewSecret() => Base64UrlEncoder.Encode(RandomNumberGenerator.GetBytes(32));
}
