// Job tests: the stand-in social API server and the stand-in store host are started as processes
// (on ports of their own, against the database stubs/db-setup makes), the plug-in is installed
// from the plug-ins page, and each job is run with the requests a browser makes.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Jint;
using Xunit;

namespace SocialFeed.Tests
{
    /// <summary>
    /// Starts the social API server and the store host once, waits for the store to answer, then
    /// reinstalls the plug-in and switches its settings on, so each test in the "store" collection
    /// begins against a running host with the plug-in freshly installed.
    /// </summary>
    public sealed class StoreFixture : IDisposable
    {
        /// <summary>
        /// Base address of the store host; a test that needs the same host under another name
        /// derives it from this string.
        /// </summary>
        public const string Host = "http://127.0.0.1:5180";
        /// <summary>
        /// Address of the API server, handed to both processes through SOCIAL_API_BASE_ADDRESS.
        /// </summary>
        private const string Api = "http://127.0.0.1:5181";
        /// <summary>
        /// Every process Start launches, kept so Dispose can end them all.
        /// </summary>
        private readonly List<Process> _processes = new List<Process>();

        public StoreFixture()
        {
            // Walks up from the test binaries' folder to the folder holding SocialFeed.sln; the
            // DLL paths below are relative to it.
            var root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "SocialFeed.sln")))
                root = Path.GetDirectoryName(root);
            // Both processes are launched without waiting; readiness is checked only on the store
            // host, by the loop below.
            Start(Path.Combine(root, "stubs/SocialApiServer/bin/Debug/net10.0/SocialApiServer.dll"), Api);
            Start(Path.Combine(root, "stubs/StoreHost/bin/Debug/net10.0/StoreHost.dll"), Host);
            // The cookie container keeps cookies the host sets across requests, as a browser
            // would; the whole collection shares this one client, so such state carries from test
            // to test.
            Client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(Host) };
            // Polls the home page until it answers with success: attempts 0 to 59 swallow the
            // failure and wait 500 ms, so after about 30 seconds the sixty-first failure is thrown
            // and the fixture fails.
            for (var attempt = 0; ; attempt++)
            {
                try { Client.GetAsync("/").Result.EnsureSuccessStatusCode(); break; }
                catch when (attempt < 60) { Thread.Sleep(500); }
            }
            // Uninstalling first gives a fresh install whether or not the plug-in is already
            // installed; .Wait() is used because a constructor cannot await.
            Post("/Admin/Admin/Uninstall", ("systemName", "ObneRia.Nop.Plugins.SocialFeed")).Wait();
            Post("/Admin/Admin/Install", ("systemName", "ObneRia.Nop.Plugins.SocialFeed")).Wait();
            // Settings are saved after the install; the tests expect the feed on, the social page
            // on and the link in header_menu_before.
            SwitchOn(true).Wait();
        }

        /// <summary>Saves the settings for all stores: the feed on, the social page on or off, the link before the header menu.</summary>
        public Task<HttpResponseMessage> SwitchOn(bool socialPage, bool socialFeed = true) => Post("/Admin/SocialFeedSettingsAdmin/Settings",
            ("EnableSocialFeed", socialFeed.ToString()), ("EnableSocialPage", socialPage.ToString()), ("HeaderMenuIntegration", "header_menu_before"));

        /// <summary>
        /// Paths passed to this client are relative to the store host, while absolute URLs, such as
        /// an Authorize link to the API server, are used as given.
        /// </summary>
        public HttpClient Client { get; }

        private void Start(string dll, string url)
        {
            // Runs the built DLL through dotnet and binds it to url; redirected output is drained
            // asynchronously by BeginOutputReadLine, which keeps the child from blocking on a full
            // pipe.
            var start = new ProcessStartInfo("dotnet", $"\"{dll}\" --urls={url}") { UseShellExecute = false, RedirectStandardOutput = true };
            // Set for both processes alike, the API server included.
            start.Environment["SOCIAL_API_BASE_ADDRESS"] = Api;
            var process = Process.Start(start);
            process.BeginOutputReadLine();
            _processes.Add(process);
        }

        /// <summary>
        /// Returns the body whatever the status code; HttpClient follows redirects, so this is the
        /// final page's text.
        /// </summary>
        public async Task<string> Get(string path) => await (await Client.GetAsync(path)).Content.ReadAsStringAsync();

        /// <summary>
        /// Sends the pairs as a form-urlencoded body in the order given, duplicates kept; the
        /// result is the response after redirects, whose RequestMessage holds the final URL.
        /// </summary>
        public async Task<HttpResponseMessage> Post(string path, params (string Name, string Value)[] form)
            => await Client.PostAsync(path, new FormUrlEncodedContent(form.Select(f => new KeyValuePair<string, string>(f.Name, f.Value))));

        /// <summary>Creates a network of the type with its client id and secret; returns its id.</summary>
        public async Task<int> CreateNetwork(string type, string clientId, string clientSecret, params (string Name, string Value)[] more)
        {
            // The name is the type plus the first six hex digits of a new GUID, so networks made
            // by different tests in the shared database differ; the fields named after the type
            // carry the app's credentials, and extra fields follow the defaults.
            var response = await Post("/Admin/SocialNetworkAdmin/Create", new[] { ("Name", type + " " + Guid.NewGuid().ToString("N")[..6]), ("Type", type),
                ($"SettingModels.{type}Model.ClientId", clientId), ($"SettingModels.{type}Model.ClientSecret", clientSecret), ("save-continue", "") }.Concat(more).ToArray());
            // The id is read from the URL the save-continue post ends on: after a redirect to
            // .../Edit/42 the last segment is "42"; a final URL not ending in a number makes
            // int.Parse throw.
            return int.Parse(response.RequestMessage.RequestUri.Segments.Last());
        }

        /// <summary>Follows the network's Authorize link from its Edit page, as the admin's click does.</summary>
        public async Task<string> Authorize(int networkId)
        {
            var edit = await Get($"/Admin/SocialNetworkAdmin/Edit/{networkId}");
            // The href is taken from the anchor with the authorize class and HTML-decoded, since
            // attribute values in markup carry entities such as &amp; between query parameters.
            var link = WebUtility.HtmlDecode(Regex.Match(edit, "class=\"authorize\" target=\"_blank\" href=\"([^\"]*)\"").Groups[1].Value);
            // Following the link and its redirects yields the page the sign-in ends on, which the
            // tests search for success or error text.
            return await Get(link);
        }

        /// <summary>Creates a network with the sample Twitter app and signs it in; returns its id.</summary>
        public async Task<int> SignedInTwitter()
        {
            // These credentials are the ones the tests treat as right;
            // TwitterSignInRefusesWrongSecret pairs the same key with another secret.
            var network = await CreateNetwork("Twitter", "tw-key", "tw-secret");
            await Authorize(network);
            return network;
        }

        /// <summary>Creates a published feed on the network for the main store, shown in the zone; returns its id.</summary>
        public async Task<int> CreateFeed(int networkId, string title, string zone, int posts = 5)
        {
            var response = await Post("/Admin/SocialFeedAdmin/Create", ("Name", title), ("Title", title), ("NumberOfPosts", posts.ToString()),
                ("Published", "true"), ("StoreId", "1"), ("SocialNetworkId", networkId.ToString()), ("save-continue", ""));
            // Read from the final URL, as in CreateNetwork.
            var feedId = int.Parse(response.RequestMessage.RequestUri.Segments.Last());
            // The feed shows in the zone only after this second post maps it there; the mapping's
            // id is not returned, so a test that needs it reads it from the feed's Edit page.
            await Post("/Admin/EntityWidgetMappingAdmin/Add", ("EntityType", "SocialFeed"), ("EntityId", feedId.ToString()),
                ("WidgetZone", zone), ("DisplayOrder", "0"), ("returnUrl", "/"));
            return feedId;
        }

        /// <summary>Presses Delete on the Edit page (posts its Delete form); returns the page it leads to.</summary>
        public async Task<string> PressDelete(string editPath)
        {
            var edit = await Get(editPath);
            // Matches only the form whose content is the Delete button, so other forms on the Edit
            // page are not posted; the action is decoded for the same reason as the Authorize
            // link.
            var action = Regex.Match(edit, "<form method=\"post\" action=\"([^\"]*)\"><button type=\"submit\">Delete</button>").Groups[1].Value;
            // The form is posted with no fields; after its redirect the returned text is the page
            // that shows the deletion message.
            return await (await Post(WebUtility.HtmlDecode(action))).Content.ReadAsStringAsync();
        }

        /// <summary>Runs the List page's grid script as a browser does, its fetch posting to the store; returns the rows' cells as JSON.</summary>
        public async Task<string> GridRows(string listPath)
        {
            // Only the first script block is taken: Singleline lets . cross line breaks, and the
            // lazy .*? stops at the first closing tag.
            var script = Regex.Match(await Get(listPath), "<script>(.*?)</script>", RegexOptions.Singleline).Groups[1].Value;
            // post is the bridge from JavaScript to .NET: it sends the body to the store through
            // the shared client, cookies included, and blocks on .Result so the script gets the
            // response text synchronously.
            var engine = new Engine().SetValue("post", new Func<string, string, string>((url, body) =>
                Client.PostAsync(url, new StringContent(body, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded")).Result.Content.ReadAsStringAsync().Result));
            // The shim gives the script only what it touches: querySelector returns an object
            // whose insertRow adds an array to rows and whose insertCell adds a plain object to
            // that row, and fetch resolves to an object whose json() parses what post returned for
            // options.body.
            engine.Execute(@"const rows = [];
                const document = { querySelector: () => ({ insertRow: () => { const row = []; rows.push(row); return { insertCell: () => { const cell = {}; row.push(cell); return cell; } }; } }) };
                const fetch = (url, options) => Promise.resolve({ json: () => JSON.parse(post(url, options.body)) });");
            engine.Execute(script);
            // Each cell is a plain object, so whatever properties the script set on it end up in
            // this JSON, which the tests search as text.
            return engine.Evaluate("JSON.stringify(rows)").AsString();
        }

        public void Dispose()
        {
            // Kill(true) ends each process together with its child processes.
            foreach (var process in _processes)
                process.Kill(true);
        }
    }

    /// <summary>
    /// All test classes in the "store" collection share one StoreFixture, so the host starts once
    /// per run, and xUnit runs these tests one after another rather than in parallel.
    /// </summary>
    [CollectionDefinition("store")]
    public class StoreCollection : ICollectionFixture<StoreFixture>
    {
    }

    [Collection("store")]
    public class StoreJobTests
    {
        private readonly StoreFixture _store;

        /// <summary>
        /// The shared fixture keeps its database between tests, so rows made by earlier tests are
        /// still there; tests give their networks fresh names or compare counts before and after.
        /// </summary>
        public StoreJobTests(StoreFixture store) => _store = store;

        /// <summary>The home page's markup for one widget zone.</summary>
        private static string Zone(string home, string zone) =>
            home.Split("<div class=\"widget-zone\" ").Single(part => part.StartsWith($"data-zone=\"{zone}\""));

        /// <summary>
        /// Counts literal occurrences: Regex.Escape keeps characters such as ! and . from acting as
        /// pattern syntax.
        /// </summary>
        private static int Count(string html, string text) => Regex.Matches(html, Regex.Escape(text)).Count;

        /// <summary>
        /// Uninstalling must remove the admin menu; the test then reinstalls and switches the
        /// settings on, as the fixture does, so later tests find the plug-in as they expect.
        /// </summary>
        [Fact]
        public async Task UninstallRemovesMenuAndInstallShowsMenuAndConfigurePage()
        {
            await _store.Post("/Admin/Admin/Uninstall", ("systemName", "ObneRia.Nop.Plugins.SocialFeed"));
            Assert.DoesNotContain("Social feeds", await _store.Get("/Admin"));
            await _store.Post("/Admin/Admin/Install", ("systemName", "ObneRia.Nop.Plugins.SocialFeed"));
            await _store.SwitchOn(true);

            var admin = await _store.Get("/Admin");
            Assert.Contains("Social networks", admin);
            Assert.Contains("Social feeds", admin);
            Assert.Contains("/Admin/SocialFeedSettingsAdmin/Settings", admin);
            Assert.Contains("Enable social feed", await _store.Get("/Admin/SocialFeedSettingsAdmin/Settings"));
        }

        [Fact]
        public async Task SettingsOverrideOnlyTheChosenStore()
        {
            // Scope 2 makes the next save apply to store two; each _OverrideForStore field marks
            // that value as the store's own, so the all-stores values stay as the fixture saved
            // them.
            await _store.Post("/Admin/Admin/ChangeStoreScope", ("storeId", "2"), ("returnUrl", "/"));
            var saved = await _store.Post("/Admin/SocialFeedSettingsAdmin/Settings", ("EnableSocialFeed", "true"), ("EnableSocialFeed_OverrideForStore", "true"),
                ("EnableSocialPage", "false"), ("EnableSocialPage_OverrideForStore", "true"),
                ("HeaderMenuIntegration", "header_menu_after"), ("HeaderMenuIntegration_OverrideForStore", "true"));
            var storeTwo = await saved.Content.ReadAsStringAsync();
            // The scope goes back to all stores (0) before anything else, so later saves, in this
            // test and later ones, apply to every store again.
            await _store.Post("/Admin/Admin/ChangeStoreScope", ("storeId", "0"), ("returnUrl", "/"));
            var allStores = await _store.Get("/Admin/SocialFeedSettingsAdmin/Settings");
            // A separate client without the shared cookies reaches the same host by the name
            // localhost; the assertions expect that name to select store two, whose link sits in
            // header_menu_after.
            using var secondStore = new HttpClient { BaseAddress = new Uri(StoreFixture.Host.Replace("127.0.0.1", "localhost")) };
            var secondHome = await secondStore.GetStringAsync("/");
            // Following each store's header link shows the page setting at work: store two's page
            // is off, so its request ends on "/", while the main store's request ends on
            // /SocialPage.
            var secondPage = await secondStore.GetAsync(Regex.Match(Zone(secondHome, "header_menu_after"), "href=\"([^\"]*)\"").Groups[1].Value);
            var mainHome = await _store.Get("/");
            var mainPage = await _store.Client.GetAsync(Regex.Match(Zone(mainHome, "header_menu_before"), "href=\"([^\"]*)\"").Groups[1].Value);

            Assert.Contains("The configuration has been updated.", storeTwo);
            // The [^>]* keeps checked and the id within one tag, so this holds only if the
            // override box itself is checked.
            Assert.Matches("checked=\"checked\"[^>]*id=\"EnableSocialPage_OverrideForStore\"", storeTwo);
            Assert.DoesNotMatch("checked=\"checked\"[^>]*id=\"EnableSocialPage\"", storeTwo);
            // The all-stores form still shows the page enabled, as the fixture saved it.
            Assert.Matches("checked=\"checked\"[^>]*id=\"EnableSocialPage\"", allStores);
            Assert.DoesNotContain("/SocialPage", Zone(secondHome, "header_menu_before"));
            Assert.Equal("/", secondPage.RequestMessage.RequestUri.AbsolutePath);
            Assert.DoesNotContain("/SocialPage", Zone(mainHome, "header_menu_after"));
            Assert.Equal("/SocialPage", mainPage.RequestMessage.RequestUri.AbsolutePath);
        }

        [Fact]
        public async Task NetworkFormRejectsEmptyNameAndListsCreatedNetwork()
        {
            // An empty name with plain save brings the form back with the message instead of
            // redirecting.
            var refused = await (await _store.Post("/Admin/SocialNetworkAdmin/Create", ("Name", ""), ("Type", "Twitter"), ("save", ""))).Content.ReadAsStringAsync();
            var id = await _store.CreateNetwork("Twitter", "tw-key", "tw-secret");
            var edit = await _store.Get($"/Admin/SocialNetworkAdmin/Edit/{id}");
            // The generated name is read from the Edit page heading, since CreateNetwork returns
            // only the id.
            var name = Regex.Match(edit, "<h1>([^<]*)</h1>").Groups[1].Value;

            Assert.Contains("Name is required.", refused);
            Assert.Contains(name, await _store.GridRows("/Admin/SocialNetworkAdmin/List"));
        }

        /// <summary>
        /// The feed asks for 2 posts, so two of the served tweets appear and the third does not,
        /// and on the social page the first must come before the second; the link zones follow the
        /// header_menu_before value SwitchOn saved.
        /// </summary>
        [Fact]
        public async Task TwitterFeedShowsInWidgetAndOnSocialPageNewestFirst()
        {
            var network = await _store.SignedInTwitter();
            await _store.CreateFeed(network, "Tweets", "home_page_top", posts: 2);

            // Zone cuts the page at each widget-zone div, so a zone's text runs up to the next
            // zone, and Single throws if the zone is missing or repeated.
            var home = await _store.Get("/");
            var page = await _store.Get("/SocialPage");

            Assert.Contains("https://twitter.com/storeowner", await _store.Get($"/Admin/SocialFeedAdmin/GetSocialNetworkProfileLink?socialNetworkId={network}"));

            Assert.Contains("Gift cards are back", Zone(home, "home_page_top"));
            Assert.Contains("Free shipping this week", Zone(home, "home_page_top"));
            Assert.DoesNotContain("Hello from our new store!", Zone(home, "home_page_top"));
            Assert.Contains("/SocialPage", Zone(home, "header_menu_before"));
            Assert.Contains("/SocialPage", Zone(home, "mob_header_menu_before"));
            Assert.DoesNotContain("/SocialPage", Zone(home, "header_menu_after"));
            Assert.True(page.IndexOf("Gift cards are back") < page.IndexOf("Free shipping this week"));
        }

        /// <summary>
        /// Earlier tests leave feeds on the page, so counts are compared before and after: two
        /// feeds on one network add that network once, with its larger feed, so each post of the
        /// 2-post feed appears once more and the third tweet not at all.
        /// </summary>
        [Fact]
        public async Task SocialPageShowsEachNetworkOnceWithItsLargestFeed()
        {
            var network = await _store.SignedInTwitter();
            var before = await _store.Get("/SocialPage");
            await _store.CreateFeed(network, "One tweet", "home_page_bottom", posts: 1);
            await _store.CreateFeed(network, "Two tweets", "home_page_bottom", posts: 2);

            var after = await _store.Get("/SocialPage");

            Assert.Equal(Count(before, "Gift cards are back") + 1, Count(after, "Gift cards are back"));
            Assert.Equal(Count(before, "Free shipping this week") + 1, Count(after, "Free shipping this week"));
            Assert.Equal(Count(before, "Hello from our new store!"), Count(after, "Hello from our new store!"));
        }

        [Fact]
        public async Task RemovingWidgetZoneOrNetworkHidesFeedAtOnce()
        {
            var network = await _store.SignedInTwitter();
            var unmapped = await _store.CreateFeed(network, "Zone removed", "home_page_bottom");
            await _store.CreateFeed(network, "Network removed", "home_page_bottom");
            Assert.Contains("Zone removed", await _store.Get("/"));

            var edit = await _store.Get($"/Admin/SocialFeedAdmin/Edit/{unmapped}");
            // The mapping's id is the first hidden id field on the feed's Edit page; deleting that
            // mapping unmaps the feed from its zone.
            await _store.Post("/Admin/EntityWidgetMappingAdmin/Delete", ("id", Regex.Match(edit, "name=\"id\" value=\"(\\d+)\"").Groups[1].Value), ("returnUrl", "/"));
            var home = await _store.Get("/");
            // Deleting the network must hide every feed on it; the home page is read again
            // afterwards to check.
            var list = await _store.PressDelete($"/Admin/SocialNetworkAdmin/Edit/{network}");

            Assert.DoesNotContain("Zone removed", home);
            Assert.Contains("Network removed", home);
            Assert.Contains("The social network has been deleted.", list);
            Assert.DoesNotContain("Network removed", await _store.Get("/"));
        }

        [Fact]
        public async Task TwitterSignInRefusesWrongSecret()
        {
            var network = await _store.CreateNetwork("Twitter", "tw-key", "not-the-secret");

            Assert.Contains("Could not authenticate you.", await _store.Authorize(network));
        }

        /// <summary>
        /// The wrong secret fails while the network with the right one and a page name is
        /// authorized; its profile link names that page, and a feed on it shows the page's post
        /// with the hashtag turned into a link.
        /// </summary>
        [Fact]
        public async Task FacebookSignInRefusesWrongSecretThenShowsPageProfileAndPosts()
        {
            var wrong = await _store.CreateNetwork("Facebook", "fb-app", "not-the-secret");
            var right = await _store.CreateNetwork("Facebook", "fb-app", "fb-secret",
                ("SettingModels.FacebookModel.PostSource", "10"), ("SettingModels.FacebookModel.PageName", "coffeecorner"));

            Assert.Contains("An error occurred while authorizing", await _store.Authorize(wrong));
            Assert.Contains("The social network has been authorized.", await _store.Authorize(right));
            Assert.Contains("https://www.facebook.com/coffeecorner", await _store.Get($"/Admin/SocialFeedAdmin/GetSocialNetworkProfileLink?socialNetworkId={right}"));
            await _store.CreateFeed(right, "Page posts", "home_page_bottom");
            Assert.Contains("New roast in: Ethiopian Yirgacheffe <a href='https://facebook.com/hashtag/coffee'>#coffee</a>", await _store.Get("/"));
        }

        /// <summary>
        /// After sign-in, the network is edited to another page name without authorizing again; the
        /// new page's post must show on the very next home page request.
        /// </summary>
        [Fact]
        public async Task EditingNetworkKeepsItsTokenAndShowsTheNewPageAtOnce()
        {
            var network = await _store.CreateNetwork("Facebook", "fb-app", "fb-secret",
                ("SettingModels.FacebookModel.PostSource", "10"), ("SettingModels.FacebookModel.PageName", "coffeecorner"));
            await _store.Authorize(network);
            await _store.CreateFeed(network, "Edited page", "home_page_bottom");
            Assert.Contains("Open on the 24th until noon.", await _store.Get("/"));

            // Client id and secret are posted again unchanged; only Name and PageName differ.
            await _store.Post("/Admin/SocialNetworkAdmin/Edit", ("Id", network.ToString()), ("Name", "Edited"), ("Type", "Facebook"),
                ("SettingModels.FacebookModel.ClientId", "fb-app"), ("SettingModels.FacebookModel.ClientSecret", "fb-secret"),
                ("SettingModels.FacebookModel.PostSource", "10"), ("SettingModels.FacebookModel.PageName", "store.owner"), ("save", ""));

            Assert.Contains("Thank you for 1000 orders!", await _store.Get("/"));
        }

        /// <summary>
        /// Besides sign-in, the store's Instagram Deauthorize and Delete endpoints must answer 200
        /// to a plain GET.
        /// </summary>
        [Fact]
        public async Task InstagramSignInRefusesWrongSecretThenReadsMedia()
        {
            var wrong = await _store.CreateNetwork("Instagram", "ig-app", "not-the-secret");
            var right = await _store.CreateNetwork("Instagram", "ig-app", "ig-secret");

            Assert.Contains("Invalid client secret", await _store.Authorize(wrong));
            Assert.Contains("Authorized", await _store.Authorize(right));
            Assert.Equal(HttpStatusCode.OK, (await _store.Client.GetAsync("/Instagram/Deauthorize")).StatusCode);
            Assert.Equal(HttpStatusCode.OK, (await _store.Client.GetAsync("/Instagram/Delete")).StatusCode);
            Assert.Contains("store.owner", await _store.Get($"/Admin/SocialFeedAdmin/GetSocialNetworkProfileLink?socialNetworkId={right}"));
            await _store.CreateFeed(right, "Pictures", "home_page_bottom");
            Assert.Contains("https://www.instagram.com/p/A1/", await _store.Get("/"));
        }

        [Fact]
        public async Task SwitchingOffThePageRedirectsItHomeAndSwitchingOffTheFeedHidesWidgets()
        {
            var network = await _store.SignedInTwitter();
            await _store.CreateFeed(network, "Switched feed", "home_page_bottom");
            // With the page off, /SocialPage leads back to "/"; with the page on but the feed off
            // it leads there as well, and the widgets and header link vanish.
            await _store.SwitchOn(false);
            var pageOff = await _store.Client.GetAsync("/SocialPage");
            await _store.SwitchOn(true, socialFeed: false);
            var feedOff = await _store.Client.GetAsync("/SocialPage");
            var home = await _store.Get("/");
            // Settings are switched back on before any assertion, so a failing assertion does not
            // leave them off for later tests.
            await _store.SwitchOn(true);

            Assert.Equal("/", pageOff.RequestMessage.RequestUri.AbsolutePath);
            Assert.Equal("/", feedOff.RequestMessage.RequestUri.AbsolutePath);
            Assert.DoesNotContain("Switched feed", home);
            Assert.DoesNotContain("/SocialPage", home);
            Assert.Contains("Switched feed", await _store.Get("/"));
        }

        [Fact]
        public async Task FeedListShowsFeedAndDeletingItHidesItAtOnce()
        {
            var network = await _store.SignedInTwitter();
            // Ten feeds come first, so "Deleted feed" is at least the eleventh, and the rows
            // GridRows reads must still include it.
            for (var i = 0; i < 10; i++)
                await _store.CreateFeed(network, $"Listed feed {i}", "home_page_bottom");
            var feed = await _store.CreateFeed(network, "Deleted feed", "home_page_bottom");
            var rows = await _store.GridRows("/Admin/SocialFeedAdmin/List");
            Assert.Contains("Deleted feed", await _store.Get("/"));

            var list = await _store.PressDelete($"/Admin/SocialFeedAdmin/Edit/{feed}");

            Assert.Contains("Deleted feed", rows);
            Assert.Contains("The social feed has been deleted.", list);
            Assert.DoesNotContain("Deleted feed", await _store.Get("/"));
        }

        [Fact]
        public async Task EditingFeedShowsAtOnce()
        {
            var network = await _store.SignedInTwitter();
            var feed = await _store.CreateFeed(network, "Before edit", "home_page_bottom");
            Assert.Contains("Before edit", await _store.Get("/"));

            // 500 posts fails validation; the refused form comes back holding the posted values,
            // not the saved ones.
            var rejected = await _store.Post("/Admin/SocialFeedAdmin/Edit", ("Id", feed.ToString()), ("Name", "Rejected edit"), ("Title", "Rejected edit"),
                ("NumberOfPosts", "500"), ("Published", "true"), ("StoreId", "1"), ("SocialNetworkId", network.ToString()), ("save", ""));
            var saved = await _store.Post("/Admin/SocialFeedAdmin/Edit", ("Id", feed.ToString()), ("Name", "After edit"), ("Title", "After edit"),
                ("NumberOfPosts", "5"), ("Published", "true"), ("StoreId", "1"), ("SocialNetworkId", network.ToString()), ("save", ""));

            var rejectedPage = await rejected.Content.ReadAsStringAsync();
            Assert.Contains("Number of posts exceeds the maximum value.", rejectedPage);
            Assert.Contains("value=\"Rejected edit\"", rejectedPage);
            // A valid save redirects to the List page, so the final URL's last segment is "List".
            Assert.Equal("List", saved.RequestMessage.RequestUri.Segments.Last());
            var home = await _store.Get("/");
            Assert.Contains("After edit", home);
            Assert.DoesNotContain("Before edit", home);
        }
    }
}
