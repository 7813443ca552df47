/*
 * Each test builds or finds objects, steps the engine with Run(seconds) and checks one base
 * behaviour by its visible result: singleton creation and copies, motion under a zero time scale,
 * objects that switch off or remove themselves, the axis setters, a thread waited on from a
 * coroutine, and settings read back after Restart. Several tests set Time.timeScale to 0 to tell
 * components that run on real time from those that run on scaled time.
 */
using System.Collections;
using UnityEngine;
using Xunit;

/// <summary>The base scripts: singletons, the menu's visual components, threads and settings.</summary>
public class BaseComponentTests : GameTest
{
	/// <summary>
	/// Counts init calls, which shows that init runs once even when Instance is read before Awake
	/// or a copy appears.
	/// </summary>
	class Probe : MonoSingleton<Probe>
	{
		public int m_inits;
		protected override void init() { m_inits++; }
	}

	class EarlyReader : MonoBehaviour
	{
		public Probe m_seen;
		void Awake() { m_seen = Probe.Instance; }
	}

	[Fact]
	public void MonoSingletonInitsOnceAndKeepsTheFirst()
	{
		// A reader's Awake reaches Instance before the singleton's own Awake runs.
		var go = new GameObject("Systems");
		// The object stays inactive while both components are added, so neither Awake runs until
		// SetActive(true).
		go.SetActive(false);
		var reader = go.AddComponent<EarlyReader>();
		var probe = go.AddComponent<Probe>();
		go.SetActive(true);
		Assert.Same(probe, reader.m_seen);
		Assert.Equal(1, probe.m_inits);

		var second = new GameObject("Second").AddComponent<Probe>();
		Run(0.1f);
		// Unity's == is true for a destroyed object even though the reference is still held.
		Assert.True(second == null);
		Assert.Same(probe, Probe.Instance);
		Assert.Equal(1, probe.m_inits);
	}

	[Fact]
	public void LoadingIconTurnsOnRealTimeWhilePaused()
	{
		var icon = Find<SelfRotate>("LoadingIcon");
		Run(0.1f);
		float before = icon.transform.eulerAngles.z;
		Time.timeScale = 0f;
		Run(0.5f);
		// At time scale 0, 0.5 real seconds turn the icon 45 degrees, which is 90 degrees per
		// second; % 360 matches the eulerAngles range, so a start of 350 expects 35.
		Assert.Equal((before + 45f) % 360f, icon.transform.eulerAngles.z, 1);
	}

	[Fact]
	public void FireworksGoWhenTheirSparksEnd()
	{
		Assert.Equal(2, GameObject.Find("Fireworks").transform.childCount);
		Run(2.1f);
		Assert.Equal(0, GameObject.Find("Fireworks").transform.childCount);
		Run(3f);
		Assert.Null(GameObject.Find("Fireworks"));
	}

	[Fact]
	public void PooledSparkOnlyDeactivatesAndRestartsOnEnable()
	{
		var go = new GameObject("PooledSpark");
		go.SetActive(false);
		go.AddComponent<ParticleSystem>().duration = 1f;
		go.AddComponent<ParticleTimeAutoDestruct>().OnlyDeactivate = true;
		go.SetActive(true);
		// After 1.1 s the 1 s system has ended and the object is only switched off. Enabled again,
		// its timer restarts, so it is on at 0.5 s and off at 1.1 s.
		Run(1.1f);
		Assert.False(go.activeSelf);
		go.SetActive(true);
		Run(0.5f);
		Assert.True(go.activeSelf);
		Run(0.6f);
		Assert.False(go.activeSelf);
		Assert.True(go != null);
	}

	[Fact]
	public void FlashSwitchesItselfOffAfterItsTimeEachTimeItIsShown()
	{
		var flash = GameObject.Find("Flash");
		Run(2.9f);
		Assert.True(flash.activeSelf);
		Run(0.2f);
		Assert.False(flash.activeSelf);
		flash.SetActive(true);
		Run(3.1f);
		Assert.False(flash.activeSelf);
	}

	[Fact]
	public void WaterTexturesScrollWithScaledTimeAndWrap()
	{
		var background = Find<TextureOffsetControl>("WaterBackground");
		var caustics = Find<TextureOffsetControlAdvanced>("WaterCaustics");
		background.m_offsetSpeed = new Vector2(0.3f, 0f);
		Run(4f);
		// This is Time.time × 0.3 wrapped into [0, 1): at 4.1 s that is 1.23, which reads as 0.23.
		Assert.Equal((Time.time * 0.3f) % 1f, background.GetComponent<Renderer>().material.mainTextureOffset.x, 4);
		Assert.Equal((Time.time * 0.1f) % 1f, caustics.GetComponent<Renderer>().material.mainTextureOffset.y, 4);
		Vector2 held = caustics.GetComponent<Renderer>().material.mainTextureOffset;
		// A second at time scale 0 leaves the caustics still, so they follow scaled time.
		Time.timeScale = 0f;
		Run(1f);
		Assert.Equal(held, caustics.GetComponent<Renderer>().material.mainTextureOffset);
	}

