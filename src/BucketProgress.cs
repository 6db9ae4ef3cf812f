/*
 * Names the progress save keys, such as score, level, days played and skin trial state, and maps
 * each key to this bucket in the shared dictionary after the base registration.
 */
using System.Collections.Generic;

public class BucketProgress : BucketBase {
	private  const string BUCKET_KEY = "BUCKET_PROGRESS";
	public const string NUMBER_OF_ONE_LAST_CHANCE_USED = "NUMBER_OF_ONE_LAST_CHANCE_USED";
	public const string HIGH_SCORE = "HIGH_SCORE";
	public const string COMPLETED_FIRST_PLAY_FTUE = "COMPLETED_FIRST_PLAY_FTUE";
	public const string CURRENT_LEVEL = "CURRENT_LEVEL";
	public const string SCORE = "SCORE";
	public const string USED_THEMES = "USED_THEMES";
	public const string FREE_TRIAL_SKIN = "FREE_TRIAL_SKIN";
	public const string PREVIOUS_SKIN_BEFORE_TRIAL = "PREVIOUS_SKIN_BEFORE_TRIAL";
	public const string LAST_DAY_PLAYED = "LAST_DAY_PLAYED";
	public const string NUMBER_OF_DAYS_PLAYED = "NUMBER_OF_DAYS_PLAYED";
	public const string HAS_USED_SHIELD_BEFORE = "HAS_USED_SHIELD_BEFORE";
	public const string CHALLENGES_COMPLETED = "CHALLENGES_COMPLETED";

	/// <summary>
	/// Every constant declared above is added exactly once. Dictionary.Add throws ArgumentException
	/// if another bucket has already registered the same key string, so new keys must be unique
	/// across all buckets. A new key also needs its own Add line here, because a constant that is
	/// not added never maps to this bucket.
	/// </summary>
	public override void AddKeys(Dictionary<string, BucketBase> keyBucketDict)
	{
		base.AddKeys (keyBucketDict);
		keyBucketDict.Add (NUMBER_OF_ONE_LAST_CHANCE_USED, this);
		keyBucketDict.Add (HIGH_SCORE, this);
		keyBucketDict.Add (SCORE, this);
		keyBucketDict.Add (COMPLETED_FIRST_PLAY_FTUE, this);
		keyBucketDict.Add (CURRENT_LEVEL, this);
		keyBucketDict.Add (USED_THEMES, this);
		keyBucketDict.Add (LAST_DAY_PLAYED, this);
		keyBucketDict.Add (NUMBER_OF_DAYS_PLAYED, this);
		keyBucketDict.Add (CHALLENGES_COMPLETED, this);
		keyBucketDict.Add (FREE_TRIAL_SKIN, this);
		keyBucketDict.Add (PREVIOUS_SKIN_BEFORE_TRIAL, this);
		keyBucketDict.Add (HAS_USED_SHIELD_BEFORE, this);
	}

	public override string GetBucketKey()
	{
		return BUCKET_KEY;
	}
}
