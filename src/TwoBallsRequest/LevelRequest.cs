/*
 * Builds a GET request for the levels endpoint, cached to disk, and carries the given cache search
 * criteria. It lets the options write their arguments into the request. It queues the request on
 * the game's server with the options' group id and cache timeout, passing the three callbacks
 * through unchanged.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using Kanga;
using KangaRequests;

namespace TwoBallsRequest
{
    public static class LevelRequest
	{
		public static void GetLevels
		(
			BaseOptions options,
			CacheSearchCriteria cacheSearch,
			CacheSearchCriteria[] helperCacheSearch,
			Action<Hashtable> errorCallback,
			Action<ResponseObjectHandler> successCallback,
			Action<ResponseObjectHandler> cacheCallback
        )
        {
			Request req = new Request { method = "GET", endpoint = "twoballs/levels", cacheToDisk = true, hitCacheSearch = cacheSearch, helperCacheSearch = helperCacheSearch };
			options.UpdateArgs(req.requestData.args);

			string groupId = options.requestGroupId;
			TwoBallsServer.Instance.QueueRequest (req, groupId, errorCallback, successCallback, cacheCallback, options.cacheTimeOut);
		}
	}
}
