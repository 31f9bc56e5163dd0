/*
 * Tracks a level's coins, its star rating and its countdown clock. Start formats the time goal as
 * m:ss. Update recomputes the remaining time from the time since level load, awards one to three
 * stars against coinGoals, and reloads the level when time runs out.
 */
using UnityEngine;

public class Score : MonoBehaviour
{
	#region public property

	public int coinSum;
	public int timeGoal;
	private string timeGoalString;
	public int collectedCoins;
	public int[] coinGoals;
	
	
	private int star;

	private float timeleft;

	public float TimeLeft
	{
		get
		{
			return timeleft;
		}
		set
		{
			timeleft = value;
		}
	}

	public int Star
	{
		get
		{
			return star;
		}
	}
	
	#endregion

	// Use this for initialization
	void Start ()
	{
		timeleft = timeGoal - (int)Time.timeSinceLevelLoad;

		int timeGoalMinutes = Mathf.FloorToInt(timeGoal / 60.0f);
		int timeGoalSeconds = Mathf.FloorToInt(timeGoal - timeGoalMinutes * 60);

		timeGoalString = string.Format("{0:0}:{1:00}", timeGoalMinutes, timeGoalSeconds);
	}

	public string GetTimeGoal()
	{
		return timeGoalString;
	}

	public string GetRemainingTime()
	{
		// For example, 75 seconds gives 1 minute and 15 seconds, shown as 1:15.
		int timeLeftMinutes = Mathf.FloorToInt(timeleft / 60.0f);
		int timeLeftSeconds = Mathf.FloorToInt(timeleft  - timeLeftMinutes * 60);

		return string.Format("{0:0}:{1:00}", timeLeftMinutes, timeLeftSeconds);
	}


	// Update is called once per frame
	void Update () 
	{

		if(Time.timeSinceLevelLoad > 2.0f)
		{
			// The clock holds at timeGoal for the first few seconds, and two seconds are then
			// added back. For example, timeGoal 120 at 10.5 s gives 120 - 10 + 2 = 112.
			timeleft = timeGoal - (int)Time.timeSinceLevelLoad + 2;
		}

		// coinGoals needs at least three entries, in rising order. The checks run from the lowest
		// goal up, so the highest goal reached sets the star count.
		if(collectedCoins >= coinGoals[0])
		{
			star = 1;
		}
		if(collectedCoins >= coinGoals[1])
		{
			star = 2;
		}
		if(collectedCoins >= coinGoals[2])
		{
			star = 3;
		}
		// check if the time has run out; it will reset the level
		if(timeleft < 0.0f)
		{
			Application.LoadLevel(Application.loadedLevel);
		}
	}
	
	public void CoinCollected(uint amount)
	{
		collectedCoins += (int)amount;
	}
}
