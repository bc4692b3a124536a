// Stand-in for the Hub eDoc API and its OpenID Connect sign-in server, which the upload tool (004/005/008) talks to.
// Start: dotnet HubServer.dll [--port 5080] [--Hub:CapacityDiskSize N] [--Hub:LicenseEnd 2000-01-01] ...
// Listens on http://127.0.0.1:PORT only; the client's endpoint setting is then "http://127.0.0.1:PORT".
// Sign-in:  /.well-known/openid-configuration, its jwks, /connect/authorize, /connect/token, /connect/introspect.
// eDoc API: /api/edoc/v1/... (Bearer access token); errors are application/json {code, message, domain, trace}.
using HubServer;

var builder = WebApplication.CreateBuilder(args);
var port = builder.Configuration.GetValue("port", 5080);
builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
// Uploads take any size the client sends (the web server's default caps a body at about 30 MB); the quota check stays in HubStore.
builder.WebHost.ConfigureKestrel(k => k.Limits.MaxRequestBodySize = null);
var options = builder.Configuration.GetSection("Hub").Get<HubOptions>() ?? new HubOptions();
builder.Services.AddSingleton(options).AddSingleton<TokenService>().AddSingleton<HubStore>();
var app = builder.Build();

string BaseUrl(HttpRequest r) => $"{r.Scheme}://{r.Host}";
string Issuer(HttpRequest r) => options.Issuer ?? BaseUrl(r);
IResult Error(int status, string code, string message)
	=> Results.Json(new { code, message, domain = "edoc", trace = Guid.NewGuid().ToString("N") }, statusCode: status);

#region sign-in

app.MapGet("/.well-known/openid-configuration", (HttpRequest r) => Results.Json(new
{
	issuer = Issuer(r),
	authorization_endpoint = BaseUrl(r) + "/connect/authorize",
	token_endpoint = BaseUrl(r) + "/connect/token",
	introspection_endpoint = BaseUrl(r) + "/connect/introspect",
	jwks_uri = BaseUrl(r) + "/.well-known/openid-configuration/jwks",
	response_types_supported = new[] { "code" },
	subject_types_supported = new[] { "public" },
	id_token_signing_alg_values_supported = new[] { "RS256" },
	code_challenge_methods_supported = new[] { "S256" },
	grant_types_supported = new[] { "authorization_code", "refresh_token" },
}));

app.MapGet("/.well-known/openid-configuration/jwks", (TokenService tokens) => Results.Json(tokens.Jwks()));

app.MapGet("/connect/authorize", (HttpRequest r, TokenService tokens) =>
{
	var q = r.Query;
	// Only a loopback redirect (the client's HttpListener) is registered for this client.
	if (!Uri.TryCreate(q["redirect_uri"], UriKind.Absolute, out var redirect) || redirect.Scheme != "http" || !redirect.IsLoopback)
		return Results.BadRequest("invalid redirect_uri");
	var (code, error) = tokens.Authorize(q["client_id"], q["response_type"], redirect.ToString(), q["nonce"], q["code_challenge"], q["code_challenge_method"]);
	var result = code is not null ? $"code={Uri.EscapeDataString(code)}" : $"error={error}";
	return Results.Redirect($"{redirect}?{result}&state={Uri.EscapeDataString(q["state"].ToString())}");
});

app.MapPost("/connect/token", async (HttpRequest r, TokenService tokens) =>
	tokens.Token(await r.ReadFormAsync(), Issuer(r)) is { } set ? Results.Json(set) : Results.Json(new { error = "invalid_grant" }, statusCode: 400));

app.MapPost("/connect/introspect", async (HttpRequest r, TokenService tokens) =>
{
	var form = await r.ReadFormAsync();
	return Results.Json(new { active = form["client_id"] == options.ClientId && tokens.IsActive(form["token"]) });
});

#endregion

#region eDoc API

var api = app.MapGroup("/api/edoc/v1");
// Bearer token, then licence term; HubError from the store becomes the JSON error body.
api.AddEndpointFilter(async (context, next) =>
{
	var auth = context.HttpContext.Request.Headers.Authorization.ToString();
	if (!auth.StartsWith("Bearer ") || !context.HttpContext.RequestServices.GetRequiredService<TokenService>().IsActive(auth[7..]))
		return Error(401, "InvalidToken", "アクセストークンが無効です。");
	if (DateTime.Now > options.LicenseEnd)
		return Error(403, "OutOfLicenseTerm", "ライセンスの期間外です。");
	try
	{
		return await next(context);
	}
	catch (HubError e)
	{
		return Error(e.Status, e.Code, e.Message);
	}
});

api.MapGet("/me", () => Results.Json(new { user_id = options.UserId, login_name = options.LoginName, preferred_username = options.UserName }));
api.MapGet("/nodes", (HubStore s) => Results.Json(s.Roots()));
api.MapGet("/nodes/{id}", (string id, HubStore s) => Results.Json(s.Get(id)));
api.MapGet("/nodes/{id}/children", (string id, string? node_type, HubStore s) => Results.Json(s.Children(id, node_type)));
api.MapGet("/nodes/{id}/path", (string id, string? node_type, string? path, HubStore s) => Results.Json(s.ByPath(id, path, node_type)));
api.MapPost("/nodes/{id}/folders", (string id, NameBody body, HubStore s) => Results.Json(s.CreateFolder(id, body.name)));
api.MapPost("/nodes/{id}/files", async (string id, string? name, string? overwrite, HttpRequest r, HubStore s) =>
{
	using var buffer = new MemoryStream();
	await r.Body.CopyToAsync(buffer);
	return Results.Json(s.Upload(id, name, overwrite, buffer.ToArray()));
});
api.MapPost("/nodes/{id}/move", (string id, MoveBody body, HubStore s) => Results.Json(s.Move(id, body.to_parent_node_id)));
api.MapPatch("/nodes/{id}", (string id, PatchBody body, HubStore s) => Results.Json(s.Patch(id, body.name, body.properties)));
api.MapPut("/nodes/{id}/voucher_type", (string id, VoucherBody body, HubStore s) => Results.Json(s.PutVoucherType(id, body.voucher_type)));
api.MapGet("/user/app_licenses/active", (HubStore s) =>
	Results.Json(new { capacity_disk_size = options.CapacityDiskSize, free_disk_size = Math.Max(0, options.CapacityDiskSize - s.UsedSize) }));

#endregion

app.Run();

record NameBody(string? name);
record MoveBody(string? to_parent_node_id);
record PatchBody(string? name, Dictionary<string, string>? properties);
record VoucherBody(string? voucher_type);
