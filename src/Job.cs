using UnityEngine;

public class Job {
	
		public Rect Position;
		public float Bonus;	
		public float BTime; 
		public float Price;
		public GameObject Signal;
		// Use this for initialization

		public Job(Rect Position,float Bonus, float BTime, GameObject signal)
		{
			this.Position = Position;
			this.Bonus = Bonus;
			this.BTime = BTime;
						Signal = signal;
			Price = 50;
		}
		public void Update(float time)
		{
			// Stops counting at zero, so the bonus shrinks to nothing but the base price stays.
			if(BTime > 0)
				BTime -= time;
			if(BTime < 0)
				BTime = 0;


		}

		public bool IsArrived(Rect pos)
		{
			if(pos.Overlaps(Position))
				return true;

		return false;
	
		}

		public float GetMoney()
		{
			// Base fare 50 plus seconds left times rate, e.g. 8 s left at 3 gives 74.
			return Price + (BTime * Bonus);
		}
		}
