/*
 * Builds the game's objects in code under one inactive root and activates it last, so components
 * wake with their references already wired. Add creates each object and registers it by name in
 * objects unless it sits under the inactive Prefabs holder; Ui and Label build sized UI objects on
 * top of it, and Menu also records the object in menus, which Program prints. BuildPool makes the
 * templates and the pool table, BuildBattle wires BattleCtrl and its screens onto the canvas, and
 * BuildGame wires the app root, audio, fader and shop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scene in code, as Unity would load it: the camera, the battle and its menus,
/// the app root with the shop, fader, audio, ads, events and store, and the pools with their
/// prefabs. Sprites are blank placeholders that only carry a name.
/// </summary>
public class Scene
{
    /// <summary>
    /// Objects a command can name, by name, shown or not.
    /// </summary>
    public readonly Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();

    /// <summary>
    /// Objects listed under "menus" when shown.
    /// </summary>
    public readonly List<GameObject> menus = new List<GameObject>();

    /// <summary>
    /// Holder that stays inactive, so the templates under it stay inactive in hierarchy and serve
    /// only as the objects handed to PoolCtrl and the shop.
    /// </summary>
    private GameObject prefabs;

    public Scene(string dataPath)
    {
        Engine.Reset();
        // Set before any object exists, so anything reading persistentDataPath during activation
        // already sees the data folder.
        Application.persistentDataPath = dataPath;
        // Portrait 1080 by 1920, the same size as the canvas built below.
        Screen.width = 1080;
        Screen.height = 1920;

        var root = new GameObject("Scene");
        // Kept inactive while building; otherwise components added by Add could wake before their
        // fields are assigned.
        root.SetActive(false);
        prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);

        Add("EventSystem", root, typeof(EventSystem));
        GameObject cameraObj = Add("Main Camera", root, typeof(Camera));
        // The MainCamera tag is what Camera.main looks up.
        cameraObj.tag = "MainCamera";
        cameraObj.transform.position = new Vector3(0, 0, -10);

        BuildPool(root);
        GameObject canvas = Ui("Canvas", root, 1080, 1920);
        // Centred at half its size, so its rect spans 0 to 1080 by 0 to 1920, the screen's own
        // pixels.
        canvas.transform.position = new Vector3(540, 960, 0);
        BuildBattle(root, canvas);
        BuildGame(root, canvas);

        // Activating last wakes the whole tree with every field already set.
        root.SetActive(true);
    }

    /// <summary>
    /// A new object under parent, known to commands by its name.
    /// </summary>
    private GameObject Add(string name, GameObject parent, params Type[] components)
    {
        // A UI object gets its RectTransform through the constructor instead of AddComponent, and
        // the loop below skips that type.
        bool isUi = Array.IndexOf(components, typeof(RectTransform)) >= 0;
        var obj = isUi ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        // Parented first, so no Awake runs before the scene is activated.
        obj.transform.SetParent(parent.transform, false);
        foreach (Type type in components)
        {
            if (type != typeof(RectTransform))
            {
                obj.AddComponent(type);
            }
        }
        // Templates stay out of objects, so commands cannot name them; a name added twice keeps
        // the last object.
        if (!IsPrefab(parent))
        {
            objects[name] = obj;
        }
        return obj;
    }

    private bool IsPrefab(GameObject obj)
    {
        // Walks up the parents, so anything whose chain reaches prefabs counts as a template, for
        // example BallImage under BallShopItem.
        for (Transform t = obj.transform; t != null; t = t.parent)
        {
            if (t.gameObject == prefabs)
            {
                return true;
            }
        }
        return false;
    }

    private GameObject Ui(string name, GameObject parent, float width, float height, params Type[] components)
    {
        var types = new List<Type>(components);
        // RectTransform goes first so Add builds a UI object.
        types.Insert(0, typeof(RectTransform));
        GameObject obj = Add(name, parent, types.ToArray());
        obj.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
        return obj;
    }

    private Text Label(string name, GameObject parent, string text = "")
    {
        // Every label is 300 by 80; the text defaults to empty, which Screen does not print.
        Text label = Ui(name, parent, 300, 80, typeof(Text)).GetComponent<Text>();
        label.text = text;
        return label;
    }

    private GameObject Menu(string name, GameObject parent, params Type[] components)
    {
        // Menus are canvas-sized unless resized later, as SpeedBtn is, and are listed in build
        // order.
        GameObject menu = Ui(name, parent, 1080, 1920, components);
        menus.Add(menu);
        return menu;
    }

    private static Sprite Sprite(string name)
    {
        return new Sprite { name = name };
    }

    private static Sprite[] Sprites(string prefix, int count)
    {
        var sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
        {
            // Names start at prefix0: Sprites("digit", 10) gives digit0 to digit9.
            sprites[i] = Sprite(prefix + i);
        }
        return sprites;
    }

    private void BuildPool(GameObject root)
    {
        // Ten digit sprites, digit0 to digit9, assigned below to the brick template's NumberCtrl.
        var digits = ScriptableObject.CreateInstance<NumberSpriteSource>();
        digits.sprites = Sprites("digit", 10);

        GameObject ball = Add("Ball", prefabs, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(BallCtrl));
        ball.tag = "ball";
        BallCtrl ballCtrl = ball.GetComponent<BallCtrl>();
        // The template's body and renderer fields are filled here; the body gets no gravity and is
        // kinematic.
        ballCtrl.body = ball.GetComponent<Rigidbody2D>();
        ballCtrl.body.gravityScale = 0f;
        ballCtrl.body.isKinematic = true;
        ballCtrl.theSpriteRenderer = ball.GetComponent<SpriteRenderer>();

        GameObject brick = Add("Brick", prefabs, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(TargetCtrl), typeof(NumberCtrl), typeof(BrickCtrl));
        brick.tag = "brick";
        brick.GetComponent<TargetCtrl>().type = TargetCtrl.TargetType.Brick;
        brick.GetComponent<NumberCtrl>().source = digits;

        // Item balls and stars both come from Target: trigger circles of radius 0.4 that a ball
        // passes through while BallCtrl receives OnTriggerEnter2D.
        GameObject itemBall = Target("ItemBall", "item ball", TargetCtrl.TargetType.ItemBall);
        GameObject star = Target("Star", "star", TargetCtrl.TargetType.Star);

        GameObject fallItemBall = Add("FallItemBall", prefabs, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(CollectedItemCtrl));
        // Kinematic with gravityScale 3, so gravity acts only once the body is made dynamic; as a
        // trigger it passes through bricks.
        fallItemBall.GetComponent<Rigidbody2D>().isKinematic = true;
        fallItemBall.GetComponent<Rigidbody2D>().gravityScale = 3f;
        fallItemBall.GetComponent<CircleCollider2D>().isTrigger = true;

        var pool = Add("Pool", root, typeof(PoolCtrl)).GetComponent<PoolCtrl>();
        // Initial count for each entity type; the 60 line segments at ArrowCtrl's gap of 0.5 cover
        // an arrow length of 30.
        pool.poolDataArray = new[]
        {
            Pool(EntityType.Ball, ball, 30),
            Pool(EntityType.Brick, brick, 40),
            Pool(EntityType.ItemBall, itemBall, 10),
            Pool(EntityType.Star, star, 5),
            Pool(EntityType.FallItemBall, fallItemBall, 10),
            Pool(EntityType.BrickParticle, Add("BrickParticle", prefabs, typeof(ParticleSystem)), 10),
            Pool(EntityType.StarParticle, Add("StarParticle", prefabs, typeof(ParticleSystem)), 5),
            Pool(EntityType.Digit, Add("Digit", prefabs, typeof(SpriteRenderer)), 100),
            Pool(EntityType.LineSegment, Add("LineSegment", prefabs, typeof(SpriteRenderer)), 60),
            Pool(EntityType.Dot, Add("Dot", prefabs, typeof(SpriteRenderer)), 10),
        };
    }

    private GameObject Target(string name, string tag, TargetCtrl.TargetType type)
    {
        GameObject target = Add(name, prefabs, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(TargetCtrl));
        target.tag = tag;
        target.GetComponent<CircleCollider2D>().isTrigger = true;
        target.GetComponent<CircleCollider2D>().radius = 0.4f;
        target.GetComponent<TargetCtrl>().type = type;
        return target;
    }

    private static PoolData Pool(EntityType type, GameObject prefab, int count)
    {
        return new PoolData { entityType = type, prefObject = prefab, initCount = count };
    }

    private void BuildBattle(GameObject root, GameObject canvas)
    {
        // Every BattleCtrl field is filled under the Battle object before the root is activated.
        GameObject battleObj = Add("Battle", root, typeof(BattleCtrl));
        BattleCtrl battle = battleObj.GetComponent<BattleCtrl>();
        battle.arrow = Add("Arrow", battleObj, typeof(ArrowCtrl)).GetComponent<ArrowCtrl>();
        battle.worldCollider = Add("World", battleObj, typeof(EdgeCollider2D)).GetComponent<EdgeCollider2D>();
        battle.bottomCollider = Add("Floor", battleObj, typeof(EdgeCollider2D)).GetComponent<EdgeCollider2D>();
        battle.bottomBounderSpriteObject = Add("FloorLine", battleObj, typeof(SpriteRenderer));
        battle.particleBreakBottomBounder = Add("FloorParticle", battleObj, typeof(ParticleSystem));
        battle.touchDot = Add("TouchDot", battleObj, typeof(SpriteRenderer));
        battle.touchLine = Add("TouchLine", battleObj, typeof(SpriteRenderer));
        battle.lookBall = Add("LookBall", battleObj, typeof(SpriteRenderer));
        battle.shootBall = Add("ShootBall", battleObj, typeof(SpriteRenderer));
        battle.brickSprites = Sprites("brick", 10);
        battle.bigBrickSprites = Sprites("bigBrick", 6);
        battle.specialBallSprites = Sprites("special", 3);

        // Built with Ui, not Menu, so the battle screen itself is never listed under menus, while
        // its Prepare, PauseMenu, Tutor and SpeedBtn children are.
        GameObject menuObj = Ui("MenuBattle", canvas, 1080, 1920, typeof(MenuBattleCtrl));
        MenuBattleCtrl menu = menuObj.GetComponent<MenuBattleCtrl>();
        battle.menuBattleCtrl = menu;
        GameObject top = Ui("Top", menuObj, 1080, 200);
        menu.menuTop = top;
        menu.scoreText = Label("Score", top);
        menu.bestScoreText = Label("Best", top);
        menu.starText = Label("Stars", top);
        menu.ballAmountText = Label("BallAmount", menuObj);

        // Prepare starts shown; PauseMenu, Tutor, Continue and GameOver start hidden.
        menu.menuPrepare = Menu("Prepare", menuObj, typeof(TutorCtrl));
        menu.menuPrepare.GetComponent<TutorCtrl>().hand = Ui("PrepareHand", menu.menuPrepare, 100, 100);
        menu.menuPause = Menu("PauseMenu", menuObj);
        Label("PauseTitle", menu.menuPause, "PAUSE");
        menu.menuPause.SetActive(false);
        menu.menuTutor = BuildTutor(menuObj);
        menu.speedBtn = Menu("SpeedBtn", menuObj);
        // SpeedBtn counts as a menu for listing but is shrunk to a 120 by 120 button.
        menu.speedBtn.GetComponent<RectTransform>().sizeDelta = new Vector2(120, 120);

        // Both checkpoint labels stay active on the canvas; Screen skips them while they are empty
        // or transparent.
        battle.checkpointClearTextObj = Label("CheckpointClear", canvas, "CHECKPOINT CLEAR").gameObject;
        battle.checkPointSaveTextObj = Label("CheckpointSave", canvas).gameObject;

        GameObject continueObj = Menu("Continue", canvas, typeof(MenuContinueCtrl));
        continueObj.GetComponent<MenuContinueCtrl>().starCostText = Label("StarCost", continueObj);
        continueObj.SetActive(false);
        battle.menuContinueCtrl = continueObj.GetComponent<MenuContinueCtrl>();

        GameObject gameOverObj = Menu("GameOver", canvas, typeof(MenuGameOverCtrl));
        MenuGameOverCtrl gameOver = gameOverObj.GetComponent<MenuGameOverCtrl>();
        gameOver.scoreText = Label("GameOverScore", gameOverObj);
        gameOver.bestScoreText = Label("GameOverBest", gameOverObj);
        gameOver.newBestObj = Label("NewBest", gameOverObj, "NEW BEST").gameObject;
        UIShaker shaker = Ui("ShareBtn", gameOverObj, 200, 100, typeof(UIShaker)).GetComponent<UIShaker>();
        shaker.preDelay = 1f;
        gameOverObj.SetActive(false);
        battle.menuGameOverCtrl = gameOver;
    }

    /// <summary>
    /// The how-to-play panel: a hand, aim line, arrow and three balls that bounce inside it.
    /// </summary>
    private GameObject BuildTutor(GameObject parent)
    {
        // The panel's EdgeCollider2D is the tutor's bounder, the wall its three balls bounce
        // against.
        GameObject panel = Menu("Tutor", parent, typeof(EdgeCollider2D), typeof(MenuTutorCtrl));
        panel.GetComponent<RectTransform>().sizeDelta = new Vector2(900, 1400);
        MenuTutorCtrl tutor = panel.GetComponent<MenuTutorCtrl>();
        tutor.bounder = panel.GetComponent<EdgeCollider2D>();
        tutor.hand = Ui("TutorHand", panel, 100, 100).GetComponent<RectTransform>();
        tutor.arrow = Ui("TutorArrow", panel, 0, 8).GetComponent<RectTransform>();
        tutor.touchDot = Ui("TutorTouchDot", panel, 20, 20).GetComponent<RectTransform>();
        tutor.touchLine = Ui("TutorTouchLine", panel, 0, 5).GetComponent<RectTransform>();
        tutor.tutorText = Label("TutorText", panel);
        tutor.bottomLine = Ui("TutorBottomLine", panel, 900, 4).GetComponent<RectTransform>();
        // The bottom and top lines sit 400 below and 500 above the panel's centre, inside its 1400
        // height.
        tutor.bottomLine.anchoredPosition = new Vector2(0, -400);
        tutor.topLine = Ui("TutorTopLine", panel, 900, 4).GetComponent<RectTransform>();
        tutor.topLine.anchoredPosition = new Vector2(0, 500);
        tutor.balls = new List<RectTransform>();
        for (int i = 0; i < 3; i++)
        {
            GameObject ball = Ui("TutorBall" + i, panel, 30, 30, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(Image));
            ball.GetComponent<Rigidbody2D>().gravityScale = 0f;
            // Radius 15 matches the 30 by 30 ball image.
            ball.GetComponent<CircleCollider2D>().radius = 15f;
            tutor.balls.Add(ball.GetComponent<RectTransform>());
        }
        tutor.playBtn = Ui("PlayBtn", panel, 300, 120, typeof(Text), typeof(UIScaler));
        tutor.playBtn.GetComponent<Text>().text = "PLAY";
        UIScaler scaler = tutor.playBtn.GetComponent<UIScaler>();
        scaler.duration = 0.5f;
        scaler.toScaleFactor = 1.1f;
        scaler.delay = 0.5f;
        tutor.howPlayTextObj = Label("HowToPlay", panel).gameObject;
        panel.SetActive(false);
        return panel;
    }

    private void BuildGame(GameObject root, GameObject canvas)
    {
        // GameCtrl, AudioCtrl, AdCtrl, EventCtrl and Purchaser share one object and wake together
        // when the root is activated.
        GameObject gameObj = Add("Game", root, typeof(GameCtrl), typeof(AudioCtrl), typeof(AdCtrl), typeof(EventCtrl), typeof(Purchaser));
        GameCtrl game = gameObj.GetComponent<GameCtrl>();

        AudioCtrl audio = gameObj.GetComponent<AudioCtrl>();
        // Five separate AudioSource components on the same object, one per effect.
        audio.collectBall = gameObj.AddComponent<AudioSource>();
        audio.checkpoint = gameObj.AddComponent<AudioSource>();
        audio.gameover = gameObj.AddComponent<AudioSource>();
        audio.collectStar = gameObj.AddComponent<AudioSource>();
        audio.contactBrick = gameObj.AddComponent<AudioSource>();

        GameObject faderObj = Menu("Fader", canvas, typeof(Image), typeof(FaderCtrl));
        // Black and full-screen, hidden until FaderCtrl.FadeIn activates it.
        faderObj.GetComponent<Image>().color = Color.black;
        faderObj.SetActive(false);
        game.fader = faderObj.GetComponent<FaderCtrl>();

        GameObject shopObj = Menu("Shop", canvas, typeof(MenuShopCtrl));
        MenuShopCtrl shop = shopObj.GetComponent<MenuShopCtrl>();
        shop.starText = Label("ShopStars", shopObj);
        shop.priceTextPack1 = Label("Price1", shopObj);
        shop.priceTextPack2 = Label("Price2", shopObj);
        shop.priceTextPack3 = Label("Price3", shopObj);
        shop.bonusRemoveAds = Label("BonusRemoveAds", shopObj, "NO ADS WITH ANY PACK").gameObject;
        shop.ballListContent = Ui("BallList", shopObj, 1000, 600);
        // WaitPanel is itself a menu inside Shop, with a rotating spinner.
        shop.waitPanel = Menu("WaitPanel", shopObj);
        Ui("Spinner", shop.waitPanel, 100, 100, typeof(UIRotater));
        shop.ballSprites = new List<Sprite>();
        // Ball sprites are numbered from 1, ball1 to ball7; BallShopItemCtrl names items and
        // reports taps by these names.
        for (int i = 1; i <= 7; i++)
        {
            shop.ballSprites.Add(Sprite("ball" + i));
        }

        // The item template lives under prefabs, so neither it nor its BallImage, Lock and
        // Selected children are registered by name.
        GameObject item = Ui("BallShopItem", prefabs, 150, 150, typeof(BallShopItemCtrl));
        BallShopItemCtrl itemCtrl = item.GetComponent<BallShopItemCtrl>();
        itemCtrl.ballImage = Ui("BallImage", item, 100, 100, typeof(Image)).GetComponent<Image>();
        itemCtrl.lockObj = Ui("Lock", item, 100, 100);
        itemCtrl.bounder = Ui("Selected", item, 150, 150);
        shop.ballItemPrefab = item;
        // Shop starts hidden; Screen prints its shop line only once BallShopItemCtrl objects are
        // found.
        shopObj.SetActive(false);
        game.menuShopCtrl = shop;
    }
}
