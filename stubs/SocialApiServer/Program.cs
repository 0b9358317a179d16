// Stand-in social API server: a small local program that answers the stand-in social API clients
// (stubs/SocialApiClients) and the plug-in's own calls from the profiles and posts in data.json.
// A request for "https://host/path" arrives as "/host/path". It plays the sign-in steps: the
// authorize pages redirect back to the callback with a code or verifier, and the token endpoints
// exchange them for tokens, refusing an unknown client or a wrong client secret.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;

var app = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory }).Build();
var data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
var codes = new ConcurrentDictionary<string, (string ClientId, string User)>();
var tokens = new ConcurrentDictionary<string, (string Network, string User, string Secret)>();

JsonObject Client(string network, string clientId) => data["clients"].AsArray().Select(c => c.AsObject())
    .FirstOrDefault(c => (string)c["network"] == network && (string)c["clientId"] == clientId);
IResult Refuse(object body) => Results.Json(body, statusCode: 400);
string Issue(string network, string user, string secret = null)
{
    var token = Guid.NewGuid().ToString("N");
    tokens[token] = (network, user, secret);
    return token;
}
// Tokens live in memory with no expiry, so each stays valid until the server stops, unlike the
// real services' tokens; the expires_in of the long-lived Instagram token is only reported.
string UserOf(string network, string token) => token != null && tokens.TryGetValue(token, out var t) && t.Network == network ? t.User : null;
string CodeFor(JsonObject client)
{
    var code = Guid.NewGuid().ToString("N");
    codes[code] = ((string)client["clientId"], (string)client["user"]);
    return code;
}
(string ClientId, string User)? Redeem(string code) => code != null && codes.TryRemove(code, out var grant) ? grant : null;
JsonObject Pick(JsonNode item, string fields)
{
    var picked = new JsonObject();
    foreach (var field in (fields ?? string.Empty).Split(',').Select(f => f.Trim()).Where(f => f.Length > 0))
        picked[field] = item[field]?.DeepClone();
    return picked;
}
int Limit(string value, int fallback) => int.TryParse(value, out var limit) ? limit : fallback;
IEnumerable<JsonNode> Newest(JsonNode items, string dateField) => items.AsArray().OrderByDescending(i => DateTime.Parse((string)i[dateField]));

// Facebook: sign-in dialog, code exchange, profiles and their posts.
app.MapGet("/www.facebook.com/dialog/oauth", (string client_id, string redirect_uri, string state) =>
    Client("facebook", client_id) is { } client
        ? Results.Redirect(QueryHelpers.AddQueryString(redirect_uri, new Dictionary<string, string> { ["code"] = CodeFor(client), ["state"] = state }))
        : Refuse(new { error = new { message = "Unknown app" } }));

// The stub does not check redirect_uri against the one the dialog used, though Facebook's code
// exchange requires the two to match.
app.MapPost("/graph.facebook.com/oauth/access_token", (HttpRequest request) =>
{
    var form = request.Form;
    var client = Client("facebook", form["client_id"]);
    if (client == null || (string)client["clientSecret"] != form["client_secret"])
        return Refuse(new { error = new { message = "Invalid client secret" } });
    var grant = Redeem(form["code"]);
    if (grant?.ClientId != (string)client["clientId"])
        return Refuse(new { error = new { message = "Invalid authorization code" } });
    // Facebook's token response has no user object and carries expires_in; this response adds the
    // user and leaves out the expiry.
    return Results.Json(new { access_token = Issue("facebook", grant.Value.User), token_type = "bearer", user = new { id = grant.Value.User } });
});

JsonNode FacebookProfile(string name, string token)
{
    var user = name == "me" ? UserOf("facebook", token) : null;
    return data["facebook"]["profiles"].AsArray().FirstOrDefault(p => (string)p["id"] == user || (name != "me" && ((string)p["username"] == name || (string)p["id"] == name)));
}

app.MapGet("/graph.facebook.com/{name}", (string name, string fields, string access_token) =>
    UserOf("facebook", access_token) == null ? Refuse(new { error = new { message = "Invalid access token" } })
    : FacebookProfile(name, access_token) is { } profile ? Results.Json(Pick(profile, fields)) : Results.NotFound());

