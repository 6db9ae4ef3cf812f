/*
 * Holds the request arguments as a JSON object, empty when created.
 */
using Newtonsoft.Json.Linq;

namespace KangaRequests
{
    public class RequestData
    {
        public JObject args = new JObject();
    }
}
