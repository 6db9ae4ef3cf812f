/*
 * Names the gameplay-flag save keys and registers each of them in the shared key-to-bucket
 * dictionary, so that lookups on these keys resolve to this bucket. Dictionary.Add throws on a
 * duplicate key, so every key must be unique across all registered buckets.
 */
using System.Collections.Generic;

public class BucketGameplay : BucketBase {
	private  const string BUCKET_KEY = "BUCKET_GAMEPLAY";
	public  const string NEW_COMPLETED_MISSIONS_COUNT = "NEW_COMPLETED_MISSIONS_COUNT";
	public  const string NEW_COMPLETED_MISSIONS = "NEW_COMPLETED_MISSIONS";
	public const string FTUE_COMPLETE = "FTUE_COMPLETE";
	public const string NEW_NOTIFICATION_SEEN = "NEW_NOTIFICATION_SEEN";

	public override void AddKeys(Dictionary<string, BucketBase> keyBucketDict)
	{
		base.AddKeys (keyBucketDict);
		keyBucketDict.Add (NEW_COMPLETED_MISSIONS, this);
		keyBucketDict.Add (NEW_COMPLETED_MISSIONS_COUNT, this);
		keyBucketDict.Add (FTUE_COMPLETE, this);
		keyBucketDict.Add (NEW_NOTIFICATION_SEEN, this);
	}

	public override string GetBucketKey()
	{
		return BUCKET_KEY;
	}
}
