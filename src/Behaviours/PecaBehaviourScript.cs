/*
 * Builds a Peca from the sprite, type and family set in the inspector when the object starts.
 */
using UnityEngine;
using Behaviours;
using Basicos;

namespace Behaviours
{
    public class PecaBehaviourScript : GameBehaviourScript
    {

        public Sprite sprite;
        public Tipo tipo;
        public Familia familia;

        Peca peca;

        void Start()
        {
            peca = new Peca(sprite, tipo, familia);
        }
    }
}
