// Part of the Realistic Car Controller stand-in: what an online car hands RCC_CarControllerV3.SetupFromMPData.
/// <summary>Engine torque and top speed of an online car.</summary>
public interface IRCC_MPSetup
{
	float mpEngineTorque { get; }
	float mpMaxSpeed { get; }
}
