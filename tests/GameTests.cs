/*
 * Drives the tunnel-runner game end to end through its built scene. Most tests build it with
 * TunnelRushScene.Build and step the host one frame, then press menu buttons, set host input and
 * run game time forward. They check state on GameManager, MenuControl, the player and UI
 * components found under the Canvas by path. Static state such as GameManager.Difficulty,
 * RecordDistance and Time.timeScale is set and read directly. Collisions are staged with BoxAhead,
 * which parents a box collider to the player, and private fields are read by name through Field.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VelnoLia.SimpleTween;
using VelnoLia.TunnelRush;
using Xunit;

/// <summary>
/// The game's jobs, driven through the same scene that the start builds.
/// </summary>
public class GameTests : EngineTest
{
	private TunnelRushScene scene;

	/// <summary>
	/// adsFail goes to Host.AdsFail, which the stub Amazon plugin reads each time it loads an ad.
	/// The single 1/60 s step runs the new scene's first frame before any assertion.
	/// </summary>
	private void Build(bool adsFail = false)
	{
		Host.AdsFail = adsFail;
		scene = TunnelRushScene.Build();
		Host.Step(1f / 60f);
	}

	/// <summary>
	/// Program.Press reports whether a button of that name could be pressed. On failure the message
	/// names the screen that was open.
	/// </summary>
	private static void Press(string button)
	{
		Assert.True(Program.Press(button), "no " + button + " on " + MenuControl.CurrentScreen);
	}

	/// <summary>
	/// Null when no screen is open, as after MenuControl.CloseAll.
	/// </summary>
	private static string Screen { get { return MenuControl.CurrentScreen != null ? MenuControl.CurrentScreen.name : null; } }

	/// <summary>
	/// The stub Transform.Find walks inactive children, so hidden screens can be inspected. A wrong
	/// path gives null from Find and then a NullReferenceException here.
	/// </summary>
	private static T Find<T>(string path) where T : Component
	{
		return GameObject.Find("Canvas").transform.Find(path).GetComponent<T>();
	}

	/// <summary>
	/// Sounds played through this source collect in playedOneShots, which the crash and gem tests
	/// search.
	/// </summary>
	private AudioSource Sfx { get { return scene.soundManager.GetComponent<AudioSource>(); } }

	/// <summary>
	/// The tunnel test treats the last entry of this list as the farthest block.
	/// </summary>
	private List<LevelBlock> ActiveBlocks { get { return Field<List<LevelBlock>>(scene.levelManager, "activeBlocks"); } }

	/// <summary>
	/// Steps the game until the state becomes Playing, and fails if that takes more than 2 s.
	/// </summary>
	private void StartRun()
	{
		Press("Start");
		Assert.True(RunUntil(() => GameManager.CurrentState == GameManager.GameState.Playing, 2f));
	}

	/// <summary>
	/// Puts a box just ahead of the player, moving with it; the next physics step's sphere cast meets it.
	/// </summary>
	private GameObject BoxAhead(string layer = "Default")
	{
		GameObject box = new GameObject("Box");
		// NameToLayer gives -1 for an unknown name. Gems and gates in these tests use the
		// Interactable layer.
		box.layer = LayerMask.NameToLayer(layer);
		// Parented without keeping the world pose, so the localPosition below is measured from the
		// player and the box moves along with it.
		box.transform.SetParent(scene.player.transform, false);
		box.transform.localPosition = 0.5f * Vector3.forward;
		// A default BoxCollider is a unit cube centred on the box, which sits half a unit in front
		// of the player.
		box.AddComponent<BoxCollider>();
		return box;
	}

	/// <summary>
	/// Only ends the run when the player is not invincible; an invincible hit only slows, as
	/// InvincibleHitsOnlySlowAndShake shows.
	/// </summary>
	private void Crash()
	{
		BoxAhead();
		Assert.True(RunUntil(() => GameManager.CurrentState == GameManager.GameState.Dead, 1f));
	}

	[Fact]
	public void LaunchOpensMainMenuScrollsTunnelAndStartsIntroMusic()
	{
		Build();
		AudioSource music = scene.soundManager.transform.Find("Music").GetComponent<AudioSource>();
		RectTransform title = Find<RectTransform>("MenuControl/MainMenu/Title");
		Assert.Equal("MainMenu", Screen);
		// The title starts above its resting height of 600 and slides down to it, as the check
		// after 1.2 s shows.
		Assert.True(title.anchoredPosition.y > 600f);
		Assert.False(music.isPlaying);

		Host.Run(0.6f);
		Assert.Equal("IntroLoop", music.clip.name);
		Assert.True(music.isPlaying && music.loop);
		Host.Run(0.6f);
		Assert.Equal(600f, title.anchoredPosition.y, 3);
		Assert.Equal(1f, title.GetComponent<Text>().color.a, 3);
		Assert.False(GameObject.Find("Canvas").transform.Find("ScreenFade").gameObject.activeSelf);
		// In menus the tunnel scrolls at 20 units per second, so distance tracks game time;
		// precision 0 compares the values rounded to whole units.
		Assert.Equal(20f * Time.time, scene.levelManager.TotalDistance, 0);
		Assert.Equal(GameManager.GameState.InMenus, GameManager.CurrentState);
	}

	[Fact]
	public void StartingARunShowsTheHudAndRampsSpeedByDifficulty()
	{
		Build();
		GameManager.Difficulty = 2;
		StartRun();
		Assert.Equal("HUD", Screen);
		// Just after start the speed is half the full value: 0.5 × 60 × 1.5 (the difficulty-2
		// multiplier) = 45. The small margins allow for the first frames of the ramp.
		Assert.InRange(scene.player.Speed, 0.5f * 1.5f * 60f - 2f, 0.5f * 1.5f * 60f + 4f);
		Host.Run(1f);
		string shown = Find<Text>("MenuControl/HUD/DistancePanel/Distance").text;
		// The HUD shows the distance floored with an "m" suffix, and may lag the level manager by
		// up to two units.
		Assert.InRange(int.Parse(shown.TrimEnd('m')), (int)scene.levelManager.TotalDistance - 2, (int)scene.levelManager.TotalDistance);
		Assert.Equal("0", Find<Text>("MenuControl/HUD/GemPanel/GemCount").text);
		CanvasGroup controls = Find<CanvasGroup>("MenuControl/HUD/Controls");
		Assert.True(controls.gameObject.activeSelf);
		// Invincible so that obstacles during the long wait cannot end the run.
		scene.player.isInvincible = true;
		Host.Run(4.5f);
		// By now the ramp has reached full speed: 1.5 × 60 = 90. The controls hint has hidden
		// itself.
		Assert.InRange(scene.player.Speed, 1.5f * 60f - 2f, 1.5f * 60f + 2f);
		Assert.False(controls.gameObject.activeSelf);

		float[] multipliers = { 1f, 1.2f, 1.5f };
		for (int difficulty = 0; difficulty < 3; difficulty++)
		{
			GameManager.Difficulty = difficulty;
			// Reset applies the current difficulty at once: 30 × 1, 1.2 or 1.5 gives 30, 36 or 45.
			scene.player.Reset();
			Assert.InRange(scene.player.Speed, 30f * multipliers[difficulty] - 2f, 30f * multipliers[difficulty] + 2f);
		}
	}

	[Fact]
	public void TunnelStreamsBlocksSectionsGemSetsBendAndFog()
	{
		Build();
		StartRun();
		scene.player.isInvincible = true;
		var seen = new List<LevelBlock>();
		var gemSetsShown = new List<bool>();
		var sections = new List<int>();
		// 1500 frames at 1/60 s are 25 s of play, enough to pass section changes and see blocks
		// behind destroyed.
		for (int frame = 0; frame < 1500; frame++)
		{
			Host.Step(1f / 60f);
			foreach (LevelBlock block in ActiveBlocks.Where(b => !seen.Contains(b)))
			{
				seen.Add(block);
				// Records, for each new block in the order it was seen, whether it carries a gem
				// set.
				gemSetsShown.Add(block.GetComponentInChildren<GemSet>() != null);
			}
			int section = Field<int>(scene.levelManager, "curSection");
			if (sections.Count == 0 || sections.Last() != section)
				sections.Add(section);
			LevelBlock last = ActiveBlocks.Last();
			// The farthest block must reach the tunnel's length unless generation is paused.
			Assert.True(last.transform.position.z + last.BlockLength >= scene.levelManager.TunnelLength || !scene.levelManager.EnableGeneration);
			// No block may lie more than its own length, plus 2 units of slack, behind z = 0.
			Assert.All(ActiveBlocks, b => Assert.True(b.transform.position.z >= -b.BlockLength - 2f));
		}
		// Section 1 must be entered at some change after the first recorded section, and section 2
		// must appear. Section 0 never does.
		Assert.Contains(1, sections.Skip(1));
		Assert.Contains(2, sections);
		Assert.DoesNotContain(0, sections);
		// A destroyed Unity object compares false, so !b counts blocks already removed.
		Assert.True(seen.Count(b => !b) > 10, "blocks behind are destroyed");

		// Indices of the blocks that had gem sets; consecutive ones must be at least four blocks
		// apart.
		var shown = gemSetsShown.Select((visible, i) => visible ? i : -1).Where(i => i >= 0).ToList();
		Assert.NotEmpty(shown);
		for (int i = 1; i < shown.Count; i++)
			Assert.True(shown[i] - shown[i - 1] >= 4);

		// The level manager's bend, bend amplitude and camera offset must match the global shader
		// values. The fog ends at the tunnel length and starts at 70% of it.
		Assert.Equal(Field<float>(scene.levelManager, "bendAccum"), Shader.GetGlobalFloat("_ZOffset"), 3);
		Assert.Equal(scene.levelManager.bendAmp, Shader.GetGlobalFloat("_Bend"));
		Assert.Equal((Vector4)scene.levelManager.CameraOffset, Shader.GetGlobalVector("_CameraOffset"));
		Assert.NotEqual(Vector3.zero, scene.levelManager.CameraOffset);
		Assert.True(RenderSettings.fog);
		Assert.Equal(scene.levelManager.TunnelLength, RenderSettings.fogEndDistance);
		Assert.Equal(0.7f * scene.levelManager.TunnelLength, RenderSettings.fogStartDistance, 3);
	}

	[Fact]
	public void SteeringRollsTheBodyAndIsReversedOutside()
	{
		Build();
		StartRun();
		scene.player.isInvincible = true;
		Transform body = scene.player.transform.parent;
		Host.SetAxis("Horizontal", 1f);
		foreach (bool inside in new[] { true, false })
		{
			float turned = 0f;
			for (int frame = 0; frame < 12; frame++)
			{
				// Set every frame because the game itself changes InsideTunnel during a run.
				scene.player.InsideTunnel = inside;
				float before = body.eulerAngles.z;
				Host.Step(1f / 60f);
				// The signed change in z angle is wrapped into -180..180, so passing through 0/360
				// does not count as a near-full turn. For example, 359 → 1 gives Repeat(1 − 359 +
				// 180, 360) − 180 = 182 − 180 = 2.
				turned += Mathf.Repeat(body.eulerAngles.z - before + 180f, 360f) - 180f;
			}
			// The same right input must roll one way inside and the other way outside, by more
			// than 5 degrees over 12 frames.
			Assert.True(inside ? turned > 5f : turned < -5f, "turned " + turned);
		}
	}

	[Fact]
	public void OnAPhoneTiltAndTouchSteer()
	{
		// Set before Build so the scene is mobile from its start.
		Host.Platform = RuntimePlatform.Android;
		Build();
		StartRun();
		scene.player.isInvincible = true;
		Transform body = scene.player.transform.parent;
		float before = body.eulerAngles.z;
		// The tilt steers while the player is still in tilt mode, before the switch to touch
		// below.
		Host.SetAcceleration(new Vector3(0.2f, 0f, 0f));
		Host.Run(0.2f);
		float tilted = Mathf.Repeat(body.eulerAngles.z - before + 180f, 360f) - 180f;

		scene.player.inputMode = PlayerControl.MobileInputMode.Touch;
		// A touch left of the stub screen's centre (x = 100 of 1080). It must turn the body the
		// opposite way to the tilt, by more than 5 degrees each.
		Host.SetTouches(new Vector2(100f, 500f));
		before = body.eulerAngles.z;
		Host.Run(0.2f);
		float touched = Mathf.Repeat(body.eulerAngles.z - before + 180f, 360f) - 180f;
		Assert.True(tilted * touched < 0f && Mathf.Abs(tilted) > 5f && Mathf.Abs(touched) > 5f, tilted + " vs " + touched);
	}

	[Fact]
	public void GemPickupCountsPlaysAndPulses()
	{
		Build();
		StartRun();
		// A one-sample clip whose reference can be looked for among the played one-shots.
		AudioClip sfx = AudioClip.Create("GemCollect", 1, 1, 1, false);
		Gem gem = BoxAhead("Interactable").AddComponent<Gem>();
		gem.sfx = sfx;
		Host.Step(1f / 60f);
		Host.Step(1f / 60f);
		Assert.Equal(1, scene.gameManager.GemCount);
		Assert.Contains(sfx, Sfx.playedOneShots);
		// The gem is destroyed on pickup and so compares false.
		Assert.False(gem);
		Assert.NotNull(GameObject.Find("GemCollectParticles(Clone)"));
		// Partway through the pulse the count label is scaled above 1.3. Two seconds later its
		// scale is back to one and the particle clone is gone.
		Host.Run(0.25f);
		Assert.Equal("1", Find<Text>("MenuControl/HUD/GemPanel/GemCount").text);
		Assert.True(Find<RectTransform>("MenuControl/HUD/GemPanel/GemCount").localScale.x > 1.3f);
		Host.Run(2f);
		Assert.Null(GameObject.Find("GemCollectParticles(Clone)"));
		Assert.True((Find<RectTransform>("MenuControl/HUD/GemPanel/GemCount").localScale - Vector3.one).magnitude < 1e-3f);
	}

	[Fact]
	public void SectionBreakPausesGenerationUntilCollected()
	{
		Build();
		StartRun();
		scene.player.isInvincible = true;
		Host.Run(0.5f);
		float multiplier = scene.player.SpeedMultiplier;
		GameObject gate = new GameObject("Gate");
		gate.layer = LayerMask.NameToLayer("Interactable");
		gate.transform.SetParent(ActiveBlocks[1].transform);
		// Placed 40 units ahead on the second active block; at 40×40 wide the gate cannot be
		// steered past.
		gate.transform.position = new Vector3(0f, 0f, 40f);
		gate.AddComponent<BoxCollider>().size = new Vector3(40f, 40f, 1f);
		SectionBreak sectionBreak = gate.AddComponent<SectionBreak>();
		sectionBreak.message = "FASTER!";
		sectionBreak.increaseFactor = 1.5f;
		// Adding a SectionBreak pauses generation straight away.
		Assert.False(scene.levelManager.EnableGeneration);

		int blocks = ActiveBlocks.Count, fewest = blocks, spawnedWhilePaused = 0;
		// Counts frames in which the block list grew while paused. The wait ends when the
		// collected gate has been destroyed.
		Assert.True(RunUntil(() => {
			if (!scene.levelManager.EnableGeneration && ActiveBlocks.Count > blocks)
				spawnedWhilePaused++;
			fewest = Mathf.Min(fewest, ActiveBlocks.Count);
			return !sectionBreak;
		}, 3f));
		Assert.Equal(0, spawnedWhilePaused);
		Assert.True(fewest < blocks, "blocks behind went while paused");
		Assert.True(scene.levelManager.EnableGeneration);
		// The gate multiplies speed by its factor, capped at 2. For example, 1.2 × 1.5 = 1.8, but
		// 1.5 × 1.5 = 2.25 → 2.
		Assert.Equal(Mathf.Min(2f, multiplier * 1.5f), scene.player.SpeedMultiplier, 3);
		Assert.Equal("FASTER!", Find<Text>("InfoPopup/Text").text);
		Host.Run(0.3f);
		Assert.Equal(1f, Find<CanvasGroup>("InfoPopup").alpha, 3);

		// Assigning directly is capped as well: whatever the product, the multiplier reads 2.
		scene.player.SpeedMultiplier *= 1.5f;
		Assert.Equal(2f, scene.player.SpeedMultiplier);
	}

	[Fact]
	public void ARunStartsOutsideTurnsInsideAfterTheGateAndOutsideAgain()
	{
		Build();
		CameraLookAhead look = scene.camera.GetComponent<CameraLookAhead>();
		StartRun();
		scene.player.isInvincible = true;
		Host.Step(1f / 60f);
		Assert.Equal(70f, scene.levelManager.bendAmp);
		Assert.Equal(0.7f, scene.levelManager.bendFreq, 3);
		// Outside, the player sits 8 units up on its parent with a bend amplitude of 70, and the
		// camera turns upside down. Inside it sits 8 down with amplitude 50.
		Assert.Equal(8f * Vector3.up, scene.player.transform.localPosition);
		Assert.False(scene.player.InsideTunnel || look.InsideTunnel);
		Host.Run(1f);
		Assert.True(scene.camera.transform.up.y < -0.9f);

		float multiplier = scene.player.SpeedMultiplier;
		// Up to 30 s of game time to reach the gate. The risen speed multiplier shows the switch
		// came through a gate.
		Assert.True(RunUntil(() => scene.player.InsideTunnel, 30f));
		Assert.True(scene.player.SpeedMultiplier > multiplier, "inside only after the gate");
		Assert.Equal(50f, scene.levelManager.bendAmp);
		Assert.Equal(8f * Vector3.down, scene.player.transform.localPosition);
		Host.Run(1f);
		Assert.True(scene.player.InsideTunnel && look.InsideTunnel);
		Assert.True(scene.camera.transform.up.y > 0.9f);

		Assert.True(RunUntil(() => !scene.player.InsideTunnel, 30f));
		Assert.False(look.InsideTunnel);
	}

	[Fact]
	public void CrashKillsSavesRecordsAndOffersRevive()
	{
		Build();
		StartRun();
		Host.Run(1f);
		// Set just before the crash so the record can be checked to hold exactly 3.
		scene.gameManager.GemCount = 3;
		Crash();
		Assert.Contains(Sfx.playedOneShots, c => c.name == "Explosion");
		Assert.True(Field<float>(scene.camera.GetComponent<CameraLookAhead>(), "shake") > 0.3f);
		Assert.Equal(scene.levelManager.TotalDistance, GameManager.RecordDistance);
		Assert.Equal(3, GameManager.RecordGemCount);
		Assert.Equal(0f, scene.player.Speed);

		// The crash schedules a delayed ad show: still pending 0.4 s after death, done by 0.6 s,
		// when the revive screen is up.
		AdmobScript ads = Object.FindObjectOfType<AdmobScript>();
		Host.Run(0.4f);
		Assert.True(Field<bool>(ads, "bDelayedShowPending"));
		Host.Run(0.2f);
		Assert.False(Field<bool>(ads, "bDelayedShowPending"));
		Assert.Equal("ReviveScreen", Screen);
	}

	[Fact]
	public void InvincibleHitsOnlySlowAndShake()
	{
		Build();
		StartRun();
		// While boosted, a box hit leaves the run going and turns the screen fade on.
		scene.player.ApplyBoost();
		BoxAhead();
		Host.Run(0.2f);
		Assert.Equal(GameManager.GameState.Playing, GameManager.CurrentState);
		Assert.True(GameObject.Find("Canvas").transform.Find("ScreenFade").gameObject.activeSelf);

		Host.Run(1.5f);
		// Set by hand after 1.7 s so later obstacles cannot end the run before the final checks.
		// No explosion may have played.
		scene.player.isInvincible = true;
		Host.Run(1f);
		Assert.Equal(GameManager.GameState.Playing, GameManager.CurrentState);
		Assert.DoesNotContain(Sfx.playedOneShots, c => c.name == "Explosion");
	}

	[Fact]
	public void NewRecordPopsOnceOnlyAfterAFirstRun()
	{
		Build();
		Text popup = Find<Text>("InfoPopup/Text");
		StartRun();
		scene.player.isInvincible = true;
		Host.Run(2f);
		// On a first run no popup appears, though a record distance is saved.
		Assert.Equal(string.Empty, popup.text);
		Assert.True(GameManager.RecordDistance > 0f);

		// With a 100 m record, the restarted level shows no popup in its first second. It pops NEW
		// RECORD! once past the record.
		GameManager.RecordDistance = 100f;
		scene.gameManager.SendMessage("StartLevel");
		Host.Run(1f);
		Assert.Equal(string.Empty, popup.text);
		Assert.True(RunUntil(() => popup.text == "NEW RECORD!", 3f));
		// Cleared by hand; it must not return in the same run.
		popup.text = string.Empty;
		Host.Run(1f);
		Assert.Equal(string.Empty, popup.text);
	}

	[Fact]
	public void ReviveCountsDownThenContinueBoostsThePlayer()
	{
		Build();
		StartRun();
		Crash();
		Assert.True(RunUntil(() => Screen == "ReviveScreen", 1f));
		Transform countdown = Find<Transform>("MenuControl/ReviveScreen/Countdown");
		// Time runs at half speed for this wait only and is restored before Continue. The
		// countdown's scale is checked to be between 0.4 and 0.6.
		Time.timeScale = 0.5f;
		Host.Run(1.5f);
		Assert.InRange(countdown.localScale.x, 0.4f, 0.6f);
		Time.timeScale = 1f;

		Press("Continue");
		Host.Step(1f / 60f);
		Assert.Equal(GameManager.GameState.Playing, GameManager.CurrentState);
		// Continue resumes at 0.75 × 72 = 54 with 2 s of invincibility.
		Assert.InRange(scene.player.Speed, 0.75f * 72f - 2f, 0.75f * 72f + 2f);
		Assert.Equal(2f, Field<float>(scene.player, "invincibilityTimer"));
		Assert.True(RunUntil(() => Screen == "HUD", 1f));
		Host.Run(2f);

		// A second crash offers the revive screen again. Left alone, it gives way to the restart
		// menu after 3.1 s.
		Crash();
		Assert.True(RunUntil(() => Screen == "ReviveScreen", 1f));
		Host.Run(3.1f);
		Assert.Equal("RestartMenu", Screen);
	}

	[Fact]
	public void RestartMenuCountsUpScoresThenRestartsOrLeaves()
	{
		Build(adsFail: true);
		StartRun();
		scene.player.isInvincible = true;
		Host.Run(2f);
		scene.gameManager.GemCount = 2;
		scene.player.isInvincible = false;
		Crash();
		Assert.True(RunUntil(() => Screen == "RestartMenu", 1f));
		int distance = (int)scene.levelManager.TotalDistance;
		// Waits 2.9 s for the restart menu's numbers to reach their final values.
		Host.Run(2.9f);
		Text score = Find<Text>("MenuControl/RestartMenu/Panel/FinalScore");
		Assert.Equal(distance + "m", Find<Text>("MenuControl/RestartMenu/Panel/DistanceMeters").text);
		Assert.Equal((int)GameManager.RecordDistance + "m", Find<Text>("MenuControl/RestartMenu/Panel/RecordMeters").text);
		Assert.Equal("2", Find<Text>("MenuControl/RestartMenu/Panel/GemsCount").text);
		// With 2 gems the score is floor(distance × 2.5) + 3000. For example, distance 200 gives
		// 500 + 3000 = 3500.
		Assert.Equal(((int)(distance * 2.5f) + 3000).ToString(), score.text);
		Assert.True(score.transform.localScale.x > 1.2f);

		Press("Restart");
		Assert.True(RunUntil(() => GameManager.CurrentState == GameManager.GameState.Playing, 2f));
		// Restart begins a fresh run, so distance is back near 0.
		Assert.True(scene.levelManager.TotalDistance < 10f);
		Crash();
		Assert.True(RunUntil(() => Screen == "RestartMenu", 1f));
		Press("Menu");
		Assert.True(RunUntil(() => GameManager.CurrentState == GameManager.GameState.InMenus, 2f));
		Assert.Equal("MainMenu", Screen);
	}

	[Fact]
	public void PauseStopsTimeMuffledAndResumeRestoresIt()
	{
		Build();
		StartRun();
		scene.player.isInvincible = true;
		AudioLowPassFilter filter = scene.soundManager.transform.Find("Music").GetComponent<AudioLowPassFilter>();
		// The music's low-pass filter is on only while paused.
		Assert.False(filter.enabled);
		Press("Pause");
		Assert.True(filter.enabled);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(GameManager.GameState.Paused, GameManager.CurrentState);
		Assert.Equal("PauseMenu", Screen);
		float distance = scene.levelManager.TotalDistance;
		AdmobScript ads = Object.FindObjectOfType<AdmobScript>();
		// Pausing schedules a delayed ad show, which clears within 0.35 s even at timeScale 0. No
		// distance is gained meanwhile.
		Assert.True(Field<bool>(ads, "bDelayedShowPending"));
		Host.Run(0.35f);
		Assert.False(Field<bool>(ads, "bDelayedShowPending"));
		Assert.Equal(distance, scene.levelManager.TotalDistance);

		Press("Resume");
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(GameManager.GameState.Playing, GameManager.CurrentState);
		Assert.Equal("HUD", Screen);
		Host.Run(0.5f);
		Assert.True(scene.levelManager.TotalDistance > distance);
	}

	[Fact]
	public void SettingsCycleVolumeAndDifficultyAndResetRecords()
	{
		Build();
		GameManager.RecordDistance = 500f;
		Press("Settings");
		Assert.True(RunUntil(() => Screen == "SettingsScreen", 1f));
		Image volume = Find<Image>("MenuControl/SettingsScreen/VolumeButton/Image");
		Text difficulty = Find<Text>("MenuControl/SettingsScreen/Panel/DifficultyButton/Difficulty");
		float db;
		// Volume cycles Volume2 → Volume3 → Volume0. Full volume is 0 dB on the mixer and 1 in
		// PlayerPrefs; zero is -80 dB.
		Assert.Equal("Volume2", volume.sprite.name);
		Assert.Equal("normal", difficulty.text);

		Press("Volume");
		Assert.Equal("Volume3", volume.sprite.name);
		Assert.True(scene.audioMixer.GetFloat("AudioVol", out db));
		Assert.Equal(0f, db, 3);
		Assert.Equal(1f, PlayerPrefs.GetFloat("AudioVol"));
		Press("Volume");
		Assert.Equal("Volume0", volume.sprite.name);
		scene.audioMixer.GetFloat("AudioVol", out db);
		Assert.Equal(-80f, db);

		// Difficulty starts at normal and wraps: normal → hardcore → gentle, which is difficulty
		// 0.
		Press("Difficulty");
		Assert.Equal("hardcore", difficulty.text);
		Press("Difficulty");
		Assert.Equal("gentle", difficulty.text);
		Assert.Equal(0, GameManager.Difficulty);

		// Cancel keeps the record at 500 and hides the confirm dialog; Confirm clears the record
		// to 0.
		Press("Reset");
		Press("Cancel");
		Host.Run(0.4f);
		Assert.Equal(500f, GameManager.RecordDistance);
		Assert.False(Find<Transform>("MenuControl/SettingsScreen/ConfirmDialog").gameObject.activeSelf);
		Press("Reset");
		Host.Run(0.4f);
		Press("Confirm");
		Assert.Equal(0f, GameManager.RecordDistance);
		Press("Back");
		Assert.True(RunUntil(() => Screen == "MainMenu", 1f));
	}

	[Fact]
	public void GameCompletedShowsOnlyTheSavedDifficultysText()
	{
		Build();
		// With difficulty 2 only TextHard is shown.
		GameManager.Difficulty = 2;
		MenuControl.OpenMenu("GameCompletedScreen");
		Host.Run(1f);
		Assert.Equal("GameCompletedScreen", Screen);
		Assert.False(Find<Transform>("MenuControl/GameCompletedScreen/Panel/TextGentle").gameObject.activeSelf);
		Assert.False(Find<Transform>("MenuControl/GameCompletedScreen/Panel/TextNormal").gameObject.activeSelf);
		Assert.True(Find<Transform>("MenuControl/GameCompletedScreen/Panel/TextHard").gameObject.activeSelf);
	}

	/// <summary>
	/// Keeps local placement, so the screen sits at its parent's origin.
	/// </summary>
	private static GUIScreen AddScreen(string name, Transform parent)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent, false);
		return go.AddComponent<GUIScreen>();
	}

	[Fact]
	public void MenuControlNavigatesScreensAndChrome()
	{
		new GameObject("EventSystem").AddComponent<EventSystem>();
		GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
		// The canvas stays inactive until the screens, the LoadingScreen child and MenuControl all
		// exist. It is switched on just before the first step.
		canvas.SetActive(false);
		Transform menu = new GameObject("Menu", typeof(RectTransform)).transform;
		menu.SetParent(canvas.transform, false);
		GUIScreen a = AddScreen("A", menu), b = AddScreen("B", menu), chrome = AddScreen("Chrome", menu);
		GameObject item = new GameObject("Item", typeof(RectTransform), typeof(CanvasGroup));
		item.transform.SetParent(chrome.transform, false);
		item.AddComponent<GUIItem>().inAnim = GUIItem.AnimType.Scale;
		// Chrome is a screen shown alongside B while B is open.
		b.screenChrome = chrome;
		// SetLoadingScreenActive toggles this child named LoadingScreen.
		new GameObject("LoadingScreen").transform.SetParent(menu, false);
		menu.gameObject.AddComponent<MenuControl>();
		canvas.SetActive(true);
		Host.Step(1f / 60f);

		Assert.Same(a, MenuControl.GetScreen("A"));
		Assert.Null(MenuControl.GetScreen("Missing"));
		Assert.True(MenuControl.HasScreen(b));
		MenuControl.SetLoadingScreenActive(true);
		Assert.True(menu.Find("LoadingScreen").gameObject.activeSelf);

		bool opened = false;
		// Opening is animated: the chrome appears at once, while B and the callback wait for the
		// transition.
		MenuControl.OpenMenu("B", () => opened = true);
		Assert.True(chrome.gameObject.activeSelf);
		Assert.False(b.gameObject.activeSelf);
		Host.Run(1f);
		Assert.True(opened && b.gameObject.activeSelf && MenuControl.IsActiveScreen("B"));

		MenuControl.OpenMenu("A");
		Assert.True(MenuControl.IsActiveScreen("A"));
		// CloseMenu returns to the previous screen. With none left it closes B and calls back at
		// once, and the chrome goes after its own transition.
		MenuControl.CloseMenu();
		Assert.True(MenuControl.IsActiveScreen("B"));
		bool closed = false;
		MenuControl.CloseMenu(() => closed = true);
		Assert.True(closed);
		Assert.False(b.gameObject.activeSelf);
		Host.Run(1f);
		Assert.False(chrome.gameObject.activeSelf);

		MenuControl.OpenMenu("A");
		MenuControl.CloseAll();
		Assert.Null(MenuControl.CurrentScreen);
		Assert.False(a.gameObject.activeSelf);

		// A screen outside the menu object can be registered with AddScreen and then opened by
		// name.
		GUIScreen extra = AddScreen("Extra", canvas.transform);
		MenuControl.AddScreen(extra);
		Assert.True(MenuControl.HasScreen(extra));
		MenuControl.OpenMenu("Extra");
		Host.Run(1f);
		Assert.True(MenuControl.IsActiveScreen("Extra"));
	}

	[Fact]
	public void EveryGuiItemAnimationPlaysForwardAndBack()
	{
		new GameObject("EventSystem").AddComponent<EventSystem>();
		GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
		// The canvas is 1080×1920, so the slide-to-top target is 1920 / 2 + 50 = 1010.
		canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(1080f, 1920f);
		GameObject screenObject = new GameObject("Screen", typeof(RectTransform));
		screenObject.transform.SetParent(canvas.transform, false);
		GUIScreen screen = screenObject.AddComponent<GUIScreen>();
		var items = new Dictionary<GUIItem.AnimType, GUIItem>();
		// One item per animation type, each starting at (10, 20) so offsets read plainly.
		foreach (GUIItem.AnimType anim in System.Enum.GetValues(typeof(GUIItem.AnimType)))
		{
			GameObject go = new GameObject(anim.ToString(), typeof(RectTransform), typeof(CanvasGroup));
			go.transform.SetParent(screenObject.transform, false);
			go.GetComponent<RectTransform>().anchoredPosition = new Vector2(10f, 20f);
			GUIItem item = go.AddComponent<GUIItem>();
			item.inAnim = item.outAnim = anim;
			item.easingIn = Easing.EaseOutBack;
			items[anim] = item;
		}
		// Caches the items, which were added after the screen component.
		screen.CacheUIItems();

		int done = 0;
		screen.Open(TransitionDirection.Forward, () => done++);
		Host.Run(0.1f);
		// After 0.1 s each kind is part way: scaled below 1, slid left of 0, faded below 1.
		Assert.True(items[GUIItem.AnimType.Scale].transform.localScale.x < 1f);
		Assert.True(items[GUIItem.AnimType.SlideScreenLeft].GetComponent<RectTransform>().anchoredPosition.x < 0f);
		Assert.True(items[GUIItem.AnimType.Fade].GetComponent<CanvasGroup>().alpha < 1f);
		Host.Run(0.5f);
		Assert.Equal(1, done);
		Assert.All(items.Values, i => Assert.Equal(new Vector2(10f, 20f), i.GetComponent<RectTransform>().anchoredPosition));
		Assert.All(items.Values, i => Assert.Equal(1f, i.GetComponent<CanvasGroup>().alpha, 3));

		screen.Close(TransitionDirection.Forward, () => done++);
		Host.Run(0.6f);
		Assert.Equal(2, done);
		Assert.False(screenObject.activeSelf);
		Assert.Equal(0f, items[GUIItem.AnimType.Fade].GetComponent<CanvasGroup>().alpha, 3);
		// Close targets: ScaleFade to zero scale, SlideScreenTop to y = 1010, SlideFadeRight 100
		// to the right (110), RotateX to 90 degrees.
		Assert.Equal(Vector3.zero, items[GUIItem.AnimType.ScaleFade].transform.localScale);
		Assert.Equal(new Vector2(10f, 1920f / 2f + 50f), items[GUIItem.AnimType.SlideScreenTop].GetComponent<RectTransform>().anchoredPosition);
		Assert.Equal(new Vector2(110f, 20f), items[GUIItem.AnimType.SlideFadeRight].GetComponent<RectTransform>().anchoredPosition);
		Assert.Equal(90f, items[GUIItem.AnimType.RotateX].transform.localEulerAngles.x, 2);

		// A backward open returns everything to rest. A backward close slides SlideFadeLeft 100 to
		// the left: 10 − 100 = −90.
		screen.Open(TransitionDirection.Backward, () => done++);
		Host.Run(0.6f);
		Assert.Equal(3, done);
		Assert.Equal(Vector3.one, items[GUIItem.AnimType.ScaleFade].transform.localScale);
		Assert.Equal(new Vector2(10f, 20f), items[GUIItem.AnimType.SlideFadeBottom].GetComponent<RectTransform>().anchoredPosition);
		screen.Close(TransitionDirection.Backward, () => done++);
		Host.Run(0.6f);
		Assert.Equal(4, done);
		Assert.Equal(new Vector2(-90f, 20f), items[GUIItem.AnimType.SlideFadeLeft].GetComponent<RectTransform>().anchoredPosition);
	}

	[Fact]
	public void MenuScreenFadesAndSpinsItsPanel()
	{
		new GameObject("EventSystem").AddComponent<EventSystem>();
		GameObject go = new GameObject("Screen", typeof(RectTransform), typeof(CanvasGroup));
		Transform panel = new GameObject("Panel", typeof(RectTransform)).transform;
		panel.SetParent(go.transform, false);
		MenuScreen screen = go.AddComponent<MenuScreen>();
		CanvasGroup group = go.GetComponent<CanvasGroup>();
		// A new MenuScreen starts hidden with alpha 0.
		Assert.Equal(0f, group.alpha);

		bool shown = false;
		// Halfway through a 0.5 s show, the alpha and the panel's tilt down from 90 degrees are
		// about half done.
		screen.Show(0.5f, MenuScreen.TransitionDirection.Forward, () => shown = true);
		Host.Run(0.25f);
		Assert.InRange(group.alpha, 0.3f, 0.7f);
		Assert.InRange(panel.localEulerAngles.x, 30f, 60f);
		Host.Run(0.3f);
		Assert.True(shown);
		Assert.Equal(0f, panel.localEulerAngles.x, 2);

		// Hide still completes with timeScale at 0.
		Time.timeScale = 0f;
		screen.Hide(0.5f);
		Host.Run(0.6f);
		Assert.Equal(0f, group.alpha);
		Assert.False(go.activeSelf);
		Assert.Equal(90f, panel.localEulerAngles.x, 2);

		shown = false;
		// A zero duration shows or hides at once and calls back immediately.
		screen.Show(0f, MenuScreen.TransitionDirection.Forward, () => shown = true);
		Assert.True(shown && go.activeSelf);
		Assert.Equal(1f, group.alpha);
		Assert.Equal(0f, panel.localEulerAngles.x, 2);
		screen.Hide(0f);
		Assert.False(go.activeSelf);
		Assert.Equal(0f, group.alpha);
	}
}
