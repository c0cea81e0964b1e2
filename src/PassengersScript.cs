/*
 * Drives a passenger sprite that randomly switches every 3 to 10 seconds between waiting, walking
 * and calling, and turns back at ledges found by ground probes. Clones with Model false count down
 * WaitTime and destroy themselves. The template's timers never run, so it stays in its starting
 * Wait state.
 */
using UnityEngine;

public class PassengersScript : MonoBehaviour {
	enum Etat {Wait, Walk, Call}
	public bool Model;
	public LayerMask Sol;
	Animator anim;
	bool direction = true;
	public bool rightOk, leftOk;
	float Speed = 0.2f;
	float StateChangeTime;
	public float WaitTime = 120;
	
	Etat State;

	// Use this for initialization
	void Start () {
		anim = GetComponent<Animator>();
		State = Etat.Wait;
		StateChangeTime = Random.Range(2f,10f);		
	}
	
	// Update is called once per frame
	void Update () {
		if(!Model)
	    {
			StateChangeTime-= Time.deltaTime;
			WaitTime -= Time.deltaTime;
			if(WaitTime <= 0)
				Destroy(this.gameObject);

		}
			

		if(State == Etat.Walk)
		{
			anim.SetFloat("Speed",Speed);
			if(direction)
				transform.Translate(Speed * Time.deltaTime, 0, 0);

			if(!direction)
				transform.Translate(-Speed * Time.deltaTime, 0, 0);

			// The walker turns back at a ledge.
			if(direction && !rightOk)
				ChangerDirection();

			if(!direction && !leftOk)
				ChangerDirection();
		}
		else
		{
			anim.SetFloat("Speed",0);
		}

		if(State == Etat.Call)
		{
			anim.SetBool("Call",true);
		}
		else
		{
			anim.SetBool("Call",false);
		}

		if(StateChangeTime <= 0)
		{
			// Integer Random.Range excludes 3, so each of the three states has an equal chance.
			int etat = Random.Range(0,3);
			if(etat == 0)
				State = Etat.Wait;
			else if(etat == 1)
				State = Etat.Walk;
			else if(etat == 2)
				State = Etat.Call;
			StateChangeTime = Random.Range(3f,10f);
 		}			

	}

	void FixedUpdate()
	{
		// Small circles 0.1 units either side of the feet, 0.45 below centre, report whether Sol
		// ground lies ahead; Update reads them to turn.
		leftOk = Physics2D.OverlapCircle(new Vector2(transform.position.x - 0.1f, transform.position.y -0.45f),0.01f,Sol);
		rightOk = Physics2D.OverlapCircle(new Vector2( transform.position.x + 0.1f, transform.position.y -0.45f), 0.01f,Sol);		
	}

	void ChangerDirection()
	{
		direction = !direction;
		Vector3 tmp = transform.localScale;
		tmp.x *=-1;
		transform.localScale = tmp;
	}

	void OnDestroy()
	{
		Destroy(this);
	}


}
