/*
 * Holds the Text field for a new car's name; its Start and Update are empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMP_NewCar : MonoBehaviour
{
	public Text txt_carName;
	
	void Start ()
	{
		
	}
	
	void Update ()
	{
		
	}
}
