/*
 * String keys for profile fields: name, picture, coins, games played and won, and two- and
 * four-player wins.
 */
using UnityEngine;

public class GameProfileTags 
{
	public const string NAME = "NAME";
	public const string PIC = "PIC";
	public const string COIN = "COIN";
	public const string TOTAL_GAME = "TOTAL_GAME";
    public const string WON_GAME = "WON_GAME";
    public const string TWO_PLAYER_WON = "TWO_PLAYER_WON";
    public const string FOUR_PLAYER_WON = "FOUR_PLAYER_WON";
}
