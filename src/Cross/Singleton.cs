using UnityEngine;

namespace Cross
{
    /// <summary>
    /// Base of the components that the game keeps one of.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
    }
}
