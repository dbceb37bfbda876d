// The scenes and prefabs that the Unity project would hold, assembled as plain objects with the
// game's own components and blank art, and registered with the engine stand-in. No game logic here:
// only the objects and the fields the game's scripts use. The tests build the same scenes.
using UnityEngine;

/// <summary>
/// Builds every scene and prefab in code. Start registers one builder per scene index, and Host
/// runs that builder when the scene loads, so each load makes fresh objects.
/// </summary>
public static class Scenes
{
	/// <summary>The Unity project's build settings: scene indices and names.</summary>
	public const int Menu = 0, LevelSelection = 1, Empty = 2, FirstLevel = 3, Levels = 40;
	/// <summary>
	/// Levels 3 to 42 hold the 40 levels, so Completion is 43, Title 44, ChapterSelection 45 and
	/// Arcade 46. 43 also equals Game's startLevel 3 plus levelCount 40, the scene after the last
	/// level.
	/// </summary>
	public const int Completion = FirstLevel + Levels, Title = Completion + 1, ChapterSelection = Title + 1, Arcade = ChapterSelection + 1;

	/// <summary>
	/// RegisterPrefabs fills these templates, and the scene builders read them, so RegisterPrefabs
	/// must run before any scene loads.
	/// </summary>
	static GameObject gameManager, gameUI, ball, nodeSpr, linkSpr, oneSideTrigger, ghost, levelButton, star, rock;

	/// <summary>Starts the player: a fresh engine, the project's prefabs and scenes, and scene 0.</summary>
	public static void Start()
	{
		Host.Reset();
		// These static lists and the store's answer live outside any scene, so a new run clears
		// them by hand. With the answer set to false, every purchase comes back unpaid.
		MusicDetector.events.Clear();
		AppStore.requests.Clear();
		AppStore.SetAnswerForTest(false);
		// Contacts keeps the triggers the ball is inside and the link it rests on. Left over from
		// an earlier run, they would point at objects that no longer exist.
		Contacts.Clear();
		RegisterPrefabs();
		Host.RegisterScene(Menu, "Menu", MenuScene);
		Host.RegisterScene(LevelSelection, "LevelSelection", LevelSelectScene);
		Host.RegisterScene(Empty, "empty", () => MainCamera(2));
		for (int k = 0; k < Levels; k++)
		{
			// A for loop shares one variable across its iterations. Each lambda gets its own copy;
			// without it, every level scene would be built with k equal to 40.
			int level = k;
			// Scene names count from 1, so scene 3 is "Level1" and calls LevelScene(0).
			Host.RegisterScene(FirstLevel + k, "Level" + (k + 1), () => LevelScene(level));
		}
		Host.RegisterScene(Completion, "Complete", () => Add<Complete>(MainCamera(2).gameObject));
		Host.RegisterScene(Title, "Title", TitleScene);
		// Chapter selection reuses the level-select builder.
		Host.RegisterScene(ChapterSelection, "ChapterSelection", LevelSelectScene);
		Host.RegisterScene(Arcade, "Arcade", ArcadeScene);
		Host.LoadScene(Menu);
	}

