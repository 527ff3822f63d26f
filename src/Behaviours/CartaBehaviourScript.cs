/*
 * Drives one card in the UI by flipping it between face-down and face-up and by showing or hiding
 * a selector object when it is selected. Turning it face up plays a three-frame animation and then
 * shows the sprite of its assigned Carta. The turn frames are loaded once and shared by every
 * card, and the Carta must be set before the card is turned face up.
 */
using Basicos;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Behaviours
{
    public class CartaBehaviourScript : GameBehaviourScript
    {

        [SerializeField]
        Text _indicador;
        internal string TextoIndicador
        {
            set
            {
                _indicador.text = value;
            }
        }

        [SerializeField]
        GameObject _seletor;
        internal GameObject Seletor
        {
            get
            {
                return _seletor;
            }
        }

        Carta _carta;
        internal Carta Carta
        {
            get
            {
                return _carta;
            }
            set
            {
                _carta = value;
            }
        }

        /// <summary>
        /// Shared by all instances, and frames[0] is also the face-down image.
        /// </summary>
        static Sprite[] frames;
        Image imagem;


        internal bool EstaVirada
        {
            get; private set;
        }
        internal bool EstaSelecionada
        {
            get; set;
        }

        void Awake()
        {
            // Only the first card to wake loads the frames, and later ones reuse them.
            if(frames == null)
            {
                LoadFrames();
            }
            imagem = GetComponent<Image>();
        }

        public void Virar()
        {
            // Each call toggles the state, so two calls return the card to face-down.
            EstaVirada = !EstaVirada;
            if (EstaVirada)
            {
                StartCoroutine(Vira());
            }
            else
            {
                if (_indicador != null)
                {
                    TextoIndicador = string.Empty;
                }
                _seletor.gameObject.SetActive(false);
                imagem.sprite = frames[0];
            }
        }
        /// <summary>
        /// With three frames 0.05 seconds apart, the face appears about 0.15 seconds after the turn
        /// starts.
        /// </summary>
        IEnumerator Vira()
        {
            for (int i = 0; i < frames.Length; i++)
            {
                imagem.sprite = frames[i];
                yield return new WaitForSeconds(0.05f);
            }
            imagem.sprite = _carta.Sprite;
        }

        internal void Selecionar(bool estaSelecionado = true)
        {
            EstaSelecionada = estaSelecionado;
            _seletor.SetActive(estaSelecionado);
        }

        void LoadFrames()
        {
            frames = new Sprite[3];
            frames[0] = Resources.Load<Sprite>("Sprites/Dobra/Ani_carta/carta_virada");
            frames[1] = Resources.Load<Sprite>("Sprites/Dobra/Ani_carta/carta_virada_2");
            frames[2] = Resources.Load<Sprite>("Sprites/Dobra/Ani_carta/carta_virada_3");
        }
    }
}
