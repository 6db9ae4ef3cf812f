/*
 * ScriptableObject with no fields of its own, usable as a Unity asset.
 */
using UnityEngine;

namespace Core.GDPR
{
    public class GDPRData : ScriptableObject
    {
    }
}
