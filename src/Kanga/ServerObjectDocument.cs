/*
 * Base for server documents that maps the "id" and "type" keys; subclasses keep them by calling
 * base.AddMappings.
 */
namespace Kanga
{
    public class ServerObjectDocument : ServerObjectBase
    {
        public string id;
        public string type;

        protected override void AddMappings()
        {
            AddMapping("id", () => id);
            AddMapping("type", () => type);
        }
    }
}
