/*
 * Spawns clones of a passenger template beside random buildings every intervalPop seconds, capped
 * by MaxPop, and reloads scene 0 on Cancel.
 */
using UnityEngine;

public class GameScript : MonoBehaviour {

	GameObject Passanger;
	public float intervalPop = 10;
	float tmpPop;
	public int MaxPop = 5;
	
	// Use this for initialization
	void Start () {
		Passanger = GameObject.FindGameObjectWithTag("Passanger");
		PopPassanger();
		tmpPop = intervalPop;
	}
	
	// Update is called once per frame
	void Update () {

		tmpPop -= Time.deltaTime;
		// The count includes the template, so MaxPop 5 allows four clones; while capped, the timer
		// keeps falling and a spawn fires as soon as a slot frees.
		if(tmpPop <= 0 && GameObject.FindGameObjectsWithTag("Passanger").Length<MaxPop)
		{
			PopPassanger();	
			tmpPop = intervalPop;
		}
		
		if(Input.GetButtonDown("Cancel"))
		{
			Application.LoadLevel(0);
		}
	}

	void PopPassanger()
	{
		GameObject[] building = GameObject.FindGameObjectsWithTag("Building");

		GameObject b = building[Random.Range(0,building.Length)];

		GameObject p = (GameObject)Instantiate(Passanger);

		SpriteRenderer spr = b.GetComponent<SpriteRenderer>();

		p.transform.position = new Vector3(b.transform.position.x,b.transform.position.y- (spr.sprite.rect.height/400),0);
		PassengersScript passScr = p.GetComponent<PassengersScript>();
		// Clearing Model starts the clone's expiry timer and lets the taxi pick it up.
		passScr.Model = false;
	}
}
