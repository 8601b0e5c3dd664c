/*
 * Runs one underground digging level. Awake builds a grid of GraidController cells from the
 * Underground map asset or from saved JSON. Taps, drags and dynamite then move the player figure
 * one cell at a time. Health, oxygen and light live in the Helper.Data statics, and property
 * setters copy them to the HUD. Each step runs in the move coroutine, which blocks input through
 * allowTouch and ends with reward pickup and fall checks. OnGraid and ClickNoLimit link open cells
 * to their neighbours so corners and walls render, and SaveData writes the grid back for the next
 * load.
 */
using Newtonsoft.Json;
using ZalsaZa;
using ZalsaZa.DataManager;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ir.metrix.unity;
using GameAnalyticsSDK;
using Data = Helper.Data;
using TypeMove = Model.TypeMove;

/// <summary>
/// KharPosht reaches this component through _Instance and the static instance field, so the code
/// assumes a single GameManager in the scene.
/// </summary>
public class GameManager : MonoBehaviour
{
    #region OtherClass

    /// <summary>
    /// One pooled enemy that patrols back and forth along a single first-index band of Graids. Born
    /// activates it and adds UpdateMove to the static updateMoveKharPosht delegate, which
    /// LateUpdate invokes each frame. Kill removes that handler and deactivates the object, so
    /// FindEmpetyKharPosht can hand the entry out again.
    /// </summary>
    [Serializable]
    public class KharPosht {
        public string name;
        public GameObject kharposht;
        /// <summary>
        /// First index of Graids for the band the enemy walks in; UpdateMove only ever changes
        /// target, so this stays fixed after Born.
        /// </summary>
        public int x;
        /// <summary>
        /// Second index of the cell the enemy is walking toward; UpdateMove steps it by one each
        /// time the enemy arrives.
        /// </summary>
        public int target;
        /// <summary>
        /// xBorn and yBorn keep the spawn cell, so Kill can clear that cell's reward and refresh
        /// the walls around it even after the enemy has wandered off.
        /// </summary>
        public int xBorn;
        public int yBorn;
        /// <summary>
        /// Write-only facing: true forces a positive x scale and false a negative one, keeping the
        /// magnitude, so setting the same value again changes nothing.
        /// </summary>
        public bool side
        {
            set
            {
                if (value)
                {
                    kharposht.transform.localScale = new Vector2(Mathf.Abs(kharposht.transform.localScale.x), kharposht.transform.localScale.y);
                }
                else
                {
                    kharposht.transform.localScale = new Vector2(-Mathf.Abs(kharposht.transform.localScale.x), kharposht.transform.localScale.y);
                }
            }
        }
        public int currentHealth = 10;
        public float speedMove = 10;
        /// <summary>
        /// Patrol direction: true walks toward higher second indices, false toward lower ones.
        /// </summary>
        bool typeMove = true;
        /// <summary>
        /// Spawns the enemy on cell (_x, _targets). Subtracting (0, 0, -10) places it 10 units
        /// further along z than the cell. Exactly one handler is added here, matching the single
        /// removal in Kill.
        /// </summary>
        public void Born(int _x, int _targets) {
            x = _x;
            target = _targets;
            kharposht.SetActive(true);
            kharposht.transform.position = GameManager._Instance.Graids[x, target].transform.position - new Vector3(0, 0, -10);
            updateMoveKharPosht += UpdateMove;
            kharposht.name = name;
            xBorn = _x;
            yBorn = _targets;
        }

        /// <summary>
        /// Compares against target, the cell the enemy is heading to, not where it is drawn, so an
        /// enemy halfway between cells counts as being in its destination.
        /// </summary>
        public void ChekKill(int _x,int _y) {
            if (_x==x && _y == target) {
                Kill();
            }
        }

        /// <summary>
        /// The activeSelf guard turns a repeat call into a no-op, because the first call
        /// deactivates the object. For a spawn cell (4, 2), the three ClickNoLimit calls refresh
        /// the wall flags of cells (3, 2), (4, 2) and (5, 2).
        /// </summary>
        private void Kill() {
            if (kharposht.activeSelf) {
                ScrSoundController.Instance.Play(ScrSoundController.NameClip.KillKharPosht);
                kharposht.SetActive(false);
                updateMoveKharPosht -= UpdateMove;
                GameManager._Instance.Graids[xBorn, yBorn].indexReward = 0;
                GameManager._Instance.SetKillEnemy();
                GameManager.instance.ClickNoLimit(xBorn - 1, yBorn);
                GameManager.instance.ClickNoLimit(xBorn , yBorn);
                GameManager.instance.ClickNoLimit(xBorn + 1, yBorn);
            }
        }
        
        /// <summary>
        /// Each frame this walks toward the target cell at speedMove units per second. Within 0.1
        /// units it picks the next cell: keep going if that neighbour exists and has alloMoveEnemy,
        /// otherwise reverse. Example: band 3, target 2, moving up, Graids[3, 3].alloMoveEnemy
        /// false: typeMove flips and target stays 2, so the next arrival check picks cell 1 if it
        /// is open.
        /// </summary>
        public void UpdateMove() {
           if (Vector2.Distance(kharposht.transform.position,GameManager._Instance.Graids[x, target].transform.position) > 0.1f) {
                    kharposht.transform.position = Vector2.MoveTowards(kharposht.transform.position, GameManager._Instance.Graids[x, target].transform.position,
                    speedMove * Time.deltaTime);
            } else {
                if (typeMove) {
                   // The bound uses countMakeRow because that is the size of Graids' second index,
                   // the axis the enemy patrols.
                   if (target + 1 < GameManager._Instance.countMakeRow && GameManager._Instance.Graids[x, target + 1].alloMoveEnemy) {
                        target++;

                        if (target >= GameManager._Instance.countMakeRow) {
                            typeMove = !typeMove;
                            target--;
                        }
                    } else {
                        typeMove = !typeMove;
                    }
                } else {
                   if (target - 1 >= 0 && GameManager._Instance.Graids[x, target - 1].alloMoveEnemy) {
                        target--;
                        if (target < 0) {
                            typeMove = !typeMove;
                            target++;
                        }
                    } else {
                        typeMove = !typeMove;
                    }
                }
                // Facing is reapplied on every arrival, so after a reversal the sprite turns
                // before the enemy starts walking back.
                side = typeMove;
            }
        }
    }

    #endregion
    #region Delegate
    /// <summary>
    /// Static so nested KharPosht objects can subscribe without holding a manager reference. Awake
    /// sets it to null, because a static field keeps handlers from a previous load of the scene.
    /// </summary>
    public delegate void MoveKharPosth();
    public static MoveKharPosth updateMoveKharPosht;
    /// <summary>
    /// In normal, taps dig and walk. In selectDynamit, entered through PowerUp_Dynamit, TouchDown
    /// and TouChUp ignore input, Touch picks the neighbour in the tapped direction, and Click
    /// blasts that cell.
    /// </summary>
    public enum StateGame { normal, selectDynamit,dropping };
    public enum typeAnimtionMove { normal, Climp,Dropping };
    public enum typeSfx {Empety, footClip, breathingClip, kandekaryClip};
    #endregion
    #region Singlton
    static GameManager instance;
    /// <summary>
    /// Lazy lookup: the first read searches the scene with FindObjectOfType and caches the result.
    /// Born reads this property before any Kill can run, so the raw instance field that Kill uses
    /// is already filled by then.
    /// </summary>
    public static GameManager _Instance
    {
        get
        {
            if (instance == null) {
                instance = FindObjectOfType<GameManager>();
            }
            return instance;

        }
    }
    #endregion
    #region public Param

    public Animator changePageAnimator;
    public bool Toutorial;
    public Button out_Btn;
    public StateGame stateGame;
    public Transform targetCamera;
    public LayerMask targetLayer;
    public GameObject powerUpPage;
    /// <summary>
    /// Cleared while the player walks, digs or falls, and checked by Click, ChekMove and
    /// LoadMainMenu, so input during a step is dropped instead of queued.
    /// </summary>
    public bool allowTouch = true;
    /// <summary>
    /// Guards nowHealth so GameOver fires only once, even if damage keeps arriving after health
    /// reaches zero.
    /// </summary>
    bool live = true;
    public float speedCameraMove = 5;
    /// <summary>
    /// Scratch multiplier shared by Click's dig delay and move's dig speed; each of them assigns it
    /// before reading it.
    /// </summary>
    private float speed;

    [Foldout("Camera", true)]
    public Vector3 cameraTarget;
    public Vector2 limitCameraY;

    [Foldout("BackGround", true)]
    public Transform backGroundParent;
    public Transform[] backGrounds;
    /// <summary>
    /// Vertical spacing between the first two background tiles, measured in Start. SetBackGround
    /// uses it both as the step for placing a tile and, times 1.5, as the recycle distance.
    /// </summary>
    float distanceBackGroundY;
    public Sprite[] SpriteGrad;
    public Sprite[] SpriteGradDown;
    public Sprite[] SpriteBackGroundGrad;


    [Foldout("Help Arrow", false)]
    public ArrowHelp_Controller arrowHelp;

    [Foldout("Sprite Corner", false)]
    public Sprite spriteCorner;

    [Foldout("Mahdiyar Detail", true)]
    public Animator MahdiyarAni;
    /// <summary>
    /// Clamps the camera's x in SetTargetCamera, not the player's own position.
    /// </summary>
    public Vector2 limitXPlayer;
    /// <summary>
    /// Base seconds an up or down dig takes before the cell opens; Click multiplies it by a depth
    /// factor of at least 1.
    /// </summary>
    public float delayMidlleAttack = 0.25f;
    public float delayFullAttack = 0.5f;

    [Foldout("GO UP", false)]
    public Button goUp_btn;

    public Transform mahdiYar;
    public Model.TypeMove typeMove;


    public float moveSpeedWalk = 1;
    public float moveSpeedKandekary = 2;
    /// <summary>
    /// World position of the cell the player is heading to. move walks until it is within 0.05
    /// units and then snaps onto it. Click and ChekDown first snap to the old value, so an
    /// interrupted walk still leaves the player on a cell centre.
    /// </summary>
    Vector2 targetMahdiYar;
    int rowMahdiyar;
    int columnMahdiyar;

    public Transform ladderPos;
    public Animator ladderAni;
    /// <summary>
    /// Units per second that move picks for the current step: walk speed, dig speed scaled by
    /// depth, or walk speed again for climbing and dropping.
    /// </summary>
    public float nowSp = 1;
    /// <summary>
    /// The player's cell is Graids[x, y]. x is the first index, which grows downward on screen
    /// (depth), and y the second, which grows to the right. Both are updated when a step begins,
    /// before the walk finishes.
    /// </summary>
    public int x;
    public int y;
    public AudioSource sootAS;
    public AudioClip[] sootClips;
    bool soot;

