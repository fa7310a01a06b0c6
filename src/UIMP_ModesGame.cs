/*
 * Room-selection panel. Click_Connect swaps the select-room view for the connecting view and moves
 * MP_Controller to the Connect state.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMP_ModesGame : MonoBehaviour
{
	public static UIMP_ModesGame instance;
	public InputField inputField;
	
	public GameObject go_SelectRoom, go_Connecting, go_RoomFull;
	
	void Start ()
	{
		instance = this;
	}
	
	void Update ()
	{
		
	}

	public void Click_Connect()
	{
		go_SelectRoom.SetActive(false);
		go_Connecting.SetActive(true);
		MP_Controller.instance.SetState(MP_State.Connect);
	}
}
