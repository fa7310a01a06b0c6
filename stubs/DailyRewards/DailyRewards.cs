// Stand-in for Niobium Studios Daily Rewards' NiobiumStudios.DailyRewards component.
namespace NiobiumStudios
{
	/// <summary>The daily-rewards component the game's scenes hold; all it offers comes from DailyRewardsCore.</summary>
	public class DailyRewards : DailyRewardsCore<DailyRewards>
	{
	}
}