    bool _side;
    [Foldout("Mahdiyar Detail", true)]
    public bool allowAtack = true;
    [Foldout("Particle", true)]
    public GameObject graidEmpety;
    public GameObject effectCandeKary;
    /// <summary>
    /// Same scale-sign facing as KharPosht.side, but it also stores the value so the getter can
    /// report it.
    /// </summary>
    public bool side
    {
        get { return _side; }
        set
        {
            if (value)
            {
                mahdiYar.localScale = new Vector2(Mathf.Abs(mahdiYar.localScale.x), mahdiYar.localScale.y);
            }
            else
            {
                mahdiYar.localScale = new Vector2(-Mathf.Abs(mahdiYar.localScale.x), mahdiYar.localScale.y);
            }
            _side = value;
        }
    }

    [Foldout("Show Count Item UI", true)]
    public ItemShowInUnderGround inventory;
    public ItemShowInUnderGround item;
    public ItemShowInUnderGround enemy;
    public ItemShowInUnderGround mine;

    [Foldout("Show UnderGround", true)]
    public Vector3 cameraPos;
    public GraidController prefabGraid;
    public Transform parentGraid;
    /// <summary>
    /// Sized [countMakeCulomn, countMakeRow]. Each step in the first index lowers the cell by
    /// distanceGraid, and each step in the second moves it right. Map data is stored the other way
    /// round, as nowMap.map[j].row[i] for Graids[i, j].
    /// </summary>
    public GraidController[,] Graids;
    /// <summary>
    /// Turning the effect off before moving it and back on makes its activation run again at the
    /// new spot, even when it was already showing.
    /// </summary>
    public Vector2 showEffctEmpetyGraid
    {
        set
        {
            graidEmpety.SetActive(false);
            graidEmpety.transform.position = value;
            graidEmpety.SetActive(true);
        }
    }
    bool allowAddChanged;
    /// <summary>
    /// countMakeRow and countMakeCulomn are overwritten when the level is built: countMakeRow =
    /// nowMap.x is the size of the second index and countMakeCulomn = nowMap.y the first, so their
    /// names are the reverse of how Graids uses them.
    /// </summary>
    public int countMakeRow = 6;
    public int countMakeCulomn = 6;
    /// <summary>
    /// World position of Graids[0, 0]; every other cell is offset from it by distanceGraid per
    /// index.
    /// </summary>
    public Vector2 posStartMake;
    public float distanceGraid = 1;
    [Foldout("Main Menu", true)]
    public GameObject mainMenu;

    Underground underGround;
    private Model.Map nowMap;

    [Foldout("Hud", true)]
    public Image healthBar_img;
    public Image O2_img;
    public Image ligth_img;
    public Animator damage_ani;
    /// <summary>
    /// The setter stores the value in Data.nowHp and sets the bar to value / Data.countHp, for
    /// example 7 of 10 fills 0.7. At zero or below it clamps to 0 and, guarded by live, calls
    /// GameOver once.
    /// </summary>
    public float nowHealth {
        get {
            return Data.nowHp;
        }
        set {
            Data.nowHp = value;
            healthBar_img.fillAmount = value / Data.countHp;
            if (Data.nowHp <= 0) {
                Data.nowHp = 0;
                if (live) {
                    live = false;
                    GameOver();
                }

            }
        }
    }


    [Foldout("Light", true)]
    public Transform ligth;
    public float speedEmpetyLigth;
    public Animator fillLigthEffect;
    public Vector2 sizeLigth;
    Vector2 lastsizeLigth;
    float distanceLight;
    /// <summary>
    /// The light sprite's scale grows linearly with the light fraction inside [sizeLigth.x,
    /// sizeLigth.y]. Example: sizeLigth (2, 6), so distanceLight is 4; 50 of 100 light gives 0.5 *
    /// 4 + 2 = 4. The fill image gets the same fraction, 0.5.
    /// </summary>
    public float nowLigth {
        get {
            return Data.nowLigth;
        }
        set {
            Data.nowLigth = value;
            lastsizeLigth.x=lastsizeLigth.y = Mathf.Clamp(Data.nowLigth / Data.FillcountLigth * distanceLight + sizeLigth.x, sizeLigth.x, sizeLigth.y);
            ligth.localScale = lastsizeLigth;
            // Empty light only shows the help arrow and clamps to 0 while allowClick is still
            // true, which means before oxygen has run out.
            if (value <= 0 && allowClick) {
                arrowHelp.allowShow = true;
                Data.nowLigth = 0;
            }
            ligth_img.fillAmount = Data.nowLigth / Data.FillcountLigth;
        }
    }
    [Foldout("O2", true)]
    public bool allowClick = true;
    public float countDamageO2ByClick;
    public Animator fillO2Effect;
    /// <summary>
    /// Cleared by GameOver; Click returns at once while it is false, which is separate from the
    /// live flag guarding nowHealth.
    /// </summary>
    bool isLive=true;
    /// <summary>
    /// Writing zero or less while digging is still allowed shows the exit arrow, turns off digging,
    /// shows the warning message once (remembered in the ShowDamage preference) and clamps the
    /// value to 0. Any positive write turns digging back on.
    /// </summary>
    public float nowO2 {
        get {
            return Data.nowO2;
        }
        set {
            Data.nowO2 = value;
            print(value);
            if (value <= 0) {
               if (allowClick) {
                   arrowHelp.allowShow = true;
                   allowClick = false;
                   if(DataManager.GetInt("ShowDamage",0)!=1)
                   {
                       ScrMessageController.Instance.ShowMessage(Fa.faConvert("هشدار"), Fa.faConvert("وقتی انرژی نداری \n نمی تونی کندکاری کنی \n دنبال فلش برو تا بتونی  \n  در خروجیو پیدا کنی "), ScrMessageController.type.Amazing);
                       DataManager.SetInt("ShowDamage",1);
                   }
                   Data.nowO2 = 0;
                }
            } else {
                allowClick = true;
            }
            O2_img.fillAmount = Data.nowO2 / Data.FillcountO2;
        }
    }
    [Foldout("Power Up", true)]
    public Animator dynamitParticle_Ani;
    public Animator fillingHpAni;
    [Foldout("KharPosht", true)]
    public KharPosht[] kharposht;
    [Foldout("Show Item Bag ", false)]
    public Animator bagAni;
    public Image itemBagShowImg;
    public Image fillBag;
    [Foldout("Sound Mahdiyar", true)]
    public AudioSource source;
    public AudioClip footClip;
    public AudioClip breathingClip;
    public AudioClip kandekaryClip;
    [Foldout("Pockets", true)]
    public GameObject[] Pockets;
    [Foldout("Touch Controller", true)]
    public bool isTouching;
    /// <summary>
    /// Screen position recorded at TouchDown. ChekMove measures from this fixed point rather than
    /// from the last frame, so holding a drag keeps requesting steps in the same direction.
    /// </summary>
    public Vector2 lastPosClick;
    /// <summary>
    /// countClickDontDestory and countClickDontDynamit count consecutive blocked taps, and Click
    /// shows its hint on every fifth. countFoundMine counts mines found in this session: it ends
    /// the tutorial at a door and is paid out as currency in SaveData.
    /// </summary>
    int countClickDontDestory;
    int countClickDontDynamit;
    int countFoundMine;
    [Foldout("Tou", true)]
    public GameObject toutorialObj;
    #endregion

    /// <summary>
    /// Order matters here. The delegate is reset before builders spawn enemies, the Underground
    /// asset is loaded before a map is looked up, and arrowHelp.Init runs before builders add door
    /// targets. The builders also read x and y from preferences, which Start relies on.
    /// </summary>
    void Awake()
    {
        GameAnalytics.Initialize();
        updateMoveKharPosht = null;
        underGround = Resources.Load<Underground>("Underground");
        arrowHelp.Init();
        InventoryController.Instance.capecity = Data.CapecityBag + (int)DataManager.GetFloat("BAG" + Data.indexPlace, 0);
        // The SetNewVesrion_ flag is written by SaveData, and a level preference of 0 means the
        // level was never built. Either case uses MakeLevelNew, which can read the saved JSON;
        // otherwise MakeLevelLast restores each cell's own saved data.
        if (DataManager.GetBool(("SetNewVesrion_"+Data.nameHafarie),false)||DataManager.GetInt(Data.nameHafarie, 0) == 0)
        {
            MakeLevelNew(Data.nameHafarie);
        }
        else
        {
            MakeLevelLast(Data.nameHafarie);
        }

        // Computed here, before Start's first nowLigth write, because that setter scales the light
        // sprite by this distance.
        distanceLight = sizeLigth.y - sizeLigth.x;
        lastsizeLigth = new Vector2(1, 1);
    }
    /// <summary>
    /// SetParam must run before the HUD writes below, because the oxygen and light setters divide
    /// by the Fill counts it computes.
    /// </summary>
    void Start()
    {
        SetParam();
        // Needs at least two background tiles; the gap between the first two is taken as the tile
        // step.
        distanceBackGroundY = Mathf.Abs(backGrounds[0].position.y - backGrounds[1].position.y);
        // Self-assignment runs the setter, so the health bar shows the stored value at load.
        nowHealth = Data.nowHp;
       if (ScrTimerManager.Instance == null) {
            gameObject.AddComponent<ScrTimerManager>();
        }
       // Uses unscaled time, so the loading screen opens after 2 real seconds even if the game is
       // paused.
       ScrTimerManager.Instance.AddTimeUnScaleTime(2, () => {
           ScrLoadingManager.Instance.Open(null);
       });
        SetPockts();
        // nowO2 and nowLigth are also self-assigned so their setters refresh the bars and the
        // light size; an oxygen value already at zero also disables digging right away.
        nowO2 = Data.nowO2;
        nowLigth = Data.nowLigth;
        allowAddChanged = true;
        InitAds();
        GameAnalytics.NewDesignEvent("Mine:Play_"+nowMap.name, 1f);
        Metrix.NewEvent("Mine:Play_"+nowMap.name);
      
    }
    /// <summary>
    /// Runs after other Update work: drag input first, then the camera eases a fraction
    /// speedCameraMove * deltaTime of the way toward cameraTarget, light drains, and each
    /// subscribed enemy moves.
    /// </summary>
    void LateUpdate()
    {
        ChekMove();
        targetCamera.transform.position = Vector3.Lerp(targetCamera.transform.position, cameraTarget, speedCameraMove * Time.deltaTime);
        // Light drops by speedEmpetyLigth per second of scaled time, for example 0.5 drains 100
        // units in 200 seconds. The tutorial sets 0.01.
        nowLigth -= speedEmpetyLigth * Time.deltaTime;
        if (updateMoveKharPosht != null)
        {
            updateMoveKharPosht();
        }
    }
    void OnApplicationPause(bool focus)
    {
    }
    public void OnApplicationQuit()
    {
    }
    public void InitAds() {
    }

