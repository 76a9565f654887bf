/*
 * Holds one judge entry's title, bonus rate, time range and fever point, set once in the
 * constructor and read-only elsewhere through private setters.
 */
using UnityEngine;

public class JudgeData
{

	public string judgeTitle { get; private set; }
	public int bonusRate { get; private set; }
	public float judgeTimeMin { get; private set; }
	public float judgeTimeMax { get; private set; }
	public int feverPoint { get; private set; }

	/// <summary>
	/// Arguments are stored as given, without checks.
	/// </summary>
	public JudgeData(
	string judgeTitle,
	int bonusRate,
	float judgeTimeMin,
	float judgeTimeMax,
	int feverPoint
	)
	{
		this.judgeTitle = judgeTitle;
		this.bonusRate = bonusRate;
		this.judgeTimeMin = judgeTimeMin;
		this.judgeTimeMax = judgeTimeMax;
		this.feverPoint = feverPoint;
	}
}
