/*
 * Holds a Type used as a cache search criterion for requests.
 */
using System;

namespace KangaRequests
{
    public class CacheSearchCriteria
    {
        public Type type;
    }
}
