/*
 * Checks a Job's fare, 74 with bonus time left and 50 once ten seconds have run BTime down to
 * zero, and arrival near and far.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests {

	[Fact]
	public void FareCountsTheBonusSecondsLeftDownToZero() {
		Job job = new Job(new Rect(0, 0, 0.3f, 0.8f), 3, 8, null);
		Assert.Equal(74, job.GetMoney());
		job.Update(10);
		Assert.Equal(0, job.BTime);
		Assert.Equal(50, job.GetMoney());
		Assert.True(job.IsArrived(new Rect(-0.5f, -0.3f, 0.7f, 0.53f)));
		Assert.False(job.IsArrived(new Rect(4, -0.3f, 0.7f, 0.53f)));
	}
}
