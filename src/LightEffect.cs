/*
 * Blinks the child lights and the Animator's On flag: lights stay on for a random 1 to 4 whole
 * seconds, then off for half a second.
 */
using UnityEngine;

public class LightEffect : MonoBehaviour {
	Light[] lights;
	float ChangeStateTmp;
	bool State = true;
		
	// Use this for initialization
	void Start () {
			lights = GetComponentsInChildren<Light>();
			// Integer range, so the first switch comes after 1 or 2 seconds.
			ChangeStateTmp = Random.Range(1,3);
	}
	
	// Update is called once per frame
	void Update () {
		GetComponent<Animator>().SetBool("On",State);
		foreach(Light l in lights)
			l.enabled = State;
		
		if(ChangeStateTmp <= 0)
		{
			State = !State;
			if(State)
			ChangeStateTmp = Random.Range(1,5);
			
			if(!State)
			ChangeStateTmp = 0.5f;
		}
		ChangeStateTmp -= Time.deltaTime;
	}
}
