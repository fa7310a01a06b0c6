/*
 * Times a run while it is active and, when it ends, writes the finish, elapsed time and car into
 * the current location's progress.
 */
using UnityEngine;
using Facebook.Unity;

public class LocationChecker : MonoBehaviour 
{
	public static LocationChecker instance;

	private bool isTimerGame;

	public float timerGame;

	void Awake()
	{
		// A second instance returns without taking over the static reference, so the first one
		// stays in use.
		if (instance != null && instance != this)
		{
			return;
		}
		instance = this;
	}

	void Start()
	{

	}

	void Update()
	{
		if (isTimerGame)
        {
			timerGame += Time.deltaTime;
        }
	}

    public void StartGame()
    {
		isTimerGame = true;
    }

	public void FinishGame()
	{
		// Needs LocationsController.locationCurr set, as LoadLocationLevel does, or this throws
		// before the timer is reset.
		LocationsController.instance.locationCurr.SetProgress (isFinished_: true, time_: timerGame, car_: LocationsController.instance.carCurr);

		isTimerGame = false;
		timerGame = 0;
	}
}
