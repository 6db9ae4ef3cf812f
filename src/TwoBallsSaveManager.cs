using Evrario.Utils;

public class TwoBallsSaveManager : EvrarioSaveDataManager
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

        // Adds the progress bucket to the base buckets, so progress is saved with the others.
        m_buckets.Add(new BucketProgress());
    }
}
