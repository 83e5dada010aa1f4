/*
 * Static store for persistent player state, with each member reading or writing PlayerPrefs keys.
 * Flags are kept as 1 or 0, and a missing key reads as 0 or an empty string, so most flags start
 * false. musicOn and soundsOn instead default to true. Purchases use one key per type and product
 * name, and selections use one key per type. Only the levelPoints setter calls PlayerPrefs.Save
 * itself.
 */
using UnityEngine;

public class SaveManager
{



    /// <summary>
    /// Index order matches game numbers 1 to 3.
    /// </summary>
    static string[] scoreKeys = new string[] { @"bestScore", "bestScore1", "bestScore2" };

    /// <summary>
    /// gameNumber is 1-based, so 1 to 3 map to entries 0 to 2. Any other number throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static int GetGameScore(int gameNumber)
    {
        return PlayerPrefs.GetInt(scoreKeys[gameNumber - 1]);
    }

    public static void SetGameScore(int gameNumber, int score)
    {
        PlayerPrefs.SetInt(scoreKeys[gameNumber - 1], score);
    }

    #region Setups

    public static bool musicOn
    {
        // The HasKey check lets a setting that was never stored read as on.
        get { return PlayerPrefs.HasKey("musicOn") ? PlayerPrefs.GetInt("musicOn") == 1 : true; }
        set { PlayerPrefs.SetInt("musicOn", value ? 1 : 0); }
    }
    public static bool soundsOn
    {
        get { return PlayerPrefs.HasKey("soundsOn") ? PlayerPrefs.GetInt("soundsOn") == 1 : true; }
        set { PlayerPrefs.SetInt("soundsOn", value ? 1 : 0); }
    }

    #endregion

    public static int coinsCount
    {
        get { return PlayerPrefs.GetInt("coinsCount"); }
        set { PlayerPrefs.SetInt("coinsCount", value); }
    }


    public static bool vkIn
    {
        get { return PlayerPrefs.GetInt("publicOpened") == 1; }
        set { PlayerPrefs.SetInt("publicOpened", value == true ? 1 : 0); }
    }
    public static bool coinsPageOpened
    {
        get { return PlayerPrefs.GetInt("coinsPageOpened") == 1; }
        set { PlayerPrefs.SetInt("coinsPageOpened", value == true ? 1 : 0); }
    }
    public static bool leaderboardOpened
    {
        get { return PlayerPrefs.GetInt("leaderboardOpened") == 1; }
        set { PlayerPrefs.SetInt("leaderboardOpened", value == true ? 1 : 0); }
    }

    public static bool chatAdmin
    {
        get { return PlayerPrefs.GetInt("chatAdmin") == 1; }
        set { PlayerPrefs.SetInt("chatAdmin", value == true ? 1 : 0); }
    }
    public static bool moderMode
    {
        get { return PlayerPrefs.GetInt("moderMode") == 1; }
        set { PlayerPrefs.SetInt("moderMode", value == true ? 1 : 0); }
    }

    public static int prevLevel
    {
        get { return PlayerPrefs.GetInt("prevLevel"); }
        set { PlayerPrefs.SetInt("prevLevel", value); }
    }
    public static float levelPoints
    {
        get { return PlayerPrefs.GetFloat("levelPoints"); }
        // Writes to disk at once; the other setters leave saving to PlayerPrefs.
        set { PlayerPrefs.SetFloat("levelPoints", value); PlayerPrefs.Save(); }
    }

