/// <summary>
/// Holds one driver's state next to its DriverData, where 1 means selected, and writes it as the
/// name and state joined by a comma, e.g. "Ace,1".
/// </summary>
public class DriverInfo
{
	public string driverName;
	public int state;
	public DriverData driverData;

	public DriverInfo(DriverData driverData_, int state_)
	{
		driverData = driverData_;
		driverName = driverData.displayName;
		state = state_;
	}

	public string GetInfoAsString()
	{
		return driverName + "," + state;
	}

	public void DeleteDriver(bool isNeedSelectFirst = true, bool isNeedSave = true)
	{
		state = 0;

		if (isNeedSelectFirst) {
			PlayerInfo.drivers [0].SelectDriver (true);
		}
		if (isNeedSave) {
			PlayerInfo.SaveDrivers ();
		}
	}

	public void SelectDriver(bool isNeedSave = true)
	{
		// The analytics event is sent only when a driver other than the current one is chosen.
		if (PlayerInfo.GetDriverCurrent () != this && AnalyticEvents.instance) {
			AnalyticEvents.instance.MP_VisUpgrade ("driver");
		}

		state = 1;

		if (isNeedSave) {
			PlayerInfo.SaveDrivers ();
		}
	}

	public bool IsSelected()
	{
		return state == 1;
	}
}
