// Stand-in for Niobium Studios Daily Rewards' NiobiumStudios.DailyRewardsCore<T>: the shared clock
// (now = the machine's local time) and the singleton access the game reads.
using System;
using UnityEngine;

namespace NiobiumStudios
{
	/// <summary>Base of the daily-rewards component; the scene's instance registers itself in Awake.</summary>
	public abstract class DailyRewardsCore<T> : MonoBehaviour where T : DailyRewardsCore<T>
	{
		public static T instance;

		/// <summary>True once the clock can be read; the machine clock is ready at once.</summary>
		public bool isInitialized;

		/// <summary>The current time, read from the machine's clock.</summary>
		public DateTime now
		{
			get { return DateTime.Now; }
		}

		protected virtual void Awake()
		{
			instance = (T)this;
			isInitialized = true;
		}

		/// <summary>The instance registered in Awake (the id is not used: there is one clock).</summary>
		public static T GetInstance(int id = 0)
		{
			return instance;
		}
	}
}
