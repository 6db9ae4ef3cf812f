/*
 * Empty MonoBehaviour type that BaseServer's constructor takes.
 */
using UnityEngine;

namespace Kanga
{
    public class RequestBaseBehaviour : MonoBehaviour
    {
    }
}
