// Stand-in for Easy Touch Controls' ETCInput: no on-screen joystick exists, so every axis reads 0.
/// <summary>On-screen control input; nothing is ever touched.</summary>
public class ETCInput
{
	public static float GetAxis(string axisName)
	{
		return 0f;
	}
}
