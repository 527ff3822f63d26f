using System;
using UnityEngine;

namespace Basicos
{
    /// <summary>
    /// A card of the double-up deck: its value, 2 to 14 (the ace highest), and its face.
    /// </summary>
    [Serializable]
    public class Carta
    {
        [SerializeField] private int _valor;
        [SerializeField] private Sprite _sprite;

        public int Valor
        {
            get { return _valor; }
            set { _valor = value; }
        }

        public Sprite Sprite
        {
            get { return _sprite; }
            set { _sprite = value; }
        }
    }
}
