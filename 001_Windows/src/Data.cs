namespace Helper
{
    /// <summary>
    /// Game constants and the state the scenes share while the game runs. Values that must survive
    /// a restart are saved by their callers through DataManager ("HP", "CountnowO2_", ...).
    /// </summary>
    public static class Data
    {
        #region Scenes
        public const string mainMenuNameScene = "MainMenu";
        public const string hafarieNameScene = "Hafarie";
        #endregion

        #region Place And Mine
        // -1 means no area is open in the main menu.
        public static int indexPlace = -1;
        // (int)Underground.NameMine of the mine being dug, and its name.
        public static int indexMine = 0;
        public static string nameHafarie = "Tou_01";
        public static bool InGame;
        public static int counShowScene;
        #endregion

        #region Health
        public static float countHp = 5;
        public static float nowHp = countHp;
        #endregion

        #region O2
        public static float firstCountO2 = 100;
        public static float FillcountO2 = firstCountO2;
        public static float nowO2 = firstCountO2;
        // Per second while the main menu is open.
        public static float speedFillcountO2 = 0.2f;
        #endregion

        #region Ligth
        public static float firstCountLigth = 100;
        public static float FillcountLigth = firstCountLigth;
        public static float nowLigth = firstCountLigth;
        public static float speedFillcountLigth = 0.2f;
        #endregion

        #region Power Up
        public static int CapecityBag = 10;
        public static float _zaribSpeed = 1;
        public static float zaribSpeed = _zaribSpeed;
        public static int indexpocket = 0;
        public static bool levelUpPotckt;
        #endregion

        #region Car
        // Seconds one trip of the car takes at speed 1, and gems per minute to end it at once.
        public static float timeNeedToBackCar = 120;
        public static int PriceOneMin = 1;
        #endregion

        #region Animator
        public const string Walk_Bool = "Walk";
        public const string Ladder_Bool = "Ladder";
        public const string Dropping_Bool = "Dropping";
        public const string dead_Bool = "Dead";
        public const string excavate_F_Bool = "Excavate_F";
        public const string excavate_U_Bool = "Excavate_U";
        public const string excavate_D_Bool = "Excavate_D";
        #endregion
    }
}
