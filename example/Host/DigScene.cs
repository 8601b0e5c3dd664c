// The dig scene (Helper.Data.hafarieNameScene): GameManager and everything its inspector fields
// point at, as the scene file would hold them. Which mine is dug comes from Helper.Data
// (nameHafarie, indexMine), set by MineManager.Mine.Play before it loads this scene.
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the dig scene in code: each parentless object starts inactive, its fields are wired, and
/// only then is it activated, so no Awake runs against an unset field.
/// </summary>
public static class DigScene
{
    /// <summary>Layer of the grid cells; GameManager.targetLayer picks it for the touch queries.</summary>
    public const int GraidLayer = 8;

    /// <summary>
    /// Order matters only for references: an object must exist before a field or lambda names it,
    /// which is why gm is made before the UI that binds its methods.
    /// </summary>
    public static void Build()
    {
        // ---- camera ----
        GameObject cameraObj = global::Build.Obj("Main Camera", null, typeof(Camera));
        // Unity's Camera.main finds a camera only by this tag.
        cameraObj.tag = "MainCamera";
        // At z -10 looking along +z, the camera sees the grid near z 0 and the backgrounds set at
        // z 20 farther away.
        cameraObj.transform.position = new Vector3(0, 0, -10);
        Camera camera = cameraObj.GetComponent<Camera>();
        camera.orthographic = true;
        // An orthographic size of 5 shows 10 world units of height, 5 above and 5 below the
        // camera's y.
        camera.orthographicSize = 5;

        QuakeManager quake = global::Build.Obj("QuakeManager", null, typeof(QuakeManager)).GetComponent<QuakeManager>();
        // QuakeManager and gm.targetCamera both get this same transform.
        quake.target = cameraObj.transform;

        // ---- per-scene managers ----
        ScrSoundController sound = global::Build.Obj("SoundController", null, typeof(AudioSource), typeof(ScrSoundController)).GetComponent<ScrSoundController>();
        // The controller plays through the AudioSource on its own object.
        sound.source = sound.GetComponent<AudioSource>();
        // One clip per NameClip in enum order, so Play's clips[(int)name] stays in range.
        sound.clips = global::Build.SoundClips();

        GameObject inventoryObj = global::Build.Obj("Inventory", null, typeof(InventoryController));

        ScrCurrencyManager currency = global::Build.Obj("CurrencyManager", null, typeof(ScrCurrencyManager)).GetComponent<ScrCurrencyManager>();
        // Each scene gets its own copy; the power-up buttons below overwrite showCount on entries
        // 2, 3, 5, 6 and 18 of this copy.
        currency.Currencyies = Currencies.Table();

        // ---- the character ----
        GameObject mahdiyar = global::Build.Obj("Mahdiyar", null, typeof(SpriteRenderer), typeof(Animator), typeof(AudioSource), typeof(Rigidbody2D), typeof(BoxCollider2D));
        // The collider is 0.6 by 0.8 units, inside a 1 by 1 square.
        mahdiyar.GetComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.8f);
        Transform ladderPos = global::Build.Obj("LadderPos", mahdiyar.transform).transform;
        // LadderPos sits 0.5 units above the character's origin and moves with it as a child.
        ladderPos.localPosition = new Vector3(0, 0.5f, 0);
        Transform light = global::Build.Add<SpriteRenderer>(mahdiyar, "Light").transform;
        // Six pocket renderers, Pocket_0 to Pocket_5, become gm.Pockets.
        GameObject[] pockets = new GameObject[6];
        for (int i = 0; i < pockets.Length; i++)
        {
            pockets[i] = global::Build.Add<SpriteRenderer>(mahdiyar, "Pocket_" + i).gameObject;
        }

        GameObject ladder = global::Build.Obj("Ladder", null, typeof(SpriteRenderer), typeof(Animator));

        // ---- grid, background, effects, enemies, help arrow ----
        GameObject grid = global::Build.Obj("Grid");
        // The cell template lives under the inactive _prefabs holder, so it never shows while
        // copies of it can still be made.
        GraidController cellPrefab = CellPrefab(global::Build.PrefabHolder(grid));

        GameObject backGround = global::Build.Obj("BackGround");
        Transform[] backGrounds = new Transform[3];
        for (int i = 0; i < backGrounds.Length; i++)
        {
            backGrounds[i] = global::Build.Add<SpriteRenderer>(backGround, "BG_" + i).transform;
            // Worked positions: BG_0 at y 0, BG_1 at y -10, BG_2 at y -20, each one camera height
            // apart, all at z 20.
            backGrounds[i].localPosition = new Vector3(0, -10 * i, 20);
        }

