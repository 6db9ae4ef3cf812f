/*
 * Every static getter and setter goes through Instance, so the first call finds or creates the
 * manager and runs Init if nothing has done so yet. Init builds the lookup tables, lets a subclass
 * fill m_buckets in CreateBuckets, then has each bucket add its keys to the key-to-bucket map. A
 * bucket's JSON is parsed from PlayerPrefs on first use and then held in memory. Reads come from
 * that copy, and each write changes it and rewrites the bucket's whole string.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Core.Utils
{
    /// <summary>
    /// Keeps each bucket as one JSON object in PlayerPrefs under the bucket's key. Keys no bucket
    /// registers go to the default bucket; a sub-key is stored under key + subKey in the key's bucket.
    /// </summary>
    public class SaveDataManager : MonoSingleton<SaveDataManager>
    {
        protected List<BucketBase> m_buckets;

        private readonly BucketBase m_defaultBucket = new BucketBase();
        private Dictionary<string, BucketBase> m_keyBuckets;
        private Dictionary<string, JObject> m_bucketData;

        protected override void Init()
        {
            base.Init();
            m_buckets = new List<BucketBase>();
            m_keyBuckets = new Dictionary<string, BucketBase>();
            m_bucketData = new Dictionary<string, JObject>();

            // Buckets must exist before this loop maps their keys; a key that no bucket has added
            // by now goes to the default bucket.
            CreateBuckets();
            foreach (BucketBase bucket in m_buckets)
            {
                bucket.AddKeys(m_keyBuckets);
            }
        }

        protected virtual void CreateBuckets()
        {
        }

        private string GetBucketKey(string key)
        {
            BucketBase bucket;
            return (m_keyBuckets.TryGetValue(key, out bucket) ? bucket : m_defaultBucket).GetBucketKey();
        }

        private JObject GetBucketData(string bucketKey)
        {
            JObject data;
            if (!m_bucketData.TryGetValue(bucketKey, out data))
            {
                // A bucket with nothing saved parses as an empty object, so every read from it
                // returns the caller's default.
                data = JObject.Parse(PlayerPrefs.GetString(bucketKey, "{}"));
                m_bucketData[bucketKey] = data;
            }
            return data;
        }

        private static JToken GetValue(string key, string subKey)
        {
            SaveDataManager manager = Instance;
            // The property name is key plus subKey, and a null subKey adds nothing.
            // GetInt("COINS", "blue") reads "COINSblue", while GetInt("COINS", 5) reads "COINS"
            // and gives 5 if that property is absent, since the JObject indexer returns null for a
            // missing property.
            return manager.GetBucketData(manager.GetBucketKey(key))[key + subKey];
        }

        private static void SetValue(string key, string subKey, JToken value)
        {
            SaveDataManager manager = Instance;
            string bucketKey = manager.GetBucketKey(key);
            JObject data = manager.GetBucketData(bucketKey);
            data[key + subKey] = value;
            // The whole bucket is serialised compactly on every set, so changing one value
            // rewrites all of that bucket's keys.
            PlayerPrefs.SetString(bucketKey, data.ToString(Formatting.None));
        }

        #region Get / Set

        public static int GetInt(string key, int defaultValue)
        {
            return GetInt(key, null, defaultValue);
        }

        /// <summary>
        /// Two string arguments land here with a default of 0, e.g. GetInt(key, subKey).
        /// </summary>
        public static int GetInt(string key, string subKey, int defaultValue = 0)
        {
            JToken value = GetValue(key, subKey);
            // A stored value that the explicit int cast cannot convert throws instead of returning
            // the default.
            return value != null ? (int)value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            SetValue(key, null, value);
        }

        public static void SetInt(string key, string subKey, int value)
        {
            SetValue(key, subKey, value);
        }

        public static bool GetBool(string key, bool defaultValue)
        {
            return GetBool(key, null, defaultValue);
        }

        public static bool GetBool(string key, string subKey, bool defaultValue)
        {
            JToken value = GetValue(key, subKey);
            return value != null ? (bool)value : defaultValue;
        }

        public static void SetBool(string key, bool value)
        {
            SetValue(key, null, value);
        }

        public static void SetBool(string key, string subKey, bool value)
        {
            SetValue(key, subKey, value);
        }

        public static string GetString(string key, string defaultValue)
        {
            JToken value = GetValue(key, null);
            return value != null ? (string)value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            SetValue(key, null, value);
        }

        public static long GetLong(string key, long defaultValue)
        {
            JToken value = GetValue(key, null);
            return value != null ? (long)value : defaultValue;
        }

        public static void SetLong(string key, long value)
        {
            SetValue(key, null, value);
        }

        #endregion
    }
}
