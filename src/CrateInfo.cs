/*
 * Tracks one crate type's stock and two countdowns: a paid-crate timer, and a daily free-crate
 * allowance that applies to small crates. The state is stored as five comma-separated fields that
 * PlayerInfo saves and reloads. Every time check subtracts the current epoch second, taken from
 * the DailyRewards instance's clock, from a stored timestamp, so a result at or below zero means
 * the wait is over. AddCrate and RemoveCrate change the counts and then write the whole crate list
 * through PlayerInfo.SaveCrates. CheckFreeCrates runs in the constructor, so a loaded small crate
 * refills its free count once its free timestamp has passed.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.SimpleAndroidNotifications;

public class CrateInfo
{
	public string crateName;
	public long timeStamp;
	public int num;
	public long timeStamp_Free;
	public int num_Free;

	public CrateData crateData;

	public int reward_Gold;
	public int reward_Money;

	public List<CrateData_Item> rewardList;
	public List<CrateData_Item> rewardListGet;

	public long allSec;
	public long allSec_Free;

	public CrateInfo(CrateData crateData_, long timeStamp_, int num_, long timeStamp_Free_, int num_Free_)
	{
		crateData = crateData_;
		timeStamp = timeStamp_;
		num = num_;
		timeStamp_Free = timeStamp_Free_;
		num_Free = num_Free_;
		crateName = crateData.crateName;

		CheckFreeCrates ();
	}

	private static long NowInSeconds()
	{
		// Seconds since 1970-01-01 by the DailyRewards clock, truncated to whole seconds; every
		// stored timestamp in this class uses this unit.
		return (long)NiobiumStudios.DailyRewardsCore<NiobiumStudios.DailyRewards>.GetInstance(0).now.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;
	}

	private static string TwoDigits(int value)
	{
		// Zero and negative parts give "00", so a timer that has run out (a negative span) shows
		// as all zeros; 5 gives "05", and 123 stays "123".
		if (value > 0) {
			return value.ToString ("00");
		}
		return "00";
	}

	public string GetInfoAsString()
	{
		// The field order must match the parse in PlayerInfo.LoadCrates: name, timestamp, count,
		// free timestamp, free count, for example a name followed by ",0,1,0,0".
		return crateName + "," + timeStamp + "," + num + "," + timeStamp_Free + "," + num_Free;
	}

	public bool IsAvailable()
	{
		allSec = timeStamp - NowInSeconds ();
		// The crate can be opened when its timer has run out or when crates are in stock; allSec
		// is cached here for other readers.
		return allSec <= 0 || num > 0;
	}

	public bool IsAvailable_Free()
	{
		allSec_Free = timeStamp_Free - NowInSeconds ();
		return allSec_Free <= 0;
	}

	public string GetTimerAsString()
	{
		allSec = timeStamp - NowInSeconds ();
		System.TimeSpan t = System.TimeSpan.FromSeconds (allSec);

		return TwoDigits (t.Days) + ":" + TwoDigits (t.Hours) + ":" + TwoDigits (t.Minutes) + ":" + TwoDigits (t.Seconds);
	}

	public long GetTimeInSec()
	{
		return timeStamp - NowInSeconds ();
	}

	public void GenerateContent()
	{
		rewardList = new List<CrateData_Item> ();

		CrateData_Item itemGold = crateData.GetItemCurrency (Currency.Gold);
		CrateData_Item itemMoney = crateData.GetItemCurrency (Currency.Money);

		if (itemGold != null) {
			// Random.Range with ints leaves out the upper bound, so a 10..20 range gives 10 to 19.
			// The drawn value is written into the item that GetItemCurrency returned, and that
			// item is what goes into the list.
			reward_Gold = Random.Range (itemGold.num_min, itemGold.num_max);
			itemGold.num = reward_Gold;
			if (itemGold.num > 0) {
				rewardList.Add (itemGold);
			}
		}

		if (itemMoney != null) {
			reward_Money = Random.Range (itemMoney.num_min, itemMoney.num_max);
			itemMoney.num = reward_Money;
			if (itemMoney.num > 0) {
				rewardList.Add (itemMoney);
			}
		}

		// After the currency rewards, rewardNum random items are appended, so the list holds zero
		// to two currency entries plus rewardNum items.
		for (int i = 0; i < crateData.rewardNum; i++) {
			rewardList.Add (crateData.GetItemRandom ());
		}
	}

	public void AddCrate(bool isFree = false, int numAdd = 1, bool isAD = false)
	{
		// Only small crates use up the free allowance. When it is already zero, the decrement goes
		// negative, is set back to zero, and the method returns without adding a crate or saving.
		if (isFree && crateData.size == Size.Small) {
			num_Free--;
			if (num_Free < 0) {
				num_Free = 0;
				return;
			}
		}

		num += numAdd;
		PlayerInfo.SaveCrates ();

		// Crates are now in stock, so any pending timer notification for this crate is cancelled.
		NotificationController.instance.CancelNotifForCrate (crateData);

		if (AnalyticEvents.instance) {
			// Analytics tags only paid grants of 1 or 5 crates and ad-granted free ones; other
			// amounts and free non-ad grants log nothing.
			if (!isFree && numAdd == 1) {
				AnalyticEvents.instance.MP_BuyCrate (crateData.crateName, "1");
			}
			if (!isFree && numAdd == 5) {
				AnalyticEvents.instance.MP_BuyCrate (crateData.crateName, "5");
			}
			if (isFree && isAD) {
				AnalyticEvents.instance.MP_BuyCrate (crateData.crateName, "ads");
			}
		}
	}

	public void RemoveCrate()
	{
		num--;
		// When the last crate is opened, the count is floored at zero, ResetTimer starts a fresh
		// wait and a notification is scheduled for it.
		if (num <= 0) {
			num = 0;
			timeStamp = crateData.ResetTimer ();
			NotificationController.instance.SendNotifForCrate (crateData);
		}

		PlayerInfo.SaveCrates ();

		if (AnalyticEvents.instance) {
			AnalyticEvents.instance.MP_OpenCrate (crateData.crateName);
		}
	}

	public bool CheckFreeCrates()
	{
		if (crateData.size == Size.Small && IsAvailable_Free ()) {
			// The new free timestamp always comes from the first configured crate, whichever crate
			// is being refilled.
			timeStamp_Free = AllData.Instance.Crates [0].ResetTimerFreeDay ();
			num_Free = crateData.numFree_Max;
			PlayerInfo.SaveCrates ();
			return true;
		}
		return false;
	}
}
