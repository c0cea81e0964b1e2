using UnityEngine;

public class SwitchScreen : MonoBehaviour {
	float time= 10;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Fixed pixel rectangles, so the menu does not adapt to screen size.
	/// </summary>
	void OnGUI(){
		GUI.Box(new Rect(295,75,170,90),"Loader Menu");
		if(GUI.Button(new Rect(300,95,160,30),"Start"))
			Application.LoadLevel(1);
		
		if(GUI.Button(new Rect(300,130,160,30),"Exit"))
			Application.Quit();
	}
}