	[Fact]
	public void BubblesMoveWhileTheGameIsPaused()
	{
		var bubbles = Find<ParticleSystem>("Bubbles");
		Run(0.1f);
		float before = bubbles.time;
		Time.timeScale = 0f;
		Run(1f);
		Assert.Equal(before + 1f, bubbles.time, 2);
		// Switched off for a while, they go on from where they were.
		bubbles.gameObject.SetActive(false);
		Run(2f);
		bubbles.gameObject.SetActive(true);
		Run(0.5f);
		// before + 1.5 counts the paused second and the 0.5 s after re-enabling, but not the 2 s
		// spent switched off.
		Assert.Equal(before + 1.5f, bubbles.time, 1);
	}

	[Fact]
	public void WaterSurfaceRipplesFromTheMiddleOnATap()
	{
		var mesh = Find<MeshFilter>("WaterSurface").mesh;
		// A tap leaves vertex 13, midway between 9 and 17, at a y other than 1, while vertices 9
		// and 17 stay at 0.
		Input.Tap();
		Run(0.1f);
		Vector3[] v = mesh.vertices;
		Assert.NotEqual(1f, v[9 + 4].y);
		Assert.Equal(0f, v[9].y);
		Assert.Equal(0f, v[17].y);
	}

	[Fact]
	public void TransformSettersChangeOneAxis()
	{
		var parent = new GameObject("Parent").transform;
		parent.position = new Vector3(10f, 0f, 0f);
		var child = new GameObject("Child").transform;
		child.SetParent(parent, false);
		child.localPosition = new Vector3(1f, 2f, 3f);
		// SetX sets world x: with the parent at x 10, world 0 is local -10, and local y and z are
		// untouched.
		child.SetX(0f);
		Assert.Equal(new Vector3(-10f, 2f, 3f), child.localPosition);
		child.SetLocalXY(5f, 6f);
		Assert.Equal(new Vector3(5f, 6f, 3f), child.localPosition);
		child.SetLocalZ(-1f);
		// SetY also works in world space; world x is the parent's 10 plus local 5, which gives 15.
		child.SetY(7f);
		Assert.Equal(new Vector3(15f, 7f, -1f), child.position);
	}

	class Worker : MonoBehaviour
	{
		public int m_sum;
		public bool m_done;

		public IEnumerator Work()
		{
			// The 50 ms sleep keeps the thread running across several frames.
			var action = new ThreadedAction((a, b) => { System.Threading.Thread.Sleep(50); m_sum = a + b; }, 2, 3);
			action.StartThread();
			yield return StartCoroutine(action.WaitForComplete());
			m_done = true;
		}
	}

	[Fact]
	public void ThreadedActionIsWaitedForFrameByFrame()
	{
		var worker = new GameObject("Worker").AddComponent<Worker>();
		worker.StartCoroutine(worker.Work());
		Assert.False(worker.m_done);
		// The loop runs at most 600 frames, each after a 1 ms real sleep, and stops once m_done is
		// set.
		for (int i = 0; i < 600 && !worker.m_done; i++) { System.Threading.Thread.Sleep(1); Run(EngineHost.FrameTime); }
		Assert.True(worker.m_done);
		Assert.Equal(5, worker.m_sum);
	}

	[Fact]
	public void AdsSettingsComeFromTheShippedAsset()
	{
		BannerData banner = GoogleAdsSettings.getBannerDataByName("Default");
		Assert.Equal("android-banner-default", banner.AdId);
		Assert.Equal(GoogleMobileAds.Api.AdPosition.Bottom, banner.m_bannerPosition);
		Assert.Null(GoogleAdsSettings.getBannerDataByName("Missing"));
		Assert.Null(GoogleAdsSettings.getInterstitialIdByName("Missing"));
		Assert.Equal("android-video", GoogleAdsSettings.getVideoId());
	}

	[Fact]
	public void LoginSettingLastsThroughPrefsAndRefusesOtherVersions()
	{
		var setting = new PFSetting();
		// The setting is saved to prefs, so a new PFSetting after Restart reads back version 0 and
		// the three values, joined with semicolons.
		setting.saveNewSetting("tok", "obj", "fb");
		Restart();
		var loaded = new PFSetting();
		loaded.loadSettingFromPrefs();
		Assert.Equal("0;tok;obj;fb", loaded.getLoginData());

		// Only version 0 with at least four fields is taken: version 1 and a three-field string
		// change nothing, and a fifth field is dropped.
		loaded.setLoginData("1;a;b;c");
		loaded.setLoginData("0;a;b");
		Assert.Equal("0;tok;obj;fb", loaded.getLoginData());
		loaded.setLoginData("0;a;b;c;extra");
		Assert.Equal("0;a;b;c", loaded.getLoginData());
	}
}
