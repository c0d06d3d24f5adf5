/*
 * Keeps the player's saved game state in static fields backed by Unity PlayerPrefs: coins, the
 * overall record, which characters are owned and their best scores, upgrade levels, sound and
 * music toggles, play count and whether interstitial ads are shown. ReadUserInfo has to run first,
 * because it loads each value, writes a default for any missing key and creates upgradeLevel,
 * which the upgrade methods index. After that, the mutating methods change the field and write the
 * new value back in the same call. Upgrade effects are looked up in a fixed table by upgrade type
 * and current level.
 */
using UnityEngine;

public static class GameManager
{
    public enum CHARACTER
    {
        BAT, CHAMELEON, CHICKEN, ELEPHANT, KANGAROO, OCTOPUS, PENGUIN, SNAIL, SNAKE, SPIDER, STARFISH, TURTLE,
    }
    public enum UPGRADE
    {
        COIN_VALUE, COIN_CHANCE, ENERGY, FOOD, FAST, FAST_CHANCE
    }

    /// <summary>
    /// This is never written to PlayerPrefs, and no method here resets it; here only
    /// IncreaseCoinByOne adds to it.
    /// </summary>
    public static int collectedCoins = 0;   // collected coin during a gameply

    private static int coin;
    private static int record;
    /// <summary>
    /// This must equal both the number of UPGRADE values and the number of rows in upgradeValues,
    /// because each level is stored as one digit of a string this long.
    /// </summary>
    private static int upgradeCount = 6;    // CoinValue, CoinChance, Energy, Food, Fast, FastChance
    /// <summary>
    /// This stays null until ReadUserInfo allocates it, so any upgrade getter called earlier
    /// throws.
    /// </summary>
    private static int[] upgradeLevel;
    private static int characterSelection;  // index of selected character

    /// <summary>
    /// The indices follow the CHARACTER enum order, and characterNames uses the same order to build
    /// the keys "&lt;name&gt;purchased" and "&lt;name&gt;best".
    /// </summary>
    private static bool[] purchased = new bool[12]; // index: 0, bat; 1, chameleon; 2, chicken; 3, elephant; 4; kangaroo; 5, octopus; 6, penguin; 7, snail; 8, snake; 9, spider; 10, starfish; 11, turtle
    private static string[] characterNames =
    {
        "bat",
        "chameleon",
        "chicken",
        "elephant",
        "kangaroo",
        "octopus",
        "penguin",
        "snail",
        "snake",
        "spider",
        "starfish",
        "turtle",
    };
    /// <summary>
    /// The row is the UPGRADE value and the column is the level from 0 to 5, so FOOD at level 2
    /// gives 14.
    /// </summary>
    private static float[,] upgradeValues =
    {
        { 1, 2, 4, 8, 12, 16 },     // CoinValue
        { 15, 17, 19, 21, 23, 25 }, // CoinChance
        { 50, 100, 150, 200, 250, 300 }, // Energy
        { 10, 12, 14, 16, 18, 20 }, // Food
        { 5, 8, 11, 14, 17, 20 },   // Fast
        { .25f, .35f, .45f, .55f, .65f, .75f }, // FastChance
    };

    public static bool showAd;
    private static bool soundOn;
    private static bool musicOn;

    public static GoogleMobileAds.Api.InterstitialAd interstitial;

    private static int playCount;

    public static bool gplayLogged = false;

