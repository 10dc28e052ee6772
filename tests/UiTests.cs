/*
 * Drives the game's UI and scene components by adding them to fresh GameObjects, stepping frames
 * on the host with Host.Step and Host.Run, and checking text, colours, positions and active flags.
 * Each test inherits EngineTest's reset and seed. Static game state such as
 * Keyboard.keyboardString and the BrGlobals fields persists between tests, so each test sets what
 * it reads. Several tests set Time.timeScale to 0, which shows that those animations run on
 * unscaled time.
 */
using UnityEngine;
using UnityEngine.UI;
using VelnoLia.TunnelRush;
using Xunit;

/// <summary>
/// UI and scene components run from their Start/Update on the stand-in host.
/// </summary>
public class UiTests : EngineTest
{
	/// <summary>
	/// The RectTransform gives the object anchoredPosition and rect size. Passing false to
	/// SetParent keeps its local values, and a null parent leaves it at the scene root.
	/// </summary>
	static GameObject Ui(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>
	/// Converting to Color32 compares 0–255 bytes as text, which avoids float equality on colour
	/// channels.
	/// </summary>
	static string Rgba(Graphic g) { return ((Color32)g.color).ToString(); }

	/// <summary>
	/// Passes when the distance is under 1e-3; the failure message shows both vectors.
	/// </summary>
	static void Near(Vector2 expected, Vector2 actual) { Assert.True((expected - actual).magnitude < 1e-3f, expected + " vs " + actual); }

	/// <summary>A keyboard with keys Q, W and Shift (Text children, Shift's Picture), an input field, a blocker and the Menu pointing at it.</summary>
	static Keyboard MakeKeyboard()
	{
		// Label and the Find calls reach each key through the hierarchy Keys/<key>/Text, so the
		// names used here must match them.
		GameObject go = Ui("Keyboard");
		go.GetComponent<RectTransform>().sizeDelta = new Vector2(800f, 400f);
		GameObject keys = Ui("Keys", go.transform);
		foreach (string k in new[] { "Q", "W", "Shift" })
			Ui("Text", Ui(k, keys.transform).transform).AddComponent<Text>().text = k;
		Ui("Picture", keys.transform.Find("Shift")).AddComponent<Image>();
		Keyboard kb = go.AddComponent<Keyboard>();
		kb.keyboard = keys.transform;
		kb.inputField = Ui("Input", go.transform).AddComponent<InputField>();
		kb.blocker = new GameObject("Blocker");
		new GameObject("Menu").AddComponent<Menu>().keyboard = kb;
		// The typed string is static, so it is cleared here to keep one test's input out of the
		// next.
		Keyboard.keyboardString = string.Empty;
		return kb;
	}

	static string Label(Keyboard kb, string key) { return kb.keyboard.Find(key + "/Text").GetComponent<Text>().text; }

	[Fact]
	public void Keyboard_TypesWithShiftRelabelsKeysAndMirrorsInputField()
	{
		Keyboard kb = MakeKeyboard();
		// One frame lets Start run. After it the labels are lowercase and the Shift picture is
		// grey.
		Host.Step(1f / 60f);
		Assert.Equal("q", Label(kb, "Q"));
		Image picture = kb.keyboard.Find("Shift/Picture").GetComponent<Image>();
		Assert.Equal("RGBA(128, 128, 128, 255)", Rgba(picture));

		// Shift is off, so "A" is typed as "a". With Shift on, "b" becomes "B", the backspace
		// removes it, and "c" becomes "C", giving "aC". Typing a letter does not release Shift.
		kb.PrintSymbol("A");
		kb.ShiftPress();
		Assert.Equal(new[] { "Q", "W", "SHIFT" }, new[] { Label(kb, "Q"), Label(kb, "W"), Label(kb, "Shift") });
		Assert.Equal("RGBA(45, 45, 45, 255)", Rgba(picture));
		kb.PrintSymbol("b");
		kb.PrintSymbol("BACKSPACE");
		kb.PrintSymbol("c");
		Assert.Equal("aC", Keyboard.keyboardString);
		Assert.Equal("aC", kb.inputField.text);

		kb.ShiftPress();
		Assert.Equal("q", Label(kb, "Q"));
		Assert.Equal("RGBA(128, 128, 128, 255)", Rgba(picture));
		// Setting the flag directly and relabelling uppercases the keys but leaves the picture
		// grey. Only ShiftPress changes its colour.
		kb.isShiftPressed = true;
		kb.ApplyTextCase();
		Assert.Equal("W", Label(kb, "W"));
		Assert.Equal("RGBA(128, 128, 128, 255)", Rgba(picture));
	}

	[Fact]
	public void Keyboard_CapsAtFifteenAndBackspaceStopsAtEmpty()
	{
		Keyboard kb = MakeKeyboard();
		// 14 characters plus "o" reaches the cap of 15, so "p" is dropped.
		Keyboard.SetKeyboardText("abcdefghijklmn");
		kb.PrintSymbol("o");
		kb.PrintSymbol("p");
		Assert.Equal("abcdefghijklmno", Keyboard.keyboardString);
		Assert.Equal("abcdefghijklmno", kb.inputField.text);

		Keyboard.SetKeyboardText("x");
		// The second backspace meets an empty string and leaves it empty.
		kb.PrintSymbol("backspace");
		kb.PrintSymbol("backspace");
		Assert.Equal(string.Empty, kb.inputField.text);
	}

	[Fact]
	public void Keyboard_BackspaceHoldDeletesOnceThenRepeatsAfterHalfSecondEvery60ms()
	{
		Keyboard kb = MakeKeyboard();
		Keyboard.SetKeyboardText("abcdefghijklmno");
		// Pressing deletes one character at once, so 15 becomes 14.
		kb.BackspacePressUI(true);
		Assert.Equal(14, Keyboard.keyboardString.Length);
		// 0.48 s is still under the half-second hold delay, so nothing repeats yet.
		Host.Run(0.48f, 0.016f);
		Assert.Equal(14, Keyboard.keyboardString.Length);
		// Frames of 0.016 s: repeats at 0.512, 0.576, ... 0.896 (every fourth frame), 7 by 0.912 s.
		Host.Run(0.432f, 0.016f);
		Assert.Equal(7, Keyboard.keyboardString.Length);
		// Releasing stops the repeat. A further second leaves the seven characters untouched.
		kb.BackspacePressUI(false);
		Host.Run(1f, 0.016f);
		Assert.Equal("abcdefg", kb.inputField.text);
	}

	[Fact]
	public void Keyboard_ShowAndHideSlideOverQuarterSecondOfRealTimeWithBlocker()
	{
		Keyboard kb = MakeKeyboard();
		RectTransform rt = kb.GetComponent<RectTransform>();
		// With time scale 0 the slide can only advance on unscaled time.
		Time.timeScale = 0f;
		kb.Show();
		Host.Step(0.1f);
		// The slide runs linearly from -200 to 200 over 0.25 s. After 0.1 s it is 0.4 of the way:
		// -200 + 400 × 0.4 = -40.
		Assert.Equal(-40f, rt.anchoredPosition.y, 3);
		Assert.True(kb.blocker.activeSelf);
		Host.Run(0.3f, 0.05f);
		Assert.Equal(200f, rt.anchoredPosition.y, 3);
		// The blocker is active only while the slide runs.
		Assert.False(kb.blocker.activeSelf);
		Assert.True(kb.isVisible);

		kb.Hide();
		Assert.False(kb.isVisible);
		Host.Step(0.2f);
		// The hide runs from 200 back to -200. After 0.2 s it is 0.8 of the way: 200 − 320 = -120.
		Assert.Equal(-120f, rt.anchoredPosition.y, 3);
		Host.Run(0.2f, 0.05f);
		Assert.Equal(-200f, rt.anchoredPosition.y, 3);
		// At the end of the hide the keyboard object is deactivated, while the blocker stays
		// active.
		Assert.False(kb.gameObject.activeSelf);
		Assert.True(kb.blocker.activeSelf);

		// Show reactivates the object before sliding it in again.
		kb.Show();
		Host.Run(0.3f, 0.05f);
		Assert.True(kb.gameObject.activeSelf && kb.isVisible);
		Assert.Equal(200f, rt.anchoredPosition.y, 3);
	}

	[Fact]
	public void NameLabel_FollowsKeyboardTrimsOnlyWithUpdateKeyboardAndResets()
	{
		BrGlobals.playerName = "Bob";
		Keyboard.keyboardString = "typed";
		GameObject go = Ui("Name");
		Text text = go.AddComponent<Text>();
		text.fontSize = 40; // 24 units per character: 13 fit in 330, 14 do not
		ContentSizeFitter fitter = go.AddComponent<ContentSizeFitter>();
		NameLabelUpdater label = go.AddComponent<NameLabelUpdater>();
		// The first frame copies the player name over "typed". At 24 units per character, "Bob" is
		// 72 wide.
		Host.Step(1f / 60f);
		Assert.Equal("Bob", Keyboard.keyboardString);
		Assert.Equal("Bob", text.text);
		Assert.Equal(72f, go.GetComponent<RectTransform>().rect.width);

		Keyboard.keyboardString = "abcdefghijklmno";
		// While updateKeyboard is off the label shows all 15 characters.
		Host.Run(0.1f);
		Assert.Equal("abcdefghijklmno", text.text);
		// With updateKeyboard on, the text is cut to the 13 characters that fit in 330 and written
		// back to the keyboard string.
		label.updateKeyboard = true;
		Host.Run(0.1f);
		Assert.Equal("abcdefghijklm", Keyboard.keyboardString);
		Assert.Equal("abcdefghijklm", text.text);

		// An empty string switches the fitter to MinSize, so the width falls to 0.
		Keyboard.keyboardString = string.Empty;
		Host.Step(1f / 60f);
		Assert.Equal(ContentSizeFitter.FitMode.MinSize, fitter.horizontalFit);
		Assert.Equal(0f, go.GetComponent<RectTransform>().rect.width);
		// Resetting restores the player name and the PreferredSize fit.
		label.ResetToPlayerName();
		Host.Step(1f / 60f);
		Assert.Equal("Bob", Keyboard.keyboardString);
		Assert.Equal("Bob", text.text);
		Assert.Equal(ContentSizeFitter.FitMode.PreferredSize, fitter.horizontalFit);
	}

	[Fact]
	public void ScoreLabel_ShowsBestScoreWhenItChanges()
	{
		BrGlobals.bestScore = 42;
		Text text = Ui("Score").AddComponent<Text>();
		text.gameObject.AddComponent<ScoreLabelUpdater>();
		Host.Step(1f / 60f);
		Assert.Equal("42", text.text);
		// Zero is shown too, so the label reacts to any change, not only to positive scores.
		BrGlobals.bestScore = 0;
		Host.Step(1f / 60f);
		Assert.Equal("0", text.text);
	}

	/// <summary>
	/// The panel rests at (10, 20). The vector (3, 4) has length 5, so a 200-unit slide along it is
	/// (120, 160), and the hidden point is (130, 180).
	/// </summary>
	static UiElement MakeElement()
	{
		GameObject go = Ui("Panel");
		go.GetComponent<RectTransform>().anchoredPosition = new Vector2(10f, 20f);
		UiElement element = go.AddComponent<UiElement>();
		element.vector = Ui("Vector").GetComponent<RectTransform>();
		element.vector.anchoredPosition = new Vector2(3f, 4f); // 200 along it is (120, 160)
		// This frame lets Start record the rest position before any test moves the panel.
		Host.Step(1f / 60f);
		return element;
	}

	[Fact]
	public void UiElement_SlidesOnRealTimeHideMidShowStartsWherePanelIsAndRestIsKept()
	{
		UiElement element = MakeElement();
		RectTransform rt = element.GetComponent<RectTransform>();
		Time.timeScale = 0f;
		// Show starts from the hidden point. After half of 0.25 s it is halfway to rest: (70,
		// 100).
		element.Show();
		Host.Step(0.125f);
		Near(new Vector2(70f, 100f), rt.anchoredPosition);
		// Hide starts from (70, 100), not from rest. After 0.125 s it is halfway to (130, 180), at
		// (100, 140).
		element.Hide();
		Host.Step(0.125f);
		Near(new Vector2(100f, 140f), rt.anchoredPosition);
		Host.Run(0.2f, 0.05f);
		Near(new Vector2(130f, 180f), rt.anchoredPosition);
		// The rest position is unchanged by the interrupted show, so the panel returns to (10,
		// 20).
		element.Show();
		Host.Run(0.3f, 0.05f);
		Near(new Vector2(10f, 20f), rt.anchoredPosition);
	}

	[Fact]
	public void UiElement_FadesCanvasGroupAndHidesAfterDelays()
	{
		UiElement element = MakeElement();
		CanvasGroup group = element.gameObject.AddComponent<CanvasGroup>();
		Time.timeScale = 0f;
		// The fade begins by setting alpha to 0 and reaches 0.5 after half of its 0.5 s.
		element.StartCoroutine(element.FadeCoroutine(1f, 0.5f));
		Assert.Equal(0f, group.alpha);
		Host.Step(0.25f);
		Assert.Equal(0.5f, group.alpha, 3);
		Host.Run(0.3f, 0.1f);
		Assert.Equal(1f, group.alpha);
		element.StartCoroutine(element.FadeCoroutine(0f, 0.5f));
		Host.Run(0.6f, 0.1f);
		Assert.Equal(0f, group.alpha);

		element.StartHideAfterDelay(0.5f); // the loop yields once more after the delay
		// 0.4 s is before the delay ends, so the element is still active. By 0.7 s it is off.
		Host.Run(0.4f, 0.1f);
		Assert.True(element.gameObject.activeSelf);
		Host.Run(0.3f, 0.1f);
		Assert.False(element.gameObject.activeSelf);

		// Run from another object, as the element itself starts inactive.
		Ui("Runner").AddComponent<UiElement>().StartCoroutine(element.ActivateForDelayRoutine(0.5f));
		// The routine activates the element at once and deactivates it after the delay.
		Assert.True(element.gameObject.activeSelf);
		Host.Run(0.4f, 0.1f);
		Assert.True(element.gameObject.activeSelf);
		Host.Run(0.3f, 0.1f);
		Assert.False(element.gameObject.activeSelf);
	}

	[Fact]
	public void Elements_HideRemembersActiveOnesAndShowRestoresExactlyThem()
	{
		GameObject a = new GameObject("A"), b = new GameObject("B"), c = new GameObject("C");
		b.SetActive(false);
		Elements elements = new Elements { element = new[] { a, b, c } };
		// Hiding records only the objects that are active, so b, already off, stays off when they
		// are shown again.
		elements.Show(true);
		elements.Show(false);
		Assert.False(a.activeSelf || b.activeSelf || c.activeSelf);
		elements.Show(false); // a repeat must not snapshot the hidden state
		elements.Show(true);
		Assert.Equal(new[] { true, false, true }, new[] { a.activeSelf, b.activeSelf, c.activeSelf });
	}

	[Fact]
	public void LoadIndicator_SwingsZBetweenZeroAndMinusAngle()
	{
		GameObject go = Ui("Spinner");
		// The x tilt must be kept while only z swings.
		go.transform.localEulerAngles = new Vector3(10f, 0f, 0f);
		go.AddComponent<LoadIndicator>();
		// 450 degrees a second: -22.5 at 0.05 s, -45 at 0.1 s, back to -22.5 at 0.15 s.
		float[] expected = { 337.5f, 315f, 337.5f };
		foreach (float z in expected)
		{
			Host.Step(0.05f);
			// Euler angles read back in [0, 360), so -22.5 appears as 337.5.
			Assert.Equal(z, go.transform.localEulerAngles.z, 2);
		}
		Assert.Equal(10f, go.transform.localEulerAngles.x, 2);
	}

	[Fact]
	public void TextCaret_BlinksImageAlphaOnFor04SecondsOffFor04()
	{
		Image image = Ui("Caret").AddComponent<Image>();
		// The caret changes alpha only, to 0.6 when on and 0 when off; red stays.
		image.color = new Color(1f, 0f, 0f, 1f);
		image.gameObject.AddComponent<TextCaret>();
		// On while Time.time mod 0.8 is in (0.2, 0.6): probes just outside and inside both edges.
		float[] steps = { 0.18f, 0.04f, 0.36f, 0.04f }, alphas = new float[4];
		// Cumulative times 0.18, 0.22, 0.58 and 0.62 fall off, on, on and off.
		for (int i = 0; i < 4; i++)
		{
			Host.Step(steps[i]);
			alphas[i] = image.color.a;
		}
		Assert.Equal(new[] { 0f, 0.6f, 0.6f, 0f }, alphas);
		Assert.Equal(1f, image.color.r);
	}

	[Fact]
	public void RotateRelative_FollowsCurveLockedToWorldZOrToTime()
	{
		GameObject go = new GameObject("Rotor");
		go.transform.localEulerAngles = new Vector3(0f, 0f, 10f);
		go.transform.position = new Vector3(0f, 0f, -230f); // t = 2.3 wraps to 0.3
		RotateRelative rotor = go.AddComponent<RotateRelative>();
		rotor.amp = 90f;
		rotor.rotMotion = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		Host.Step(0.25f);
		// The start angle of 10 is kept as a base: 10 + 90 × 0.3 = 37.
		Assert.Equal(37f, go.transform.localEulerAngles.z, 2);
		// With the lock off, the curve reads Time.time × speed instead: 10 + 90 × 0.8 = 82.
		rotor.lockToPosition = false;
		rotor.speed = 2f;
		Host.Step(0.15f); // Time.time 0.4, t = 0.8
		Assert.Equal(82f, go.transform.localEulerAngles.z, 2);
	}

	[Fact]
	public void PositionInTunnel_KeepsLocalXYOnTheBentPathAtItsZ()
	{
		// Building the scene creates the LevelManager whose bend and camera offset the marker
		// reads.
		TunnelRushScene.Build();
		GameObject go = new GameObject("Marker");
		go.transform.localPosition = new Vector3(1f, 2f, 50f);
		go.AddComponent<PositionInTunnel>();
		LevelManager level = GameManager.LevelManager;
		for (int i = 0; i < 30; i++)
		{
			// After the move, the expected x and y stay (1, 2) while z becomes 120. Only z is read
			// from the new position.
			if (i == 15)
				go.transform.position = new Vector3(0f, 0f, 120f);
			Host.Step(1f / 60f);
			float z = i < 15 ? 50f : 120f;
			Vector3 expected = new Vector3(1f, 2f, z) + level.GetBendOffset(z) - level.CameraOffset;
			Assert.True((go.transform.position - expected).magnitude < 1e-3f, i + ": " + go.transform.position + " vs " + expected);
		}
		// A non-zero camera offset means the subtraction above was really tested.
		Assert.NotEqual(Vector3.zero, level.CameraOffset);
	}
}