        GameObject effects = global::Build.Obj("Effects");
        GameObject graidEmpety = global::Build.Add<SpriteRenderer>(effects, "GraidEmpety").gameObject;
        // Both effect objects start hidden; Dynamit stays active.
        graidEmpety.SetActive(false);
        GameObject candeKary = global::Build.Add<SpriteRenderer>(effects, "CandeKary").gameObject;
        candeKary.SetActive(false);
        Animator dynamit = global::Build.Add<Animator>(effects, "Dynamit");

        GameObject enemies = global::Build.Obj("Enemies");
        GameManager.KharPosht[] kharposht = new GameManager.KharPosht[3];
        // Three enemies start inactive, each with a 0.35-radius trigger circle and speed 1.
        for (int i = 0; i < kharposht.Length; i++)
        {
            // Each pass declares a new e, so the Init lambda below keeps its own enemy and sends
            // KharPosht_0, _1 or _2; GameManager._Instance is read only when the trigger fires,
            // and the null exit action makes leaving do nothing.
            GameObject e = global::Build.Obj("KharPosht_" + i, enemies.transform, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(TriggerCode));
            CircleCollider2D touch = e.GetComponent<CircleCollider2D>();
            touch.isTrigger = true;
            touch.radius = 0.35f;
            e.SetActive(false);
            kharposht[i] = new GameManager.KharPosht();
            kharposht[i].name = "KharPosht_" + i;
            kharposht[i].kharposht = e;
            kharposht[i].speedMove = 1;
            // The enemy's trigger meets only the character (the one body with a rigidbody).
            e.GetComponent<TriggerCode>().Init(() => GameManager._Instance.TriggleKharPosht(e.name), null);
        }

        ArrowHelp_Controller arrow = global::Build.Obj("Arrow", null, typeof(SpriteRenderer), typeof(ArrowHelp_Controller)).GetComponent<ArrowHelp_Controller>();
        arrow.tr = arrow.transform;
        arrow.mainNode = mahdiyar.transform;
        arrow.limitDistance = 2;

        // ---- UI ----
        GameObject canvas = global::Build.Obj("Canvas");
        // GameManager is made before the UI so the triggers and buttons below can bind its
        // methods; as a root it stays inactive until the final loop.
        GameManager gm = global::Build.Obj("GameManager", null, typeof(GameManager)).GetComponent<GameManager>();

        GameObject touchPanel = global::Build.Image("TouchPanel", canvas.transform).gameObject;
        touchPanel.AddComponent<ScreenTouch>();
        // Unity sends PointerDown on press, PointerUp on release, then PointerClick only when the
        // release lands on the same object, so a tap reaches TouchDown, TouChUp and Touch in that
        // order.
        global::Build.Trigger(touchPanel, EventTriggerType.PointerDown, e => gm.TouchDown());
        global::Build.Trigger(touchPanel, EventTriggerType.PointerUp, e => gm.TouChUp());
        global::Build.Trigger(touchPanel, EventTriggerType.PointerClick, e => gm.Touch());

        Transform hud = global::Build.Obj("Hud", canvas.transform).transform;
        gm.healthBar_img = global::Build.Image("Health", hud);
        gm.O2_img = global::Build.Image("O2", hud);
        gm.ligth_img = global::Build.Image("Light", hud);
        gm.damage_ani = global::Build.Add<Animator>(hud, "Damage");
        gm.fillO2Effect = global::Build.Add<Animator>(hud, "FillO2");
        gm.fillLigthEffect = global::Build.Add<Animator>(hud, "FillLight");
        gm.fillingHpAni = global::Build.Add<Animator>(hud, "FillHp");
        // Four HUD counters, each built by CountShow with the same children.
        gm.inventory = CountShow("Inventory", hud);
        gm.item = CountShow("Item", hud);
        gm.enemy = CountShow("Enemy", hud);
        gm.mine = CountShow("Mine", hud);
        gm.bagAni = global::Build.Add<Animator>(hud, "Bag");
        // The bag's item image and fill image are children of the Bag animator's object.
        gm.itemBagShowImg = global::Build.Image("Item", gm.bagAni.transform);
        gm.fillBag = global::Build.Image("Fill", gm.bagAni.transform);
        gm.out_Btn = global::Build.Button("Exit", hud, gm.LoadMainMenu, Fa.faConvert("خروج"));
        gm.goUp_btn = global::Build.Button("GoUp", hud, gm.LoadMainMenu, Fa.faConvert("برو بالا"));

        GameObject powerUpPage = global::Build.Obj("PowerUpPage", canvas.transform);
        global::Build.Text("Title", powerUpPage.transform, Fa.faConvert("آیتم‌ها"));
        global::Build.Button("Close", powerUpPage.transform, () => powerUpPage.SetActive(false), Fa.faConvert("بستن"));
        powerUpPage.SetActive(false);
        // The shop page and gm.powerUpPage are the same object, so either side can show or hide
        // it; it starts hidden.
        currency.shopPage = powerUpPage;

