using UnityEngine;

/// <summary>
/// The gold cubes the player owns, kept in PlayerPrefs.
/// </summary>
public static class BlockCurrency
{
    const string BalanceKey = "BlockCurrency";

    public static int Balance { get { return PlayerPrefs.GetInt(BalanceKey); } }

    public static void Add(int amount)
    {
        PlayerPrefs.SetInt(BalanceKey, Balance + amount);
    }
}
