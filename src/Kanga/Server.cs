/*
 * Logs in during Init and keeps every document it receives in one list, each with the object built
 * from it and the realtime it arrived. Subclasses register types and supply auth details through
 * virtual hooks that Init calls before login. QueueRequest can answer twice, first from cache and
 * then from the live call, and all its callbacks run before it returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core.Utils;
using KangaObjects;
using KangaRequests;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Kanga
{
    public class Server : MonoSingleton<Server>
    {
        private class Entry
        {
            public JObject json;
            public ServerObjectBase serverObject;
            public float time;
        }

        private List<Entry> m_entries = new List<Entry>();
        private AuthDetails m_authDetails;

        protected AuthDetails AuthDetails
        {
            get { return m_authDetails; }
        }

        protected override void Init()
        {
            base.Init();
            // Registration comes before login so the login documents can be built into typed
            // objects.
            RegisterServerObjects();
            NewAuthPlayer();

            bool updateRequired;
            Keep(GameServer.Login(m_authDetails.authGameId, Application.version, out updateRequired));

            // The update hook runs only when login asks for an update and a subclass makes
            // IsProjectVersion return true.
            if (updateRequired && IsProjectVersion())
            {
                ProcessUpdateAvailable();
            }
        }

        protected virtual bool IsProjectVersion()
        {
            return false;
        }

        public virtual void RegisterServerObjects()
        {
            ServerObjectFactory.RegisterType<LevelOrder>("level_order");
            ServerObjectFactory.RegisterType<Product>("product");
            ServerObjectFactory.RegisterType<InventoryItem>("inventory_item");
        }

        protected virtual void NewAuthPlayer()
        {
            m_authDetails = new AuthDetails { authGameId = "kanga" };
        }

        protected virtual void ProcessUpdateAvailable()
        {
        }

        public List<JObject> GetDocuments(string type)
        {
            // A document lacking a type field gives null here, so it never matches a non-null
            // type.
            return m_entries.Where(e => (string)e.json["type"] == type).Select(e => e.json).ToList();
        }

        public List<T> GetObjects<T>() where T : ServerObjectBase
        {
            return m_entries.Select(e => e.serverObject).OfType<T>().ToList();
        }

        public void QueueRequest(Request request, string requestGroupId, Action<Hashtable> errorCallback, Action<ResponseObjectHandler> successCallback, Action<ResponseObjectHandler> cacheCallback, int cacheTimeOut)
        {
            // The helper searches run, and cacheCallback fires, only when the main search found
            // something; the request below is sent either way.
            List<ServerObjectBase> cached = FindCached(request.hitCacheSearch, cacheTimeOut);
            if (cached.Count > 0)
            {
                foreach (CacheSearchCriteria criteria in request.helperCacheSearch)
                {
                    cached.AddRange(FindCached(criteria, cacheTimeOut));
                }
                cacheCallback(new ResponseObjectHandler(cached));
            }

            List<JObject> documents = GameServer.Request(request.method, request.endpoint, request.requestData.args);
            if (documents == null)
            {
                // On failure nothing is stored and successCallback is not called; the hashtable
                // carries the endpoint and group id.
                errorCallback(new Hashtable { { "endpoint", request.endpoint }, { "group", requestGroupId } });
                return;
            }
            successCallback(new ResponseObjectHandler(Keep(documents)));
        }

        private List<ServerObjectBase> FindCached(CacheSearchCriteria criteria, int cacheTimeOut)
        {
            float now = Time.realtimeSinceStartup;
            // Age is compared in milliseconds on the realtime clock, which ignores time scale.
            // With a 5000 timeout, an entry kept 3.2 s ago gives 3200 and hits, while one kept 6 s
            // ago misses. Entries without an object never match.
            return m_entries.Where(e => criteria.type.IsInstanceOfType(e.serverObject) && (now - e.time) * 1000f < cacheTimeOut).Select(e => e.serverObject).ToList();
        }

        private List<ServerObjectBase> Keep(List<JObject> documents)
        {
            List<ServerObjectBase> built = new List<ServerObjectBase>();
            foreach (JObject json in documents)
            {
                Entry entry = new Entry { json = json, serverObject = ServerObjectFactory.Create((string)json["type"], json), time = Time.realtimeSinceStartup };
                // Keeps one entry per id: a newer copy replaces the old one and goes to the end of
                // the list. An entry whose type built no object stays for GetDocuments but is left
                // out of the returned list.
                m_entries.RemoveAll(e => (string)e.json["id"] == (string)json["id"]);
                m_entries.Add(entry);
                if (entry.serverObject != null)
                {
                    built.Add(entry.serverObject);
                }
            }
            return built;
        }
    }
}
