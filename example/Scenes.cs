/*
 * Registers six scene builders with Host in build order. It also holds the helpers all builders
 * share, plus the splash, title and level-menu builders; the shop is built in its own file. Each
 * builder starts with Common, which supplies the camera, managers and canvas. Menus then go
 * through Menu and MenuButtons. Every object comes from Go, with a name, a parent and an active
 * state. Every sprite is a bare Sprite carrying only a name, which is what Player prints.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// The game's scenes in build order, each a builder that makes the objects its scripts need, with the
/// references and array lengths the scripts use. Missing art is a placeholder sprite named for what it shows.
/// </summary>
public static partial class Scenes
{
	/// <summary>
	/// The index is the scene number Host.LoadScene takes, so Boot's default of 0 starts at
	/// Scene_Splash1.
	/// </summary>
	public static readonly string[] names = { "Scene_Splash1", "Scene_Splash2", "Scene_TitleMenu", "Scene_Tutorial", "Scene_LevelMenu", "Scene_GameMenu" };
	/// <summary>A development build: every scene holds the Debugger overlay.</summary>
	public static bool debugger;

	/// <summary>
	/// Builders are passed, not run, so each load builds a fresh scene.
	/// </summary>
	public static void Register()
	{
		Host.AddScene(names[0], FirstSplash);
		Host.AddScene(names[1], SecondSplash);
		Host.AddScene(names[2], Title);
		// The tutorial and the shop share one builder, differing only by the flag.
		Host.AddScene(names[3], () => Game(true));
		Host.AddScene(names[4], LevelMenu);
		Host.AddScene(names[5], () => Game(false));
	}

	#region Helpers
	/// <summary>
	/// Parenting with false keeps the new object at its parent's local origin. An inactive object
	/// hides together with its children.
	/// </summary>
	static GameObject Go(string _name, GameObject _parent = null, bool _active = true)
	{
		GameObject g = new GameObject(_name);
		if (_parent != null)
			g.transform.SetParent(_parent.transform, false);
		g.SetActive(_active);
		return g;
	}

	/// <summary>
	/// Every component gets a new object of its own.
	/// </summary>
	static T Add<T>(string _name, GameObject _parent = null, bool _active = true) where T : Component
	{
		return Go(_name, _parent, _active).AddComponent<T>();
	}

	/// <summary>
	/// The sprite holds only a name.
	/// </summary>
	static Sprite Spr(string _name)
	{
		return new Sprite { name = _name };
	}

	/// <summary>
	/// Sprites "_name 0" to "_name _count-1".
	/// </summary>
	static Sprite[] Sprs(string _name, int _count)
	{
		// For example, ("flavour", 5) gives "flavour 0" to "flavour 4".
		return Enumerable.Range(0, _count).Select(i => Spr(_name + " " + i)).ToArray();
	}

	/// <summary>
	/// With a null _sprite the image has no sprite, and Player skips images without one, so such
	/// images are never printed.
	/// </summary>
	static Image Img(string _name, GameObject _parent, string _sprite = null, bool _active = true)
	{
		Image i = Add<Image>(_name, _parent, _active);
		if (_sprite != null)
			i.sprite = Spr(_sprite);
		return i;
	}

	/// <summary>
	/// Images "_name i" showing "_sprite i".
	/// </summary>
	static GameObject[] Imgs(string _name, GameObject _parent, string _sprite, int _count, bool _active)
	{
		return Enumerable.Range(0, _count).Select(i => Img(_name + " " + i, _parent, _sprite + " " + i, _active).gameObject).ToArray();
	}

	/// <summary>
	/// The default text is empty, and Player skips empty texts.
	/// </summary>
	static Text Txt(string _name, GameObject _parent, string _text = "", bool _active = true)
	{
		Text t = Add<Text>(_name, _parent, _active);
		t.text = _text;
		return t;
	}

	/// <summary>
	/// A button named after its handler: an Image and a Button whose click calls _click.
	/// </summary>
	static Button Btn(string _name, GameObject _parent, UnityAction _click, bool _active = true)
	{
		// Every button shows the "button" sprite. A null _click leaves the button with no
		// listener.
		Button b = Img(_name, _parent, "button", _active).gameObject.AddComponent<Button>();
		if (_click != null)
			b.onClick.AddListener(_click);
		return b;
	}

	static Image Icon(Button _button)
	{
		return _button.GetComponent<Image>();
	}

	/// <summary>
	/// Colour alpha is 0, so the greyout is hidden until a script raises it.
	/// </summary>
	static GameObject Greyout(GameObject _parent, string _tag = "Untagged")
	{
		Image g = Img("GreyOut", _parent);
		g.color = new Color(.2f, .2f, .25f, 0);
		g.gameObject.AddComponent<CanvasGroup>();
		g.tag = _tag;
		return g.gameObject;
	}

	/// <summary>
	/// The main camera (its view takes in the shop's cones, 3.5 units to each side on a tall screen), the
	/// managers every scene holds (the first copies are kept), the Debugger in a development build, then the canvas.
	/// </summary>
	static GameObject Common()
	{
		// An orthographic size of 7 gives a half height of 7 units. On a 1080×1920 screen, Player
		// scales the half extents (540, 960) by 7/960 to get about (3.94, 7). That holds cones at
		// 3.5 but not the out position at 8.
		GameObject cam = Go("Main Camera");
		cam.tag = "MainCamera";
		// Ten units back along z, facing the shop at z = 0.
		cam.transform.position = new Vector3(0, 0, -10);
		Camera c = cam.AddComponent<Camera>();
		c.orthographic = true;
		c.orthographicSize = 7;
		cam.AddComponent<AudioListener>();

		// All the managers share one object, added again in every scene.
		GameObject m = Go("ManagerObject");
		m.AddComponent<SaveManager>();
		m.AddComponent<AudioManager>();
		m.AddComponent<HeyzapHandler>();
		m.AddComponent<StoreManager>();
		m.AddComponent<GoogleServicesManager>();
		m.AddComponent<AnalyticsManager>();
		m.AddComponent<Sharing>();
		m.AddComponent<LevelValues>();
		Add<AppsFlyerTrackerCallbacks>("AppsFlyerTrackerCallbacks");
		// Debugger must be set before a scene is built; Boot sets it before Register and
		// LoadScene.
		if (debugger)
		{
			Debugger d = Add<Debugger>("Debugger");
			d.fontSize = 20;
			d.version = Application.version;
		}

		// Made last, and returned so the builders can parent UI to it.
		GameObject canvas = Go("Canvas");
		canvas.AddComponent<Canvas>();
		return canvas;
	}

	/// <summary>
	/// The menu on the canvas, tagged "GameMenu", with its loading group and banner room.
	/// </summary>
	static T Menu<T>(GameObject _canvas) where T : GenericMenu
	{
		_canvas.tag = "GameMenu";
		T m = _canvas.AddComponent<T>();
		// The ads scaler is the canvas's own rect.
		m.adsScaler = new[] { _canvas.GetComponent<RectTransform>() };
		// These are empty until MenuButtons replaces them, and stay empty in menus that never call
		// it.
		m.googleServicesStatus = new Image[0];
		m.noAdsButton = new GameObject[0];
		// The loading group starts inactive.
		m.loadingGroup = Go("Loading", _canvas, false);
		Img("LoadingBackground", m.loadingGroup, "loading background");
		m.loadingGroup.AddComponent<LoadingScreenAnimation>().loadingText = Txt("LoadingText", m.loadingGroup);
		LoadingTips tips = m.loadingGroup.AddComponent<LoadingTips>();
		tips.tipText = Txt("TipText", m.loadingGroup);
		tips.tipImage = Img("TipImage", m.loadingGroup);
		// Three tips, parallel to the sprites "tip 0" to "tip 2".
		tips.tips = new[] { "Swipe each scoop to the customer who ordered it.", "Tap to turn your stack of scoops.", "Serve quickly to keep customers happy." };
		tips.images = Sprs("tip", 3);
		return m;
	}

	/// <summary>
	/// The buttons of GenericMenu's handlers; the sign-in, leaderboard and achievements icons show sign-in.
	/// </summary>
	static void MenuButtons(GenericMenu _menu, GameObject _parent)
	{
		Btn("ShareButton", _parent, _menu.ShareButton);
		Btn("RateButton", _parent, _menu.RateButton);
		Btn("RestorePurchaseButton", _parent, _menu.RestorePurchaseButton);
		_menu.noAdsButton = new[] { Btn("NoAdsButton", _parent, _menu.NoAdsButton).gameObject };
		// Order: sign-in, leaderboard, achievements. LevelMenu reads entry 0.
		_menu.googleServicesStatus = new[] {
			Icon(Btn("GoogleServicesButton", _parent, _menu.GoogleServicesButton)),
			Icon(Btn("LeaderboardButton", _parent, _menu.LeaderboardButton)),
			Icon(Btn("AchievementsButton", _parent, _menu.AchievementsButton)) };
	}
	#endregion

	#region Splashes and menus
	static void FirstSplash()
	{
		GameObject canvas = Common();
		BelvovelSplash s = canvas.AddComponent<BelvovelSplash>();
		// Three backgrounds and five droplets, all starting hidden.
		s.backgrounds = Imgs("SplashBackground", canvas, "splash background", 3, false);
		s.title = Img("Title", canvas, "studio title", false).gameObject;
		s.droplets = Imgs("Droplet", canvas, "droplet", 5, false);
		s.fullDroplet = Img("FullDroplet", canvas, "full droplet", false).gameObject;
		s.tagLine = Img("Tagline", canvas, "tagline", false).gameObject;
		// The fade is black with no sprite, so Player never prints it.
		s.fadeImage = Img("Fade", canvas);
		s.fadeImage.color = Color.black;
	}

	static void SecondSplash()
	{
		GameObject canvas = Common();
		Img("Logo", canvas, "studio logo");
		ThumbsSplash s = canvas.AddComponent<ThumbsSplash>();
		s.blackFade = Img("BlackFade", canvas);
		s.blackFade.color = Color.black;
	}

	static void Title()
	{
		GameObject canvas = Common();
		TitleMenu menu = Menu<TitleMenu>(canvas);
		menu.background = Img("Background", canvas);
		menu.backgrounds = Sprs("title background", 8);
		// Red rises in eighths: i = 4 gives (0.5, 0.3, 0.5).
		menu.shadowColor = Enumerable.Range(0, 8).Select(i => new Color(i / 8f, .3f, .5f)).ToArray();
		menu.shops = Imgs("Shop", canvas, "shop", 7, false);
		menu.moreShadows = new[] { Img("ScoopShadow", canvas, "scoop shadow") };
		menu.flickScoop = Img("FlickScoop", canvas);
		// Seven flavours here, against five in the shop.
		menu.flavors = Sprs("flavour", 7);
		Text flick = Txt("FlickText", canvas, "Flick to start!", false);
		menu.flickText = flick.gameObject;
		menu.shadows = new[] { flick.gameObject.AddComponent<Shadow>() };
		menu.instruction = Txt("Instruction", canvas, "Flick the scoop any way", false).gameObject;
		MenuButtons(menu, canvas);
		Add<SwipeControls>("SwipeControls").isTitle = true;
	}

	/// <summary>
	/// The scroll snap is made before MainMenu, so its Start runs first and MainMenu's limit on numScreens stands.
	/// </summary>
	static void LevelMenu()
	{
		GameObject canvas = Common();
		// The button lambdas capture this variable. It is assigned further down, before any frame
		// can run a click.
		MainMenu menu = null;
		CanvasGroup select = Add<CanvasGroup>("LevelSelect", canvas);
		GameObject view = Go("LevelScroll", select.gameObject);
		view.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
		ScrollRect scroll = view.AddComponent<ScrollRect>();
		scroll.viewport = view.GetComponent<RectTransform>();
		scroll.content = Go("Content", view).GetComponent<RectTransform>();
		scroll.horizontal = true;
		LevelUIGroup[] levels = new LevelUIGroup[7];
		for (int i = 0; i < levels.Length; i++)
		{
			// A copy of i for each pass, so each button passes its own week. Capturing i would
			// give every button 7.
			int week = i;
			LevelUIGroup l = levels[i] = Add<LevelUIGroup>("Level " + i, scroll.content.gameObject);
			// Pages are 1080 px apart, one screen width each.
			l.transform.localPosition = new Vector3(1080 * i, 0, 0);
			l.levelImage = Img("LevelShop " + i, l.gameObject, "shop " + i);
			l.purchaseGroup = Add<CanvasGroup>("Purchase", l.gameObject);
			// The unlock button gets no listener here, and neither do Next and Prev below.
			l.unlockButton = Btn("UnlockButton", l.purchaseGroup.gameObject, null);
			l.levelButton = Btn("NewLevelButton", l.gameObject, () => menu.NewLevelButton(week));
		}
		HorizontalScrollSnap snap = view.AddComponent<HorizontalScrollSnap>();
		snap.playButtons = levels.Select(l => l.levelButton.gameObject).ToArray();
		// The truck goes on level 1's image, the satellite on level 5's and the planets on level
		// 6's. Each starts hidden.
		snap.truckParent = levels[1].levelImage;
		snap.truck = Img("Truck", snap.truckParent.gameObject, "truck live", false).gameObject;
		snap.satelliteParent = levels[5].levelImage;
		snap.satellite = Img("Satellite", snap.satelliteParent.gameObject, "satellite live", false).gameObject;
		snap.planetParent = new[] { levels[6].levelImage };
		snap.planet = Imgs("Planet", levels[6].levelImage.gameObject, "planet live", 2, false);
		snap.NextButton = Btn("NextButton", select.gameObject, null).gameObject;
		snap.PrevButton = Btn("PrevButton", select.gameObject, null).gameObject;
		GameObject flick = Go("FlickDetector", select.gameObject);
		flick.AddComponent<EventTrigger>();
		flick.AddComponent<FlickDetector>();

		menu = Menu<MainMenu>(canvas);
		menu.levelSelectGroup = select;
		menu.levelSelectScrollRect = scroll;
		menu.levelGroups = levels;
		menu.levelNumberText = Txt("LevelNumber", canvas);
		menu.levelNameText = Txt("LevelName", canvas);
		menu.levelDayIndicator = Img("DayIndicator", canvas, "day indicator", false).gameObject;
		menu.levelBestGroup = Go("LevelBest", canvas);
		menu.levelBestText = Txt("LevelBestText", menu.levelBestGroup);
		MoneyImage money = Img("MoneyImage", menu.levelBestGroup).gameObject.AddComponent<MoneyImage>();
		money.currentSprite = money.GetComponent<Image>();
		money.sprites = Sprs("money", 3);
		// The thresholds 0, 100 and 1000 go with the three money sprites by index.
		money.threshold = new[] { 0, 100, 1000 };
		Btn("OptionsButton", canvas, menu.OptionsButton);

		// The greyout keeps the default "Untagged" tag.
		menu.greyoutImage = Greyout(canvas).GetComponent<Image>();
		menu.optionsGroup = Go("Options", canvas);
		// Options and credits both wait 1300 px to the right, which Player counts as off the
		// screen.
		menu.optionsGroup.transform.localPosition = new Vector3(1300, 0, 0);
		menu.soundsEffectsImage = Icon(Btn("ToggleSound", menu.optionsGroup, menu.ToggleSound));
		menu.musicImage = Icon(Btn("ToggleMusic", menu.optionsGroup, menu.ToggleMusic));
		menu.vibrationImage = Icon(Btn("ToggleVibration", menu.optionsGroup, menu.ToggleVibration));
		menu.qualitySettingsButton = Btn("QualitySettingsButton", menu.optionsGroup, menu.QualitySettingsButton);
		menu.qualitySetting = Txt("QualityText", menu.qualitySettingsButton.gameObject);
		Btn("CreditsButton", menu.optionsGroup, menu.CreditsButton);
		Btn("TutorialButton", menu.optionsGroup, menu.TutorialButton);
		Btn("HeyZapMediationTestButton", menu.optionsGroup, menu.HeyZapMediationTestButton);
		MenuButtons(menu, menu.optionsGroup);
		// This depends on MenuButtons having just made RestorePurchaseButton as a direct child of
		// the options group.
		menu.restoreImage = menu.optionsGroup.transform.Find("RestorePurchaseButton").GetComponent<Image>();
		// Entry 0 is the GoogleServicesButton's icon.
		menu.googleServicesImage = menu.googleServicesStatus[0];
		menu.creditsGroup = Go("Credits", canvas);
		menu.creditsGroup.transform.localPosition = new Vector3(1300, 0, 0);
		Txt("CreditsText", menu.creditsGroup, "Thanks for playing!");

		GameObject events = Go("EventSystem");
		events.AddComponent<EventSystem>();
		// The drag threshold is given the canvas.
		events.AddComponent<DragThreshold>().canvas_Background = canvas.GetComponent<Canvas>();
		// The canvas scales with the phone's density, as Android's 160 dpi baseline gives.
		canvas.GetComponent<Canvas>().scaleFactor = Screen.dpi / 160f;
	}
	#endregion
}
