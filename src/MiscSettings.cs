using System.Collections.Generic;

/// <summary>Settings from the server: prices, the special offer's coins, achievement levels.</summary>
public class MiscSettings
{
	public int CostWriteQuestion { get; set; }
	public int SpecialOfferCoinAmount { get; set; }
	/// <summary>Same length as AchievementRewards; level i+1 is index i.</summary>
	public List<int> AchievementThresholds { get; set; }
	public List<int> AchievementRewards { get; set; }
}
