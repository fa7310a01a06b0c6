// Stand-in for DigitalRuby Tween's DigitalRuby.Tween.ITween and ITween<T>: a running tween as its callbacks see it.
namespace DigitalRuby.Tween
{
	/// <summary>A running tween.</summary>
	public interface ITween
	{
	}

	/// <summary>A running tween of values of type T.</summary>
	public interface ITween<T> : ITween
	{
		/// <summary>The value at the tween's current progress.</summary>
		T CurrentValue { get; }
	}
}