    /// <summary>
    /// Each stat is its base plus the base times an upgrade fraction stored per place. Example:
    /// firstCountO2 100 with POWER stored as 0.5 gives FillcountO2 150. Bag capacity is the base
    /// plus the stored BAG value, truncated to int.
    /// </summary>
    public void SetParam() {
        Data.FillcountO2 = Data.firstCountO2 + Data.firstCountO2 * DataManager.GetFloat("POWER" + Data.indexPlace,0);
        Data.FillcountLigth = Data.firstCountLigth + Data.firstCountLigth  * DataManager.GetFloat("LIGTH" + Data.indexPlace,0);
        Data.zaribSpeed = Data._zaribSpeed +Data._zaribSpeed  *  DataManager.GetFloat("COLANG" + Data.indexPlace,0);
        InventoryController.Instance.capecity = Data.CapecityBag + (int)DataManager.GetFloat("BAG" + Data.indexPlace, 0);

        print(Data.FillcountO2 +"|||"+ Data.firstCountO2);
        print(Data.FillcountLigth +"|||"+ Data.firstCountLigth);
        print(Data.zaribSpeed +"|||"+ Data._zaribSpeed);
    }
    /// <summary>
    /// Hides every pocket, then shows the one at indexpocket * 2, plus 1 when levelUpPotckt is set.
    /// Example: indexpocket 1 with the level-up flag shows Pockets[3].
    /// </summary>
    void SetPockts() {
        for (int i = Pockets.Length-1;i>-1;i--) {
            Pockets[i].SetActive(false);
        }
        Pockets[Data.indexpocket*2+(Data.levelUpPotckt?1:0)].SetActive(true);
    }

