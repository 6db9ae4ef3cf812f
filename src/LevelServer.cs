/*
 * Fetches level data through LevelRequest and hands the outcome to a caller-supplied delegate.
 * GetLevels builds request options and cache search criteria, and its fail, success and cache
 * callbacks each forward to the delegate, with cached results reported through the same success
 * method as server responses.
 */
using System.Collections;
using UnityEngine;
using KangaRequests;
using Kanga;
using Core.Utils;
using TwoBallsRequest;
using TwoBallsServerObject;

public class LevelServer : BaseServer {	
    private IDelegate m_delegate;
    public interface IDelegate {
        void GetLevelsSuccess(ResponseObjectHandler objHandler);
        void GetLevelsFail(Hashtable error);
    }

    /// <summary>
    /// The delegate is also passed to the base as a RequestBaseBehaviour; if it is not one, the
    /// as-cast gives the base null.
    /// </summary>
    public LevelServer(LevelServer.IDelegate myDelegate):base(myDelegate as RequestBaseBehaviour) {
		this.m_delegate = myDelegate;
    }

    public void GetLevels() {				
		BaseOptions options = new BaseOptions();
		options.cacheTimeOut = 5000;
		options.requestGroupId = GetRequestGroup();

		CacheSearchCriteria criteria = new CacheSearchCriteria();
		criteria.type = typeof(TwoBallsServerObject.Level);

		// LevelOrder objects are searched as sub-criteria alongside the Level objects.
		CacheSearchCriteria subCriteria = new CacheSearchCriteria();
		subCriteria.type = typeof(KangaObjects.LevelOrder);

		LevelRequest.GetLevels(options, criteria, new CacheSearchCriteria[] { subCriteria }, GetLevelsFailedCallback, GetLevelsSuccessCallback, CacheCallBack);
    }
    public void GetLevelsSuccessCallback(ResponseObjectHandler objHandler) {
		m_delegate.GetLevelsSuccess(objHandler);
    }

    public void GetLevelsFailedCallback(Hashtable error) {
		m_delegate.GetLevelsFail(error);
    }

	/// <summary>
	/// Cached results go to GetLevelsSuccess, so the delegate cannot tell them from a server
	/// response.
	/// </summary>
	public void CacheCallBack(ResponseObjectHandler objHandler) {
		m_delegate.GetLevelsSuccess (objHandler);
	}
}
