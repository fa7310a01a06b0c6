// Stand-in for Anti-Cheat Toolkit's CodeStage.AntiCheat.ObscuredTypes.ObscuredString: a plain string value.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>A string kept in plain form; null converts to null both ways.</summary>
	[Serializable]
	public sealed class ObscuredString
	{
		private readonly string value;

		private ObscuredString(string value)
		{
			this.value = value;
		}

		public static implicit operator ObscuredString(string value)
		{
			return value == null ? null : new ObscuredString(value);
		}

		public static implicit operator string(ObscuredString value)
		{
			return value == null ? null : value.value;
		}

		public override string ToString()
		{
			return value;
		}
	}
}
