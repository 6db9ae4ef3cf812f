/*
 * Wraps a list of server objects; GetObjects returns a new list of those of the requested type,
 * skipping nulls and other types.
 */
using System.Collections.Generic;
using System.Linq;

namespace Kanga
{
    public class ResponseObjectHandler
    {
        private List<ServerObjectBase> m_objects;

        public ResponseObjectHandler(List<ServerObjectBase> objects)
        {
            m_objects = objects;
        }

        public List<T> GetObjects<T>() where T : ServerObjectBase
        {
            return m_objects.OfType<T>().ToList();
        }
    }
}
