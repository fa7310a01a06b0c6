// Stand-in for Anti-Cheat Toolkit's CodeStage.AntiCheat.ObscuredTypes.ObscuredInt: a plain int value.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>An int kept in plain form; all arithmetic and comparison goes through the int conversions.</summary>
	[Serializable]
	public struct ObscuredInt
	{
		private int value;

		private ObscuredInt(int value)
		{
			this.value = value;
		}

		public static implicit operator ObscuredInt(int value)
		{
			return new ObscuredInt(value);
		}

		public static implicit operator int(ObscuredInt value)
		{
			return value.value;
		}

		public override string ToString()
		{
			return value.ToString();
		}
	}
}
