/*
 * Assembles the game's scene graph in code so the game can run without authored assets. Build
 * creates every root object inactive and wires each component. BuildCanvas makes the menu screens
 * and their button listeners, and BuildLevel makes block prefabs and the three level sections.
 * Block templates live under a Prefabs object that is never switched on. At the end, the roots are
 * activated in a fixed order.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VelnoLia.SimpleTween;
using VelnoLia.TunnelRush;

/// <summary>
/// Builds in code what the game's scene holds, with placeholder art: meshes that carry only
/// bounds, clips that carry only names. Objects are made inactive and switched on in the scene's
/// order, so every Awake sees a whole hierarchy.
/// </summary>
public class TunnelRushScene
{
	/// <summary>
	/// Fields BuildCanvas needs are set there, and gameManager and menuControl are set later in
	/// Build. Button lambdas read them through this when clicked, not when created.
	/// </summary>
	public GameManager gameManager;
	public MenuControl menuControl;
	public LevelManager levelManager;
	public PlayerControl player;
	public Camera camera;
	public SoundManager soundManager;
	public AudioMixer audioMixer;
	public GameObject prefabs;

	/// <summary>
	/// A block spans z 0 to 50 around a tunnel of radius 8, so its floor lies at y = -8.
	/// </summary>
	private const float blockLength = 50f;
	private const float tunnelRadius = 8f;

	public static TunnelRushScene Build()
	{
		TunnelRushScene scene = new TunnelRushScene();
		// Templates sit under this inactive object, so none of their components wake up.
		scene.prefabs = new GameObject("Prefabs");
		scene.prefabs.SetActive(false);

		GameObject cameraObject = Inactive("Main Camera");
		cameraObject.tag = "MainCamera";
		// CameraLookAhead stores localPosition as its base in Awake, so the position must be set
		// before the camera is switched on.
		cameraObject.transform.position = new Vector3(0f, -4f, -10f);
		scene.camera = cameraObject.AddComponent<Camera>();
		cameraObject.AddComponent<CameraLookAhead>();

		GameObject eventSystem = Inactive("EventSystem");
		eventSystem.AddComponent<EventSystem>();

		GameObject canvas = scene.BuildCanvas();
		GameObject level = scene.BuildLevel();

		GameObject playerBody = Inactive("PlayerBody");
		GameObject playerObject = Child("Player", playerBody.transform);
		// This puts the player at (0, -8, 0) relative to the body, on the tunnel floor where the
		// gems lie.
		playerObject.transform.localPosition = tunnelRadius * Vector3.down;
		scene.player = playerObject.AddComponent<PlayerControl>();

		GameObject sound = Inactive("SoundManager");
		scene.soundManager = sound.AddComponent<SoundManager>();
		// SoundManager finds clips by name, so these strings must match the names passed to
		// PlayMusic and PlayOneShot.
		scene.soundManager.clips = new AudioClip[] {
			Clip("IntroLoop"), Clip("GameLoop1"), Clip("GameLoop2"), Clip("ButtonPress"), Clip("Pause"), Clip("Explosion")
		};

		GameObject manager = Inactive("GameManager");
		scene.gameManager = manager.AddComponent<GameManager>();
		GameObject ads = Inactive("AdmobScript");
		ads.AddComponent<AdmobScript>();

		// Objects are activated in this order, and each root's Awake runs when it is switched on.
		// SoundManager therefore registers its instance before GameManager wakes. Prefabs stays
		// inactive.
		foreach (GameObject root in new[] { cameraObject, eventSystem, canvas, level, playerBody, sound, manager, ads })
			root.SetActive(true);

		return scene;
	}

	private static GameObject Inactive(string name)
	{
		// Components added to an inactive object don't run Awake until the object is activated, so
		// every field can be set first.
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	private static GameObject Child(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		// Passing false keeps the child's local position, rotation and scale at their defaults
		// under the parent.
		go.transform.SetParent(parent, false);
		return go;
	}

	private static GameObject UI(string name, Transform parent, Vector2 position)
	{
		// The RectTransform is created with the object, so anchoredPosition can be set straight
		// away.
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent, false);
		go.GetComponent<RectTransform>().anchoredPosition = position;
		return go;
	}

	private static AudioClip Clip(string name)
	{
		// 44100 samples at 44100 Hz on one channel makes a silent one-second clip, not streamed.
		return AudioClip.Create(name, 44100, 1, 44100, false);
	}

	private static Text Label(string name, Transform parent, Vector2 position, string text)
	{
		Text label = UI(name, parent, position).AddComponent<Text>();
		label.text = text;
		return label;
	}

	/// <summary>
	/// Puts a GUIItem on an item, with its forward and out animations.
	/// </summary>
	private static GUIItem Item(GameObject go, GUIItem.AnimType inAnim, GUIItem.AnimType outAnim, float delayIn = 0f)
	{
		// Text and Image already bring a CanvasRenderer through Graphic. Bare panels such as the
		// restart Panel do not.
		if (go.GetComponent<CanvasRenderer>() == null)
			go.AddComponent<CanvasRenderer>();
		GUIItem item = go.AddComponent<GUIItem>();
		item.inAnim = inAnim;
		item.outAnim = outAnim;
		item.delayIn = delayIn;
		// EaseOutBack overshoots as an item comes in over 0.3 s, then it leaves over 0.2 s with
		// EaseIn.
		item.easingIn = Easing.EaseOutBack;
		item.easingOut = Easing.EaseIn;
		item.animTimeIn = 0.3f;
		item.animTimeOut = 0.2f;
		return item;
	}

	private static Button ButtonItem(string name, Transform parent, Vector2 position, GUIItem.AnimType anim)
	{
		GameObject go = UI(name, parent, position);
		go.AddComponent<Image>();
		// The button's caption drops the suffix, so StartButton shows "Start". This matches the
		// name Program.Press expects.
		Label("Text", go.transform, Vector2.zero, name.Replace("Button", string.Empty));
		Item(go, anim, anim);
		return go.AddComponent<Button>();
	}

	private T Screen<T>(string name, Transform menu) where T : GUIScreen
	{
		GameObject go = UI(name, menu, Vector2.zero);
		// Every screen gets a CanvasGroup next to its screen component.
		go.AddComponent<CanvasGroup>();
		return go.AddComponent<T>();
	}

	private GameObject BuildCanvas()
	{
		// The canvas is made by hand, not with Inactive, because it needs a RectTransform, but it
		// is switched off the same way.
		GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
		canvas.SetActive(false);
		canvas.AddComponent<Canvas>();

		GameObject fade = UI("ScreenFade", canvas.transform, Vector2.zero);
		fade.AddComponent<Image>().color = Color.black;
		fade.AddComponent<CanvasGroup>();

		GameObject popup = UI("InfoPopup", canvas.transform, new Vector2(0f, 400f));
		popup.AddComponent<CanvasGroup>();
		Label("Text", popup.transform, Vector2.zero, string.Empty);
		popup.AddComponent<InfoPopup>();

		// All screens become children of this object. MenuControl is added to it only after the
		// last screen exists.
		Transform menu = UI("MenuControl", canvas.transform, Vector2.zero).transform;
		const GUIItem.AnimType none = GUIItem.AnimType.None;

		MainMenu main = Screen<MainMenu>("MainMenu", menu);
		Item(Label("Title", main.transform, new Vector2(0f, 600f), "TUNNEL RUSH").gameObject, GUIItem.AnimType.SlideFadeTop, GUIItem.AnimType.Fade);
		// This lambda reads gameManager when clicked. The field is still null here and is filled
		// in later by Build.
		ButtonItem("StartButton", main.transform, new Vector2(0f, 0f), GUIItem.AnimType.Scale).onClick.AddListener(() => gameManager.OnStartGamePressed());
		ButtonItem("SettingsButton", main.transform, new Vector2(0f, -300f), GUIItem.AnimType.SlideScreenLeft).onClick.AddListener(() => gameManager.OnShowSettings());

		// The HUD and the pause menu open while time is stopped, so their items don't animate.
		HUD hud = Screen<HUD>("HUD", menu);
		Item(Label("Distance", UI("DistancePanel", hud.transform, new Vector2(-300f, 850f)).transform, Vector2.zero, "0m").gameObject, none, none);
		Item(Label("GemCount", UI("GemPanel", hud.transform, new Vector2(300f, 850f)).transform, Vector2.zero, "0").gameObject, none, none);
		UI("Controls", hud.transform, new Vector2(0f, -700f)).AddComponent<CanvasGroup>();
		// The pause button is not animated, in line with the HUD note above.
		ButtonItem("PauseButton", hud.transform, new Vector2(450f, 850f), none).onClick.AddListener(() => gameManager.PauseGame());

		PauseScreen pause = Screen<PauseScreen>("PauseMenu", menu);
		Item(Label("Paused", pause.transform, new Vector2(0f, 400f), "PAUSED").gameObject, none, none);
		ButtonItem("ResumeButton", pause.transform, Vector2.zero, none).onClick.AddListener(() => gameManager.ResumeGame());
		ButtonItem("MenuButton", pause.transform, new Vector2(0f, -300f), none).onClick.AddListener(() => gameManager.OnShowMainMenu());

		ReviveScreen revive = Screen<ReviveScreen>("ReviveScreen", menu);
		GameObject countdown = UI("Countdown", revive.transform, new Vector2(0f, 300f));
		countdown.AddComponent<Image>();
		// The revive screen gets the Countdown image through this field.
		revive.countdownImage = countdown.transform;
		ButtonItem("ContinueButton", revive.transform, Vector2.zero, GUIItem.AnimType.Scale).onClick.AddListener(() => gameManager.ContinueWithAdvert());
		// Declining calls the revive screen itself, not the game manager.
		ButtonItem("NoThanksButton", revive.transform, new Vector2(0f, -300f), GUIItem.AnimType.Fade).onClick.AddListener(() => revive.DontRevive());

		RestartMenu restart = Screen<RestartMenu>("RestartMenu", menu);
		GameObject restartPanel = UI("Panel", restart.transform, new Vector2(0f, 300f));
		Item(restartPanel, GUIItem.AnimType.RotateX, GUIItem.AnimType.RotateX);
		// The four result labels all sit at the panel's centre with "0" as their text.
		foreach (string label in new[] { "DistanceMeters", "RecordMeters", "GemsCount", "FinalScore" })
			Label(label, restartPanel.transform, Vector2.zero, "0");
		// Restart uses the same handler as the main menu's Start button.
		ButtonItem("RestartButton", restart.transform, new Vector2(0f, -300f), GUIItem.AnimType.SlideScreenRight).onClick.AddListener(() => gameManager.OnStartGamePressed());
		// A second MenuButton causes no clash: Press only looks at buttons on the current screen.
		ButtonItem("MenuButton", restart.transform, new Vector2(0f, -600f), GUIItem.AnimType.SlideScreenBottom).onClick.AddListener(() => gameManager.OnShowMainMenu());

		SettingsScreen settings = Screen<SettingsScreen>("SettingsScreen", menu);
		audioMixer = new AudioMixer();
		// The settings screen and this scene share one mixer object.
		settings.audioMixer = audioMixer;
		Button volume = ButtonItem("VolumeButton", settings.transform, new Vector2(0f, 300f), GUIItem.AnimType.SlideFadeLeft);
		UI("Image", volume.transform, Vector2.zero).AddComponent<Image>();
		VolumeButton volumeButton = volume.gameObject.AddComponent<VolumeButton>();
		// The volume button gets four 8×8 sprites named Volume0 to Volume3.
		volumeButton.sprites = new Sprite[4];
		for (int i = 0; i < volumeButton.sprites.Length; i++)
		{
			volumeButton.sprites[i] = Sprite.Create(new Texture2D(8, 8), new Rect(0f, 0f, 8f, 8f), new Vector2(0.5f, 0.5f));
			volumeButton.sprites[i].name = "Volume" + i;
		}
		GameObject settingsPanel = UI("Panel", settings.transform, Vector2.zero);
		Button difficulty = ButtonItem("DifficultyButton", settingsPanel.transform, Vector2.zero, GUIItem.AnimType.SlideFadeRight);
		// The difficulty button holds two labels: Text from ButtonItem and this empty Difficulty
		// label.
		Label("Difficulty", difficulty.transform, Vector2.zero, string.Empty);
		difficulty.onClick.AddListener(() => settings.OnDifficultyPressed());
		ButtonItem("ResetButton", settings.transform, new Vector2(0f, -300f), GUIItem.AnimType.SlideFadeBottom).onClick.AddListener(() => settings.OpenConfirmDialog());
		ButtonItem("BackButton", settings.transform, new Vector2(0f, -600f), GUIItem.AnimType.ScaleFade).onClick.AddListener(() => settings.GoBack());
		// The confirm dialog has its own CanvasGroup inside the settings screen. Its buttons are
		// not animated.
		GameObject confirm = UI("ConfirmDialog", settings.transform, Vector2.zero);
		confirm.AddComponent<CanvasGroup>();
		Label("Question", confirm.transform, new Vector2(0f, 100f), "Reset your records?");
		ButtonItem("ConfirmButton", confirm.transform, new Vector2(-200f, -100f), none).onClick.AddListener(() => settings.ResetProgress());
		ButtonItem("CancelButton", confirm.transform, new Vector2(200f, -100f), none).onClick.AddListener(() => settings.CloseConfirmDialog());

		GameCompletedScreen completed = Screen<GameCompletedScreen>("GameCompletedScreen", menu);
		GameObject completedPanel = UI("Panel", completed.transform, Vector2.zero);
		Item(completedPanel, GUIItem.AnimType.SlideScreenTop, GUIItem.AnimType.SlideScreenTop);
		// There is one label per difficulty, and all three overlap at the panel's centre.
		Label("TextGentle", completedPanel.transform, Vector2.zero, "You finished on gentle!");
		Label("TextNormal", completedPanel.transform, Vector2.zero, "You finished on normal!");
		Label("TextHard", completedPanel.transform, Vector2.zero, "You finished on hardcore!");
		// This lambda reads menuControl, which is only assigned on the next line.
		ButtonItem("BackButton", completed.transform, new Vector2(0f, -600f), GUIItem.AnimType.Fade).onClick.AddListener(() => menuControl.GoBack());

		// MenuControl is added here, after every screen exists under menu.
		menuControl = menu.gameObject.AddComponent<MenuControl>();
		return canvas;
	}

	/// <summary>
	/// A block prefab: a tunnel piece whose mesh spans the block's length.
	/// </summary>
	private LevelBlock Block(string name)
	{
		// The block is parented to Prefabs, so it stays an inactive template.
		GameObject block = Child(name, prefabs.transform);
		GameObject tunnel = Child("Tunnel", block.transform);
		Mesh mesh = new Mesh();
		// The bounds are centred at z = 25 with size 16×16×50, so they cover x and y from -8 to 8
		// and z from 0 to 50. The mesh carries no vertices.
		mesh.bounds = new Bounds(new Vector3(0f, 0f, 0.5f * blockLength), new Vector3(2f * tunnelRadius, 2f * tunnelRadius, blockLength));
		tunnel.AddComponent<MeshFilter>().sharedMesh = mesh;
		return block.AddComponent<LevelBlock>();
	}

	private static BoxCollider Box(string name, Transform parent, Vector3 position, Vector3 size)
	{
		GameObject go = Child(name, parent);
		go.transform.localPosition = position;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		return box;
	}

	private LevelBlock GemBlock(string name, AudioClip sfx)
	{
		LevelBlock block = Block(name);
		GameObject set = Child("GemSet", block.transform);
		set.AddComponent<GemSet>();
		for (int i = 0; i < 3; i++)
		{
			// Three 1-unit gems sit on the floor at z = 15, 25 and 35.
			BoxCollider gem = Box("Gem", set.transform, new Vector3(0f, -tunnelRadius, 15f + 10f * i), Vector3.one);
			gem.gameObject.layer = LayerMask.NameToLayer("Interactable");
			// All gems share the one collect clip passed in.
			gem.gameObject.AddComponent<Gem>().sfx = sfx;
		}
		return block;
	}

	private LevelSection Section(string name, Transform parent, float length, LevelBlock first, LevelBlock last, params LevelBlock[] blocks)
	{
		LevelSection section = Child(name, parent).AddComponent<LevelSection>();
		section.sectionLength = length;
		section.firstBlock = first;
		section.lastBlock = last;
		section.blocks = blocks;
		return section;
	}

	/// <summary>
	/// Section 0 runs behind the menus; sections 1 and 2 loop during a run, each longer than the
	/// tunnel ahead, so one section's switch block never spawns in the same frame as the next one's.
	/// Section 1 starts outside the tunnel and ends with a speed-up break; section 2 turns back inside.
	/// </summary>
	private GameObject BuildLevel()
	{
		GameObject level = Inactive("LevelManager");
		levelManager = level.AddComponent<LevelManager>();
		// The particle template is also kept under the inactive Prefabs object.
		levelManager.gemCollectParticles = Child("GemCollectParticles", prefabs.transform);

		AudioClip gemSound = Clip("GemCollect");
		LevelBlock plain = Block("Plain");
		LevelBlock gems = GemBlock("Gems", gemSound);
		// The obstacle block is a gem block with a 4×4×2 wall on the floor at z = 40, past the
		// last gem at 35.
		LevelBlock obstacle = GemBlock("Obstacle", gemSound);
		Box("Wall", obstacle.transform, new Vector3(0f, -tunnelRadius, 40f), new Vector3(4f, 4f, 2f));

		LevelBlock outside = Block("Outside");
		// The outside and inside blocks differ only in their SwitchInsideOutside flag.
		outside.gameObject.AddComponent<SwitchInsideOutside>().insideTunnel = false;
		LevelBlock inside = Block("Inside");
		inside.gameObject.AddComponent<SwitchInsideOutside>().insideTunnel = true;

		LevelBlock breakBlock = Block("SpeedUp");
		// The gate sits at mid-block, z = 25. At 40×40 it is wider than the tunnel's diameter of
		// 16.
		SectionBreak sectionBreak = Box("Gate", breakBlock.transform, new Vector3(0f, 0f, 25f), new Vector3(40f, 40f, 1f)).gameObject.AddComponent<SectionBreak>();
		sectionBreak.gameObject.layer = LayerMask.NameToLayer("Interactable");
		sectionBreak.message = "SPEED UP!";
		sectionBreak.increaseFactor = 1.25f;

		// Sections are children of level, created in index order 0, 1, 2. Section 0 starts with an
		// inside block, has no last block and uses only plain blocks.
		Section("Section0", level.transform, 10f, inside, null, plain);
		// Section 1 starts with an outside block and closes with the speed-up block. It draws from
		// plain, gem and obstacle blocks.
		Section("Section1", level.transform, 20f, outside, breakBlock, plain, gems, obstacle);
		Section("Section2", level.transform, 20f, inside, null, plain, gems, obstacle);
		return level;
	}
}
