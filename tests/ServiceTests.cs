using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using GoogleMobileAds.Api;
using Notifications;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;
using L = GTXTStorageLoc.ELanguage;
using S = UnityEngine.SystemLanguage;

public class ServiceTests : EngineTest
{
	const float Dt = 1f / 60f;
	/// <summary>
	/// Walks up from the test binaries to the first directory holding stubs; the HTTP server files
	/// and the icon come from there.
	/// </summary>
	static readonly string Repo = FindRepo();
	/// <summary>
	/// Captured before any test edits these globals, so Dispose can put them back.
	/// </summary>
	static readonly string[] Urls = { BrGlobals.AD_SERVER, BrGlobals.MORE_GAME_URL, BrGlobals.MORE_GAME_MD5_URL };
	/// <summary>
	/// xUnit builds a new instance for each test, so each test gets its own temporary directory.
	/// </summary>
	readonly string tmp = Directory.CreateTempSubdirectory("svc").FullName;
	readonly string cache, src;

	public ServiceTests()
	{
		Host.PersistentDataPath = tmp;
		cache = Directory.CreateDirectory(Path.Combine(tmp, "moregame")).FullName;
		src = Directory.CreateDirectory(Path.Combine(tmp, "src")).FullName;
		ResetAds();
		Statics(typeof(AdmobScript), "interSwitchCount", 0);
		Statics(typeof(LocalizationManager), "instance", null);
		Statics(typeof(GTXTStorageLoc), "Instance", null, "languageType", L.en);
		Statics(typeof(MoreGameChecker), "sInited", false, "HasGames", false, "m_MoreGamePath", cache,
			"appleUrl", "file://" + src + "/games.json", "md5Url", "file://" + src + "/games.md5");
		Statics(typeof(MoreGameLoader), "GameList", null, "Instance", null);
		Statics(typeof(DeviceInfo), "androidId", null, "deviceId", null, "androidLanguage", null);
		Statics(typeof(TalkingDataScript), "instance", null);
		Lang.strLoading = null;
		MoreGameIcon.shouldUpdate = RateGameIcon.shouldUpdate = false;
		LocalNotificationService.CancelAll();
		// Ad settings are then read from files under tmp, at the answer path built in
		// AdSettingsFallBackOnBadAnswersThenTheBannerLoads.
		BrGlobals.AD_SERVER = "file://" + tmp;
	}

	public override void Dispose()
	{
		base.Dispose();
		(BrGlobals.AD_SERVER, BrGlobals.MORE_GAME_URL, BrGlobals.MORE_GAME_MD5_URL) = (Urls[0], Urls[1], Urls[2]);
		Directory.Delete(tmp, true);
	}

