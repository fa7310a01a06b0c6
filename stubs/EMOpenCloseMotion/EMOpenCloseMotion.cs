// Stand-in for Easy Motion UI's EMOpenCloseMotion: opening shows the motion's object and closing hides it
// (no animation is played).
/// <summary>An open/close UI motion; each call acts on this motion's own object.</summary>
public class EMOpenCloseMotion : EMBaseMotion
{
	/// <summary>Opens the motion: its object becomes active.</summary>
	public void Open(string motionName)
	{
		gameObject.SetActive(true);
	}

	/// <summary>Closes the motion: its object becomes inactive.</summary>
	public void Close(bool force = false)
	{
		gameObject.SetActive(false);
	}

	/// <summary>Puts the motion in its closed state at once: its object becomes inactive.</summary>
	public void SetStateToClose(string motionName)
	{
		gameObject.SetActive(false);
	}
}