        Transform powerUps = global::Build.Obj("PowerUps", canvas.transform).transform;
        // The last number is the index in the currency table: 3 dynamite, 18 light, 5 fire (the O2
        // row), 2 health, 6 door; the O2 button's count label becomes Currencyies[5].showCount.
        PowerUp("Dynamite", powerUps, gm.PowerUp_Dynamit, currency, 3);
        PowerUp("Light", powerUps, gm.PowerUp_Ligth, currency, 18);
        PowerUp("O2", powerUps, gm.PowerUp_Fire, currency, 5);
        PowerUp("Health", powerUps, gm.PowerUp_Health, currency, 2);
        PowerUp("Door", powerUps, gm.PowerUp_MakeDoor, currency, 6);

        GameObject tutorial = global::Build.Text("Tutorial", canvas.transform, Fa.faConvert("انگشتت رو روی صفحه بکش تا کندکاری کنی")).gameObject;
        // The tutorial text starts hidden and is handed to gm.toutorialObj.
        tutorial.SetActive(false);

        // Built under the inactive canvas, so its Awake waits until activation and finds every
        // field below already set.
        ScrMessageMiniController mini = global::Build.Add<ScrMessageMiniController>(canvas, "MessageMini");
        mini.panel = global::Build.Obj("Panel", mini.transform);
        mini.message_txt = global::Build.Text("Text", mini.panel.transform);
        mini.action_btn = global::Build.Button("Action", mini.panel.transform);
        mini.action_txt = global::Build.Text("Label", mini.action_btn.transform);
        // The toast's panel starts hidden; ShowMessage activates it.
        mini.panel.SetActive(false);

        // Awake here adds Close to close_btn's listeners, so close_btn must be set before the
        // canvas is activated, as it is below.
        ScrMessageController message = global::Build.Add<ScrMessageController>(canvas, "Message");
        message.panel = global::Build.Obj("Panel", message.transform);
        message.title_txt = global::Build.Text("Title", message.panel.transform);
        message.message_txt = global::Build.Text("Text", message.panel.transform);
        message.type_img = global::Build.Image("Type", message.panel.transform);
        message.close_btn = global::Build.Button("Close", message.panel.transform, null, Fa.faConvert("باشه"));
        // Four sprites, one per ScrMessageController.type in enum order, so
        // typeSprites[(int)_type] stays in range; i = 1 gives the name Message_Happy.
        message.typeSprites = new Sprite[4];
        for (int i = 0; i < 4; i++)
        {
            message.typeSprites[i] = global::Build.Sprite("Message_" + (ScrMessageController.type)i);
        }
        message.panel.SetActive(false);

        // ---- GameManager's inspector ----
        gm.stateGame = GameManager.StateGame.normal;
        gm.allowTouch = true;
        gm.allowClick = true;
        gm.targetCamera = cameraObj.transform;
        // 1 << 8 is 256, a mask holding only layer 8, the layer CellPrefab puts every cell on.
        gm.targetLayer = 1 << GraidLayer;
        gm.powerUpPage = powerUpPage;
        gm.speedCameraMove = 5;
        gm.limitCameraY = new Vector2(-3, 0);
        gm.limitXPlayer = new Vector2(0, 2);
        gm.backGroundParent = backGround.transform;
        gm.backGrounds = backGrounds;
        gm.SpriteGrad = new[] { global::Build.Sprite("Graid_0"), global::Build.Sprite("Graid_1") };
        gm.SpriteGradDown = new[] { global::Build.Sprite("GraidDown_0"), global::Build.Sprite("GraidDown_1") };
        gm.SpriteBackGroundGrad = new[] { global::Build.Sprite("GraidBack_0"), global::Build.Sprite("GraidBack_1") };
        gm.arrowHelp = arrow;
        gm.spriteCorner = global::Build.Sprite("Corner");
        gm.MahdiyarAni = mahdiyar.GetComponent<Animator>();
        gm.delayMidlleAttack = 0.25f;
        gm.delayFullAttack = 0.5f;
        gm.mahdiYar = mahdiyar.transform;
        gm.moveSpeedWalk = 2;
        gm.moveSpeedKandekary = 1.5f;
        gm.ladderPos = ladderPos;
        // gm.ladderAni is the Ladder root's Animator, not the character's.
        gm.ladderAni = ladder.GetComponent<Animator>();
        // The entrance: second row, under the maps' stone top row (the code never stands on row 0:
        // DamageO2's Math.Clamp(_, 1, 0) throws there and a saved row 0 reads as "not saved"), a column every map has.
        gm.x = 1;
        gm.y = 3;
        gm.allowAtack = true;
        gm.graidEmpety = graidEmpety;
        gm.effectCandeKary = candeKary;
        gm.dynamitParticle_Ani = dynamit;
        gm.prefabGraid = cellPrefab;
        gm.parentGraid = grid.transform;
        gm.posStartMake = new Vector2(-2.5f, 2f);
        gm.distanceGraid = 1;
        // gm.ligth is the character's Light child, so it follows the character.
        gm.ligth = light;
        gm.speedEmpetyLigth = 1;
        gm.sizeLigth = new Vector2(3, 8);
        gm.countDamageO2ByClick = 2;
        // The same three enemy entries whose triggers call TriggleKharPosht by name.
        gm.kharposht = kharposht;
        // gm.source is the character's own AudioSource, apart from the sound controller's.
        gm.source = mahdiyar.GetComponent<AudioSource>();
        gm.Pockets = pockets;
        gm.toutorialObj = tutorial;

