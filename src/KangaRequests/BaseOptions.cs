/*
 * Request options whose UpdateArgs writes cacheTimeOut and requestGroupId into a JSON args object,
 * replacing any values already under those keys.
 */
using Newtonsoft.Json.Linq;

namespace KangaRequests
{
    public class BaseOptions
    {
        public int cacheTimeOut;
        public string requestGroupId;

        public void UpdateArgs(JObject args)
        {
            args["cacheTimeOut"] = cacheTimeOut;
            args["requestGroupId"] = requestGroupId;
        }
    }
}
