/*
 * Destroys its own GameObject when OnButton is called by the object named okBut.
 */
using UnityEngine;

public class UI_Leaflet_Pop : MonoBehaviour 
{
	void Start () 
	{
	}
	
	void Update () 
	{
	}
	
	public void OnButton(GameObject obj)
	{
		switch( obj.name ){
		case "okBut":
			Destroy( this.gameObject );
			break;
		}
	}
}
