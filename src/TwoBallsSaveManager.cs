using Kanga.Utils;

public class TwoBallsSaveManager : KangaSaveDataManager
{
	public static TwoBallsSaveManager Instance
	{
		get
		{
			return GetTypedInstance<TwoBallsSaveManager>();
		}
	}
	
	protected override void CreateBuckets()
    {
        base.CreateBuckets();

        // Adds the gameplay and progress buckets to the base buckets, so they are saved with the others.
        m_buckets.Add(new BucketGameplay());
        m_buckets.Add(new BucketProgress());
    }
}