    public static void ReadUserInfo()
    {
        // With no saved key, as on a first run, ads are on and 0 is stored so later launches take
        // the else branch.
        if (!PlayerPrefs.HasKey("removeAd"))
        {
            interstitial = new GoogleMobileAds.Api.InterstitialAd("YOUR_INTERSTITIAL_AD_UNIT_ID");
            GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder().Build();
            interstitial.LoadAd(request);
            PlayerPrefs.SetInt("removeAd", 0);
            showAd = true;
        }
        else
        {
            // A stored 1 comes from ProductPurchased and skips loading the ad.
            if (PlayerPrefs.GetInt("removeAd") == 0)
            {
                interstitial = new GoogleMobileAds.Api.InterstitialAd("YOUR_INTERSTITIAL_AD_UNIT_ID");
                GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder().Build();
                interstitial.LoadAd(request);
                showAd = true;
            }
            else
            {
                showAd = false;
            }
        }

        // The setting is stored as 1 or 0, and any missing key defaults to on.
        if (PlayerPrefs.HasKey("soundOn"))
            soundOn = PlayerPrefs.GetInt("soundOn") == 1 ? true : false;
        else
        {
            soundOn = true;
            PlayerPrefs.SetInt("soundOn", 1);
        }
        if (PlayerPrefs.HasKey("musicOn"))
            musicOn = PlayerPrefs.GetInt("musicOn") == 1 ? true : false;
        else
        {
            musicOn = true;
            PlayerPrefs.SetInt("musicOn", 1);
        }

        // play count
        if (PlayerPrefs.HasKey("playCount"))
            playCount = PlayerPrefs.GetInt("playCount");
        else
        {
            playCount = 0;
            PlayerPrefs.SetInt("playCount", 0);
        }

        // record
        if (PlayerPrefs.HasKey("record"))
            record = PlayerPrefs.GetInt("record");
        else
        {
            PlayerPrefs.SetInt("record", 0);
            record = 0;
        }

        // last selected character
        if (PlayerPrefs.HasKey("CharacterSelection"))
            characterSelection = PlayerPrefs.GetInt("CharacterSelection");
        else
        {
            // A fresh install starts with the elephant selected, matching the one character owned
            // by default.
            PlayerPrefs.SetInt("CharacterSelection", (int)CHARACTER.ELEPHANT);
            characterSelection = (int)CHARACTER.ELEPHANT;
        }

        // purchased
        for (int i = 0; i < 12; ++i)
        {
            string str = characterNames[i] + "purchased";
            if (PlayerPrefs.HasKey(str))
                purchased[i] = PlayerPrefs.GetInt(str) == 1 ? true : false;
            else
            {
                // The elephant is the only character marked owned when its key is missing, and its
                // best score key is created at 0.
                if (i == (int)CHARACTER.ELEPHANT)     // if new game
                {
                    PlayerPrefs.SetInt(str, 1);
                    purchased[i] = true;
                    PlayerPrefs.SetInt(characterNames[i] + "best", 0);
                }
                else
                {
                    PlayerPrefs.SetInt(str, 0);
                    purchased[i] = false;
                }
            }
        }

        // coin
        if (PlayerPrefs.HasKey("Coin"))
            coin = PlayerPrefs.GetInt("Coin");
        else
        {
            PlayerPrefs.SetInt("Coin", 0);
            coin = 0;
        }

        // upgrade
        upgradeLevel = new int[upgradeCount];
        // The stored string holds one digit per upgrade, and missing trailing digits count as
        // level 0, so "21" gives levels {2,1,0,0,0,0}.
        if (PlayerPrefs.HasKey("UpgradeLevel"))
        {
            string level = PlayerPrefs.GetString("UpgradeLevel");
            int j = level.Length;
            for (int i = 0; i < upgradeCount; ++i)
            {
                if (i < j)
                {
                    // Subtracting '0' turns a digit character into its number, which works only
                    // for single digits.
                    upgradeLevel[i] = level[i] - '0';
                }
                else
                {
                    upgradeLevel[i] = 0;
                }
            }
        }
        else
        {
            // No assignment is needed here because the new int array is already all zeros,
            // matching the stored "000000".
            PlayerPrefs.SetString("UpgradeLevel", "000000");
        }
    }

    public static void IncreaseCoinByOne()
    {
        // The amount added is the current coin value rather than 1, so at COIN_VALUE level 2 each
        // call adds 4 to both the saved coins and collectedCoins.
        int amount = (int)GetUpgradeValue(UPGRADE.COIN_VALUE);
        coin += amount;
        PlayerPrefs.SetInt("Coin", coin);
        collectedCoins += amount;
    }
    public static void CoinRewardClaimed(int amount)
    {
        coin += amount;
        PlayerPrefs.SetInt("Coin", coin);
    }

