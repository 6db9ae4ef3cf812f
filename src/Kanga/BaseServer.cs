/*
 * Uses the runtime class name as the request group, so each subclass reports its own name, not
 * BaseServer.
 */
namespace Kanga
{
    public class BaseServer
    {
        private string m_requestGroup;

        public BaseServer(RequestBaseBehaviour requestBehaviour)
        {
            m_requestGroup = GetType().Name;
        }

        protected string GetRequestGroup()
        {
            return m_requestGroup;
        }
    }
}
