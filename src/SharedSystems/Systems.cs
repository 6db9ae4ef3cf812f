/*
 * Declares the SharedSystems.Systems enumeration, which has no named members.
 */
namespace SharedSystems
{
    public enum Systems
    {
    }
}
