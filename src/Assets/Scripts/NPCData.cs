/*
 * Bundles the values of one NPC trainer entry, from its name and timing floats to board rates,
 * score, fever requirement and coin reward, all passed in once through the constructor. The
 * private setters leave every property read-only to other classes, so an instance does not change
 * after construction.
 */
using UnityEngine;

public class NPCData
{
	public string trainerName { get; private set; }
	public int round { get; private set; }
	public int clearCount { get; private set; }
	public float waitTime { get; private set; }
	public float readyTime { get; private set; }
	public int crashBoardRate { get; private set; }
	public int crash2BoardRate { get; private set; }
	public int mixRate { get; private set; }
	public int score { get; private set; }
	public int needFeverPoint { get; private set; }
	public int rewardCoin { get; private set; }

	/// <summary>
	/// Each argument is copied straight into its property, with no range checks or defaults.
	/// </summary>
	public NPCData(
	string trainerName,
	int round,
	int clearCount,
	float waitTime,
	float readyTime,
	int crashBoardRate,
	int crash2BoardRate,
	int mixRate,
	int score,
	int needFeverPoint,
	int rewardCoin
		)
	{
		this.trainerName = trainerName;
		this.round = round;
		this.clearCount = clearCount;
		this.waitTime = waitTime;
		this.readyTime = readyTime;
		this.crashBoardRate = crashBoardRate;
		this.crash2BoardRate = crash2BoardRate;
		this.mixRate = mixRate;
		this.score = score;
		this.needFeverPoint = needFeverPoint;
		this.rewardCoin = rewardCoin;

	}

}
