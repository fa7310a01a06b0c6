/*
 * A component with empty Start and Update and no other members.
 */
using UnityEngine;

public class UIMP_ReceivedReward : MonoBehaviour
{
	
	void Start ()
	{
		
	}
	
	void Update ()
	{
		
	}
}