    /// <summary>
    /// Builds the grid when the level has no saved JSON. It runs four passes: create cells from the
    /// map asset, assign rewards (fresh or from per-cell saves), link open cells, then place the
    /// player, door and enemies.
    /// </summary>
    public void MakeLevelLast(string _name)
    {
        countFoundMine = 0;
        toutorialObj.SetActive(false);
        // The tutorial level hides the exit button, which GiveReward shows again at a door once a
        // mine is found, and slows light drain to nearly nothing.
        if (_name == "Tou_01") {
            Toutorial = true;
            out_Btn.gameObject.SetActive(false);
            speedEmpetyLigth = 0.01f;
            toutorialObj.SetActive(true);
        }
        else
        {
            Toutorial = false;
        }
        // True on a first visit: rewards come from the asset and each cell saves itself closed. On
        // later visits each cell restores its own saved state instead.
        bool chek = DataManager.GetInt(_name, 0) != 1;
        nowMap = underGround.FindMap(_name);
        nowMap.Load();
        countMakeCulomn = nowMap.y;
        countMakeRow = nowMap.x;
        Graids = new GraidController[countMakeCulomn, countMakeRow];
        float startPosX = posStartMake.x;
        float startPosY = posStartMake.y;
        for (int i = 0; i < countMakeCulomn; i++)
        {
            for (int j = 0; j < countMakeRow; j++)
            {
                Graids[i, j] = Instantiate(prefabGraid.gameObject).GetComponent<GraidController>();
                Graids[i, j].transform.parent = parentGraid;
                Graids[i, j].transform.position = new Vector3(startPosX, startPosY, 8);
                Graids[i, j].name = i + "_" + j;
                Graids[i, j].Row = i;
                Graids[i, j].Culomn = j;
                // numberPlace 1 marks rock that only dynamite can open (AllowOn false); 2 marks
                // cells that can never be destroyed. Other values leave a plain diggable cell.
                switch (nowMap.map[j].row[i].numberPlace)
                {
                    case 1:
                        Graids[i, j].srOtherType.enabled = true;
                        Graids[i, j].srOtherType.sprite = underGround.Placies[nowMap.map[j].row[i].numberPlace].Sprite;
                        Graids[i, j].AllowOn = false;
                        break;
                    case 2:
                        Graids[i, j].srOtherType.enabled = true;
                        Graids[i, j].srOtherType.sprite = underGround.Placies[nowMap.map[j].row[i].numberPlace].Sprite;
                        Graids[i, j].dontDestory = true;
                        break;

                }
                // Cells advance right along the second index; after each band, x resets and y
                // drops by distanceGraid for the next first index.
                startPosX += distanceGraid;
            }
            startPosX = posStartMake.x;
            startPosY -= distanceGraid;
        }

        inventory.SetFullCount(nowMap.inventory);
        inventory.SetCount(nowMap.currentInventory);
        item.SetFullCount(nowMap.item);
        item.SetCount(nowMap.currentItem);
        enemy.SetFullCount(nowMap.enemy);
        enemy.SetCount(nowMap.currentEnemy);
        mine.SetFullCount(nowMap.mine);
        mine.SetCount(nowMap.currentMine);
        for (int i = 0; i < countMakeCulomn; i++)
        {
            for (int j = 0; j < countMakeRow; j++)
            {
                if (chek)
                {
                    Graids[i, j].indexReward = nowMap.map[j].row[i].numberReward;
                    Graids[i, j].On = false;
                    Graids[i, j].SaveDate(Data.indexMine);
                }
                else
                {
                    Graids[i, j].LoadData(Data.indexMine);
                }
                // Reward indices 8 and 11 get no reward sprite; 11 is the door index that MakeDoor
                // writes.
                if (Graids[i, j].indexReward == 8 || Graids[i, j].indexReward == 11)
                {
                    Graids[i, j].srReward.sprite = null;
                }
                else
                {
                    Graids[i, j].srReward.sprite = underGround.Rewards[nowMap.map[j].row[i].numberReward].sprite;
                }
                // Door cells become arrow targets and show the door graphic in place of the reward
                // sprite. Every other cell hides its mineObject, which GiveReward reveals when a
                // MainItem is collected.
                if (underGround.Rewards[Graids[i, j].indexReward].type == Underground.TypGrid.Door)
                {
                    arrowHelp.AddTarget(Graids[i, j].transform);
                    Graids[i, j].srReward.gameObject.SetActive(false);
                    if (!Graids[i, j].On)
                    {
                        Graids[i, j].SetDoor(true);
                        Graids[i, j].srReward.gameObject.SetActive(false);
                    }
                    else
                    {
                        Graids[i, j].SetDoor(true);
                        Graids[i, j].srReward.gameObject.SetActive(false);
                    }

                }
                else
                {
                    Graids[i, j].mineObject.SetActive(false);
                }
                if (Graids[i, j].indexReward == 0)
                {
                    Graids[i, j].srReward.gameObject.SetActive(false);
                }
            }
        }
        // Linking runs as a separate pass after all On states are known, so each open cell sees
        // its open neighbours regardless of loop order.
        for (int i = 0; i < countMakeCulomn; i++)
        {
            for (int j = 0; j < countMakeRow; j++)
            {
                if (Graids[i, j].On)
                {
                    OnGraid(i, j);
                }
            }
        }


        // A stored first index of 0 is treated as no saved position, so the inspector values of x
        // and y are kept. Example: stored 0 and 5 leaves the defaults, while stored 3 and 5 starts
        // at Graids[3, 5].
        if (DataManager.GetInt("LastXMahdiyar_" + _name, 0) != 0)
        {
            x = DataManager.GetInt("LastXMahdiyar_" + _name, 0);
            y = DataManager.GetInt("LastYMahdiyar_" + _name);
        }

        // The start cell is always opened and made enemy-walkable, whatever the map says.
        Graids[x, y].On = true;
        Graids[x, y].alloMoveEnemy = true;
        OnGraid(x, y);
        // Whatever cell the player starts this load on is turned into a door, so the way out is
        // where the player entered.
        MakeDoor();
        targetMahdiYar = mahdiYar.localPosition = Graids[x, y].transform.position;
        // The background parent is moved to the player's height and then detached, so it no longer
        // follows its former parent and SetBackGround moves the tiles in world space.
        backGroundParent.position = new Vector3(backGroundParent.position.x, mahdiYar.position.y, backGroundParent.position.z);
        backGroundParent.parent = null;
        // Each enemy cell and its left and right neighbours (second index ±1, skipping
        // indestructible ones) are opened and made walkable, giving the enemy patrol room. One
        // pool entry is spawned there and the cell's reward sprite and its first child are hidden.
        for (int i = 0; i < countMakeCulomn; i++)
        {
            for (int j = 0; j < countMakeRow; j++)
            {
                if (underGround.Rewards[Graids[i, j].indexReward].type == Underground.TypGrid.Enemy)
                {
                    Graids[i, j].On = true;
                    Graids[i, j].alloMoveEnemy = true;
                    ClickNoLimit(i, j);
                    if (j - 1 > -1 && !_Instance.Graids[i, j - 1].dontDestory)
                    {
                        Graids[i, j - 1].On = true;
                        Graids[i, j - 1].alloMoveEnemy = true;
                        ClickNoLimit(i, j - 1);
                    }
                    if (j + 1 < countMakeRow && !_Instance.Graids[i, j + 1].dontDestory)
                    {
                        Graids[i, j + 1].On = true;
                        Graids[i, j + 1].alloMoveEnemy = true;
                        ClickNoLimit(i, j + 1);
                    }
                    FindEmpetyKharPosht().Born(i, j);
                    Graids[i, j].srReward.gameObject.SetActive(false);
                    Graids[i, j].srReward.transform.GetChild(0).gameObject.SetActive(false);
                }
            }
        }
        // Marks the level as built, so the next MakeLevelLast restores cells from their saves
        // instead of resetting them.
        DataManager.SetInt(_name, 1);
        // The camera is snapped, not eased, so the level does not open with a pan from the scene's
        // stored camera position.
        SetTargetCamera(mahdiYar.transform.localPosition.y);
        targetCamera.transform.position = cameraTarget;
        typeMove = TypeMove.Idle;
        SetBackGround();
    }
    /// <summary>
    /// Same build as MakeLevelLast, but cell state comes from nowMap itself: the asset on a first
    /// visit, or the JSON that SaveData stored. Rewards, open flags and rock types therefore come
    /// back exactly as saved.
    /// </summary>
    public void MakeLevelNew(string _name) {
        countFoundMine = 0;
        toutorialObj.SetActive(false);
        if (_name == "Tou_01") {
            Toutorial = true;
            out_Btn.gameObject.SetActive(false);
            speedEmpetyLigth = 0.01f;
            toutorialObj.SetActive(true);
        }
        else
        {
            Toutorial = false;
        }
        // The level preference is 1 once SaveData or MakeLevelLast has run; only then does a
        // LevelData_ JSON string exist to read.
        if (DataManager.GetInt(_name, 0) != 1)
        {
            nowMap = underGround.FindMap(_name);
        }
        else
        {
            print(DataManager.GetString("LevelData_" + _name, ""));
            nowMap = JsonConvert.DeserializeObject<Model.Map>(DataManager.GetString("LevelData_" + _name, ""));
        }
        nowMap.Load();
        countMakeCulomn = nowMap.y;
        countMakeRow = nowMap.x;
        Graids = new GraidController[countMakeCulomn, countMakeRow];
        float startPosX = posStartMake.x;
        float startPosY = posStartMake.y;
        for (int i = 0; i < countMakeCulomn; i++)
        {
            for (int j = 0; j < countMakeRow; j++)
            {
                Graids[i, j] = Instantiate(prefabGraid.gameObject).GetComponent<GraidController>();
                Graids[i, j].transform.parent = parentGraid;
                Graids[i, j].transform.position = new Vector3(startPosX, startPosY, 8);
                Graids[i, j].name = i + "_" + j;
                Graids[i, j].Row = i;
                Graids[i, j].Culomn = j;
                switch (nowMap.map[j].row[i].numberPlace)
                {
                    case 1:
                        Graids[i, j].srOtherType.enabled = true;
                        Graids[i, j].srOtherType.sprite = underGround.Placies[nowMap.map[j].row[i].numberPlace].Sprite;
                        Graids[i, j].AllowOn = false;
                        break;
                    case 2:
                        Graids[i, j].srOtherType.enabled = true;
                        Graids[i, j].srOtherType.sprite = underGround.Placies[nowMap.map[j].row[i].numberPlace].Sprite;
                        Graids[i, j].dontDestory = true;
                        break;

                }
                startPosX += distanceGraid;
            }
            startPosX = posStartMake.x;
            startPosY -= distanceGraid;
        }
        for (int i = 0; i < countMakeCulomn; i++)
        {
            for (int j = 0; j < countMakeRow; j++)
            {
                Graids[i, j].indexReward = nowMap.map[j].row[i].numberReward;
                // nowState 1 means the cell was open when saved; SaveData writes 1 for On cells
                // and 0 otherwise.
                Graids[i, j].On = (nowMap.map[j].row[i].nowState == 1);
                if (Graids[i, j].indexReward == 8 || Graids[i, j].indexReward == 11)
                {
                    Graids[i, j].srReward.sprite = null;
                }
                else
                {
                    Graids[i, j].srReward.sprite = underGround.Rewards[nowMap.map[j].row[i].numberReward].sprite;
                }
                if (underGround.Rewards[Graids[i, j].indexReward].type == Underground.TypGrid.Door)
                {
                    arrowHelp.AddTarget(Graids[i, j].transform);
                    Graids[i, j].srReward.gameObject.SetActive(false);
                    if (!Graids[i, j].On)
                    {
                        Graids[i, j].SetDoor(true);
                        Graids[i, j].srReward.gameObject.SetActive(false);
                    }
                    else
                    {
                        Graids[i, j].SetDoor(true);
                        Graids[i, j].srReward.gameObject.SetActive(false);
                    }

                }
                else
                {
                    Graids[i, j].mineObject.SetActive(false);
                }
                if (Graids[i, j].indexReward == 0)
                {
                    Graids[i, j].srReward.gameObject.SetActive(false);
                }
                // Linking inside the same loop still covers every pair. OnGraid sets flags on both
                // cells of a link, so each open cell links back to open neighbours processed
                // before it.
                if (Graids[i, j].On)
                {
                    OnGraid(i, j);
                }
                Graids[i, j].LoadDataNew(nowMap.map[j].row[i].numberReward);
            }
        }

        inventory.SetFullCount(nowMap.inventory);
        inventory.SetCount(nowMap.currentInventory);
        item.SetFullCount(nowMap.item);
        item.SetCount(nowMap.currentItem);
        enemy.SetFullCount(nowMap.enemy);
        enemy.SetCount(nowMap.currentEnemy);
        mine.SetFullCount(nowMap.mine);
        mine.SetCount(nowMap.currentMine);
        if (DataManager.GetInt("LastXMahdiyar_" + _name, 0) != 0)
        {
            x = DataManager.GetInt("LastXMahdiyar_" + _name, 0);
            y = DataManager.GetInt("LastYMahdiyar_" + _name);
        }
        Graids[x, y].On = true;
        Graids[x, y].alloMoveEnemy = true;
        OnGraid(x, y);
        MakeDoor();
        targetMahdiYar = mahdiYar.localPosition = Graids[x, y].transform.position;
        backGroundParent.position = new Vector3(backGroundParent.position.x, mahdiYar.position.y, backGroundParent.position.z);
        backGroundParent.parent = null;
        for (int i = 0; i < countMakeCulomn; i++)
        {
            for (int j = 0; j < countMakeRow; j++)
            {
                if (underGround.Rewards[Graids[i, j].indexReward].type == Underground.TypGrid.Enemy)
                {
                    Graids[i, j].On = true;
                    Graids[i, j].alloMoveEnemy = true;
                    ClickNoLimit(i, j);
                    if (j - 1 > -1 && !_Instance.Graids[i, j - 1].dontDestory)
                    {
                        Graids[i, j - 1].On = true;
                        Graids[i, j - 1].alloMoveEnemy = true;
                        ClickNoLimit(i, j - 1);
                    }
                    if (j + 1 < countMakeRow && !_Instance.Graids[i, j + 1].dontDestory)
                    {
                        Graids[i, j + 1].On = true;
                        Graids[i, j + 1].alloMoveEnemy = true;
                        ClickNoLimit(i, j + 1);
                    }
                    FindEmpetyKharPosht().Born(i, j);
                    Graids[i, j].srReward.gameObject.SetActive(false);
                    Graids[i, j].srReward.transform.GetChild(0).gameObject.SetActive(false);
                }
            }
        }
        SetTargetCamera(mahdiYar.transform.localPosition.y);
        targetCamera.transform.position = cameraTarget;
        typeMove = TypeMove.Idle;
        SetBackGround();
    }
    /// <summary>
    /// Only acts outside the normal state, in practice while choosing a dynamite target. The tapped
    /// cell is turned into one step toward it along the dominant axis. Example: player (3, 2), tap
    /// on (5, 3): the first-index gap 2 beats 1, so Graids[4, 2] is asked. Exact diagonals are
    /// ignored.
    /// </summary>
    public void Touch()
    {
        if (stateGame == StateGame.normal) return;
        Collider2D click = Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition), targetLayer);
        if (click != null)
        {
            GraidController targetGraid = click.GetComponent<GraidController>();
            if (Mathf.Abs(targetGraid.Row - x) == Mathf.Abs(targetGraid.Culomn - y))
            {
                return;
            }
            if (Mathf.Abs(targetGraid.Row - x) > Mathf.Abs(targetGraid.Culomn - y))
            {
                if (targetGraid.Row > x)
                {
                    if (x + 1 < countMakeCulomn)
                        Graids[x + 1, y].ChekClick();
                }
                else
                {
                    if (x - 1 >= 0)
                        Graids[x - 1, y].ChekClick();
                }
            }
            else
            {
                if (targetGraid.Culomn > y)
                {
                    if (y + 1 < countMakeRow)
                        Graids[x, y + 1].ChekClick();
                }
                else
                {
                    if (y - 1 >= 0)
                        Graids[x, y - 1].ChekClick();
                }
            }
        }
    }

    /// <summary>
    /// Converts a held drag into one step per frame while input is allowed. Moves shorter than 50
    /// pixels from the press point do nothing. A mostly horizontal drag steps along y, and a drag
    /// pointing down the screen steps to x + 1, one cell deeper.
    /// </summary>
    void ChekMove()
    {
        if (isTouching&&allowTouch)
        {
            if (Toutorial)
            {
                // In the tutorial, reaching cell (4, 6) or (2, 6) for the first time stops the
                // drag once, records a preference and adds tutorial currency; later visits pass
                // through.
                if (x == 4 && y == 6)
                {
                    if (DataManager.GetInt("ShowEnemy") != 1)
                    {
                        DataManager.SetInt("ShowEnemy",1);
                        ScrCurrencyManager.Instance.AddCurrency("tuturial",1);
                        isTouching = false;
                        return;
                    }
                }
                else if (x == 2 && y == 6)
                {
                    if (DataManager.GetInt("ShowDynamit") != 1)
                    {
                        DataManager.SetInt("ShowDynamit",1);
                    ScrCurrencyManager.Instance.AddCurrency("tuturial", 1);
                        isTouching = false;
                        return;
                    }
                }
            }
            // Input.mousePosition has y growing upward, so lastPosClick.y being greater means the
            // finger moved down the screen.
            if (Vector2.Distance(lastPosClick,Input.mousePosition)>50)
            {
                if (Mathf.Abs(lastPosClick.x - Input.mousePosition.x) > Mathf.Abs(lastPosClick.y - Input.mousePosition.y))
                {
                    if (lastPosClick.x < Input.mousePosition.x)
                    {
                        if (y + 1 < countMakeRow)
                            Graids[x, y + 1].ChekClick();
                    }
                    else
                    {
                        if (y - 1 >= 0)
                            Graids[x, y - 1].ChekClick();
                    }
                }
                else
                {
                    if (lastPosClick.y > Input.mousePosition.y)
                    {
                        if (x + 1 < countMakeCulomn)
                            Graids[x + 1, y].ChekClick();
                    }
                    else
                    {
                        if (x - 1 >= 0)
                            Graids[x - 1, y].ChekClick();
                    }
                }
            }
           
        }
    }
    /// <summary>
    /// Ignored while choosing a dynamite target, so a drag cannot move the player during selection.
    /// </summary>
    public void TouchDown()
    {
        if (stateGame == StateGame.selectDynamit)
        {
            return;
        }
        lastPosClick = Input.mousePosition;
        isTouching = true;
    }
    public void TouChUp()
    {
        if (stateGame == StateGame.selectDynamit)
        {
            return;
        }
        isTouching = false;
    }
    /// <summary>
    /// Handles a tap on cell (_row, _culomn). In normal state it digs or walks one step; in
    /// selectDynamit it blasts the cell. Every path exits early once GameOver has cleared isLive.
    /// </summary>
    public void Click(int _row, int _culomn)
    {
        if (!isLive) {
            return;
        }

        switch(stateGame) {
            case StateGame.normal: //________________________________ State Normal////////////////
                // Only orthogonal neighbours (Manhattan distance 1) that are diggable and
                // destructible pass. Example: player (3, 2) tapping (3, 4) has distance 2 and is
                // rejected. Each blocked tap raises its own counter, and any other tap resets it.
                if (Mathf.Abs(_row - x) + Mathf.Abs(_culomn - y) != 1 || !Graids[_row, _culomn].AllowOn || Graids[_row, _culomn].dontDestory) {
                    if (!Graids[_row, _culomn].AllowOn)
                    {
                        countClickDontDynamit++;
                        if (countClickDontDynamit %5==0) {
                            ScrMessageMiniController.Instance.ShowMessage("فقط با دینامیت ","");
                        }
                    }
                    else {
                        countClickDontDynamit = 0;
                    }
                    if (Graids[_row, _culomn].dontDestory)
                    {
                        countClickDontDestory++;
                        if (countClickDontDestory % 5 == 0)
                        {
                            isTouching = false;
                            ScrMessageMiniController.Instance.ShowMessage("غیر قابل تخریبه", "");
                            ScrSoundController.Instance.Play(ScrSoundController.NameClip.Block);
                        }
                    }
                    else {
                        countClickDontDestory = 0;
                    }
                    return;
                }
                // Out of oxygen: closed cells cannot be dug, and the message button offers the
                // oxygen refill.
                if (!allowClick && !Graids[_row, _culomn].On) {
                    ScrMessageMiniController.Instance.ShowMessage("انرژی نداری","پرش کن ", PowerUp_Fire);
                    return;
                }
                if (!allowTouch)
                {
                    return;
                }

                // Closed cells directly above or below are dug in place, without moving the
                // player. Closed cells to the side fall through to the walk branch, where move
                // digs them while walking.
                if (!Graids[_row, _culomn].On && Mathf.Abs(_culomn - y) != 1) {
                    if (!allowAtack)
                        return;
                  
                        ScrSoundController.Instance.Play(ScrSoundController.NameClip.Hit);

                    if (Mathf.Abs(_culomn - y) == 1)
                    {
                        SetAnimation(Data.excavate_F_Bool, true);
                        side = _culomn > y;
                    }
                    else if (_row < x)
                    {
                        SetAnimation(Data.excavate_U_Bool, true);
                        PalySound(typeSfx.kandekaryClip);
                        DamageO2(x);
                    }
                    else
                    {
                        SetAnimation(Data.excavate_D_Bool, true);                        
                        PalySound(typeSfx.kandekaryClip);
                        DamageO2(x);
                    }
                    allowTouch = false;
                    // The dig-time factor grows every 5 rows below row 5 and is divided by the
                    // pick upgrade, but never goes below 1. Example: x = 12 with zaribSpeed 1.5:
                    // 12/5 = 2 in integer division, plus 1 is 3, and 3 / 1.5 = 2, so the dig takes
                    // 0.25 * 2 = 0.5 s. At x = 4: 1 / 1.5 is below 1, so the dig takes 0.25 s.
                    if ((x > 5 ? x / 5 + 1 : 1) / Data.zaribSpeed < 1f)
                    {
                        speed = 1;
                    }
                    else {
                        speed = (x > 5 ? x / 5 + 1 : 1) / Data.zaribSpeed;
                    }
                    // DelayCall uses scaled time, so pausing with SetStateGame(false) also holds
                    // back the cell opening and the return of allowTouch.
                    DelayCall(delayMidlleAttack * speed, () =>
                    {
                        if (Mathf.Abs(_culomn - y) == 1)
                        {
                            SetAnimation(Data.excavate_F_Bool, false);
                        }
                        else if (_row < x)
                        {
                            SetAnimation(Data.excavate_U_Bool, false);
                            ScrSoundController.Instance.Play(ScrSoundController.NameClip.Dirt_hit);
                            PalySound(typeSfx.Empety);
                        }
                        else
                        {
                            SetAnimation(Data.excavate_D_Bool, false);
                            ScrSoundController.Instance.Play(ScrSoundController.NameClip.Dirt_hit);
                            PalySound(typeSfx.Empety);
                        }
                        Graids[_row, _culomn].On = true;
                        Graids[_row, _culomn].alloMoveEnemy = true;
                        OnGraid(_row, _culomn);
                        showEffctEmpetyGraid = Graids[_row, _culomn].transform.position;
                        allowTouch = true;
                    });

                }
                else
                {
                    // Snaps to the previous target first, so an interrupted walk starts the new
                    // step from a cell centre. The step type then comes from world heights: a
                    // higher cell is Up, a lower one Down, and the same height Idle.
                    StopCoroutine("move");
                    mahdiYar.localPosition = targetMahdiYar;
                    SetTargetCamera(targetMahdiYar.y);
                    targetMahdiYar = Graids[_row, _culomn].transform.position;
                    if (targetMahdiYar.y > mahdiYar.localPosition.y)
                    {
                        typeMove = TypeMove.Up;
                    }
                    else if (targetMahdiYar.y < mahdiYar.localPosition.y)
                    {
                        typeMove = TypeMove.Down;
                    }
                    else
                    {
                        typeMove = TypeMove.Idle;
                    }
                    side = mahdiYar.localPosition.x < targetMahdiYar.x;

                    // x and y change before Move because the coroutine reads Graids[x, y]. The
                    // callbacks use copied indices for the reward, but ChekDown reads x and y when
                    // it runs.
                    x = _row;
                    y = _culomn;

                    int targetRow = _row;
                    int targetCulomn = _culomn;
                    // Up and Down steps play the ladder climb; sideways steps walk or dig, then
                    // pick up the reward and call ChekDown on the cell below, so the player falls
                    // into an open shaft.
                    if (typeMove == TypeMove.Up || (Graids[x, y].nardebonExist && x - _row != 0))
                    {
                        Move(typeAnimtionMove.Climp, () =>
                        {
                            GiveReward(targetRow, targetCulomn);
                        });
                    }
                    else if (typeMove == TypeMove.Idle)
                    {
                        Move(typeAnimtionMove.normal, () =>
                        {
                            GiveReward(targetRow, targetCulomn);
                            ChekDown(x + 1, y);
                        });
                    }
                    else if (typeMove == TypeMove.Down || (Graids[x, y].nardebonExist && x - _row != 0))
                    {
                        Move(typeAnimtionMove.Climp, () =>
                        {
                            GiveReward(targetRow, targetCulomn);
                        });
                    }
                    else
                    {
                        Move(typeAnimtionMove.Dropping, () =>
                        {
                            GiveReward(targetRow, targetCulomn);
                            ChekDown(x + 1, y);
                        });
                    }

                }
                break;
            // A dynamite blast on an orthogonal, destructible neighbour. The currency was already
            // spent in PowerUp_Dynamit. The state goes back to normal here, and the player does
            // not move.
            case StateGame.selectDynamit: //________________________________ State selectDynamit////////////////
                if (Mathf.Abs(_row - x) + Mathf.Abs(_culomn - y) != 1|| Graids[_row, _culomn].dontDestory) {
                    return;
                }
                if (!allowTouch)
                {
                    return;
                }
                if (Graids[_row, _culomn].indexReward != 0) {
                    Graids[_row, _culomn].srReward.sortingLayerName = "Reward";
                }
                ScrSoundController.Instance.Play(ScrSoundController.NameClip.Expolsion);
                stateGame = StateGame.normal;
                QuakeManager.Instance.SetQuake(0.5f); 
                // Clears the highlight on all four neighbours, the same set that PowerUp_Dynamit
                // may have lit.
                if (x - 1 > -1) {
                    Graids[x - 1, y].SetDynamit(false);
                }
                if (x + 1 < countMakeCulomn) {
                    Graids[x + 1, y].SetDynamit(false);
                }
                if (y-1 >-1 )
                {
                    Graids[x , y-1].SetDynamit(false);
                }
                if (y + 1 < countMakeRow)
                {
                    Graids[x, y + 1].SetDynamit(false);
                }
                // Opens the cell even if it was dynamite-only rock, and sets AllowOn so it behaves
                // as a normal cell afterwards. Hiding srOtherType also makes SaveData store it as
                // a plain cell.
                Graids[_row, _culomn].AllowOn = true;
                Graids[_row, _culomn].On = true;
                Graids[_row, _culomn].srOtherType.enabled = false;
                dynamitParticle_Ani.transform.position = Graids[_row, _culomn].transform.position;
                dynamitParticle_Ani.SetTrigger("Open");
                Graids[_row, _culomn].alloMoveEnemy = true;
                Graids[_row, _culomn].On = true;
                OnGraid(_row, _culomn);
                // Kills any enemy heading to the blasted cell or one of its four neighbours.
                KillKharPosht(_row, _culomn);
                break;
        }
    }
    /// <summary>
    /// For an open cell, sets corner flags on the four diagonal neighbours. For each orthogonal
    /// neighbour, both cells get facing link flags if the neighbour is open; otherwise this cell's
    /// side is cleared. Example: opening (2, 2) beside open (1, 2) sets Graids[1, 2].Down and
    /// Graids[2, 2].Up. Closed cells are left untouched.
    /// </summary>
    void OnGraid(int _row,int _culomn)
    {
        if (Graids[_row, _culomn].On)
        {
            if (_row > 0 && _culomn > 0)
            {
                Graids[_row - 1, _culomn - 1].DownRigth = true;
                Graids[_row - 1, _culomn - 1].SetDownRigth();
            }
            if (_row > 0 && _culomn < countMakeRow - 1)
            {
                Graids[_row - 1, _culomn + 1].DownLeft = true;
                Graids[_row - 1, _culomn + 1].SetDownLeft();
            }
            if (_row < countMakeCulomn - 1 && _culomn > 0)
            {
                Graids[_row + 1, _culomn - 1].UpRigth = true;
                Graids[_row + 1, _culomn - 1].SetUpRigth();
            }
            if (_row < countMakeCulomn - 1 && _culomn < countMakeRow - 1)
            {
                Graids[_row + 1, _culomn + 1].UpLeft = true;
                Graids[_row + 1, _culomn + 1].SetUpLeft();
            }
            if (Graids[_row, _culomn].indexReward != 0)
            {
                Graids[_row, _culomn].srReward.sortingLayerName = "Reward";
            }
            if (_row > 0)
            {
                if (Graids[_row - 1, _culomn].On)
                {
                    Graids[_row - 1, _culomn].Down = true;
                    Graids[_row, _culomn].Up = true;
                }
                else
                {
                    Graids[_row, _culomn].Up = false;
                }

            }
            if (_culomn > 0)
            {
                if (Graids[_row, _culomn - 1].On)
                {
                    Graids[_row, _culomn - 1].Right = true;
                    Graids[_row, _culomn].Left = true;
                }
                else
                {
                    Graids[_row, _culomn].Left = false;
                }
            }
            if (_row < countMakeCulomn - 1)
            {
                if (Graids[_row + 1, _culomn].On)
                {
                    Graids[_row + 1, _culomn].Up = true;
                    Graids[_row, _culomn].Down = true;
                }
                else
                {
                    Graids[_row, _culomn].Down = false;
                }
            }
            if (_culomn < countMakeRow - 1)
            {
                if (Graids[_row, _culomn + 1].On)
                {
                    Graids[_row, _culomn + 1].Left = true;
                    Graids[_row, _culomn].Right = true;
                }
                else
                {
                    Graids[_row, _culomn].Right = false;
                }
            }
            Graids[_row, _culomn].SetAllCprner();
        }

    }
    /// <summary>
    /// The same neighbour linking as OnGraid, but it runs whether or not the cell itself is open.
    /// It does not touch reward sorting or call SetAllCprner, which is why enemy setup and
    /// KharPosht.Kill can call it on any cell.
    /// </summary>
    public void ClickNoLimit(int _row, int _culomn)
    {
        if (_row > 0 && _culomn > 0)
        {
            Graids[_row - 1, _culomn - 1].DownRigth = true;
            Graids[_row - 1, _culomn - 1].SetDownRigth();
        }
        if (_row > 0 && _culomn < countMakeRow - 1)
        {
            Graids[_row - 1, _culomn + 1].DownLeft = true;
            Graids[_row - 1, _culomn + 1].SetDownLeft();
        }
        if (_row < countMakeCulomn - 1 && _culomn > 0)
        {
            Graids[_row + 1, _culomn - 1].UpRigth = true;
            Graids[_row + 1, _culomn - 1].SetUpRigth();
        }
        if (_row < countMakeCulomn - 1 && _culomn < countMakeRow - 1)
        {
            Graids[_row + 1, _culomn + 1].UpLeft = true;
            Graids[_row + 1, _culomn + 1].SetUpLeft();
        }
        if (_row > 0)
        {
            if (Graids[_row - 1, _culomn].On)
            {
                Graids[_row - 1, _culomn].Down = true;
                Graids[_row, _culomn].Up = true;
            }
            else
            {
                Graids[_row, _culomn].Up = false;
            }

        }
        if (_culomn > 0)
        {
            if (Graids[_row, _culomn - 1].On)
            {
                Graids[_row, _culomn - 1].Right = true;
                Graids[_row, _culomn].Left = true;
            }
            else
            {
                Graids[_row, _culomn].Left = false;
            }
        }
        if (_row < countMakeCulomn - 1)
        {
            if (Graids[_row + 1, _culomn].On)
            {
                Graids[_row + 1, _culomn].Up = true ;
                Graids[_row, _culomn].Down = true;
            }
            else
            {
                Graids[_row, _culomn].Down = false;
            }
        }
        if (_culomn < countMakeRow - 1)
        {
            if (Graids[_row, _culomn + 1].On)
            {
                Graids[_row, _culomn + 1].Left = true;
                Graids[_row, _culomn].Right = true;
            }
            else
            {
                Graids[_row, _culomn].Right = false;
            }
        }
    }
    /// <summary>
    /// Gravity: when the cell below (_x, _y) is open, diggable and has no ladder, the player drops
    /// into it at triple speed, collects its reward and checks again one row lower. The player
    /// keeps falling until a closed cell, a ladder or the bottom band stops it.
    /// </summary>
    void ChekDown(int _x, int _y)
    {
        if (_x >= countMakeCulomn || !Graids[_x, _y].AllowOn || Graids[_x, _y].nardebonExist) {
            return;
        }
        if (Graids[_x, _y].On) {
            allowTouch = false;
            StopCoroutine("move");
            mahdiYar.localPosition = targetMahdiYar;
            targetMahdiYar = Graids[_x, _y].transform.position;
            SetTargetCamera(targetMahdiYar.y);
            x = _x;
            y = _y;
            typeMove = TypeMove.Down;
            int targetRow = _x;
            int targetCulomn = _y;
            Move(typeAnimtionMove.Dropping, 3, () =>
            {
                allowTouch = true;
                GiveReward(targetRow, targetCulomn);
                ChekDown(_x + 1, _y);
            });
        }

    }
    /// <summary>
    /// Puts the player at (2, 3) and closes every other cell. It indexes rows 1 to 3 and columns 2
    /// to 4, so the grid needs at least 4 by 5 cells.
    /// </summary>
    public void Reset()
    {
        x = 2;
        y = 3;
        for (int i = 0; i < countMakeCulomn; i++)
        {
            for (int j = 0; j < countMakeRow; j++)
            {
                Graids[i, j].On = false;
            }
        }

        Graids[x, y].On = true;
        Graids[x, y].On = true;
        targetMahdiYar = mahdiYar.localPosition = Graids[x, y].transform.position;
        Graids[x - 1, y - 1].DownRigth = true;
        Graids[x - 1, y + 1].DownLeft = true;
        Graids[x + 1, y - 1].UpRigth = true;
        Graids[x + 1, y + 1].UpLeft = true;
    }
    /// <summary>
    /// Shortcut for a step at normal speed; the overload below takes a speed factor, which ChekDown
    /// sets to 3.
    /// </summary>
    public void Move(typeAnimtionMove _type,Action _event = null)
    {
        StartCoroutine(move(1, _type, _event));
    }
    public void Move(typeAnimtionMove _type, float _SpeedUp = 1, Action _event = null)
    {
        StartCoroutine(move(_SpeedUp, _type, _event));
    }
    /// <summary>
    /// One player step to targetMahdiYar. The setup picks the animation, sound and speed by step
    /// type. The loop moves the player each frame. The wrap-up snaps onto the cell, ends the
    /// animations, runs _event and then re-enables touch.
    /// </summary>
    IEnumerator move(float _SpeedUp, typeAnimtionMove _type, Action _event)
    {
        allowTouch = false;
        bool sound = false;
        switch (_type)
        {
            case typeAnimtionMove.normal:
                // A normal step into a closed cell is a sideways dig: the cell opens at the start
                // of the walk and costs oxygen based on depth.
                if (!Graids[x, y].On)
                {
                    PalySound(typeSfx.kandekaryClip);
                    SetAnimation(Data.excavate_F_Bool, true);
                    effectCandeKary.SetActive(true);
                    Graids[x, y].On = true;
                    OnGraid(x, y);
                    Graids[x, y].SetMusk(true);
                    sound = true;
                    // Sideways dig speed is zaribSpeed divided by the integer x/5 below row 5,
                    // capped at 1.4 times moveSpeedKandekary. Example: x = 12, zaribSpeed 1.5: 1.5
                    // / 2 = 0.75, so with moveSpeedKandekary 2 the player moves 1.5 units per
                    // second. At x = 3 with zaribSpeed 3 the result, 6, is capped to 2.8.
                    if (Data.zaribSpeed / (x > 5 ? x / 5 : 1) < 0) {
                        speed = 1;
                    }
                    else {
                        speed = Data.zaribSpeed / (x > 5 ? x / 5 : 1);
                    }
                    print(nowSp+"|||"+speed);
                    nowSp = moveSpeedKandekary *speed;
                    if (nowSp > moveSpeedKandekary*1.4f) {
                        nowSp = moveSpeedKandekary * 1.4f;
                    }
                    DamageO2(x);
                }
                else
                {
                    PalySound(typeSfx.footClip);
                    SetAnimation(Data.Walk_Bool, true);
                    nowSp = moveSpeedWalk;
                }
                ScrSoundController.Instance.Play(ScrSoundController.NameClip.Footstep);
                break;
            case typeAnimtionMove.Dropping:
                SetAnimation(Data.Dropping_Bool, true);
                nowSp = moveSpeedWalk;
                break;
            case typeAnimtionMove.Climp:
                SetAnimation(Data.Ladder_Bool, true);
                if (targetMahdiYar.y > mahdiYar.localPosition.y)
                {
                    ladderAni.transform.position = ladderPos.position;
                }
                else
                {
                    ladderAni.transform.position = ladderPos.position - new Vector3(0, distanceGraid, 0);
                }
                ladderAni.SetBool("Show", true);
                nowSp = moveSpeedWalk;
                break;
        }

        // allowTouch is cleared again every frame, so a nested step started by ChekDown keeps
        // input blocked until that step ends.
        while (Vector2.Distance(targetMahdiYar, mahdiYar.localPosition) > 0.05f)
        {
            allowTouch = false;
            mahdiYar.localPosition = Vector2.MoveTowards(mahdiYar.localPosition, targetMahdiYar, nowSp * Time.deltaTime * _SpeedUp);
            SetTargetCamera(targetMahdiYar.y);
            yield return new WaitForEndOfFrame();
        }
        // Background tiles are recycled only once per finished step, using the final camera
        // target.
        SetBackGround();
        mahdiYar.localPosition = targetMahdiYar;
        Graids[x, y].alloMoveEnemy = true;
        switch (_type)
        {
            case typeAnimtionMove.normal:
                if (sound) {
                    ScrSoundController.Instance.Play(ScrSoundController.NameClip.Dirt_hit);
                }
                
                // The dig animation flag tells whether this step dug a cell, so the empty-cell
                // effect and mask only clear after a dig.
                if (MahdiyarAni.GetBool(Data.excavate_F_Bool))
                {
                    showEffctEmpetyGraid = Graids[x, y].transform.position;
                    effectCandeKary.SetActive(false);
                    Graids[x, y].SetMusk(false);
                }
                SetAnimation(Data.excavate_F_Bool, false);
                SetAnimation(Data.Walk_Bool, false);

                ScrSoundController.Instance.Play(ScrSoundController.NameClip.Footstep);
                break;
            case typeAnimtionMove.Dropping:
                SetAnimation(Data.Dropping_Bool, false);
                break;
            case typeAnimtionMove.Climp:
                SetAnimation(Data.Ladder_Bool, false);
                ladderAni.SetBool("Show", false);
                break;
        }
        PalySound(typeSfx.breathingClip);
        if (_event != null)
        {
            _event();
        }
        allowTouch = true;
        // Outside the tutorial, the first step below row 3 shows a one-time hint, remembered in
        // the ShowTutorial preference.
        if (!Toutorial)
        {
            if (x > 3)
            {
                if (DataManager.GetInt("ShowTutorial") != 1)
                {
                    ScrMessageController.Instance.ShowMessage(Fa.faConvert("آموزش"), Fa.faConvert(" هر چی بری پایینتر زمین محکمتر \n  میشه میتونی برای راحت کندن   \n ابزارتو ارتقا بدی "), ScrMessageController.type.Amazing);
                    DataManager.SetInt("ShowTutorial", 1);

                }

            }
        }
        arrowHelp.UpdateTarget();

    }
    public Vector3 InputWorldPostion
    {
        get
        {
            return Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
    }
    /// <summary>
    /// The camera follows the player's x within limitXPlayer and the given y within limitCameraY,
    /// and keeps its own z.
    /// </summary>
    public void SetTargetCamera(float _targetY)
    {
        cameraTarget = new Vector3(Mathf.Clamp(mahdiYar.position.x, limitXPlayer.x, limitXPlayer.y), Mathf.Clamp(_targetY, limitCameraY.x, limitCameraY.y), targetCamera.transform.position.z);
    }
    /// <summary>
    /// Endless background scrolling. Moving up, the lowest tile is the candidate to recycle;
    /// otherwise the highest is. Once the camera is more than 1.5 tile spacings from that tile, it
    /// moves one spacing past the tile at the other end. Example: spacing 10, tiles at 0, -10 and
    /// -20, moving down, camera at -17: tile 0 is 17 away, more than 15, so it moves to -30.
    /// </summary>
    void SetBackGround()
    {
        int indexMin = 0;
        if (typeMove == TypeMove.Up)
        {
            for (int i = 1; i < backGrounds.Length; i++)
            {
                if (backGrounds[i].position.y < backGrounds[indexMin].position.y)
                {
                    indexMin = i;
                }
            }
        }
        else
        {
            for (int i = 1; i < backGrounds.Length; i++)
            {
                if (backGrounds[i].position.y > backGrounds[indexMin].position.y)
                {
                    indexMin = i;
                }
            }
        }

        if (Mathf.Abs(targetCamera.transform.position.y - backGrounds[indexMin].position.y) > Mathf.Abs(distanceBackGroundY * 1.5f))
        {
            int index = FindMinIndex(indexMin);
            if (typeMove == TypeMove.Up)
            {
                backGrounds[indexMin].position = backGrounds[index].position + new Vector3(0, distanceBackGroundY, 0) * (1);
            }
            else
            {
                backGrounds[indexMin].position = backGrounds[index].position + new Vector3(0, distanceBackGroundY, 0) * (-1);
            }
        }
    }
    /// <summary>
    /// Finds the tile at the far end from the one being recycled: the highest when moving up, the
    /// lowest otherwise, skipping _index.
    /// </summary>
    int FindMinIndex(int _index)
    {
        int indexMin = 0;
        if (typeMove == TypeMove.Up)
        {
            for (int i = 0; i < backGrounds.Length; i++)
            {
                if (_index != i && backGrounds[i].position.y > backGrounds[indexMin].position.y)
                {
                    indexMin = i;
                }
            }
        }
        else
        {
            for (int i = 0; i < backGrounds.Length; i++)
            {
                if (_index != i && backGrounds[i].position.y < backGrounds[indexMin].position.y)
                {
                    indexMin = i;
                }
            }
        }

        return indexMin;
    }
    /// <summary>
    /// Editor-only batch edit on the loaded Underground asset: every map cell with reward 3 becomes
    /// reward 0 with place type 5.
    /// </summary>
    [ContextMenu("Change Strike")]
    public void ChangeStrike()
    {
        underGround = Resources.Load<Underground>("Underground");
        for (int i = 0; i < underGround.Maps.Length; i++)
        {
            for (int j = 0; j < underGround.Maps[i].map.Length; j++)
            {
                for (int g = 0; g < underGround.Maps[i].map[j].row.Length; g++)
                {
                    if (underGround.Maps[i].map[j].row[g].numberReward == 3)
                    {
                        underGround.Maps[i].map[j].row[g].numberReward = 0;
                        underGround.Maps[i].map[j].row[g].numberPlace = 5;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Ends the run: plays the death animation, silences and blocks sounds, stops every coroutine
    /// including a step in progress, and freezes movement speeds. It stores the player position as
    /// (1, 1), so the next load restores the player to Graids[1, 1]. After 3 scaled seconds it
    /// returns to the main menu.
    /// </summary>
    public void GameOver()
    {
        MahdiyarAni.SetBool(Data.dead_Bool, true);
        ScrSoundController.Instance.ShutUp();
        effectCandeKary.SetActive(false);
        StopAllCoroutines();
        PalySound(typeSfx.Empety);
        print(" Data.nowHp"+Data.nowHp);
        DataManager.SetFloat("HP",Data.nowHp);
        ScrSoundController.Instance.Play(ScrSoundController.NameClip.Death);
        ScrSoundController.AllowPlay = false;
        isLive = false;
        DataManager.SetInt("LastXMahdiyar_"+ nowMap.name,1);
        DataManager.SetInt("LastYMahdiyar_" + nowMap.name, 1);
        moveSpeedWalk = 0;
        moveSpeedKandekary = 0;
        DelayCall(3, () =>
        {
            ScrLoadingManager.Instance.Close(() =>
            {
                SceneManager.LoadScene(Data.mainMenuNameScene);
            });
        });
    }

    /// <summary>
    /// Uses one item of currency 2, and only when health is more than 10% below full. Example:
    /// countHp 10 and health 9.5 gives a gap of 0.5, not above 1, so the full-health message shows
    /// and nothing is spent.
    /// </summary>
    public void PowerUp_Health()
    {
        if (ScrCurrencyManager.Instance.ChekCount(2, 1))
        {
            if (Mathf.Abs(nowHealth - Data.countHp) > Data.countHp * 0.1f)
            {
                nowHealth = Data.countHp;
                fillingHpAni.SetTrigger("Show");
                ScrCurrencyManager.Instance.UseCurrency(2, 1);
            }
            else
            {
                ScrMessageMiniController.Instance.ShowMessage("سلامتی شما پر است", "");
            }
        }
        else
        {
            ScrMessageMiniController.Instance.ShowMessage("آیتم نداری", "خرید", () =>
            {
                powerUpPage.SetActive(true);
            });
        }
    }    
    /// <summary>
    /// A toggle. The first press spends one dynamite, highlights the destructible neighbours and
    /// enters selectDynamit. A second press before blasting returns to normal, clears the
    /// highlights and refunds the item.
    /// </summary>
    public void PowerUp_Dynamit()
    {
        if (stateGame == StateGame.normal)
        {
            if (ScrCurrencyManager.Instance.ChekCount(3, 1))
            {
                stateGame = StateGame.selectDynamit;
                if (x - 1 > -1 && !Graids[x - 1, y].dontDestory)
                {
                    Graids[x - 1, y].SetDynamit(true);
                }
                if (x + 1 < countMakeCulomn && !Graids[x + 1, y].dontDestory)
                {
                    Graids[x + 1, y].SetDynamit(true);
                }
                if (y - 1 > -1 && !Graids[x, y - 1].dontDestory)
                {
                    Graids[x, y - 1].SetDynamit(true);
                }
                if (y + 1 < countMakeRow && !Graids[x, y + 1].dontDestory)
                {
                    Graids[x, y + 1].SetDynamit(true);
                }
                ScrCurrencyManager.Instance.UseCurrency(3, 1);
            }
            else
            {
                ScrMessageMiniController.Instance.ShowMessage("آیتم نداری", "خرید", () =>
                {
                    powerUpPage.SetActive(true);
                });
            }
        }
        else
        {
            stateGame = StateGame.normal;
            ScrCurrencyManager.Instance.AddCurrency(3, 1);
            if (x - 1 > -1)
            {
                Graids[x - 1, y].SetDynamit(false);
            }
            if (x + 1 < countMakeCulomn)
            {
                Graids[x + 1, y].SetDynamit(false);
            }
            if (y - 1 > -1)
            {
                Graids[x, y - 1].SetDynamit(false);
            }
            if (y + 1 < countMakeRow)
            {
                Graids[x, y + 1].SetDynamit(false);
            }
        }
    }
    /// <summary>
    /// Uses currency 18. The refill value is the same base plus upgrade formula that SetParam uses
    /// for FillcountLigth; it also hides the exit arrow.
    /// </summary>
    public void PowerUp_Ligth()
    {
        if (ScrCurrencyManager.Instance.ChekCount(18, 1))
        {
            if (Mathf.Abs(nowLigth - Data.FillcountLigth) > Data.FillcountLigth *0.1f)
            {
                nowLigth = Data.firstCountLigth + Data.firstCountLigth * DataManager.GetFloat("LIGTH" + Data.indexPlace, 0);
                if (fillLigthEffect != null)
                {
                    fillLigthEffect.SetTrigger("Show");
                }
                arrowHelp.allowShow = false;
                ScrCurrencyManager.Instance.UseCurrency(18, 1);
                ScrSoundController.Instance.Play(ScrSoundController.NameClip.Enlighten_power);
            }
            else
            {
                ScrMessageMiniController.Instance.ShowMessage("روشنایی شما پر است", "");
            }
            
        }
        else
        {
            ScrMessageMiniController.Instance.ShowMessage("آیتم نداری", "خرید", () =>
            {
                powerUpPage.SetActive(true);
            });
        }
      
    }
    /// <summary>
    /// Uses currency 5 to refill oxygen when it is more than 10% below full. allowClick is set here
    /// as well, though any positive nowO2 write already restores digging.
    /// </summary>
    public void PowerUp_Fire()
    {
        if (ScrCurrencyManager.Instance.ChekCount(5, 1))
        {
            if (Mathf.Abs(nowO2 - Data.FillcountO2) > Data.FillcountO2 * 0.1f)
            {
                nowO2 = Data.FillcountO2;
                fillO2Effect.SetTrigger("Show");
                allowClick = true;
                ScrSoundController.Instance.Play(ScrSoundController.NameClip.Enlighten_power);
                ScrCurrencyManager.Instance.UseCurrency(5, 1);
            }
            else {
                ScrMessageMiniController.Instance.ShowMessage("انرژی شما پر است","");
            }
        }
        else {
            ScrMessageMiniController.Instance.ShowMessage("آیتم نداری", "خرید", () =>
            {
                powerUpPage.SetActive(true);
            });
        }
    }

    /// <summary>
    /// Uses currency 6 to turn the player's current, empty cell into a door (reward 11). It refuses
    /// cells that still hold a reward. GiveReward then runs the Door case, which enables the go-up
    /// button immediately.
    /// </summary>
    public void PowerUp_MakeDoor()
    {
        if (ScrCurrencyManager.Instance.ChekCount(6, 1))
        {
            if (Graids[x, y].indexReward != 0) {
                ScrMessageMiniController.Instance.ShowMessage(" خالی نیست","");
                return;
            }
            if(Graids[x, y].indexReward != 11)
            {
                Graids[x, y].indexReward = 11;
                Graids[x, y].srReward.gameObject.SetActive(false);
                Graids[x, y].SetDoor(true);
                arrowHelp.AddTarget(Graids[x, y].transform);
                ScrCurrencyManager.Instance.UseCurrency(6, 1);
            }
            GiveReward(x, y);
        }
        else
        {
            ScrMessageMiniController.Instance.ShowMessage("آیتم نداری", "خرید", () =>
            {
                powerUpPage.SetActive(true);
            });
        }
    }
    /// <summary>
    /// Makes the player's current cell a door unless it already is one. The GiveReward call enables
    /// the go-up button, because the player is standing on it.
    /// </summary>
    public void MakeDoor()
    {
        if (Graids[x, y].indexReward != 11)
        {
            Graids[x, y].indexReward = 11;
            Graids[x, y].srReward.gameObject.SetActive(false);
            Graids[x, y].SetDoor(true);

        }
        GiveReward(x, y);
        arrowHelp.AddTarget(Graids[x, y].transform);
    }
    /// <summary>
    /// Returns the first pool entry whose object is inactive, or null when every enemy is in use.
    /// </summary>
    public KharPosht FindEmpetyKharPosht()
    {
        for (int i = 0; i < kharposht.Length; i++)
        {
            if (!kharposht[i].kharposht.active)
            {
                return kharposht[i];
            }
        }
        return null;
    }

    /// <summary>
    /// The name is not used: every trigger costs 1 health, and reaching 0 ends the game through the
    /// nowHealth setter.
    /// </summary>
    public void TriggleKharPosht(string _name)
    {
        nowHealth -= 1;
        damage_ani.SetTrigger("Damage");
        ScrSoundController.Instance.Play(ScrSoundController.NameClip.Damage);
    }
    /// <summary>
    /// For each active enemy, checks the given cell and its four orthogonal neighbours against that
    /// enemy's target.
    /// </summary>
    public void KillKharPosht(int _x, int _y)
    {
        for (int i = kharposht.Length - 1; i > -1; i--)
        {
            if(kharposht[i].kharposht.activeSelf){
                kharposht[i].ChekKill(_x, _y);
                kharposht[i].ChekKill(_x + 1, _y);
                kharposht[i].ChekKill(_x - 1, _y);
                kharposht[i].ChekKill(_x, _y + 1);
                kharposht[i].ChekKill(_x, _y - 1);
            }
        }
    }
    public void ChekAddGraidToKharPosht(int _x, int _y)
    {
    }
    public void SetAnimation(string _triggerName)
    {
        MahdiyarAni.SetTrigger(_triggerName);
    }
    public void SetAnimation(string _boolName, bool _state)
    {
        MahdiyarAni.SetBool(_boolName, _state);
    }
    /// <summary>
    /// Runs _call after _time seconds of scaled time on this component, so StopAllCoroutines in
    /// GameOver also cancels pending calls.
    /// </summary>
    public void DelayCall(float _time, Action _call)
    {
        StartCoroutine(delayCall(_time, _call));
    }

    public IEnumerator delayCall(float _time, Action _call)
    {
        yield return new WaitForSeconds(_time);
        _call();
    }

    /// <summary>
    /// Refused while a step is running, so the saved position and grid are taken between steps.
    /// </summary>
    public void LoadMainMenu() {
        if (!allowTouch) {
            return;
        }
        SaveData();
        ScrLoadingManager.Instance.Close(()=>{
            SceneManager.LoadScene(Data.mainMenuNameScene);
        });
      
    }
    /// <summary>
    /// Picks a random sprite; Random.Range with int arguments excludes the upper bound, so every
    /// index is valid as long as the array is not empty.
    /// </summary>
    public Sprite SpriteRandomGraid()
    {
        return SpriteGrad[UnityEngine.Random.Range(0, SpriteGrad.Length)];
    }
    public Sprite SpriteRandomGraidDown()
    {
        return SpriteGradDown[UnityEngine.Random.Range(0, SpriteGradDown.Length)];
    }
    public Sprite SpriteRandomBackGroundGraid()
    {
        return SpriteBackGroundGrad[UnityEngine.Random.Range(0, SpriteBackGroundGrad.Length)];
    }
    [ContextMenu("Delete Data")]
    public void Delete()
    {
        DataManager.DeleteAll();
        print("Delete");
    }
    /// <summary>
    /// Applies the reward of the cell the player just reached. The go-up button is disabled first,
    /// so it stays usable only while standing on a door. Item rewards that do not fit in the bag
    /// stay on the cell for a later visit.
    /// </summary>
    void GiveReward(int _row, int _culomn) {
        goUp_btn.interactable = false;
        switch (underGround.Rewards[Graids[_row, _culomn].indexReward].type) {
            case Underground.TypGrid.SmallReward:
                if (SetBag(Graids[_row, _culomn].indexReward)) {
                    nowMap.currentItem += underGround.Rewards[Graids[_row, _culomn].indexReward].count;
                    item.SetCount(nowMap.currentItem);
                    Graids[_row, _culomn].srReward.gameObject.SetActive(false);
                    Graids[_row, _culomn].indexReward = 0;
                }
                break;
            case Underground.TypGrid.MediumReward:
                if (SetBag(Graids[_row, _culomn].indexReward)) {
                    nowMap.currentItem += underGround.Rewards[Graids[_row, _culomn].indexReward].count;
                    item.SetCount(nowMap.currentItem);
                    Graids[_row, _culomn].srReward.gameObject.SetActive(false);
                    Graids[_row, _culomn].indexReward = 0;
                }
                break;
            case Underground.TypGrid.LargeReward:
                if (SetBag(Graids[_row, _culomn].indexReward)) {
                    nowMap.currentItem += underGround.Rewards[Graids[_row, _culomn].indexReward].count;
                    item.SetCount(nowMap.currentItem);
                    Graids[_row, _culomn].srReward.gameObject.SetActive(false);
                    Graids[_row, _culomn].indexReward = 0;
                }
                break;
            case Underground.TypGrid.XLargeReward:
                if (SetBag(Graids[_row, _culomn].indexReward)) {
                    nowMap.currentItem += underGround.Rewards[Graids[_row, _culomn].indexReward].count;
                    item.SetCount(nowMap.currentItem);
                    Graids[_row, _culomn].srReward.gameObject.SetActive(false);
                    Graids[_row, _culomn].indexReward = 0;
                }
                break;
            case Underground.TypGrid.XXLargeReward:
                if (SetBag(Graids[_row, _culomn].indexReward)) {
                    nowMap.currentItem += underGround.Rewards[Graids[_row, _culomn].indexReward].count;
                    item.SetCount(nowMap.currentItem);
                    Graids[_row, _culomn].srReward.gameObject.SetActive(false);
                    Graids[_row, _culomn].indexReward = 0;
                }
                break;
            case Underground.TypGrid.HP:
                nowHealth = Data.countHp;
                Graids[_row, _culomn].srReward.gameObject.SetActive(false);
                Graids[_row, _culomn].indexReward = 0;
                break;
            case Underground.TypGrid.Gem:
                if (SetBag(Graids[_row, _culomn].indexReward)) {
                    Graids[_row, _culomn].srReward.gameObject.SetActive(false);
                    Graids[_row, _culomn].indexReward = 0;
                }
                break;
            // In the tutorial, a door only ends the lesson after at least one mine was found. It
            // then blocks all input and shows the exit button.
            case Underground.TypGrid.Door:
                goUp_btn.interactable = true;
                ScrSoundController.Instance.Play(ScrSoundController.NameClip.Door);
                if (Toutorial)
                {
                    if (countFoundMine > 0)
                    {
                        allowTouch = allowClick = false;
                        ScrCurrencyManager.Instance.AddCurrency("tuturial",1);
                        out_Btn.gameObject.SetActive(true);
                    }
                }
                break;

            case Underground.TypGrid.HiddenObject:
                if (SetBag(Graids[_row, _culomn].indexReward)) {
                   
                    Graids[_row, _culomn].srReward.gameObject.SetActive(false);
                    Graids[_row, _culomn].indexReward = 0;
                    nowMap.currentInventory++;
                    inventory.SetCount(nowMap.currentInventory);
                }
                break;
            // Mines go to the mine counter, not the bag, so a full bag never blocks them.
            case Underground.TypGrid.MainItem:
                nowMap.currentMine++;
                mine.SetCount(nowMap.currentMine);
                Graids[_row, _culomn].mineObject.SetActive(true);
                Graids[_row, _culomn].srReward.gameObject.SetActive(false);
                Graids[_row, _culomn].indexReward = 0;
                countFoundMine++;
                // On the first mine ever found, oxygen is set to 0, which disables digging and
                // shows the arrow, and light is set to 50, before the one-time message; the
                // firstTu preference makes later finds show only a short message.
                if (DataManager.GetInt("firstTu",0)!=1)
                {
                    arrowHelp.allowShow = true;
                    nowO2 = 0;
                    nowLigth = 50;
                    ScrMessageController.Instance.ShowMessage(Fa.faConvert("آفرین"), Fa.faConvert(" یه معدن جدید پیدا کردی \n حالا برگرد به همونجا که   \n اومدی تا کارخونتو بسازی"), ScrMessageController.type.Happy);
                    DataManager.SetInt("firstTu",1);
                }
                else
                {
                    ScrMessageController.Instance.ShowMessage(Fa.faConvert("آفرین"), Fa.faConvert("یه معدن جدید پیدا کردی"), ScrMessageController.type.Happy);
                }
                    ScrSoundController.Instance.Play(ScrSoundController.NameClip.Mind_find);
                break;
            case Underground.TypGrid.Enemy:

                break;
        }
    }
    /// <summary>
    /// When InventoryController.ChekCurrency accepts the index, shows the item icon and plays a
    /// fill effect, then adds it to the inventory after 1 second and returns true. Otherwise it
    /// shakes the bag, shows a message and returns false, and the caller leaves the reward in
    /// place.
    /// </summary>
    public bool SetBag(int _index) {
        if (InventoryController.Instance.ChekCurrency(_index)) {
            itemBagShowImg.sprite = underGround.Rewards[_index].sprite;
            itemBagShowImg.SetNativeSize();
            bagAni.SetTrigger("Fill");
            ScrSoundController.Instance.Play(ScrSoundController.NameClip.Collect1);
            DelayCall(1,()=>{
                InventoryController.Instance.AddCurrency(_index);
            });
            return true;
        }
        bagAni.SetTrigger("Shake");
        ScrMessageMiniController.Instance.ShowMessage("کیف پره", "");
        ScrSoundController.Instance.Play(ScrSoundController.NameClip.Error);
        return false;
    }

    /// <summary>
    /// One shared AudioSource, stopped before every change so only one player sound plays at a
    /// time. Footsteps and digging loop, and breathing plays once.
    /// </summary>
    public void PalySound(typeSfx _type) {
        switch (_type) {
            case typeSfx.Empety:
                source.Stop();
                source.loop = false;
                break;
            case typeSfx.footClip:
                source.Stop();
                source.loop = true;
                source.clip = footClip;
                source.Play();
                break;
            case typeSfx.breathingClip:
                source.Stop();
                source.loop = false;
                source.clip = breathingClip;
                source.Play();
                break;
            case typeSfx.kandekaryClip:
                source.Stop();
                source.loop = true;
                source.clip = kandekaryClip;
                source.Play();
                break;
        }
    }
    /// <summary>
    /// Oxygen cost is the base plus a depth term clamped to [1, _index]. Example: row 10 gives (10
    /// - 5) * 0.8 = 4, so the cost is the base plus 4. Row 3 gives -1.6, which clamps to 1.
    /// </summary>
    void DamageO2(int _index) {
        nowO2 -= countDamageO2ByClick + Mathf.Clamp((_index - 5) * 0.8f, 1, _index);
    }

    /// <summary>
    /// Pausing with timeScale 0 also freezes movement, light drain, enemy patrol and DelayCall,
    /// since they all use scaled time.
    /// </summary>
    public void SetStateGame(bool _type) {
       Time.timeScale = (_type)?1:0;
    }
    public void SetKillEnemy() {
        nowMap.currentEnemy++;
        enemy.SetCount(nowMap.currentEnemy);
    }

    /// <summary>
    /// Saves everything needed to resume: the map's counters, player position, inventory, health
    /// and each cell's state into the LevelData_ JSON. The SetNewVesrion_ flag makes the next Awake
    /// rebuild the level with MakeLevelNew.
    /// </summary>
    public void SaveData()
    {
        Data.InGame = true;
        nowMap.SaveData();
        DataManager.SetInt("LastXMahdiyar_" + nowMap.name, x);
        DataManager.SetInt("LastYMahdiyar_" + nowMap.name, y);
        InventoryController.Instance.SaveData();
        print("Data.NoO2" + Data.nowO2);
        print(" Data.nowHp" + Data.nowHp);
        DataManager.SetFloat("HP",Data.nowHp);
        for (int j = 0; j < countMakeCulomn; j++)
        {
            for (int i = 0; i < countMakeRow; i++)
            {
                nowMap.map[i].row[j].numberReward = Graids[j, i].indexReward;
                // Rock type is rebuilt from two flags. Indestructible cells (sprite shown and
                // dontDestory set) save as 2, dynamite-only rock as 1, and blasted or plain cells
                // as 0.
                nowMap.map[i].row[j].numberPlace = (Graids[j, i].srOtherType.enabled ? 1 : 0) + (Graids[j, i].dontDestory? 1 : 0);
                nowMap.map[i].row[j].nowState = (Graids[j, i].On)?1:0;
            }
        }
        DataManager.SetString("LevelData_" + nowMap.name, JsonConvert.SerializeObject(nowMap));
        DataManager.SetInt(nowMap.name, 1);
        print("----------------Save Data-------------------------");
        // Pays out the mines found this session as currency named after the place. Example:
        // indexPlace 0 credits Min_01.
        ScrCurrencyManager.Instance.AddCurrency("Min_0" + (Data.indexPlace + 1), countFoundMine);
        DataManager.SetBool("SetNewVesrion_"+nowMap.name,true);
    }
}
