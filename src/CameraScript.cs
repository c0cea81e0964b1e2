using UnityEngine;

public class CameraScript : MonoBehaviour {
	
	public Transform Taxi;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Keeps z at -10 so the camera stays in front of the 2D scene while following the taxi.
		transform.position = new Vector3(Taxi.position.x,Taxi.position.y, -10);
	}
}
