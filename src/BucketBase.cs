using System.Collections.Generic;

/// <summary>
/// A group of save keys stored together. The base bucket is the default one for unregistered keys.
/// </summary>
public class BucketBase
{
    public virtual void AddKeys(Dictionary<string, BucketBase> keyBucketDict)
    {
    }

    public virtual string GetBucketKey()
    {
        return "BUCKET_DEFAULT";
    }
}
