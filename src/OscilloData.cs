/*
 * Serializable save record holding settings, level progress, per-level scores and stars, purchase
 * flags and achievement verify flags.
 */
using System;

[Serializable]
public class OscilloData
{
	public int  currLevel;
	public bool soundEnabled;
	public bool musicEnabled;
	public int  maxLevelAchieved;

	public bool ads_removed;
	public bool unlocked_50_levels;
	public bool sampleIAPGiven;

	/// <summary>
	/// Scores are indexed by level - 1 for levels 1 to 100.
	/// </summary>
	public int[] scores = new int[100];
	public bool[] rewardsGivenAway = new bool[2];

	// Kept by GameManager.Save beside the fields above; stars, like scores, by level - 1.
	public int[] stars = new int[100];
	public bool[] smallStarsOpened = new bool[4];
	public bool[] largeStarsOpened = new bool[4];
	public int happyBubbleMonstersCountAch;
	public int[] happyBubbleMonstersCountAchVerify = new int[5];
	public int[] worldCompleteAchVerify = new int[4];
	public int[] stars75ListAchVerify = new int[4];
	public int[] spikyBeatenCountAchVerify = new int[1];
	public int[] happyMagicMonstersCountAchVerify = new int[1];

	/// <summary>
	/// Fields not set here keep C# defaults: flags start false, counts start at zero and arrays
	/// start zeroed. The score loop rewrites values that are already zero.
	/// </summary>
	public OscilloData()
	{
		currLevel = 1;
		soundEnabled = true;
		musicEnabled = true;
		maxLevelAchieved = 1;
		sampleIAPGiven = false;

		for (int i = 0; i < 100; i++) {
			scores [i] = 0;
		}

		rewardsGivenAway [0] = false;
		rewardsGivenAway [1] = false;
	}
}
