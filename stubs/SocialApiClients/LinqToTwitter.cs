// Stand-in for the LinqToTwitter client library: credential stores, the single-user and MVC
// authorizers (OAuth 1.0a sign-in with PLAINTEXT signatures) and TwitterContext's Status and User
// queries, whose "member == value" conditions become API 1.1 requests sent to the address
// SocialApi resolves.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.WebUtilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SocialApiClients;

namespace LinqToTwitter
{
    public interface ICredentialStore
    {
        string ConsumerKey { get; set; }
        string ConsumerSecret { get; set; }
        string OAuthToken { get; set; }
        string OAuthTokenSecret { get; set; }
        ulong UserID { get; set; }
        string ScreenName { get; set; }
    }

    public class InMemoryCredentialStore : ICredentialStore
    {
        public string ConsumerKey { get; set; }
        public string ConsumerSecret { get; set; }
        public string OAuthToken { get; set; }
        public string OAuthTokenSecret { get; set; }
        public ulong UserID { get; set; }
        public string ScreenName { get; set; }
    }

    /// <summary>Keeps the credentials in the session, so the callback request reads what the first request stored.</summary>
    public class SessionStateCredentialStore : ICredentialStore
    {
        private readonly ISession _session;

        public SessionStateCredentialStore(ISession session) => _session = session;

        private string Get(string name) => _session.GetString("twitter." + name);
        private void Set(string name, string value) => _session.SetString("twitter." + name, value ?? string.Empty);

        public string ConsumerKey { get => Get(nameof(ConsumerKey)); set => Set(nameof(ConsumerKey), value); }
        public string ConsumerSecret { get => Get(nameof(ConsumerSecret)); set => Set(nameof(ConsumerSecret), value); }
        public string OAuthToken { get => Get(nameof(OAuthToken)); set => Set(nameof(OAuthToken), value); }
        public string OAuthTokenSecret { get => Get(nameof(OAuthTokenSecret)); set => Set(nameof(OAuthTokenSecret), value); }
        public ulong UserID { get => ulong.TryParse(Get(nameof(UserID)), out var id) ? id : 0; set => Set(nameof(UserID), value.ToString()); }
        public string ScreenName { get => Get(nameof(ScreenName)); set => Set(nameof(ScreenName), value); }
    }

    public interface IAuthorizer
    {
        ICredentialStore CredentialStore { get; set; }
    }

    public class SingleUserAuthorizer : IAuthorizer
    {
        public ICredentialStore CredentialStore { get; set; }
    }

    public class MvcAuthorizer : IAuthorizer
    {
        public ICredentialStore CredentialStore { get; set; }

        public Task<ActionResult> BeginAuthorizationAsync(Uri callback)
        {
            return Task.Run<ActionResult>(() =>
            {
                // A new sign-in asks for its request token without the tokens of an earlier one.
                CredentialStore.OAuthToken = CredentialStore.OAuthTokenSecret = null;
                var response = OAuth.Send(HttpMethod.Post, "https://api.twitter.com/oauth/request_token", CredentialStore,
                    ("oauth_callback", callback.ToString()));
                CredentialStore.OAuthToken = (string)response["oauth_token"];
                CredentialStore.OAuthTokenSecret = (string)response["oauth_token_secret"];
                return new RedirectResult(SocialApi.Resolve("https://api.twitter.com/oauth/authorize?oauth_token="
                    + Uri.EscapeDataString(CredentialStore.OAuthToken)));
            });
        }

        public Task CompleteAuthorizeAsync(Uri callback)
        {
            return Task.Run(() =>
            {
                var query = QueryHelpers.ParseQuery(callback.Query);
                CredentialStore.OAuthToken = query["oauth_token"];
                var response = OAuth.Send(HttpMethod.Post, "https://api.twitter.com/oauth/access_token", CredentialStore,
                    ("oauth_verifier", (string)query["oauth_verifier"]));
                CredentialStore.OAuthToken = (string)response["oauth_token"];
                CredentialStore.OAuthTokenSecret = (string)response["oauth_token_secret"];
                CredentialStore.UserID = (ulong)response["user_id"];
                CredentialStore.ScreenName = (string)response["screen_name"];
            });
        }
    }

    internal static class OAuth
    {
        /// <summary>Sends a request signed with the store's consumer and token (PLAINTEXT signature).</summary>
        public static JToken Send(HttpMethod method, string address, ICredentialStore store, params (string Name, string Value)[] extra)
        {
            // The stub signs with PLAINTEXT, the escaped consumer secret and token secret joined
            // by "&", and sends no nonce or timestamp; LinqToTwitter signs each request with
            // HMAC-SHA1.
            var values = new List<(string Name, string Value)>
            {
                ("oauth_consumer_key", store.ConsumerKey),
                ("oauth_signature_method", "PLAINTEXT"),
                ("oauth_signature", Uri.EscapeDataString(store.ConsumerSecret ?? string.Empty) + "&" + Uri.EscapeDataString(store.OAuthTokenSecret ?? string.Empty)),
                ("oauth_version", "1.0")
            };
            if (!string.IsNullOrEmpty(store.OAuthToken))
                values.Add(("oauth_token", store.OAuthToken));
            values.AddRange(extra);
            var request = new HttpRequestMessage(method, address);
            request.Headers.TryAddWithoutValidation("Authorization",
                "OAuth " + string.Join(", ", values.Select(v => $"{v.Name}=\"{Uri.EscapeDataString(v.Value ?? string.Empty)}\"")));
            return SocialApi.Send(request);
        }
    }

    public enum StatusType { User }

    public enum UserType { Show }