    public static void SetRecord(int newScore)
    {
        // The comparison is strict, so a score equal to the record leaves it unchanged.
        if (newScore > record)
        {
            record = newScore;
            PlayerPrefs.SetInt("record", record);
        }

        // The selected character's best is checked on its own, even when the overall record did
        // not change.
        SetBestOfCharacter(characterSelection, newScore);
    }
    public static int GetRecord() { return record; }
    public static void Upgrade(UPGRADE type, int price)
    {
        ++upgradeLevel[(int)type];
        // make new string for PlayerPrefs
        string str = string.Empty;
        // The levels are concatenated back into digits, so {2,1,0,0,0,0} is saved as "210000".
        for (int i = 0; i < upgradeCount; ++i)
            str += upgradeLevel[i] + string.Empty;
        PlayerPrefs.SetString("UpgradeLevel", str);

        coin -= price;
        PlayerPrefs.SetInt("Coin", coin);
    }
    public static float GetUpgradeValue(UPGRADE type) { return upgradeValues[(int)type, upgradeLevel[(int)type]]; }
    public static float GetUpgradeValue(int type) { return upgradeValues[type, upgradeLevel[type]]; }
    /// <summary>
    /// This reads one column past the current level, so it is valid only while that level is below
    /// 5.
    /// </summary>
    public static float GetNextUpgradeValue(int type) { return upgradeValues[type, upgradeLevel[type] + 1]; }
    public static int GetCoin() { return coin; }
    public static void PurchaseCharacter(int index)
    {
        // The fixed 2500 price is taken off the coins, and the new character's best score key is
        // set to 0.
        coin -= 2500;
        PlayerPrefs.SetInt("Coin", coin);
        purchased[index] = true;
        PlayerPrefs.SetInt(characterNames[index] + "purchased", 1);
        PlayerPrefs.SetInt(characterNames[index] + "best", 0);
    }
    public static bool GetPurchased(int index) { return purchased[index]; }
    /// <summary>
    /// This returns the field's own array, so writes through it change ownership in memory without
    /// saving to PlayerPrefs.
    /// </summary>
    public static bool[] GetPurchasedArray() { return purchased; }
    public static int GetCharacterSelection() { return characterSelection; }
    public static string GetCharacterSelectionString() { return characterNames[characterSelection]; }
    public static void SetCharacterSelection(int index)
    {
        characterSelection = index; PlayerPrefs.SetInt("CharacterSelection", index);
    }
    public static void IncreaseCoinBy(int amount)
    {
        coin += amount;
        PlayerPrefs.SetInt("Coin", coin);
    }
    public static void DecreaseCoinBy(int amount)
    {
        coin -= amount;
        PlayerPrefs.SetInt("Coin", coin);
    }
    public static int GetBestOfCharacter(int index)
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so a character with no best score reads
        // as 0.
        return PlayerPrefs.GetInt(characterNames[index] + "best");
    }
    static void SetBestOfCharacter(int index, int score)
    {
        string str = characterNames[index] + "best";
        // A missing key reads as 0, so the first positive score is saved.
        if (PlayerPrefs.GetInt(str) < score)
            PlayerPrefs.SetInt(str, score);
    }
    public static int GetUpgradeLevel(int type) { return upgradeLevel[type]; }
    public static int GetUpgradeLevel(UPGRADE type) { return upgradeLevel[(int)type]; }
    public static bool IsSoundOn() { return soundOn; }
    public static bool IsMusicOn() { return musicOn; }
    public static bool InvertSoundOn()
    {
        // XOR with true flips the flag, and the new state is saved and returned.
        soundOn ^= true;
        PlayerPrefs.SetInt("soundOn", soundOn ? 1 : 0);
        return soundOn;
    }
    public static bool InvertMusicOn()
    {
        musicOn ^= true;
        PlayerPrefs.SetInt("musicOn", musicOn ? 1 : 0);
        return musicOn;
    }

    public static int IncreasePlayCount()
    {
        // The count is incremented before saving, so the first call on fresh data saves and
        // returns 1.
        PlayerPrefs.SetInt("playCount", ++playCount);
        return playCount;
    }
    public static void ProductPurchased(int type)
    {
        int val = 0;
        // Types 0 to 3 are the coin packs; any other type adds 0 coins but still runs the rest of
        // the method.
        switch (type)
        {
            case 0: val = 2500; break;
            case 1: val = 13750; break;
            case 2: val = 60000; break;
            case 3: val = 175000; break;
        }
        IncreaseCoinBy(val);
        // Every product purchase turns ads off for later launches, and an interstitial that is
        // already loaded stays as it is.
        PlayerPrefs.SetInt("removeAd", 1);
        showAd = false;
    }
    public static bool IsPurchasedCharacterCountEnough(int amount)
    {
        int count = 0;
        // All 12 ownership flags are counted.
        for (int i = 0, j = 12; i < j; ++i)
        {
            if (purchased[i])
                ++count;
        }
        if (count >= amount)
            return true;
        else
            return false;
    }

    /// <summary>
    /// This returns true only when every upgrade is at or above level, stopping at the first one
    /// below it; for example, levels {3,3,2,3,3,3} with level 3 return false at index 2.
    /// </summary>
    public static bool GetUpgradeLevelFor(int level)
    {
        bool b = true;
        for (int i = 0; i < upgradeCount; ++i)
        {
            if (upgradeLevel[i] < level)
            {
                b = false;
                break;
            }
        }
        return b;
    }
}
