using UnityEngine;

namespace Behaviours
{
    /// <summary>
    /// The MonoBehaviour the game's scripts derive from.
    /// </summary>
    public class GameBehaviourScript : MonoBehaviour
    {
    }
}