        // Every object created without a parent, in activation order; anything built with a parent
        // comes alive with its root.
        GameObject[] roots = { cameraObj, quake.gameObject, sound.gameObject, inventoryObj, currency.gameObject, mahdiyar, ladder, grid, backGround, effects, enemies, arrow.gameObject, canvas, gm.gameObject };
        foreach (GameObject root in roots)
        {
            // Filling finishes for every root before the next loop activates any of them.
            Placeholders.Fill(root);
        }
        // GameManager wakes last: its Awake builds the grid and talks to everything above.
        foreach (GameObject root in roots)
        {
            root.SetActive(true);
        }
    }

    /// <summary>The grid cell prefab: GraidController (+BoxCollider2D) on the grid layer and its sprite renderers.</summary>
    static GraidController CellPrefab(Transform holder)
    {
        // Given a parent, the cell object is active itself; only the holder above it is inactive.
        GameObject cell = global::Build.Obj("Graid", holder, typeof(BoxCollider2D), typeof(GraidController));
        cell.layer = GraidLayer;
        GraidController g = cell.GetComponent<GraidController>();
        // Ground and Reward stay enabled; the other renderers go through Renderer and start
        // disabled.
        g.srGraid = global::Build.Add<SpriteRenderer>(cell, "Ground");
        g.srReward = global::Build.Add<SpriteRenderer>(cell, "Reward");
        // The reward's child: the enemy's mark, hidden when the enemy is born.
        global::Build.Add<SpriteRenderer>(g.srReward.transform, "Mark");
        g.srOtherType = Renderer(cell, "Other");
        g.srDoor = Renderer(cell, "Door");
        g.srDynamit = Renderer(cell, "Dynamit");
        g.srMusk = Renderer(cell, "Musk");
        g.mineObject = global::Build.Add<SpriteRenderer>(cell, "Mine").gameObject;
        g.mineObject.SetActive(false);
        g.srUpLeft = Renderer(cell, "UpLeft");
        g.srUpRigth = Renderer(cell, "UpRigth");
        g.srDownLeft = Renderer(cell, "DownLeft");
        g.srDownRigth = Renderer(cell, "DownRigth");
        return g;
    }

    /// <summary>
    /// Adds a child SpriteRenderer named name under parent and disables it before returning.
    /// </summary>
    static SpriteRenderer Renderer(GameObject parent, string name)
    {
        SpriteRenderer sr = global::Build.Add<SpriteRenderer>(parent, name);
        sr.enabled = false;
        return sr;
    }

    /// <summary>A HUD counter (ItemShowInUnderGround): Icon button, Full/Empty marks, Bar, Count and Less texts.</summary>
    static ItemShowInUnderGround CountShow(string name, Transform parent)
    {
        ItemShowInUnderGround show = global::Build.Add<ItemShowInUnderGround>(parent, name);
        // The Animator goes on the counter's own object, not on a child.
        show.ani = show.gameObject.AddComponent<Animator>();
        // The icon button gets no click action here.
        show.showIcon = global::Build.Button("Icon", show.transform);
        show.full_img = global::Build.Image("Full", show.transform);
        show.empety_img = global::Build.Image("Empty", show.transform);
        // Fill 0: the bar starts empty.
        show.progesBar = global::Build.Image("Bar", show.transform, null, 0);
        show.txt = global::Build.Text("Count", show.transform);
        show.countLess = global::Build.Text("Less", show.transform);
        return show;
    }

    /// <summary>A power-up button calling its GameManager method, with a "Count" label of its currency.</summary>
    static void PowerUp(string name, Transform parent, UnityEngine.Events.UnityAction use, ScrCurrencyManager currency, int index)
    {
        // use becomes the button's click listener, with no label text.
        Button b = global::Build.Button(name, parent, use);
        Text count = global::Build.Text("Count", b.transform);
        // Replaces the table's empty showCount array with this single label.
        currency.Currencyies[index].showCount = new[] { count };
    }
}
