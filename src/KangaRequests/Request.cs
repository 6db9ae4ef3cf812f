/*
 * Describes a request: method, endpoint, whether to cache to disk, cache search criteria, and data
 * whose args start as an empty JSON object.
 */
namespace KangaRequests
{
    public class Request
    {
        public string method;
        public string endpoint;
        public bool cacheToDisk;
        public CacheSearchCriteria hitCacheSearch;
        public CacheSearchCriteria[] helperCacheSearch;
        public RequestData requestData = new RequestData();
    }
}
