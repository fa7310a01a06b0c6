// Stand-in for Anti-Cheat Toolkit's CodeStage.AntiCheat.ObscuredTypes.ObscuredLong: a plain long value.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>A long kept in plain form; all arithmetic and comparison goes through the long conversions.</summary>
	[Serializable]
	public struct ObscuredLong
	{
		private long value;

		private ObscuredLong(long value)
		{
			this.value = value;
		}

		public static implicit operator ObscuredLong(long value)
		{
			return new ObscuredLong(value);
		}

		public static implicit operator long(ObscuredLong value)
		{
			return value.value;
		}

		public override string ToString()
		{
			return value.ToString();
		}
	}
}