	public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0)
	{
		GameObject go = new GameObject(name);
		if (parent) go.transform.parent = parent.transform;
		// The local position is set after parenting, so x and y are relative to the parent, and z
		// is always 0.
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	public static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

	static tk2dSprite Sprite(string name, GameObject parent, float x = 0, float y = 0) { return Add<tk2dSprite>(Obj(name, parent, x, y)); }

	static tk2dTextMesh Text(string name, GameObject parent, float x = 0, float y = 0) { return Add<tk2dTextMesh>(Obj(name, parent, x, y)); }

	/// <summary>A sprite with a collider and a tk2dButton that sends message to target when clicked.</summary>
	static tk2dButton Button(string name, GameObject parent, GameObject target, string message, float x, float y)
	{
		GameObject go = Obj(name, parent, x, y);
		Add<tk2dSprite>(go);
		// The 0.4 by 0.3 box is the click area. When clicked, tk2dButton sends messageName to
		// targetObject.
		Add<BoxCollider>(go).size = new Vector3(0.4f, 0.3f, 1);
		tk2dButton b = Add<tk2dButton>(go);
		b.targetObject = target;
		b.messageName = message;
		return b;
	}

	static tk2dAnimatedSprite Animated(string name, GameObject parent, params string[] clips)
	{
		tk2dAnimatedSprite s = Add<tk2dAnimatedSprite>(Obj(name, parent));
		// Each clip gets three frames named after it with 0 to 2 appended. "fly" looks up fly0,
		// fly1 and fly2.
		s.anim.clips = new tk2dSpriteAnimationClip[clips.Length];
		for (int i = 0; i < clips.Length; i++)
		{
			s.anim.clips[i] = new tk2dSpriteAnimationClip { name = clips[i], frames = new tk2dSpriteAnimationFrame[3] };
			for (int f = 0; f < 3; f++)
				s.anim.clips[i].frames[f] = new tk2dSpriteAnimationFrame { spriteId = s.GetSpriteIdByName(clips[i] + f) };
		}
		return s;
	}

	static AudioClip Clip(string name) { return new AudioClip { name = name }; }

	static AudioClip[] Clips(string name, int n)
	{
		AudioClip[] clips = new AudioClip[n];
		// Clips("drag", 10) gives clips named drag0 to drag9.
		for (int i = 0; i < n; i++) clips[i] = Clip(name + i);
		return clips;
	}

	public static Camera MainCamera(float size)
	{
		GameObject go = Obj("Main Camera");
		go.tag = "MainCamera";
		// The camera sits at z -10, in front of the z 0 plane where Obj places everything.
		go.transform.position = new Vector3(0, 0, -10);
		Camera cam = Add<Camera>(go);
		cam.orthographicSize = size;
		return cam;
	}

	static void RegisterPrefabs()
	{
		gameManager = Host.Prefab(GameManagerPrefab);
		gameUI = Host.Prefab(GameUIPrefab);
		nodeSpr = Host.Prefab(() => Sprite("NodeSprite", null).gameObject);
		linkSpr = Host.Prefab(() => Sprite("LinkSprite", null).gameObject);
		oneSideTrigger = Host.Prefab(() =>
		{
			GameObject t = Obj("trigger");
			// ResourceManager receives this as oneSideLinkTrigger in LevelScene.
			Add<BoxCollider>(t).isTrigger = true;
			Add<PlatformController>(t);
			return t;
		});
		ghost = Host.Prefab(() =>
		{
			GhostNode g = Add<GhostNode>(Obj("GhostNode"));
			// The ghost refers to the node and link sprite templates, so those must be created
			// earlier in this method.
			g.nodePrefab = nodeSpr.GetComponent<tk2dSprite>();
			g.linkPrefab = linkSpr.GetComponent<tk2dSprite>();
			return g.gameObject;
		});
		levelButton = Host.Prefab(() =>
		{
			GameObject b = Obj("LevelButton");
			Add<tk2dSprite>(b);
			Add<LevelButton>(b).digit = Text("Digit", b);
			return b;
		});
		star = Host.Prefab(() =>
		{
			GameObject s = Obj("Star");
			s.tag = "Star";
			// Star objects are counted by the ball through layer 10, and the trigger lets
			// Star.OnTriggerEnter see the ball.
			s.layer = 10;
			Add<SphereCollider>(s).isTrigger = true;
			Add<tk2dSprite>(s);
			Add<Star>(s);
			return s;
		});
		rock = Host.Prefab(() =>
		{
			GameObject r = Obj("Rock");
			// Rock, tagged Enemy, is the only object ArcadeScene spawns.
			r.tag = "Enemy";
			Add<BoxCollider>(r).isTrigger = true;
			return r;
		});
		ball = Host.Prefab(BallPrefab);
		// These names are what the game asks for at runtime. Game.RespawnBall, for example, loads
		// "Ball".
		Host.RegisterAsset("GameManager", gameManager);
		Host.RegisterAsset("GameUI", gameUI);
		Host.RegisterAsset("Ball", ball);
		Host.RegisterAsset("Elements/Star", star);
		Host.RegisterAsset("Tip", Host.Prefab(() => TipPrefab("Tip")));
		Host.RegisterAsset("CheckpointTip", Host.Prefab(() => TipPrefab("CheckpointTip")));
		Host.RegisterAsset("LockedLevelTips", Host.Prefab(() => PromptPrefab("LockedLevelTips", "OK", "Cancel")));
		// PromptPrefab gives "skip" and "unlock" a price label, but not "Cancel".
		Host.RegisterAsset("OutOfSkipTips", Host.Prefab(() => PromptPrefab("OutOfSkipTips", "skip", "unlock", "Cancel")));
		Host.RegisterAsset("Tutorial", Host.Prefab(TutorialPrefab));
	}

	static GameObject GameManagerPrefab()
	{
		GameObject root = Obj("GameManager");
		Add<Game>(root);
		AudioManager am = Add<AudioManager>(root);
		am.bgMusic = new[] { "Menu", "Level" };
		am.dragSound = Clips("drag", 10);
		am.releaseSound = Clips("release", 10);
		am.bounceSound = Clips("bounce", 10);
		am.hitSound = Clips("hit", 2);
		am.starSound = Clips("star", 2);
		am.levelClearSound = Clips("levelclear", 4);
		am.passSound = Clip("pass");
		am.crossSound = Clip("cross");
		am.damageSound = Clip("damage");
		am.uiSound = Clip("ui");
		am.speedupSound = Clip("speedup");
		am.bounceballSound = Clip("bounceball");
		am.newHighScoreSound = Clip("newhighscore");
		Add<RealTime>(root);
		// FadeControl switches its own object off, so it sits on a child.
		GameObject fade = Obj("Fade", root);
		FadeControl fc = Add<FadeControl>(fade);
		fc.blackSpr = Sprite("Black", fade);
		fc.loading = Add<GUITexture>(Obj("Loading", fade));
		fc.loading1 = Add<GUITexture>(Obj("Loading1", fade));
		Animated("LoadingBird", fade, "fly");
		return root;
	}

	static GameObject GameUIPrefab()
	{
		GameObject root = Obj("GameUI");
		GameUI ui = Add<GameUI>(root);
		GameObject set = Obj("UISet", root);
		ui.UISet = set;
		// HUD buttons send their messages to the GameUI root. The pause panel's buttons target the
		// PauseAnim object, except Help, which goes to the root.
		ui.pauseBtn = Button("PauseBtn", set, root, "Pause", 1.8f, 1.2f);
		ui.restartBtn = Button("RestartBtn", set, root, "RestartFromCheckpoint", 1.3f, 1.2f);
		ui.skipBtn = Button("SkipBtn", set, root, "Skip", 0.8f, 1.2f);
		ui.roamBtn = Button("RoamBtn", set, root, "Roam", -1.8f, 1.2f);
		ui.uiHP = new[] { Sprite("HP1", set, -1.3f, 1.2f), Sprite("HP2", set, -1.1f, 1.2f), Sprite("HP3", set, -0.9f, 1.2f) };
		ui.uiStar = Text("Stars", set, -0.5f, 1.2f);
		ui.uiSkips = Text("Skips", set, 0.5f, 1.2f);
		GameObject pause = Obj("PauseAnim", root);
		Add<Animation>(pause);
		PauseAnim pa = Add<PauseAnim>(pause);
		pa.uiLevel = Text("Level", pause, 0, 0.8f);
		// The same sound sprite is also handed to GameUI as uiSound below.
		pa.soundBtn = Button("Sound", pause, pause, "ToggleSound", -0.6f, -0.6f).GetComponent<tk2dSprite>();
		Button("Resume", pause, pause, "Resume", 0, 0.3f);
		Button("Restart", pause, pause, "Restart", -0.6f, 0);
		Button("Exit", pause, pause, "Exit", 0.6f, 0);
		Button("Help", pause, root, "Help", 0.6f, -0.6f);
		ui.pauseAnim = pause;
		ui.uiSound = pa.soundBtn;
		return root;
	}

	static GameObject TipPrefab(string name)
	{
		GameObject tip = Obj(name);
		Sprite("Back", tip);
		Text("Text", tip);
		return tip;
	}

	/// <summary>A purchase prompt: each named button has a collider and a price label where it sells.</summary>
	static GameObject PromptPrefab(string name, params string[] buttons)
	{
		GameObject prompt = Obj(name);
		for (int i = 0; i < buttons.Length; i++)
		{
			// Buttons go at x = -0.6 + 0.6 i: three buttons sit at -0.6, 0 and 0.6. The label
			// child is named "Price", the path Program reads as "OK/Price".
			tk2dButton b = Button(buttons[i], prompt, null, "", -0.6f + 0.6f * i, -1);
			if (buttons[i] != "Cancel") Text("Price", b.gameObject);
		}
		return prompt;
	}

	static GameObject TutorialPrefab()
	{
		GameObject root = Obj("Tutorial");
		Tutorial t = Add<Tutorial>(root);
		t.anim = Add<Animation>(Obj("Anim", root));
		GameObject text = Obj("Text", root);
		// The text mesh is added before TypingText on the same object.
		Add<tk2dTextMesh>(text);
		t.text = Add<TypingText>(text);
		return root;
	}

	static GameObject BallPrefab()
	{
		GameObject go = Obj("Ball");
		go.tag = "Player";
		// A height of 0.15 equals the collider radius and Contacts' Radius, so the ball starts
		// resting on nodes at y 0.
		go.transform.position = new Vector3(0, 0.15f, 0);
		Add<Rigidbody>(go);
		Add<SphereCollider>(go).radius = 0.15f;
		Ball b = Add<Ball>(go);
		b.spr = Animated("Body", go, "idle1", "idle2");
		b.wingSpr = Animated("Wing", go, "flap");
		GameObject explosion = Obj("Explosion");
		Add<Explode>(explosion);
		// i % 2 chooses x and i < 2 chooses y. Piece0 is at (-0.1, -0.1), Piece1 at (0.1, -0.1),
		// Piece2 at (-0.1, 0.1) and Piece3 at (0.1, 0.1).
		for (int i = 0; i < 4; i++) Sprite("Piece" + i, explosion, i % 2 == 0 ? -0.1f : 0.1f, i < 2 ? -0.1f : 0.1f);
		b.explision = explosion;
		GameObject flag = Obj("CheckpointFlag");
		Animated("Flag", flag, "wave");
		b.checkpointAnim = flag;
		b.trail = Obj("Trail");
		// The results screen is built as part of each ball, not registered as a separate asset.
		b.levelClear = LevelClearPrefab();
		return go;
	}

	static LevelClear LevelClearPrefab()
	{
		GameObject root = Obj("LevelClear");
		LevelClear lc = Add<LevelClear>(root);
		lc.rankStars = new[] { Sprite("Star1", root, -0.4f, 0.3f), Sprite("Star2", root, 0, 0.3f), Sprite("Star3", root, 0.4f, 0.3f) };
		lc.rankText = Sprite("Rank", root, 1, 0.3f);
		// Rank names rise from C to S, in the order LevelClear indexes them.
		lc.rankSpriteName = new[] { "RankC", "RankB", "RankA", "RankS" };
		lc.starText = Obj("StarText", root, 0, 0.9f);
		// Each statistic is a "Value" text under its own row object, so a row and its value are
		// separate fields.
		lc.stStar = Text("Value", lc.starText);
		lc.hurtText = Obj("HurtText", root, 0, 0.75f);
		lc.stHurt = Text("Value", lc.hurtText);
		lc.timeText = Obj("TimeText", root, 0, 0.6f);
		lc.stTime = Text("Value", lc.timeText);
		lc.scoreText = Obj("ScoreText", root, 0, 0.45f);
		lc.stScore = Text("Value", lc.scoreText);
		lc.highScore = Obj("HighScore", root, 1, 0.45f);
		lc.topBanner = Obj("TopBanner", root, 0, 1.1f);
		lc.bottomBanner = Obj("BottomBanner", root, 0, -1.1f);
		lc.rankObject = Obj("RankObject", root);
		lc.birdObject = Obj("Bird", root);
		lc.menuButton = Button("Menu", root, root, "OnMenu", -0.8f, -0.5f).gameObject;
		lc.replayButton = Button("Replay", root, root, "OnReplay", 0, -0.5f).gameObject;
		// All three result buttons send their messages to LevelClear's root. Program clicks
		// Continue.
		lc.continueButton = Button("Continue", root, root, "OnContinue", 0.8f, -0.5f).gameObject;
		return lc;
	}

	public static void MenuScene()
	{
		MainCamera(2);
		// The first scene holds the game manager, which then lives across every scene.
		if (!Game.instance) Object.Instantiate(gameManager);
		Menu menu = Add<Menu>(Obj("Menu"));
		menu.logo1 = Add<GUITexture>(Obj("Logo1"));
		menu.logo2 = Add<GUITexture>(Obj("Logo2"));
		// Logo2 and MenuUI start inactive.
		menu.logo2.gameObject.active = false;
		GameObject ui = Obj("MenuUI");
		ui.active = false;
		MenuUI mu = Add<MenuUI>(ui);
		mu.uiNews = Text("News", ui);
		mu.newsBtn = Button("NewsBtn", ui, ui, "showNewsBoard", -1.5f, -1).gameObject;
		mu.soundBtn = Button("SoundBtn", ui, ui, "OnSound", 1.5f, -1).GetComponent<tk2dSprite>();
		mu.gameCenter = Button("GameCenterBtn", ui, ui, "OnGameCenter", 0.8f, -1).gameObject;
		Button("PlayBtn", ui, ui, "OnPlay", 0, -0.5f);
		menu.menu = ui;
	}

	public static void LevelSelectScene()
	{
		MainCamera(1.6f);
		Add<ResourceManager>(Obj("ResourceManager"));
		GameObject uiObj = Obj("LevelSelectUI");
		Add<LevelSelectUI>(uiObj);
		GameObject go = Obj("LevelSelect");
		LevelSelect ls = Add<LevelSelect>(go);
		ls.levelButton = levelButton.GetComponent<LevelButton>();
		ls.row = 2;
		// Two rows of five give ten buttons a page. The five pages sit at x 0, -4, -8, -12 and
		// -16.
		ls.col = 5;
		ls.buttonSize = 0.6f;
		ls.pitchx = 0.1f;
		ls.pitchy = 0.3f;
		ls.pagePos = new Vector3[5];
		for (int i = 0; i < 5; i++) ls.pagePos[i] = new Vector3(-4 * i, 0, 0);
		ls.bgMat1 = new Material();
		ls.bgMat2 = new Material();
		ls.arrowleft = Button("ArrowLeft", null, go, "FlipLeft", -2.1f, 0).gameObject;
		ls.arrowright = Button("ArrowRight", null, go, "FlipRight", 2.1f, 0).gameObject;
		ls.comingSoon = Obj("ComingSoon").transform;
		ls.areaScore = Text("AreaScore", null, -1, 1.3f);
		ls.totalStar = Text("TotalStar", null, 1, 1.3f);
		// Back sends Exit to LevelSelectUI, and LevelSelect keeps only its collider.
		ls.menu = Button("Back", null, uiObj, "Exit", -2.1f, -1.3f).collider;
	}

	public static Node NodeAt(GameObject level, string name, float x, float y, Node.NodeType type = Node.NodeType.Normal)
	{
		GameObject go = Obj(name, level, x, y);
		Rigidbody rb = Add<Rigidbody>(go);
		// Nodes ignore gravity and carry a drag of 100, so they barely drift unless something
		// moves them.
		rb.useGravity = false;
		rb.drag = 100;
		Add<SphereCollider>(go).radius = 0.2f;
		Node n = Add<Node>(go);
		n.nodeType = type;
		return n;
	}

	static HardLink Link(GameObject level, Node a, Node b, HardLink.LinkType type = HardLink.LinkType.Normal)
	{
		// Link names join the node names, as in "LinkNode0Node1".
		GameObject go = Obj("Link" + a.name + b.name, level);
		Add<BoxCollider>(go);
		HardLink l = Add<HardLink>(go);
		l.node1 = a;
		l.node2 = b;
		l.linkType = type;
		return l;
	}

	/// <summary>A level: a rope of three nodes under the ball, three stars above it, a checkpoint
	/// over them and a Victory link to the right; the first level also holds the guided tutorial.</summary>
	public static void LevelScene(int k)
	{
		Camera cam = MainCamera(1.4f);
		Add<CameraControl>(cam.gameObject).ghostNode = ghost.GetComponent<GhostNode>();
		Add<GuiManager>(Obj("GuiManager")).currentUIType = GuiManager.UIType.GameUI;
		ResourceManager rm = Add<ResourceManager>(Obj("ResourceManager"));
		rm.nodeSpr = nodeSpr.GetComponent<tk2dSprite>();
		rm.linkSpr = linkSpr.GetComponent<tk2dSprite>();
		rm.oneSideLinkTrigger = oneSideTrigger;
		Add<GridManager>(Obj("GridManager"));
		GameObject level = Obj("Level");
		Add<NodeControl>(level);
		LevelSettings settings = Add<LevelSettings>(level);
		settings.time = 60;
		// A time limit of 60 s. The ball explodes once it falls below y -3, which Program relies
		// on.
		settings.deadline = -3;
		// The rope nodes sit at x -0.5, 0 and 0.5 on y 0. Contacts.Land interpolates the rope
		// height between the nodes of each link.
		Node left = NodeAt(level, "Node0", -0.5f, 0), mid = NodeAt(level, "Node1", 0, 0), right = NodeAt(level, "Node2", 0.5f, 0);
		Link(level, left, mid);
		Link(level, mid, right);
		// The Fixed goal nodes at x 2.5 and 4.5 carry the Victory link the ball must land on.
		Node goal1 = NodeAt(level, "Node3", 2.5f, 0, Node.NodeType.Fixed), goal2 = NodeAt(level, "Node4", 4.5f, 0, Node.NodeType.Fixed);
		Link(level, goal1, goal2, HardLink.LinkType.Victory);
		StarSpawner spawner = Add<StarSpawner>(Obj("Stars", level, 0, 1));
		spawner.starNum = 3;
		// The checkpoint at y 1.3 sits above the stars' spawner at y 1, so a kick up from the rope
		// passes the stars on the way to the checkpoint.
		GameObject cp = Obj("Checkpoint1", level, 0, 1.3f);
		cp.tag = "Checkpoint";
		Add<SphereCollider>(cp).isTrigger = true;
		Add<Checkpoint>(cp);
		// Instantiate adds "(Clone)" to the name, so the name is set back to "Ball", as
		// Game.RespawnBall also does.
		Object.Instantiate(ball).name = "Ball";
		// Only level index 0 gets the guided tutorial.
		if (k == 0) NewTutorialObject(mid, left, right);
	}

	static void NewTutorialObject(Node node0, Node node1, Node node2)
	{
		GameObject go = Obj("NewTutorial");
		NewTutorial t = Add<NewTutorial>(go);
		// The caller passes the middle node first, so node0 is Node1, node1 is the left node and
		// node2 the right.
		t.node0 = node0;
		t.node1 = node1;
		t.node2 = node2;
		t.anim = Add<Animation>(Obj("TutorialAnim", go));
		t.sprText = Text("Text", Obj("TipPanel", go), 0, -1);
		t.sprText0 = Text("Text0", go, 0, -1);
		// The centre tip and the touch hint stand apart, since CenterTip hides the tutorial's children.
		t.touchTip = Obj("TouchTip");
		t.centerTip = Obj("CenterTip");
		Text("Text", t.centerTip);
		t.obstacle = Obj("Obstacle", go);
		t.planeMat = new Material();
		t.tipText0 = new[] { "Hold here." };
		// cols[0] is where node0 must be dragged; cols[3] is the OK spot under a centre tip.
		t.cols = new Collider[4];
		// Heights for cols[0] to cols[3]. cols[0] at -0.45 matches the 0.45 downward drag Program
		// performs.
		float[] y = { -0.45f, 0.6f, 0.8f, -1 };
		for (int i = 0; i < 4; i++)
		{
			BoxCollider c = Add<BoxCollider>(Obj("Col" + i, go, 0, y[i]));
			c.size = new Vector3(0.3f, 0.3f, 1);
			t.cols[i] = c;
		}
		// All three points sit at the ball's resting height of 0.15.
		t.pos = new[] { new Vector3(0, 0.15f, 0), new Vector3(0, 0.15f, 0), new Vector3(0, 0.15f, 0) };
	}

	public static void TitleScene()
	{
		MainCamera(2);
		Title t = Add<Title>(Obj("Title"));
		t.play = Add<BoxCollider>(Obj("Play", null, 0, -0.5f));
		t.sound = Add<BoxCollider>(Obj("Sound", null, 1.5f, -1));
		t.credit = Add<BoxCollider>(Obj("Credit", null, -1.5f, -1));
	}

	public static void ArcadeScene()
	{
		MainCamera(3);
		// The arcade ball is only a tagged sphere collider, with no Rigidbody or Ball component.
		GameObject b = Obj("Ball", null, 0, -2);
		b.tag = "Player";
		Add<SphereCollider>(b).radius = 0.15f;
		InfiniteMode mode = Add<InfiniteMode>(Obj("InfiniteMode"));
		// Spawn points at x -1, 0 and 1, all at y 3, above the ball at y -2.
		mode.spawnPoints = new[] { Obj("Spawn0", null, -1, 3).transform, Obj("Spawn1", null, 0, 3).transform, Obj("Spawn2", null, 1, 3).transform };
		mode.spawnObjects = new[] { rock };
	}
}