    public class Status
    {
        public StatusType Type { get; set; }
        public ulong UserID { get; set; }
        public int Count { get; set; }
        [JsonProperty("created_at")] public DateTime CreatedAt { get; set; }
        [JsonProperty("text")] public string Text { get; set; }
        [JsonProperty("id")] public ulong StatusID { get; set; }
        [JsonProperty("user")] public User User { get; set; }
        [JsonProperty("entities")] public Entities Entities { get; set; } = new Entities();
    }

    public class Entities
    {
        [JsonProperty("media")] public List<MediaEntity> MediaEntities { get; set; } = new List<MediaEntity>();
    }

    public class MediaEntity
    {
        [JsonProperty("url")] public string Url { get; set; }
        [JsonProperty("media_url_https")] public string MediaUrlHttps { get; set; }
    }

    public class User
    {
        public UserType Type { get; set; }
        [JsonProperty("id")] public ulong UserID { get; set; }
        [JsonProperty("screen_name")] public string ScreenNameResponse { get; set; }
        [JsonProperty("profile_image_url")] public string ProfileImageUrl { get; set; }
        [JsonProperty("profile_image_url_https")] public string ProfileImageUrlHttps { get; set; }
        [JsonProperty("name")] public string Name { get; set; }
    }

    public class TwitterContext
    {
        private readonly IAuthorizer _authorizer;

        public TwitterContext(IAuthorizer authorizer) => _authorizer = authorizer;

        public IQueryable<Status> Status => new TwitterQuery<Status>(new TwitterQueryProvider(this, typeof(Status)));

        public IQueryable<User> User => new TwitterQuery<User>(new TwitterQueryProvider(this, typeof(User)));

        /// <summary>Sends the request the conditions name and returns the items, with the conditions' values filled in.</summary>
        internal IEnumerable Fetch(Type itemType, Dictionary<string, object> conditions)
        {
            string Value(string name) => conditions.TryGetValue(name, out var value) ? value.ToString() : null;
            var user = Value("UserID");
            // Only the UserID and Count conditions reach the request, and the query's Type is
            // never checked: a Status query always asks for the user timeline and any other item
            // type for users/show, whereas LinqToTwitter sends each condition it supports.
            if (itemType == typeof(Status))
            {
                var count = Value("Count") ?? "20";
                var statuses = OAuth.Send(HttpMethod.Get,
                    $"https://api.twitter.com/1.1/statuses/user_timeline.json?user_id={user}&count={count}", _authorizer.CredentialStore)
                    .ToObject<List<Status>>();
                statuses.ForEach(s => { s.Type = StatusType.User; s.UserID = ulong.Parse(user); s.Count = int.Parse(count); });
                return statuses;
            }
            var shown = OAuth.Send(HttpMethod.Get, $"https://api.twitter.com/1.1/users/show.json?user_id={user}",
                _authorizer.CredentialStore).ToObject<User>();
            shown.Type = UserType.Show;
            return new List<User> { shown };
        }
    }

    internal class TwitterQuery<T> : IOrderedQueryable<T>
    {
        public TwitterQuery(IQueryProvider provider, Expression expression = null)
        {
            Provider = provider;
            Expression = expression ?? Expression.Constant(this);
        }

        public Type ElementType => typeof(T);
        public Expression Expression { get; }
        public IQueryProvider Provider { get; }
        public IEnumerator<T> GetEnumerator() => Provider.Execute<IEnumerable<T>>(Expression).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    internal class TwitterQueryProvider : IQueryProvider
    {
        private readonly TwitterContext _context;
        private readonly Type _itemType;

        public TwitterQueryProvider(TwitterContext context, Type itemType)
        {
            _context = context;
            _itemType = itemType;
        }

        public IQueryable CreateQuery(Expression expression) =>
            (IQueryable)Activator.CreateInstance(typeof(TwitterQuery<>).MakeGenericType(expression.Type.GetGenericArguments()[0]), this, expression);

        public IQueryable<TElement> CreateQuery<TElement>(Expression expression) => new TwitterQuery<TElement>(this, expression);

        public object Execute(Expression expression) => Execute<object>(expression);

        public TResult Execute<TResult>(Expression expression)
        {
            var collector = new ConditionCollector();
            collector.Visit(expression);
            var items = _context.Fetch(_itemType, collector.Conditions);
            var source = Queryable.AsQueryable(items);
            var rewritten = new RootReplacer(source).Visit(expression);
            return typeof(IQueryable).IsAssignableFrom(rewritten.Type)
                ? (TResult)(object)source.Provider.CreateQuery(rewritten)
                : (TResult)source.Provider.Execute(rewritten);
        }

        private class ConditionCollector : ExpressionVisitor
        {
            public Dictionary<string, object> Conditions { get; } = new Dictionary<string, object>();

            protected override Expression VisitBinary(BinaryExpression node)
            {
                if (node.NodeType == ExpressionType.Equal)
                {
                    var left = node.Left is UnaryExpression { NodeType: ExpressionType.Convert } unary ? unary.Operand : node.Left;
                    if (left is MemberExpression { Expression: ParameterExpression } member)
                        Conditions[member.Member.Name] = Expression.Lambda(node.Right).Compile().DynamicInvoke();
                }
                return base.VisitBinary(node);
            }
        }

        private class RootReplacer : ExpressionVisitor
        {
            private readonly IQueryable _source;

            public RootReplacer(IQueryable source) => _source = source;

            protected override Expression VisitConstant(ConstantExpression node) =>
                node.Value is IQueryable query && query.Provider is TwitterQueryProvider ? _source.Expression : node;
        }
    }

    public static class TwitterQueryExtensions
    {
        public static Task<T> FirstOrDefaultAsync<T>(this IQueryable<T> source) => Task.Run(() => source.FirstOrDefault());
    }
}
