using System.Collections.Generic;
using UnityEngine;

public enum GameModeEnum
{
    CLASSIC
}

[System.Serializable]
public class UserPref
{
    public bool RemoveAdsPurchased;
    public int Gems;
    public int ShamanRank;
}

public class Booster
{
    public int Count;
}

public class GameBoosters
{
    /// <summary>
    /// Charger, Collector and Smasher, in that order.
    /// </summary>
    public List<Booster> BoosterList = new List<Booster> { new Booster(), new Booster(), new Booster() };
}

public class GameData : Singleton<GameData>
{
    public int CurrentScore;
    public int CurrentLevel = 1;
    public GameModeEnum GameMode = GameModeEnum.CLASSIC;
    public bool IsGamePlaying;

    // The store pages.
    public string GameRateUrlIOS = "https://apps.apple.com/app/id0000000000";
    public string GameRateUrlAndroid = "https://play.google.com/store/apps/details?id=" + Application.identifier;

    /// <summary>
    /// What IOManager last saved, so that bought items and gems survive a restart.
    /// </summary>
    public UserPref CurrentUserPref = IOManager.SingleInstance.LoadUserPref();
    public GameBoosters CurrentGameBoosters = new GameBoosters();
}
