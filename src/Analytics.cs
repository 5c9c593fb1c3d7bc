/*
 * Unity component holding four public string settings editable in the inspector, with no methods.
 */
using UnityEngine;

public class Analytics : MonoBehaviour {
	
	public string uacode = "UA-XXXXXXXX-X";
	public string domain = "www.game.example";
	public string applicationName = "707_DragonJewels_iOS";
	
	public string registerViewName = string.Empty;
	
}