app.MapGet("/graph.facebook.com/{name}/{edge}", (string name, string edge, string fields, string limit, string access_token) =>
{
    if (UserOf("facebook", access_token) == null)
        return Refuse(new { error = new { message = "Invalid access token" } });
    if (FacebookProfile(name, access_token) is not { } profile || (edge != "feed" && edge != "posts"))
        return Results.NotFound();
    var posts = Newest(data["facebook"]["posts"], "created_time").Where(p => (string)p["owner"] == (string)profile["id"]);
    // Unlike the Graph API, no paging object or next cursor is returned, so only the first limit
    // posts can be read, 25 by default.
    return Results.Json(new { data = posts.Take(Limit(limit, 25)).Select(p => Pick(p, fields)).ToList() });
});

// Twitter: OAuth 1.0a with PLAINTEXT signatures, then the user timeline and the user.
Dictionary<string, string> OAuthHeader(HttpRequest request)
{
    var header = request.Headers.Authorization.ToString();
    return header.StartsWith("OAuth ")
        ? header[6..].Split(',').Select(part => part.Trim().Split('=', 2)).Where(pair => pair.Length == 2)
            .ToDictionary(pair => pair[0], pair => Uri.UnescapeDataString(pair[1].Trim('"')))
        : new Dictionary<string, string>();
}

// Checks the consumer and the signature "consumerSecret&tokenSecret"; returns the client or null.
JsonObject TwitterSigned(Dictionary<string, string> oauth, string tokenSecret)
{
    // Only PLAINTEXT signatures pass, and the stub checks no timestamp, nonce or signature method,
    // whereas Twitter's API expects HMAC-SHA1.
    var client = Client("twitter", oauth.GetValueOrDefault("oauth_consumer_key"));
    var expected = client == null ? null : Uri.EscapeDataString((string)client["clientSecret"]) + "&" + Uri.EscapeDataString(tokenSecret ?? string.Empty);
    return expected != null && oauth.GetValueOrDefault("oauth_signature") == expected ? client : null;
}

var requestTokens = new ConcurrentDictionary<string, (string Secret, string ClientId, string Callback, string Verifier)>();

app.MapPost("/api.twitter.com/oauth/request_token", (HttpRequest request) =>
{
    var oauth = OAuthHeader(request);
    if (TwitterSigned(oauth, null) is not { } client)
        return Results.Json(new { errors = new[] { new { code = 32, message = "Could not authenticate you." } } }, statusCode: 401);
    var token = Guid.NewGuid().ToString("N");
    var secret = Guid.NewGuid().ToString("N");
    requestTokens[token] = (secret, (string)client["clientId"], oauth.GetValueOrDefault("oauth_callback"), null);
    return Results.Json(new { oauth_token = token, oauth_token_secret = secret, oauth_callback_confirmed = true });
});

app.MapGet("/api.twitter.com/oauth/authorize", (string oauth_token) =>
{
    if (oauth_token == null || !requestTokens.TryGetValue(oauth_token, out var pending))
        return Results.BadRequest("Unknown request token");
    var verifier = Guid.NewGuid().ToString("N");
    requestTokens[oauth_token] = pending with { Verifier = verifier };
    return Results.Redirect(QueryHelpers.AddQueryString(pending.Callback,
        new Dictionary<string, string> { ["oauth_token"] = oauth_token, ["oauth_verifier"] = verifier }));
});

app.MapPost("/api.twitter.com/oauth/access_token", (HttpRequest request) =>
{
    var oauth = OAuthHeader(request);
    var token = oauth.GetValueOrDefault("oauth_token");
    if (token == null || !requestTokens.TryGetValue(token, out var pending) || TwitterSigned(oauth, pending.Secret) is not { } client
        || (string)client["clientId"] != pending.ClientId || pending.Verifier == null || oauth.GetValueOrDefault("oauth_verifier") != pending.Verifier)
        return Results.Json(new { errors = new[] { new { code = 32, message = "Could not authenticate you." } } }, statusCode: 401);
    requestTokens.TryRemove(token, out _);
    var userId = (string)client["user"];
    var user = data["twitter"]["users"].AsArray().First(u => u["id"].ToString() == userId);
    var secret = Guid.NewGuid().ToString("N");
    return Results.Json(new { oauth_token = Issue("twitter", userId, secret), oauth_token_secret = secret, user_id = ulong.Parse(userId), screen_name = (string)user["screen_name"] });
});

