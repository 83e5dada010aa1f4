// The start's scene builder: it does the engine's part of loading the game's scenes and prefabs, which are made in
// the engine's editor and can't be had here. It builds them from the game's scripts, with blank placeholder art and
// sounds, and the objects and fields that the scripts look up.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Builds in code each scene that EngineHost loads by name, plus the prefabs that the scripts take
/// from Resources.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// File names handed to the texture manager in the loading scene.
    /// </summary>
    public static readonly string[] BackgroundTextures = { "park_wall.png", "park_floor.png", "beach_wall.png", "beach_floor.png" };

    public static void Register()
    {
        // Resources are built once, at registration. Each scene is registered as a builder under
        // the name that SceneManager.LoadScene is given.
        EngineHost.Build(Resources);
        EngineHost.AddScene("Loading", Loading);
        EngineHost.AddScene("Main", MainScene);
        EngineHost.AddScene("GameScene", SliceGame);
        EngineHost.AddScene("GameScene2", JumpGame);
        EngineHost.AddScene("GameScene3", SpaceGame);
    }

    #region Helpers

    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
    {
        var go = new GameObject(name);
        // SetParent with false keeps the local values, so x, y and z below are local to the
        // parent, or world coordinates when there is no parent.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        // Activation comes last, so a component added afterwards goes onto an object that may
        // already be inactive.
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, bool active = true) where T : Component
    {
        // Every component made through Add is filled at once. Fields set on it later overwrite
        // what Fill made.
        return Fill(Obj(name, parent, x, y, z, active).AddComponent<T>());
    }

    static BoxCollider Box(GameObject go, float w, float h, float d = 1, bool trigger = false)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(w, h, d);
        box.isTrigger = trigger;
        return box;
    }

    static Texture2D Blank(string name)
    {
        // A 4x4 all-white texture, 16 pixels, the blank behind every sprite and texture here.
        var texture = new Texture2D(4, 4) { name = name };
        texture.SetPixels(Enumerable.Repeat(Color.white, 16).ToArray());
        return texture;
    }

    static Sprite Art(string name)
    {
        // The sprite covers the whole 4x4 texture with its pivot at the centre.
        Sprite sprite = Sprite.Create(Blank(name), new Rect(0, 0, 4, 4), Vector2.one * 0.5f);
        sprite.name = name;
        return sprite;
    }

    static Sprite[] Arts(string name, int count) => Enumerable.Range(0, count).Select(i => Art(name + i)).ToArray();

    /// <summary>
    /// A mono clip at 44100 Hz: the default 0.5 s gives 22050 samples.
    /// </summary>
    static AudioClip Clip(string name, float seconds = 0.5f) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    /// <summary>
    /// Named name0, name1, and so on; two clips unless a count is given.
    /// </summary>
    static AudioClip[] Clips(string name, int count = 2) => Enumerable.Range(0, count).Select(i => Clip(name + i)).ToArray();

    /// <summary>Fills what the inspector would have set and the scripts look up: a child object named after each
    /// unset object or built-in component field, blank art and sounds after the others.</summary>
    static T Fill<T>(T c) where T : Component
    {
        // Only public instance fields are filled.
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type t = f.FieldType;
            object value = f.GetValue(c);
            // Fields that already hold a live object or a non-empty array are skipped, so values
            // set before Fill stay. The engine's != treats a destroyed object as null, which makes
            // it count as unset.
            if (value is Object o && o != null || value is Array a && a.Length > 0) continue;
            // The checks run in order: GameObject, then InputField with a Text child as its text
            // component, then Transform, then other engine components except cameras, then assets
            // by type. Camera fields stay unset, and fields of any other type are left as they
            // are.
            if (t == typeof(GameObject)) value = Obj(f.Name, c.transform);
            else if (t == typeof(InputField))
            {
                var input = Obj(f.Name, c.transform).AddComponent<InputField>();
                input.textComponent = Obj("Text", input.transform).AddComponent<Text>();
                value = input;
            }
            else if (t == typeof(Transform) || t == typeof(RectTransform)) value = Obj(f.Name, c.transform).transform;
            else if (typeof(Component).IsAssignableFrom(t) && t.Assembly == typeof(Object).Assembly && !typeof(Camera).IsAssignableFrom(t))
                value = Obj(f.Name, c.transform).AddComponent(t);
            else if (t == typeof(AudioClip)) value = Clip(f.Name);
            else if (t == typeof(AudioClip[])) value = Clips(f.Name);
            else if (t == typeof(Sprite)) value = Art(f.Name);
            else if (t == typeof(Texture2D)) value = Blank(f.Name);
            else if (t == typeof(Material)) value = new Material { name = f.Name };
            else continue;
            f.SetValue(c, value);
        }
        return c;
    }

    static Product P(string name, int price, int level, bool forAds = false, bool exclusive = false)
    {
        // Each product gets a blank image named after it.
        return new Product { name = name, price = price, level = level, forAds = forAds, exclusive = exclusive, image = Art(name) };
    }

    static T Shop<T>(Transform canvas, ProductType type, params Product[] products) where T : ProductShop
    {
        // Each shop window starts inactive and is named after its type. Its product place gets a
        // "Top" child 400 units up, and its error object starts hidden with a text child. Fill
        // then covers the rest.
        var shop = Obj(typeof(T).Name, canvas, active: false).AddComponent<T>();
        shop.productsType = type;
        shop.products = products;
        shop.productsPlace = Obj("productsPlace", shop.transform).transform as RectTransform;
        Obj("Top", shop.productsPlace, y: 400);
        shop.error = Obj("error", shop.transform, active: false);
        Obj("errorText", shop.error.transform).AddComponent<Text>().text = "Фоны не загружены.";
        return Fill(shop);
    }

    static Camera MainCamera()
    {
        // The "MainCamera" tag is what Camera.main looks for; the Commands actions use it for
        // screen points.
        var camera = Obj("Main Camera", null, 0, 0, -10).AddComponent<Camera>();
        camera.tag = "MainCamera";
        return camera;
    }

    /// <summary>What each mini-game's scene has: the camera, sounds, leaderboards, and its game-over window.</summary>
    static Transform GameScene(int gameIndex)
    {
        // Each mini-game scene brings its own camera, sound and leaderboard managers, with a
        // game-over window that knows the game's index (0, 1 or 2). The canvas is returned for the
        // game's UI.
        MainCamera();
        Add<SoundManager>("SoundManager");
        Add<LeaderboardManager>("LeaderboardManager");
        Transform canvas = Obj("Canvas").transform;
        Add<WindowGameOver>("WindowGameOver", canvas, active: false).gameIndex = gameIndex;
        return canvas;
    }

    static T Prefab<T>(T c) where T : Component => EngineHost.MakePrefab(c);

    #endregion

    /// <summary>The Resources folder: the shop's product item and the tattoo decal.</summary>
    static void Resources()
    {
        // These objects are registered under resource paths, and the prefab copies of them are
        // what get stored.
        var product = Add<ProductObject>("productPrefab");
        EngineHost.AddResource("productPrefab", Prefab(product).gameObject);
        var decal = Obj("DecalEntity").AddComponent<SpriteRenderer>();
        EngineHost.AddResource("TexturePainter-Instances/DecalEntity", Prefab(decal).gameObject);
    }

    /// <summary>The loading screen; it keeps itself (and the texture manager), the ads manager keeps itself and the timers.</summary>
    static void Loading()
    {
        var loading = Add<LoadingManager>("LoadingManager");
        // The texture manager shares the loading manager's object.
        var textures = loading.gameObject.AddComponent<TextureManager>();
        textures.texturesToDownload = BackgroundTextures;
        var ads = Obj("AdsManager").AddComponent<AdsManager>();
        ads.shadow = Obj("shadow", ads.transform).AddComponent<Image>();
        // A fully transparent shadow that ignores UI raycasts, so it neither shows nor blocks
        // clicks until it is changed.
        ads.shadow.color = new Color(0, 0, 0, 0);
        ads.shadow.raycastTarget = false;
        ads.gameObject.AddComponent<Timers>();
    }

    static void MainScene()
    {
        Camera camera = MainCamera();
        Transform cameraStart = Obj("CameraStartPos", null, 0, 0, -10).transform;

        // The bear: its solid box (weapon mode) turned as the model is imported, the model with its materials,
        // animator and emotions, and the touch zones of its body parts.
        GameObject bear = Obj("Bear", null, 0, -1.5f, -5);
        bear.transform.eulerAngles = new Vector3(270, 0, 180);
        bear.tag = "bearCollider";
        // The solid box and the mesh collider start disabled; both are handed to ActionSelector
        // below.
        var bearBox = Box(bear, 2.8f, 4.2f, 2);
        bearBox.enabled = false;
        GameObject model = Obj("Model", bear.transform);
        var mesh = model.AddComponent<SkinnedMeshRenderer>();
        // The order Simple, Canvas, Ice matters: the painter takes
        // bodies[(int)MaterialType.Canvas]. The model starts with Simple, plus mouth and eyes.
        Material[] bodies = { new Material { name = "Simple" }, new Material { name = "Canvas" }, new Material { name = "Ice" } };
        mesh.sharedMaterials = new[] { bodies[0], new Material { name = "Mouth" }, new Material { name = "Eyes" } };
        var meshCollider = model.AddComponent<MeshCollider>();
        meshCollider.sharedMesh = new Mesh { name = "Bear", bounds = new Bounds(Vector3.zero, new Vector3(2.8f, 4.2f, 2)) };
        meshCollider.enabled = false;
        var animator = model.AddComponent<MegaPointCacheAnimator>();
        var emotions = model.AddComponent<EmotionController>();
        emotions.mouthSprites = Arts("mouth", 5).ToList();
        emotions.eyesSprites = Arts("eyes", 4).ToList();
        emotions.talkingSprites = Arts("talking", 3).ToList();
        var modelController = model.AddComponent<ModelController>();
        modelController.animat = animator;
        modelController.bearMesh = mesh;
        modelController.mainMaterials = bodies;

        GameObject zones = Obj("BearTouchZones");
        // Each tuple gives type, centre x, centre y, width, height and z, and each zone is a
        // 0.5-deep trigger named after its type. The mouth sits at z −5.5, nearer the camera at
        // −10 than the head at −5, so a tap there reaches it first.
        foreach (var (type, x, y, w, h, z) in new[] {
            (TouchZoneType.Head, 0f, 0f, 1.6f, 1.2f, -5f), (TouchZoneType.Mouth, 0f, -0.3f, 0.6f, 0.3f, -5.5f),
            (TouchZoneType.Puzo, 0f, -1.6f, 1.4f, 1.4f, -5f), (TouchZoneType.HandRight, -1.1f, -1.3f, 0.6f, 0.8f, -5f),
            (TouchZoneType.HandLeft, 1.1f, -1.3f, 0.6f, 0.8f, -5f), (TouchZoneType.LegRight, -0.5f, -3f, 0.6f, 0.8f, -5f),
            (TouchZoneType.LegLeft, 0.5f, -3f, 0.6f, 0.8f, -5f) })
        {
            var zone = Add<TouchZone>(type.ToString(), zones.transform, x, y, z);
            zone.zoneType = type;
            Box(zone.gameObject, w, h, 0.5f, true);
        }
        // SetParent with one argument keeps world positions, so the zones stay where they were
        // placed above rather than taking on the bear's offset and rotation.
        zones.transform.SetParent(bear.transform);  // the body parts' zones move with the bear (it is pushed in weapon mode)
        var floor = Obj("Floor", null, 0, -4.1f, -5);
        // The top of the floor is at y −3.6.
        Box(floor, 20, 1, 20);

        // The room: the standard one and the backgrounds of the shop, each a floor and a wall.
        GameObject standardBack = Obj("StandardBack", null, 0, 0, 5);
        Product[] backgrounds = { P("Парк", 100, 1), P("Пляж", 200, 2) };
        // Zip pairs each background with its id, giving objects named Back_park and Back_beach.
        // Each starts hidden at the standard back's depth.
        foreach (var (product, id) in backgrounds.Zip(new[] { "park", "beach" }, (p, i) => (p, i)))
        {
            product.id = id;
            product.obj = Obj("Back_" + id, null, 0, 0, 5, false);
            Obj("Floor", product.obj.transform, 0, -4).AddComponent<MeshRenderer>();
            Obj("Wall", product.obj.transform, 0, 1).AddComponent<SpriteRenderer>();
        }

        // Clothes, worn by the model.
        Product[] clothes = { P("Шапка", 0, 1), P("Кепка", 0, 2), P("Очки", 0, 1), P("Шарф", 0, 1), P("Футболка", 0, 3) };
        // The cloth types follow the clothes by index, and two items share Hat. The clothes are
        // hidden children of the model, and Screen lists the active ones as worn.
        ClothType[] clothTypes = { ClothType.Hat, ClothType.Hat, ClothType.Face, ClothType.Neck, ClothType.Body };
        for (int i = 0; i < clothes.Length; i++)
        {
            clothes[i].clothType = clothTypes[i];
            clothes[i].obj = Obj("Cloth_" + clothes[i].name, model.transform, active: false);
        }

        // The tattoo painter: the brush cursor (with its text), the canvas, its camera and decals.
        var painter = Obj("TexturePainter").AddComponent<TexturePainter>();
        painter.brushCursor = Obj("BrushCursor", null, 0, -1.5f, -6.5f);
        painter.brushCursorRenderer = painter.brushCursor.AddComponent<SpriteRenderer>();
        GameObject cursorText = Obj("CursorText", painter.brushCursor.transform, active: false);
        cursorText.AddComponent<TextMesh>();
        cursorText.AddComponent<MeshRenderer>();
        painter.brushContainer = Obj("BrushContainer", null, 20, 0, 0);
        painter.sceneCamera = camera;
        painter.canvasCam = Obj("CanvasCamera", null, 20, 0, -1).AddComponent<Camera>();
        painter.canvasCam.orthographicSize = 0.5f;
        // The canvas camera, texture and mesh sit at x 20, away from the bear. The texture is
        // 256x256.
        painter.canvasTexture = new RenderTexture(256, 256, 0);
        painter.baseMaterial = bodies[(int)MaterialType.Canvas];
        painter.bearMesh = mesh;
        painter.canvasMesh = Obj("CanvasMesh", null, 20, 0, 1).AddComponent<MeshRenderer>();
        painter.brushColor = Color.white;
        // Filled last, so only the painter's fields left unset above get placeholders.
        Fill(painter);

        // The interface.
        Transform canvas = Obj("Canvas").transform;
        var gameplay = Add<WindowGameplay>("WindowGameplay", canvas);
        var values = Add<ValuesController>("Values", gameplay.transform);
        // Four meters, each with a fill image, a coloured circle and a spend time in seconds by
        // index. There are three colour sprites.
        values.circleFills = Enumerable.Range(0, 4).Select(i => Obj("meterFill" + i, values.transform).AddComponent<Image>()).ToArray();
        values.colorCircles = Enumerable.Range(0, 4).Select(i => Obj("meter" + i, values.transform).AddComponent<Image>()).ToArray();
        values.colorSprites = new[] { Art("green"), Art("yellow"), Art("red") };
        values.spendSeconds = new[] { 3600, 3000, 2400, 4000 };
        Add<VersionControl>("Version", gameplay.transform);
        GameObject howTo = Obj("howToButton", gameplay.transform, active: false);
        var gamePage = Add<GamePage>("GamePage", gameplay.transform, active: false);
        gamePage.howToButton = howTo;
        Add<FPS>("FPS", gameplay.transform);

        var dialog = Add<WindowDialog>("WindowDialog", canvas, active: false);
        Add<WindowSettings>("WindowSettings", canvas, active: false);
        Add<CoinsWindow>("CoinsWindow", canvas, active: false);
        var chat = Obj("WindowChat", canvas, active: false).AddComponent<WindowChat>();
        // The chat page starts shown and the admin page hidden.
        chat.pages = new[] { Obj("ChatPage", chat.transform), Obj("AdminPage", chat.transform, active: false) };
        chat.moderButtons = Obj("moderButtons", chat.transform, active: false);
        chat.adminName = "Администратор";
        chat.adminColor = new Color(0.7f, 0, 0);
        Fill(chat);
        var promo = Obj("WindowPromoCode", canvas, active: false).AddComponent<WindowPromoCode>();
        promo.pages = new[] { Obj("PromoPage", promo.transform) };
        Fill(promo);
        Add<WindowAnotherGame>("WindowAnotherGame", canvas, active: false);
        var customBrush = Obj("WindowCustomBrush", canvas, active: false).AddComponent<WindowCustomBrush>();
        customBrush.tatooMesh = cursorText.GetComponent<TextMesh>();
        customBrush.painter = painter;
        // Each font name is paired with its size.
        customBrush.fonts = new[] { ("Arial", 40), ("Comic", 36), ("Gothic", 44) }
            .Select(f => new FontPack { font = new Font(f.Item1), fontSize = f.Item2 }).ToArray();
        Fill(customBrush);

        var clothesShop = Shop<WindowClothes>(canvas, ProductType.Clothes, clothes);
        // Products are set up with price, level, ad and exclusive flags, e.g. 80 coins at level 1
        // offered for ads, or 0 coins exclusive.
        var brushes = Shop<WindowBrushes>(canvas, ProductType.Brush, P("Свой текст", 20, 1), P("Звезда", 50, 1),
            P("Молния", 80, 1, forAds: true), P("Череп", 300, 3), P("Сердце", 0, 1, exclusive: true));
        var colors = Shop<WindowColors>(canvas, ProductType.Color, P("Коричневый", 0, 1), P("Белый", 100, 1),
            P("Розовый", 150, 2, forAds: true), P("Зелёный", 0, 1, exclusive: true));
        Color[] tints = { new Color(0.55f, 0.35f, 0.2f), Color.white, new Color(1, 0.6f, 0.8f), Color.green };
        // The tints follow the colour products by index, four of each.
        for (int i = 0; i < tints.Length; i++) colors.products[i].color = tints[i];
        Shop<WindowWeapon>(canvas, ProductType.Weapon, P("Сюрикен", 0, 1), P("Дротики", 200, 2));
        var backWindow = Shop<WindowBackgrounds>(canvas, ProductType.Background, backgrounds);
        backWindow.standardBack = standardBack;

        // The pages of the modes, and the weapon page with its two weapons.
        Transform hud = gameplay.transform;
        // Unlike the painter page, the weapon page has no parent.
        var weaponPage = Obj("WeaponPage", null, active: false).AddComponent<WeaponPage>();
        weaponPage.bearCollider = bearBox;
        weaponPage.camera3Dpivot = Obj("Camera3DPivot").transform;
        weaponPage.longFreq = 2;
        weaponPage.shortFreq = 3;
        weaponPage.nothingFreq = 5;
        // For each weapon, a hidden page holds its projectile: a 0.3 trigger box with the weapon's
        // component added by type and filled.
        weaponPage.weaponsItems = new[] { ("Сюрикен", typeof(Shuriken)), ("Дротики", typeof(Dart)) }.Select(w =>
        {
            var page = Obj(w.Item2.Name + "Page", weaponPage.transform, active: false);
            var projectile = Obj(w.Item2.Name, page.transform, 0, -4, -8);
            Box(projectile, 0.3f, 0.3f, 0.3f, true);
            Fill((Projectile)projectile.AddComponent(w.Item2));
            return new WeaponItem { Name = w.Item1, pageObject = page, projectilePrefab = projectile, icon = Art(w.Item1) };
        }).ToArray();
        // GetComponentsInChildren(true) also reaches the darts on hidden pages.
        foreach (Dart dart in weaponPage.GetComponentsInChildren<Dart>(true)) dart.textures = new Texture[] { Blank("dart0"), Blank("dart1") };
        // The first weapon's projectile is the one in use at the start.
        weaponPage.projectilePrefab = weaponPage.weaponsItems[0].projectilePrefab;
        Fill(weaponPage);

        var painterPage = Obj("PainterPage", hud, active: false).AddComponent<PainterPage>();
        painterPage.painter = painter;
        painterPage.bearObject = bear.transform;
        painterPage.bearMesh = mesh;
        Fill(painterPage);

        var selector = Obj("ActionSelector").AddComponent<ActionSelector>();
        // The order is hand, cloth, painter, weapon, slice, jump and space; only the hand page
        // starts shown.
        selector.actionsObjects = new[] { Obj("HandPage", hud), Obj("ClothPage", hud, active: false), painterPage.gameObject,
            weaponPage.gameObject, Obj("SlicePage", hud, active: false), Obj("JumpPage", hud, active: false), Obj("SpacePage", hud, active: false) };
        selector.actionsObjects[1].AddComponent<ClothPage>();
        selector.camera3D = camera.gameObject;
        selector.cameraStartPos = cameraStart;
        selector.cameraPosBrush = Obj("CameraPosBrush", null, 0, 0, -8).transform;
        selector.cameraPosWeapon = Obj("CameraPosWeapon", null, 0, 0, -12).transform;
        selector.bearRigidObject = selector.bearObject = selector.bearObj = bear.transform;
        selector.bearMeshCollider = meshCollider;
        selector.bearCollider = bearBox;
        selector.animator = animator;
        selector.projectilePlace = Obj("ProjectilePlace", null, active: false);
        selector.clothesGUI = clothesShop.gameObject;
        foreach (string name in new[] { "brushesGUI", "brushBackground", "weaponGUI", "bearInputColliders", "shareUpButton", "backButton" })
            typeof(ActionSelector).GetField(name).SetValue(selector, Obj(name, hud, active: false));
        Fill(selector);
        // Fill made the up and down button objects under the selector; they move under the HUD and
        // keep their local values.
        selector.upButtons.transform.SetParent(hud, false);
        selector.downButtons.transform.SetParent(hud, false);
        Obj("ButtonSettings", selector.upButtons.transform).AddComponent<SuperButton>();

        var share = Obj("NativeShare").AddComponent<NativeShare>();
        share.upButtons = selector.upButtons;
        share.raycastBlocker = Obj("raycastBlocker", canvas, active: false);
        var flash = Obj("Flash").AddComponent<TSD4Fate>();
        flash.lifespan = 0.3f;
        flash.gameObject.AddComponent<Image>();
        // The flash, shown for 0.3 s, is stored as a prefab.
        share.flashlight = Prefab(flash).gameObject;
        Fill(share);

        var gui = Add<GUIManager>("GUIManager", painterPage.transform);
        gui.painter = painter;

        var main = Obj("MainController").AddComponent<MainController>();
        main.backWindow = backWindow;
        // The main controller's bear collider is the zones' parent object, not the solid box.
        main.bearCollider = zones;
        // coinsText was made by the Fill on WindowGameplay, through Add.
        main.coinsText = gameplay.coinsText;
        Fill(main);
        Add<SoundManager>("SoundManager");
        Add<LeaderboardManager>("LeaderboardManager");
        Add<NewGameHelper>("NewGameHelper");
    }

    static void SliceGame()
    {
        GameScene(0);

        // Builds one item prefab. The score also serves as the coin reward, and the spawn force
        // falls between 560 and 640.
        SliceItem Item(string name, bool mustSlice, int score)
        {
            var item = Add<SliceItem>(name);
            item.itemName = name;
            item.needTooSlice = mustSlice;
            item.scorePlus = item.coinsPlus = score;
            item.minForce = 560;
            item.maxForce = 640;
            item.gameObject.AddComponent<Rigidbody>();
            item.gameObject.AddComponent<MeshRenderer>();
            Box(item.gameObject, 0.8f, 0.8f);
            item.gameObject.AddComponent<TSD4BurstApartWhenSliced>();
            // Fill gives the sound component its placeholder clips.
            Fill(item.gameObject.AddComponent<TSD4SoundWhenSliced>());
            return Prefab(item);
        }

        var spawner = Obj("Spawner", null, 0, -5).AddComponent<TSD4Spawner>();
        // One item must not be sliced and scores 0; the two enemies score 1 and 2.
        spawner.valerkaPrefab = Item("Валерка", false, 0).gameObject;
        spawner.enemyPrefabs = new[] { Item("Яблоко", true, 1).gameObject, Item("Груша", true, 2).gameObject };
        // Delays are in the spawner's own units: 4 to 6 for the special item, 1 to 2 for enemies.
        spawner.valerkaMinDelay = 4;
        spawner.valerkaMaxDelay = 6;
        spawner.enemyMinDelay = 1;
        spawner.enemyMaxDelay = 2;
        spawner.lateralVariance = 1.5f;

        var plus = Obj("PlusObject").AddComponent<PlusObject>();
        plus.txt1 = Obj("txt1", plus.transform).AddComponent<TextMesh>();
        plus.txt2 = Obj("txt2", plus.transform).AddComponent<TextMesh>();
        var controller = Obj("GameController").AddComponent<GameController>();
        controller.spawner = spawner;
        controller.plusPrefab = Prefab(plus);

        var score = Obj("Score", null, 0, 4).AddComponent<TextMesh>();
        // {0} is replaced by the score.
        score.gameObject.AddComponent<TSD4ScoreView>().format = "Счёт: {0}";
    }

    static void JumpGame()
    {
        Transform canvas = GameScene(1);

        var floor = Obj("Floor", null, 0, -3.5f, 0.75f);
        floor.tag = "floor";
        Box(floor, 20, 1, 5);

        // The floor's top is at −3.5 + 0.5 = −3.0, and the bear's box reaches down 0.75 from −2.25
        // to −3.0, so it starts resting on the floor.
        var bear = Obj("Bear", null, 0, -2.25f, 0.75f);
        var body = bear.AddComponent<Rigidbody>();
        Box(bear, 1, 1.5f);
        var model = bear.AddComponent<JumpModelController>();
        model.animat = bear.AddComponent<MegaPointCacheAnimator>();
        var swiper = bear.AddComponent<JumpSwiper>();
        swiper.jmc = model;
        swiper.rigid = body;
        swiper.force = 2;
        swiper.minVelocity = 4;
        // The power bar starts at zero width and 40 high.
        swiper.powerFill = Obj("powerFill", canvas).AddComponent<Image>();
        swiper.powerFill.rectTransform.sizeDelta = new Vector2(0, 40);
        model.swiper = Fill(swiper);
        // Fill made pushingSound as an active child, so it is turned off here.
        swiper.pushingSound.SetActive(false);

        FlyItemStruct Item(string name, bool eatable, int coins, int frequency)
        {
            var item = Add<FlyItem>(name);
            item.speed = 2;
            item.rotationSpeed = new Vector3(0, 0, 2);
            item.tag = "flyItem";
            Box(item.gameObject, 0.6f, 0.6f, 0.6f, true);
            // Edible items also go into the horizontal and vertical queues.
            return new FlyItemStruct { prefab = Prefab(item).gameObject, eatable = eatable, coins = coins, frequency = frequency, horQueue = eatable, verQueue = eatable };
        }

        var spawner = Obj("ItemSpawner").AddComponent<ItemSpawner>();
        // Relative frequencies are 5, 2 and 3.
        spawner.items = new[] { Item("Малина", true, 1, 5), Item("Мёд", true, 3, 2), Item("Пчела", false, 0, 3) };
        spawner.minDelay = 1;
        spawner.maxDelay = 2;
        spawner.singleFreq = 5;
        spawner.horQueueFreq = spawner.verQueueFreq = 1;
        var controller = Obj("GameJumpController").AddComponent<GameJumpController>();
        controller.spawner = spawner;
        controller.scoreText = Obj("scoreText", canvas).AddComponent<Text>();
    }

    static void SpaceGame()
    {
        GameScene(2);

        var bear = Obj("Bear", null, 0, -2);
        // The bear's trigger spans x −0.6 to 0.6 and y −2.8 to −1.2.
        Box(bear, 1.2f, 1.6f, 1, true);
        bear.AddComponent<SpaceModelController>();

        // Stars drifting down; the first two reach the bear, the third passes it by.
        foreach (var (x, y) in new[] { (0f, 3f), (0.2f, 6f), (1.8f, 4f) })
        {
            // A star of radius 0.3 touches the bear when its x is within 0.9: x 0 and 0.2 do, and
            // 1.8 doesn't. Falling at 2 units/s from y 3, the first star reaches the bear's top in
            // about (3 − 0.3 + 1.2) / 2 = 1.95 s.
            var star = Obj("Звезда", null, x, y);
            star.tag = "spaceItem";
            star.AddComponent<SpriteRenderer>();
            // Each star carries both 2D and 3D colliders.
            star.AddComponent<CircleCollider2D>();
            star.AddComponent<SphereCollider>().radius = 0.3f;
            var body = star.AddComponent<Rigidbody>();
            body.useGravity = false;
            body.velocity = new Vector3(0, -2, 0);
            star.AddComponent<Spinner>().sprites = Arts("star", 2);
            star.AddComponent<SpaceItem>();
        }
    }
}
