/*
 * Shared enums and constants: kinds of cash, topic, upgrade, rarity, tutorial, prize and
 * notification, plus room and environment counts. It also holds the service identifiers and
 * configuration locations used elsewhere.
 */
using UnityEngine;

public class ClickerConstants {
	/// <summary>
	/// Members without an explicit value count up from 0, so Investor is 1 and Gold is 2. SetData
	/// parses these by member name.
	/// </summary>
	public enum CashType { Money = 0, Investor, Gold };
	public enum TopicType { Slots = 0, Pachinko, Poker, Roulette, Keno, Baccarat, Holdem, BlackJack, Craps, SportsBook, Investor, All};
	public enum UpgradeType { None = 0, Profit, Speed, Investor, Game };
	/// <summary>
	/// Count follows the four rarities, so its value 4 equals the number of real rarities.
	/// </summary>
	public enum Rarity { Bronze = 0, Silver, Gold, Platinum, Count };
	public enum TutorialType { Fte = 0, Shop, Upgrades, Shares, ProfitGain, Casinos, Games, Stats, PreWheel, PreUpgrades, PrePerks, PreShop, Notifications, Present, Levels, IapSale }
	public enum Prize { Cash = 0, Shares, Gold, None};
	public enum NotificationType { DailyReminder = 0, AdBoostReminder = 1 }
	
	public const int NumRooms = 10;
	public const int NumEnvironments = 6;
	/// <summary>
	/// 24 * 60 * 60 seconds.
	/// </summary>
	public const int SecondsPerDay = 86400;
	public const string ITunesAppID = "YOUR_ITUNES_APP_ID";
	public const string JSONConfigURL = "https://config.example/prod/parse_game_data.json";
	public const string ParseAppID = "YOUR_PARSE_APP_ID";
    public const string ParseRestAPIKey = "YOUR_PARSE_REST_API_KEY";
	public const string GameCreditsURL = "https://config.example/prod/credits/TIRCredits.html";
}