	static string FindRepo()
	{
		string dir = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(dir, "stubs"))) dir = Path.GetDirectoryName(dir);
		return dir;
	}

	static void Statics(Type type, params object[] pairs)
	{
		// pairs alternates a field name and its value, each applied with SetStatic.
		for (int i = 0; i < pairs.Length; i += 2)
			SetStatic(type, (string)pairs[i], pairs[i + 1]);
	}

	static void ResetAds()
	{
		// These are the defaults that a rejected settings answer falls back to, as the code 1 row
		// of the fallback test expects.
		Statics(typeof(AdmobScript), "bStartGetAdBarChance", false, "Instance", null, "localAdBarChance", 20, "localAdInterChance", 85,
			"s_noAdCount", 3, "opAdMode", OpAdMode.Admob);
	}

	/// <summary>stubs/server on a free port.</summary>
	sealed class Server : IDisposable
	{
		readonly Process process;
		public readonly string Url;

		/// <summary>
		/// Binding a listener to port 0 gets a free port from the system, which is released so
		/// python3's http.server can take it on loopback. The constructor then tries to connect
		/// every 20 ms, up to 200 tries, until the server accepts.
		/// </summary>
		public Server()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			process = Process.Start(new ProcessStartInfo("python3", new[] { "-m", "http.server", port.ToString(), "--bind", "127.0.0.1",
				"--directory", Path.Combine(Repo, "stubs", "server") }) { RedirectStandardError = true, RedirectStandardOutput = true });
			Url = "http://127.0.0.1:" + port;
			for (int i = 0; i < 200; i++)
			{
				try { using (new TcpClient("127.0.0.1", port)) return; }
				catch (SocketException) { System.Threading.Thread.Sleep(20); }
			}
		}

		/// <summary>
		/// Kills the server process and waits for it to exit before releasing it.
		/// </summary>
		public void Dispose() { process.Kill(); process.WaitForExit(); process.Dispose(); }
	}

	/// <summary>
	/// Set writes a private instance field and Ad reads a private static field of AdmobScript, both
	/// by name.
	/// </summary>
	static void Set(object target, string field, object value) => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	static T Ad<T>(string field) => (T)typeof(AdmobScript).GetField(field, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);

	/// <summary>
	/// Sets the ad statics first, then creates the component and steps one frame so its start-up
	/// has run before the caller uses it.
	/// </summary>
	static AdmobScript StartAds(int interChance = 100)
	{
		Statics(typeof(AdmobScript), "bStartGetAdBarChance", true, "localAdInterChance", interChance);
		var ads = new GameObject("Ads").AddComponent<AdmobScript>();
		Host.Step(Dt);
		return ads;
	}

	[Fact]
	public void LabelsShowTheLanguagesTextLangFillsStatusOnce()
	{
		// German is chosen before the first frame so the labels load German text.
		Host.Language = S.German;
		var go = new GameObject("Labels", typeof(RectTransform));
		go.AddComponent<Text>();
		go.AddComponent<GUIText>();
		go.AddComponent<Lang>().locID = "con_failed";
		go.AddComponent<LangGuiText>().locID = "upl_fail";
		var mesh = go.AddComponent<LangTextMesh>();
		mesh.locID = "loading";
		mesh.textMesh = go.AddComponent<TextMesh>();
		// One frame lets each label component fill its own target: Text, GUIText or TextMesh.
		Host.Step(Dt);
		Assert.Equal(L.de, GTXTStorageLoc.GetLanguage());
		Func<string, string> get = id => GTXTStorageLoc.Instance.Get(id);
		// Lang also fills the static status strings such as strLoading and strUploadComplete.
		Assert.Equal((get("con_failed"), get("upl_fail"), get("loading"), get("loading"), get("upl_comp")),
			(go.GetComponent<Text>().text, go.GetComponent<GUIText>().text, mesh.textMesh.text, Lang.strLoading, Lang.strUploadComplete));
		Assert.NotEqual("con_failed", go.GetComponent<Text>().text);
		// A preset status string survives a second Lang, so those statics are filled only once.
		Lang.strUploading = "kept";
		var second = new GameObject("Second", typeof(RectTransform));
		second.AddComponent<Text>();
		second.AddComponent<Lang>().locID = "title";
		Host.Step(Dt);
		Assert.Equal((get("title"), "kept"), (second.GetComponent<Text>().text, Lang.strUploading));

		// Reloading storage in English does not rewrite labels already filled in German.
		Host.Language = S.English;
		SetStatic(typeof(LocalizationManager), "instance", null);
		LocalizationManager.GetInstance().LoadStorage();
		Assert.NotEqual(go.GetComponent<Text>().text, get("con_failed"));
	}

	[Fact]
	public void GetFormatsBreaksLinesAnswersUnknownIdsKeepsFirstDuplicate()
	{
		LocalizationManager.GetInstance().LoadStorage();
		string lines = GTXTStorageLoc.Instance.Get("notify_day_4");
		// A literal \n in the stored text becomes a real newline.
		Assert.True(lines.Contains('\n') && !lines.Contains("\\n"), lines);
		// An unknown id comes back as the id itself.
		Assert.Equal("no_such_id", GTXTStorageLoc.Instance.Get("no_such_id"));
		var store = new GTXTStorageLoc();
		// Two rows share id a: only the first is kept, its {0} and {1} are filled from the
		// arguments and its \n becomes a newline.
		store.TxtComplete(new List<g.txt.TxtRow> { new g.txt.TXTFactory.TXTloc { id = "a", val = "Run {0}m\\n{1}!" }, new g.txt.TXTFactory.TXTloc { id = "a", val = "second" } });
		Assert.Equal("Run 120m\nagain!", store.Get("a", 120, "again"));

		// a file with an empty line and a line without a tab keeps the rows around them
		using (var file = File.Create(Path.Combine(tmp, "rows.xtxt")))
		{
			// Two zero bytes come before the gzip stream, in the file layout that Load reads here.
			file.Write(new byte[2]);
			using var zip = new System.IO.Compression.GZipStream(file, System.IO.Compression.CompressionMode.Compress);
			zip.Write(System.Text.Encoding.UTF8.GetBytes("id\tval\nfirst\tOne\n\norphan\nlast\tTwo\n"));
		}
		var rows = new GTXTStorageLoc();
		g.txt.TXTFactory.Load(Path.Combine(tmp, "rows.xtxt"), rows, new g.txt.TXTFactory.TXTloc());
		// The id and val header, the empty line and the tab-less orphan line give no rows, while
		// first and last still load.
		Assert.Equal(new[] { "first", "last" }, rows.mDataDic.Keys);
		Assert.Equal("Two", rows.Get("last"));
	}

	[Fact]
	public void SystemLanguagesMapToShippedFilesHoldingEveryId()
	{
		// The first six are UI ids; i from 1 to 8 gives notify_day_1 to 4 and then notify_rt_1 to
		// 4, as (i - 1) % 4 + 1 wraps, so i = 6 gives notify_rt_2.
		var ids = "loading con_failed upl_ing upl_fail upl_comp title".Split(' ').Concat(Enumerable.Range(1, 8).Select(i => (i > 4 ? "notify_rt_" : "notify_day_") + ((i - 1) % 4 + 1)));
		var seen = new HashSet<string>();
		foreach (var (system, game) in new[] { (S.English, L.en), (S.Chinese, L.zh), (S.ChineseTraditional, L.zh_tw), (S.Japanese, L.jp),
			(S.Korean, L.ko), (S.French, L.fr), (S.Russian, L.ru), (S.German, L.de), (S.Arabic, L.ar), (S.Spanish, L.en) })
		{
			Host.Language = system;
			// The manager singleton is cleared so each language loads afresh.
			SetStatic(typeof(LocalizationManager), "instance", null);
			LocalizationManager.GetInstance().LoadStorage();
			Assert.Equal(game, GTXTStorageLoc.GetLanguage());
			Assert.All(ids, id => Assert.True(GTXTStorageLoc.Instance.mDataDic.ContainsKey(id), game + " lacks " + id));
			seen.Add(GTXTStorageLoc.Instance.Get("loading"));
		}
		// Ten languages give nine distinct loading texts because Spanish repeats English.
		Assert.Equal(9, seen.Count);
	}

	[Fact]
	public void DeviceInfoAnswersOffAndOnAndroid()
	{
		// Off Android the device id is android, package name and native key are empty and the
		// language is the string null.
		Assert.Equal(("android", "", "", "null"), (DeviceInfo.GetDeviceId(), DeviceInfo.GetPackageName(), DeviceInfo.GetNativeKey(), DeviceInfo.GetAndroidLanguage()));
		// Cached values are cleared so the Android branch computes them again.
		Statics(typeof(DeviceInfo), "androidId", null, "deviceId", null, "androidLanguage", null);
		Host.Platform = RuntimePlatform.Android;
		Host.Language = S.French;
		Assert.Equal(("com.velnolia.tunnelrush", "fr"), (DeviceInfo.GetPackageName(), DeviceInfo.GetAndroidLanguage()));
		// On Android the device id is 16 lowercase hex digits and equals the Android id.
		Assert.Matches("^[0-9a-f]{16}$", DeviceInfo.GetDeviceId());
		Assert.Equal(DeviceInfo.GetAndroidId(), DeviceInfo.GetDeviceId());
	}

	[Fact]
	public void AdsStartOnceAndTakeTheServersSettings()
	{
		using var server = new Server();
		BrGlobals.AD_SERVER = server.Url;
		// Values unlike the server's are set first so its answer can be seen replacing them.
		Statics(typeof(AdmobScript), "opAdMode", OpAdMode.AmazonAd, "s_noAdCount", 9, "localAdInterChance", 1);
		var ads = new GameObject("Ads").AddComponent<AdmobScript>();
		Host.Step(Dt);
		var twin = new GameObject("Twin", typeof(AdmobScript));
		Host.Step(Dt);
		// The second AdmobScript destroys itself, which twin == null detects through Unity's
		// comparison for destroyed objects; the first stays Instance.
		Assert.Equal((true, ads, true), (twin == null, AdmobScript.Instance, MobileAds.Initialized));
		// Start-up adds Unity Ads on the same object and an Amazon child.
		Assert.True(ads.GetComponent<OpUnityAds>() && ads.transform.Find("Amazon").GetComponent<AmazonAdScript>());
		// Start-up loads one interstitial and one rewarded video.
		Assert.Equal((1, 1), (InterstitialAd.LoadCount, RewardBasedVideoAd.LoadCount));
		// The settings request runs over HTTP, so the saved mode is polled for up to 5000 ms.
		Assert.True(WaitFor(() => PlayerPrefs.HasKey("opAdMode"), 5000));
		Assert.Equal((20, 85, 3, 0), (PlayerPrefs.GetInt("showAdBar"), PlayerPrefs.GetInt("showInterstitial"), PlayerPrefs.GetInt("noAdCount"), PlayerPrefs.GetInt("opAdMode")));
		Assert.Equal((3, OpAdMode.Admob, 85), (AdmobScript.s_noAdCount, Ad<OpAdMode>("opAdMode"), Ad<int>("localAdInterChance")));
	}

	[Fact]
	public void AdSettingsFallBackOnBadAnswersThenTheBannerLoads()
	{
		// With AD_SERVER a file URL, the settings request reads a file named after the full query
		// under tmp/ad.
		string answer = Path.Combine(tmp, "ad", "show.php?game=" + BrGlobals.GameTitle + "&ver=" + BrGlobals.version);
		Directory.CreateDirectory(Path.GetDirectoryName(answer));
		// No answer and an answer missing fields both keep the saved prefs; code 1 falls back to
		// the built-in defaults; a complete answer sets 60, 0 and AdmobOnly for opAdMode 1, with
		// the bar chance ending at 0, which is also saved. A banners value of -1 skips the banner
		// check.
		foreach (var (json, bar, inter, count, mode, banners) in new (string, int, int, int, OpAdMode, int)[] {
			(null, 100, 40, 7, OpAdMode.Admob, 1),
			("{'code':0,'data':{'showAdBar':50}}", 100, 40, 7, OpAdMode.Admob, 1),
			("{'code':1}", 20, 85, 3, OpAdMode.Admob, -1),
			("{'code':0,'data':{'showAdBar':100,'showInterstitial':60,'noAdCount':0,'opAdMode':1}}", 0, 60, 0, OpAdMode.AdmobOnly, -1) })
		{
			// Host.Reset clears engine state, so the data path and ad statics are set again each
			// round.
			Host.Reset();
			Host.PersistentDataPath = tmp;
			ResetAds();
			// Saved prefs differ from the defaults so each row shows which source won.
			PlayerPrefs.SetInt("showAdBar", 100);
			PlayerPrefs.SetInt("showInterstitial", 40);
			PlayerPrefs.SetInt("noAdCount", 7);
			if (json == null) File.Delete(answer); else File.WriteAllText(answer, json);
			new GameObject("Ads").AddComponent<AdmobScript>();
			Host.Run(0.1f);
			Assert.Equal((bar, inter, count, mode), (Ad<int>("localAdBarChance"), Ad<int>("localAdInterChance"), AdmobScript.s_noAdCount, Ad<OpAdMode>("opAdMode")));
			if (banners >= 0) Assert.Equal(banners, BannerView.LoadCount);
			if (json != null && json.Contains("noAdCount")) Assert.Equal(bar, PlayerPrefs.GetInt("showAdBar"));
		}
	}

	[Fact]
	public void ShowAdTriesNetworksInTurnOtherModesOne()
	{
		// On Android, Amazon loads as a third network.
		Host.Platform = RuntimePlatform.Android;
		var ads = StartAds();
		var amazon = ads.GetComponentInChildren<AmazonAdScript>();
		Assert.True(RunUntil(amazon.IsAdVisible, 0.2f));
		// Admob's interstitial goes first; once it is cleared, Unity's video placement is used.
		ads.ShowAd();
		Assert.Equal((1, 0), (InterstitialAd.ShowCount, Advertisement.ShowCount));
		Set(ads, "interstitialAd", null);
		ads.ShowAd();
		Assert.Equal((1, 1, "video"), (InterstitialAd.ShowCount, Advertisement.ShowCount, Advertisement.LastPlacementId));
		Set(ads, "interstitialAd", null);
		Advertisement.Reset();
		// With Unity reset as well, Amazon's ad is shown and is gone after a frame.
		ads.ShowAd();
		Host.Step(Dt);
		Assert.False(amazon.IsAdVisible());
		Advertisement.Initialize("game", false);
		SetStatic(typeof(AdmobScript), "opAdMode", OpAdMode.UnityAdOnly);
		ads.ShowAd();
		// In UnityAdOnly mode Admob is not tried, so the interstitial count stays 1.
		Assert.Equal((1, 1), (InterstitialAd.ShowCount, Advertisement.ShowCount));
		SetStatic(typeof(AdmobScript), "opAdMode", OpAdMode.AdmobOnly);
		Set(ads, "interstitialAd", null);
		int loads = InterstitialAd.LoadCount;
		// In AdmobOnly mode, with no interstitial ready, a new interstitial load starts instead of
		// a fallback.
		ads.ShowAd();
		Assert.Equal((1, 1, loads + 1), (InterstitialAd.ShowCount, Advertisement.ShowCount, InterstitialAd.LoadCount));
	}

	[Fact]
	public void DelayedShowAdShowsOnceAndANewCallMovesIt()
	{
		StartAds();
		AdmobScript.ShowAdAfterDelay(2f);
		Host.Run(1f);
		// The second call at 1 s moves the due time to 3 s: nothing at 2.9 s, one show by 3.1 s
		// and no more afterwards.
		AdmobScript.ShowAdAfterDelay(2f);
		Host.Run(1.9f);
		int early = InterstitialAd.ShowCount;
		Host.Run(0.2f);
		int due = InterstitialAd.ShowCount;
		Host.Run(5f);
		Assert.Equal((0, 1, 1), (early, due, InterstitialAd.ShowCount));
	}

	[Fact]
	public void RewardedAdReportsTheRewardFallsBackToUnityThenTheBubble()
	{
		StartAds();
		var results = new List<bool>();
		// The Admob video reports true; the next call goes to Unity, whose skipped result reports
		// false; with ads failing the third call reports nothing and shows the bubble.
		AdmobScript.ShowRewardedAd(results.Add);
		Advertisement.NextResult = ShowResult.Skipped;
		AdmobScript.ShowRewardedAd(results.Add);
		Host.AdsFail = true;
		AdmobScript.ShowRewardedAd(results.Add);
		Assert.Equal(new[] { true, false }, results);
		Assert.Equal((1, 1, "rewardedVideo"), (RewardBasedVideoAd.ShowCount, Advertisement.ShowCount, Advertisement.LastPlacementId));
		Assert.Equal("VIDEO IS NOT READY!", GameObject.Find("Bubble").GetComponent<Text>().text);
	}

	[Fact]
	public void WithFallbackPlaysTheVideoOnAPassingRollElseDelaysAnAd()
	{
		var ads = StartAds(200);
		var results = new List<bool>();
		// At chance 200 the roll passes and the video plays; at -10 it fails, giving no callback
		// or video and leaving a delayed interstitial pending.
		AdmobScript.ShowRewardedAdWithFallback(1f, results.Add);
		Assert.Equal(new[] { true }, results);
		SetStatic(typeof(AdmobScript), "localAdInterChance", -10);
		AdmobScript.ShowRewardedAdWithFallback(1f, results.Add);
		Assert.Equal((1, 1), (results.Count, RewardBasedVideoAd.ShowCount));
		Assert.True(Field<bool>(ads, "bDelayedShowPending"));
	}

	[Fact]
	public void CountAndPrepareAdPreparesOnEveryFourthCall()
	{
		StartAds();
		Host.AdsFail = true;
		int before = RewardBasedVideoAd.LoadCount;
		// With an argument of 3 a rewarded load starts on calls 4 and 8.
		Assert.Equal(new[] { 0, 0, 0, 1, 1, 1, 1, 2 }, Enumerable.Range(0, 8).Select(_ =>
		{
			AdmobScript.CountAndPrepareAd(3);
			return RewardBasedVideoAd.LoadCount - before;
		}));
	}

	[Fact]
	public void FailedLoadsRetry10TimesEvery30sClosedVideoReloadsAfter10s()
	{
		Host.AdsFail = true;
		// Bar chance 100 makes the banner load as well, so all three ad kinds fail together.
		SetStatic(typeof(AdmobScript), "localAdBarChance", 100);
		var ads = new GameObject("Ads").AddComponent<AdmobScript>();
		// Each kind fails once at start, retries after 30 s (two loads by 32 s) and stops after 10
		// retries, 11 loads in all, by 432 s; Run steps 0.5 s at a time.
		Assert.Equal(new[] { (1, 1, 1), (2, 2, 2), (11, 11, 11) }, new[] { 29f, 3f, 400f }.Select(seconds =>
		{
			Host.Run(seconds, 0.5f);
			return (BannerView.LoadCount, InterstitialAd.LoadCount, RewardBasedVideoAd.LoadCount);
		}).ToArray());
		Host.AdsFail = false;
		// Once loads succeed, PrepareAd brings the rewarded count to 12; after the shown video
		// closes, a reload comes between 9.5 s and 10.5 s later, making 13.
		ads.PrepareAd();
		AdmobScript.ShowRewardedAd(null);
		Assert.Equal(1, RewardBasedVideoAd.ShowCount);
		Host.Run(9.5f, 0.5f);
		int before = RewardBasedVideoAd.LoadCount;
		Host.Run(1f, 0.5f);
		Assert.Equal((12, 13), (before, RewardBasedVideoAd.LoadCount));
	}

	[Fact]
	public void OpUnityAdsRewardsOnlyFinishedAndIsSilentWhenNotReady()
	{
		var unity = new GameObject("Unity").AddComponent<OpUnityAds>();
		var results = new List<string>();
		OpUnityAds.OpUnityAdsCallback report = (ok, msg) => results.Add(ok + msg);
		// Before its first frame Unity Ads is not ready, so the call returns false and reports
		// nothing.
		Assert.False(unity.ShowRewardedVideo(report));
		Host.Step(Dt);
		Assert.True(unity.ShowRewardedVideo(report));
		// Only a finished ad reports true; a skipped one reports false with its result name.
		Advertisement.NextResult = ShowResult.Skipped;
		unity.ShowRewardedVideo(report);
		Assert.Equal(new[] { "TrueFinished", "FalseSkipped" }, results);
	}

	[Fact]
	public void AmazonLoadsReloadsAfterCloseStopsAfterSixFailures()
	{
		Host.Platform = RuntimePlatform.Android;
		var amazon = new GameObject("Ad").AddComponent<AmazonAdScript>();
		// On Android the ad loads within 0.2 s, hides once shown and then loads again.
		Assert.True(RunUntil(amazon.IsAdVisible, 0.2f));
		amazon.TriggerShowAd();
		Host.Step(Dt);
		Assert.False(amazon.IsAdVisible());
		Assert.True(RunUntil(amazon.IsAdVisible, 0.2f));
		Host.AdsFail = true;
		// With loads failing, OnLoad retries six times within a second and then stops, leaving no
		// ad.
		amazon.OnLoad();
		Host.Run(1f);
		Assert.Equal((6, false), (Field<int>(amazon, "_retryLoadCount"), amazon.IsAdVisible()));
	}

	/// <summary>
	/// Starts inactive so a test can tell whether code switched it on.
	/// </summary>
	static GameObject Hidden(string name)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// A game entry with English and Chinese titles and descriptions, store id 42 and an icon URL.
	/// </summary>
	static Dictionary<string, string> Game(string id, string status, string icon)
	{
		return new Dictionary<string, string> { { "id", id }, { "status", status }, { "title_en", id + " en" }, { "title_zh", id + " zh" },
			{ "desc_en", id + " is fun" }, { "desc_zh", id + " 好玩" }, { "apple_id", "42" }, { "icon", icon } };
	}

	/// <summary>
	/// Copies the stub icon into src under a new name and returns its file URL, so each game has
	/// its own icon file.
	/// </summary>
	string Icon(string name)
	{
		string path = Path.Combine(src, name + ".png");
		File.Copy(Path.Combine(Repo, "stubs", "server", "moregame", "icons", "skyhopper.png"), path, true);
		return "file://" + path;
	}

	/// <summary>
	/// Builds an item under parent with fresh Text and RawImage components in its slots.
	/// </summary>
	static GameInfoItemScript Item(Transform parent)
	{
		var go = new GameObject("Item", typeof(RectTransform));
		go.transform.SetParent(parent, false);
		var item = go.AddComponent<GameInfoItemScript>();
		item.m_Title = new GameObject("Title", typeof(RectTransform)).AddComponent<Text>();
		item.m_Desc = new GameObject("Desc", typeof(RectTransform)).AddComponent<Text>();
		item.m_RawImage = new GameObject("Icon", typeof(RectTransform)).AddComponent<RawImage>();
		return item;
	}

	[Fact]
	public void MoreGamesComeFromTheServerAndShowTheButtons()
	{
		using var server = new Server();
		BrGlobals.MORE_GAME_URL = server.Url + "/moregame/games.json";
		BrGlobals.MORE_GAME_MD5_URL = server.Url + "/moregame/games.md5";
		Statics(typeof(MoreGameChecker), "appleUrl", BrGlobals.MORE_GAME_URL, "md5Url", BrGlobals.MORE_GAME_MD5_URL);
		var button = Hidden("MoreButton");
		var go = new GameObject("MoreGames");
		go.AddComponent<MoreGameChecker>();
		go.AddComponent<MoreGameLoader>();
		go.AddComponent<MoreGameObserver>().moreButtons = new[] { button };
		// The checker downloads in the background, so HasGames is polled for up to 5000 ms.
		Assert.True(WaitFor(() => MoreGameChecker.HasGames, 5000));
		string served = Path.Combine(Repo, "stubs", "server", "moregame");
		// The md5 and the list are cached exactly as served.
		Assert.Equal(File.ReadAllText(Path.Combine(served, "games.md5")), File.ReadAllText(Path.Combine(cache, "games.md5")));
		Assert.Equal(File.ReadAllText(Path.Combine(served, "games.json")), File.ReadAllText(MoreGameChecker.GetAppleLocalPath()));
		// The observer's button is shown within the loader's 3 s poll.
		Host.Run(3.1f);
		Assert.True(button.activeSelf);
		Assert.Equal("Sky Hopper", MoreGameLoader.GameList[1]["title_en"]);
	}

	[Fact]
	public void CheckerSkipsSameMd5AndKeepsTheCachedListOnFailures()
	{
		string list = Path.Combine(cache, "games.json"), hash = Path.Combine(cache, "games.md5");
		string srcList = Path.Combine(src, "games.json"), srcHash = Path.Combine(src, "games.md5");
		foreach (var (path, text) in new[] { (list, "old"), (hash, "abc"), (srcHash, "abc"), (srcList, "new") })
			File.WriteAllText(path, text);
		// Clears sInited and HasGames so each call runs a fresh checker from the start.
		bool Check()
		{
			SetStatic(typeof(MoreGameChecker), "sInited", false);
			MoreGameChecker.HasGames = false;
			new GameObject("Checker").AddComponent<MoreGameChecker>();
			Host.Run(0.1f);
			return MoreGameChecker.HasGames;
		}
		// The server hash matches the cached one, so the list is not fetched and the old list
		// stays.
		Assert.True(Check());
		Assert.Equal("old", File.ReadAllText(list));
		// A new hash with no list to fetch keeps the old list and also the old hash.
		File.WriteAllText(srcHash, "def");
		File.Delete(srcList);
		Assert.True(Check());
		Assert.Equal(("old", "abc"), (File.ReadAllText(list), File.ReadAllText(hash)));
		// With no server hash, a cached list still counts as having games; once that list is gone,
		// HasGames is false.
		File.Delete(srcHash);
		Assert.True(Check());
		File.Delete(list);
		Assert.False(Check());
	}

	[Fact]
	public void LoaderPollsEvery3sAndShowsOnlyRegisteredButtons()
	{
		File.WriteAllText(Path.Combine(cache, "games.json"), "[{'id':'A','status':'1'},{'id':'B','status':'1'}]");
		GameObject kept = Hidden("Kept"), dropped = Hidden("Dropped");
		new GameObject("Loader").AddComponent<MoreGameLoader>();
		new GameObject("O1").AddComponent<MoreGameObserver>().moreButtons = new[] { kept };
		var o2 = new GameObject("O2").AddComponent<MoreGameObserver>();
		o2.moreButtons = new[] { dropped };
		Host.Run(1f);
		// O2 is destroyed before the list is read, so its button is never switched on.
		UnityEngine.Object.Destroy(o2.gameObject);
		MoreGameChecker.HasGames = true;
		// HasGames turns true at 1 s but the list is read only on the 3 s poll, so it is still
		// null at 2.5 s and loaded by 3.5 s.
		Host.Run(1.5f);
		Assert.Null(MoreGameLoader.GameList);
		Host.Run(1f);
		Assert.Equal((2, true, false), (MoreGameLoader.GameList.Count, kept.activeSelf, dropped.activeSelf));
	}

	[Fact]
	public void GameInfoPageFillsSlotsWithOtherLiveGamesFreesIcons()
	{
		// The list holds the game itself, live game A, B with status 0 and live C.
		MoreGameLoader.GameList = new List<Dictionary<string, string>> { Game(BrGlobals.GameTitle, "1", Icon("self")),
			Game("A", "1", Icon("a")), Game("B", "0", Icon("b")), Game("C", "1", Icon("c")) };
		var page = Hidden("Page");
		var info = page.AddComponent<GameInfoPage>();
		info.m_Items = new[] { Item(page.transform), Item(page.transform), Item(page.transform) };
		page.SetActive(true);
		Host.Run(0.1f);
		// Only other live games fill the slots, in order, and the unused third slot is hidden.
		Assert.Equal(new[] { "A en", "C en" }, info.m_Items.Take(2).Select(i => i.m_Title.text));
		Assert.Equal(new[] { true, true, false }, info.m_Items.Select(i => i.gameObject.activeSelf));
		Texture icon = info.m_Items[0].m_RawImage.texture;
		Assert.Equal(8, icon.width);
		// On disable, loaded icons are destroyed and cleared, while a texture named null_game is
		// left in place.
		info.m_Items[1].m_RawImage.texture = new Texture2D(1, 1) { name = "null_game" };
		page.SetActive(false);
		Host.Step(Dt);
		Assert.Equal((true, null, "null_game"), (icon == null, info.m_Items[0].m_RawImage.texture, info.m_Items[1].m_RawImage.texture.name));
	}

	[Fact]
	public void GameInfoItemUsesTheLanguageCachesTheIconOpensTheStore()
	{
		var game = Game("A", "1", Icon("a"));
		var item = Item(null);
		// In Chinese the item shows the zh texts, the store link uses the cn region and the icon
		// is saved to the cache.
		Host.Language = S.Chinese;
		GTXTStorageLoc.InitLanguage();
		item.Populate(game);
		Host.Step(Dt);
		item.View();
		Assert.Equal(("A zh", "A 好玩", "https://itunes.apple.com/cn/app/id42"), (item.m_Title.text, item.m_Desc.text, Application.lastOpenedURL));
		Assert.True(File.Exists(Path.Combine(cache, "a.png")));
		// With the source icon deleted, the English view still gets a texture, which here can only
		// come from the cache, and its link uses the us region.
		File.Delete(Path.Combine(src, "a.png"));
		item.m_RawImage.texture = null;
		Host.Language = S.English;
		GTXTStorageLoc.InitLanguage();
		item.Populate(game);
		Host.Step(Dt);
		item.View();
		Assert.Equal(("A en", "https://itunes.apple.com/us/app/id42"), (item.m_Title.text, Application.lastOpenedURL));
		Assert.NotNull(item.m_RawImage.texture);
	}

	[Fact]
	public void IconsHideWhenTheirFlagIsOneAndRecheckOnRequest()
	{
		// rate_game_icon 1 is set before the first frame, so Rate hides; more_game_icon 2 leaves
		// More shown.
		PlayerPrefs.SetInt("rate_game_icon", 1);
		GameObject more = new GameObject("More", typeof(MoreGameIcon)), rate = new GameObject("Rate", typeof(RateGameIcon));
		PlayerPrefs.SetInt("more_game_icon", 2);
		Host.Step(Dt);
		Assert.Equal((true, false), (more.activeSelf, rate.activeSelf));
		// Changing the flag to 1 has no effect until shouldUpdate asks for a recheck.
		PlayerPrefs.SetInt("more_game_icon", 1);
		Host.Step(Dt);
		Assert.True(more.activeSelf);
		MoreGameIcon.shouldUpdate = true;
		Host.Step(Dt);
		Assert.False(more.activeSelf);
	}

	[Fact]
	public void NotificationsQueueOnBackgroundAndCancelOnReturn()
	{
		// This earlier notification is cleared when the script starts.
		LocalNotificationService.Schedule("old", "old", DateTime.Now, false);
		new GameObject("Notifications").AddComponent<NotificationsScript>();
		Host.Step(Dt);
		Assert.Empty(LocalNotificationService.Pending);
		DateTime now = DateTime.Now;
		// Going to the background queues a one-off notify_rt message about 5 minutes ahead and a
		// daily notify_day message at 21:00 within the next day, both titled with the title text.
		Host.ApplicationPause(true);
		var queued = LocalNotificationService.Pending;
		Assert.Equal(2, queued.Count);
		Assert.All(queued, n => Assert.Equal(GTXTStorageLoc.Instance.Get("title"), n.Title));
		Assert.Contains(queued[0].Message, Enumerable.Range(1, 4).Select(i => GTXTStorageLoc.Instance.Get("notify_rt_" + i)));
		Assert.InRange((queued[0].FireTime - now).TotalSeconds, 299, 305);
		Assert.Contains(queued[1].Message, Enumerable.Range(1, 4).Select(i => GTXTStorageLoc.Instance.Get("notify_day_" + i)));
		Assert.Equal((21, 0, false, true), (queued[1].FireTime.Hour, queued[1].FireTime.Minute, queued[0].RepeatDaily, queued[1].RepeatDaily));
		Assert.InRange(queued[1].FireTime, now, now.AddDays(1));
		// Returning to the foreground cancels both.
		Host.ApplicationPause(false);
		Assert.Empty(LocalNotificationService.Pending);
	}

	[Fact]
	public void ScheduleAtHourMovesAPassedHourToTomorrow()
	{
		DateTime now = DateTime.Now;
		// An hour that has already started counts as passed and moves to tomorrow; the later case
		// at 23 runs only while the current hour is below 23.
		NotificationsScript.ScheduleAtHour("past", now.Hour, false);
		Assert.Equal(now.Date.AddDays(1).AddHours(now.Hour), LocalNotificationService.Pending[0].FireTime);
		if (now.Hour < 23)
		{
			NotificationsScript.ScheduleAtHour("later", 23, false);
			Assert.Equal(now.Date.AddHours(23), LocalNotificationService.Pending[1].FireTime);
		}
	}

	[Fact]
	public void TalkingDataStartsOnceAndEndsWithTheFirstInstance()
	{
		var first = new GameObject("TalkingData");
		first.AddComponent<TalkingDataScript>().productId = "PRODUCT";
		Host.Step(Dt);
		// The first instance starts a session with its product id, channel Google and the device
		// id as account.
		Assert.Equal((true, "PRODUCT", "Google", TalkingDataGA.GetDeviceId()), (TalkingDataGA.IsSessionStarted, TalkingDataGA.AppId, TalkingDataGA.ChannelId, TalkingDataGA.AccountId));
		var second = new GameObject("TalkingData2");
		second.AddComponent<TalkingDataScript>().productId = "OTHER";
		Host.Step(Dt);
		// A second instance destroys itself without starting another session or changing the app
		// id.
		Assert.True(second == null);
		Assert.Equal((true, 1, "PRODUCT"), (TalkingDataGA.IsSessionStarted, TalkingDataGA.SessionCount, TalkingDataGA.AppId));
		// Destroying the first instance ends the session.
		UnityEngine.Object.Destroy(first);
		Host.Step(Dt);
		Assert.False(TalkingDataGA.IsSessionStarted);
	}
}