// A signed API call: the consumer's signature with the access token's secret.
bool TwitterAuthorized(HttpRequest request)
{
    var oauth = OAuthHeader(request);
    var token = oauth.GetValueOrDefault("oauth_token");
    return token != null && tokens.TryGetValue(token, out var issued) && issued.Network == "twitter" && TwitterSigned(oauth, issued.Secret) != null;
}

JsonNode TwitterUser(string userId) => data["twitter"]["users"].AsArray().FirstOrDefault(u => u["id"].ToString() == userId);

app.MapGet("/api.twitter.com/1.1/statuses/user_timeline.json", (HttpRequest request, string user_id, string count) =>
{
    if (!TwitterAuthorized(request))
        return Results.Json(new { errors = new[] { new { code = 89, message = "Invalid or expired token." } } }, statusCode: 401);
    if (TwitterUser(user_id) is not { } user)
        return Results.NotFound();
    var statuses = Newest(data["twitter"]["statuses"], "created_at").Where(s => s["user_id"].ToString() == user_id).Take(Limit(count, 20))
        .Select(s => { var status = s.DeepClone().AsObject(); status["user"] = user.DeepClone(); return status; });
    return Results.Json(statuses.ToList());
});

app.MapGet("/api.twitter.com/1.1/users/show.json", (HttpRequest request, string user_id) =>
    !TwitterAuthorized(request) ? Results.Json(new { errors = new[] { new { code = 89, message = "Invalid or expired token." } } }, statusCode: 401)
    : TwitterUser(user_id) is { } user ? Results.Json(user) : Results.NotFound());

// Instagram: authorize page, code to short-lived token, long-lived token, Graph media and the v1 endpoints.
app.MapGet("/www.instagram.com/oauth/authorize", (string client_id, string redirect_uri) =>
    Client("instagram", client_id) is { } client
        ? Results.Redirect(QueryHelpers.AddQueryString(redirect_uri, "code", CodeFor(client)))
        : Refuse(new { error_type = "OAuthException", error_message = "Invalid client_id" }));

app.MapPost("/api.instagram.com/oauth/access_token", (HttpRequest request) =>
{
    var form = request.Form;
    var client = Client("instagram", form["client_id"]);
    if (client == null || (string)client["clientSecret"] != form["client_secret"])
        return Refuse(new { error_type = "OAuthException", error_message = "Invalid client secret" });
    var grant = Redeem(form["code"]);
    if (grant?.ClientId != (string)client["clientId"])
        return Refuse(new { error_type = "OAuthException", error_message = "Invalid authorization code" });
    return Results.Json(new { access_token = Issue("instagram", grant.Value.User, (string)client["clientSecret"]), user_id = grant.Value.User });
});

app.MapGet("/graph.instagram.com/access_token", (string grant_type, string client_secret, string access_token) =>
{
    if (grant_type != "ig_exchange_token" || access_token == null || !tokens.TryGetValue(access_token, out var shortLived)
        || shortLived.Network != "instagram" || shortLived.Secret != client_secret)
        return Refuse(new { error = new { message = "Invalid token exchange", type = "OAuthException" } });
    return Results.Json(new { access_token = Issue("instagram", shortLived.User), token_type = "bearer", expires_in = 5184000 });
});

JsonObject InstagramUser(string access_token) => UserOf("instagram", access_token) is { } id
    ? data["instagram"]["users"].AsArray().First(u => u["id"].ToString() == id).AsObject() : null;
IResult InstagramRefused() => Refuse(new { meta = new { code = 400, error_type = "OAuthAccessTokenException", error_message = "The access token is invalid." } });
app.MapGet("/graph.instagram.com/{profile}/media", (string profile, string fields, string access_token) =>
{
    if (InstagramUser(access_token) is not { } user)
        return InstagramRefused();
    var owner = profile == "me" ? user["id"].ToString() : profile;
    var media = Newest(data["instagram"]["media"], "timestamp").Where(m => m["user_id"].ToString() == owner);
    // Every matching item comes back in one page with no paging cursors, unlike Instagram's Graph
    // API.
    return Results.Json(new { data = media.Select(m => Pick(m, fields)).ToList() });
});

app.MapGet("/api.instagram.com/v1/users/self", (string access_token) =>
    InstagramUser(access_token) is { } user ? Results.Json(new { data = user }) : InstagramRefused());

app.Run();