    public static int coinsAdsWatched
    {
        get { return PlayerPrefs.GetInt("coinsAdsCount"); }
        set { PlayerPrefs.SetInt("coinsAdsCount", value); }
    }
    public static bool authSuccess
    {
        get { return PlayerPrefs.GetInt("authSuccess") == 1; }
        set { PlayerPrefs.SetInt("authSuccess", value == true ? 1 : 0); }
    }
    public static bool adsRemoved
    {
        get { return PlayerPrefs.GetInt("adsRemoved") == 1; }
        set { PlayerPrefs.SetInt("adsRemoved", value == true ? 1 : 0); }
    }
    public static bool publicOpened
    {
        get { return PlayerPrefs.GetInt("publicOpened") == 1; }
        set { PlayerPrefs.SetInt("publicOpened", value == true ? 1 : 0); }
    }
    public static bool authTried
    {
        get { return PlayerPrefs.GetInt("authTried") == 1; }
        set { PlayerPrefs.SetInt("authTried", value == true ? 1 : 0); }
    }
    public static bool leaderboardShown
    {
        get { return PlayerPrefs.GetInt("leaderboardShown") == 1; }
        set { PlayerPrefs.SetInt("leaderboardShown", value == true ? 1 : 0); }
    }

    #region Cloth

    public static string GetAppliedCloth(ClothType type)
    {
        return PlayerPrefs.GetString(@"applied" + type.ToString());
    }

    /// <summary>
    /// The key is "applied" followed by the cloth type name. An empty clothName clears the slot,
    /// which _Unapply_ relies on.
    /// </summary>
    public static void ApplyCloth(ClothType type, string clothName)
    {
        PlayerPrefs.SetString(@"applied" + type.ToString(), clothName);
    }

    public static bool IsClothBought(string clothName)
    {
        return PlayerPrefs.GetInt(@"isclothbought" + clothName) == 1;
    }

    public static void BuyCloth(string clothName)
    {
        PlayerPrefs.SetInt(@"isclothbought" + clothName, 1);
    }

    #endregion

    #region Brush

    public static string SelectedBrush
    {
        get {return PlayerPrefs.GetString("appliedBrush"); }
        set { PlayerPrefs.SetString("appliedBrush", value); }
    }

    /// <summary>
    /// Writes 0 to the same key IsProductBought reads for ProductType.Brush, "isbrushbought" plus
    /// the name, so the brush then reads as not bought.
    /// </summary>
    public static void RemoveBrush(string brushName)
    {
        PlayerPrefs.SetInt(@"isbrushbought" + brushName, 0);
    }

    public static int BrushesCount
    {
        get { return PlayerPrefs.GetInt("brushesCount"); }
        set { PlayerPrefs.SetInt("brushesCount", value); }
    }

    #endregion

    #region Color

    public static string SelectedColor
    {
        get { return PlayerPrefs.GetString("selectedColor"); }
        set { PlayerPrefs.SetString("selectedColor", value); }
    }

    #endregion


    #region Background

    public static string SelectedBackground
    {
        get { return PlayerPrefs.GetString("selectedBackground"); }
        set { PlayerPrefs.SetString("selectedBackground", value); }
    }


    #endregion

    #region Weapon

    /// <summary>
    /// Reads the same "appliedWeapon" key as SelectedWeapon.
    /// </summary>
    public static string GetAppliedWeapon() { return PlayerPrefs.GetString("appliedWeapon"); }

    public static string SelectedWeapon
    {
        get { return PlayerPrefs.GetString("appliedWeapon"); }
        set { PlayerPrefs.SetString("appliedWeapon", value); }
    }
    #endregion

    #region Products

    public static bool IsProductBought(ProductType type, string productName)
    {
        // The lowercased type name and the product name are joined with no separator. For example,
        // type Weapon with name Axe gives "isweaponboughtAxe".
        return PlayerPrefs.GetInt(string.Format(@"is{0}bought{1}", type.ToString().ToLower(), productName)) == 1;
    }

    public static void BuyProduct(ProductType type, string productName)
    {
        PlayerPrefs.SetInt(string.Format(@"is{0}bought{1}", type.ToString().ToLower(), productName), 1);
    }

    #endregion

    public static bool rated
    {
        get { return PlayerPrefs.GetInt("rated") == 1; }
        set { PlayerPrefs.SetInt("rated", value == true ? 1 : 0); }
    }
}
