/*
 * Holds inspector references to four icon images, a diamond and green, blue and red bars, with no
 * behaviour of its own.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Behaviours
{
    public class AmbienteBehaviourScript : GameBehaviourScript
    {
        [Header("Icones")]
        [SerializeField]Image diamante;
        [SerializeField]Image bar_verde;
        [SerializeField]Image bar_azul;
        [SerializeField]Image bar_vermelho;
    }
}
