/*
 * Controls the player taxi: input moves it and burns fuel, collisions while airborne cost life,
 * and a fuel stand refills fuel for money. Landing on a passenger picks it up as a Job, which pays
 * when the taxi lands at the destination building. FixedUpdate samples ground and fuel-stand
 * probes that Update reads. AuSol is set at the end of Update from the idle-down animation state
 * and the near-ground probe, and it gates refuelling, pickups and deliveries on the next frame.
 * OnGUI shows life, fuel, money and passenger counts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TaxiScript : MonoBehaviour {
	
	private Animator anim;
	public float Speed;
	public float TaxiLife;
	public float Fuel;
	public float Money;
	public LayerMask Sol, FuelStand;
	public int MaxPassenger = 2;
	
	private bool NearFuel;
	private bool presSol;
	private bool toucherSol;
	private bool direction = false;
	private bool AuSol;
	
	float rayonTouche = 0.1f;
   private System.Collections.ArrayList Jobs = new ArrayList();
	
	// Use this for initialization
	void Start () {
		anim = GetComponent<Animator>();
	}
	
	void FixedUpdate()
	{
		// presSol probes 0.6 below to drive the landing animation, and toucherSol probes 0.18
		// below to detect touching down.
		presSol = Physics2D.OverlapCircle(new Vector2(transform.position.x, transform.position.y -0.6f), rayonTouche ,Sol);
		toucherSol = Physics2D.OverlapCircle(new Vector2(transform.position.x, transform.position.y -0.18f), rayonTouche , Sol);
		NearFuel = Physics2D.OverlapCircle(new Vector2(transform.position.x, transform.position.y - 0.2f), rayonTouche, FuelStand);
		anim.SetBool("presol", presSol);
	}


	// Update is called once per frame
	void Update () {
		float moveX = Input.GetAxis("Horizontal");
		float moveY = Input.GetAxis("Vertical");

		anim.SetFloat("speedX",Mathf.Abs(moveX));
		anim.SetFloat("speedY",Mathf.Abs(moveY));

		if(moveX != 0 || moveY != 0)
		{
			if(Fuel > 0)
			{
				// Horizontal motion is blocked while touching ground, so the taxi must lift off to
				// move sideways.
				if(!toucherSol)
					transform.Translate(moveX * Speed  * Time.deltaTime, 0, 0);
				
				if(moveY > 0)
				{
					Rigidbody2D rb = GetComponent<Rigidbody2D>();
					rb.AddForce(new Vector2(0,Mathf.Abs(moveY)*Speed*2));	
				}
				Fuel -=0.01f;
			}
		}

		if(moveX > 0 && direction)
			ChangerDirection();
		if(moveX < 0 && !direction)
			ChangerDirection();

		// AuSol from the previous frame exempts landed contact from damage; life stops dropping
		// once it is at or below zero.
		if(GetComponent<PolygonCollider2D>().IsTouchingLayers() && !AuSol && TaxiLife > 0)
		{
			TaxiLife -= 0.1f;
			GetComponent<SpriteRenderer>().color = new Color(100,0,0);
		}
		else
			GetComponent<SpriteRenderer>().color = new Color(1,1,1);

		//Le taxi se reinitialise grâce à la station service!
		if(NearFuel && AuSol && Fuel < 100 && Money > 0)
		{
			Fuel += 0.3f; 
			Money -= 0.5f;
		}

		if(AuSol && Jobs.Count < MaxPassenger)
		{
			AddPassenger();
		}

		// Removing from the ArrayList during foreach would break the enumerator, so the loop stops
		// after one delivery per frame.
		foreach(Job j in Jobs)
		{
			j.Update(Time.deltaTime);
			if(j.IsArrived(new Rect(transform.position.x,transform.position.y,0.7f,0.53f)) && AuSol )
			{
				// Payout is 50 plus the remaining bonus seconds times the rate; for example, BTime
				// 4 and Bonus 3 give 62.
				Money += j.GetMoney();
				Destroy(j.Signal);
				Jobs.Remove(j);
				break;
			}
		}


		if(anim.GetCurrentAnimatorStateInfo(0).IsName("TaxiIdleDown") && toucherSol)
			AuSol = true;
		else
			AuSol = false;
	}

	void ChangerDirection()
	{
		direction = !direction;
		Vector3 tmp = transform.localScale;
		tmp.x *=-1;
		transform.localScale = tmp;
	}

	void OnGUI(){
		GUI.Label(new Rect(10,10,200,20),"Life : " + (int)TaxiLife + "%");
		GUI.Label(new Rect(10,25,200,20),"Fuel : " + (int)Fuel + "%");
		GUI.Label(new Rect(10,40,200,20),"Money : " + (int)Money +" €");
		GUI.Label(new Rect(10,55,200,25),"Passenger : " + Jobs.Count + " /" +MaxPassenger);
	}

	void AddPassenger(){

		GameObject[] passagers = GameObject.FindGameObjectsWithTag("Passanger");
		Rect mainPosition = new Rect(transform.position.x,transform.position.y,0.7f,0.53f), tmpPosition;
		foreach(GameObject p in passagers)
		{
			tmpPosition = new Rect(p.transform.position.x,p.transform.position.y,0.3f,0.8f);
			// Picks up at most one passenger per frame, the first clone whose box overlaps the taxi's;
			// the template stays for the spawner to clone.
			if(mainPosition.Overlaps(tmpPosition) && !p.GetComponent<PassengersScript>().Model)
			{
				Destroy(p.gameObject);
				Jobs.Add(CreateJob());
				break;
			}
		}
	}

	Job CreateJob(){
		Rect pos = new Rect(transform.position.x,transform.position.y,0.7f,0.53f), tmpPosition;
		GameObject dest, signal;
		do{
			// Redraws random buildings until one whose box does not overlap the taxi's, so the
			// destination differs from the pickup spot.
			dest = GameObject.FindGameObjectsWithTag("Building")[Random.Range(0,GameObject.FindGameObjectsWithTag("Building").Length)];
			tmpPosition = new Rect(dest.transform.position.x,dest.transform.position.y,0.3f,0.8f);
		}while(tmpPosition.Overlaps(pos));

		signal = (GameObject)Instantiate(GameObject.FindGameObjectWithTag("Signal"));
		signal.transform.position = new Vector3(dest.transform.position.x, dest.transform.position.y+1,3);
		signal.GetComponent<SpriteRenderer>().color = new Color(Random.value,Random.value,Random.value);

		// The bonus rate is 1 to 11 per second, and the bonus window is 5 to 20 seconds.
		return new Job(new Rect(dest.transform.position.x,dest.transform.position.y,0.3f,0.8f),Random.Range(1f,11f),Random.Range(5f,20f),signal);
	} 
}
