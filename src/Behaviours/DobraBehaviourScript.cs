/*
 * Runs a double-or-nothing card round. The deck is shuffled, one row is dealt face up and another
 * face down, and the player picks a hidden card and bets that it is bigger or smaller than the
 * current face-up card. A right guess doubles the pot, while a wrong one zeroes it and reveals the
 * rest. Iniciar must run first to reset the cursors and deal, after which Selecionar, EhMaior and
 * EhMenor act on those shared cursors, and events plus a static callback report the outcome.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Basicos;
using UnityEngine;
using UnityEngine.UI;

namespace Behaviours
{
    public class DobraBehaviourScript : UIController
    {
        [Header("Baralho")]
        [SerializeField]
        Carta[] _baralho;

        /// <summary>
        /// Working copy of the shuffled deck, from which cards are removed as they are dealt to the
        /// top row or picked for the facilitator.
        /// </summary>
        List<Carta> _baralhoInicial = new List<Carta>();

        [Header("Repositorio das cartas")]
        [SerializeField]
        CartaBehaviourScript[] top;
        [SerializeField]
        CartaBehaviourScript[] bot;

        internal event Action QuandoAcertar;
        internal event Action QuandoErrar;
        internal event Action QuandoAcabar;
        
        /// <summary>
        /// Static callback that receives true on a right guess at the fifth top card and false as
        /// soon as a guess is wrong.
        /// </summary>
        public static Action<bool> QuandoFinalizarDobra;

        [SerializeField]
        Text dobraInformationText;
        [SerializeField]
        Text bolsaText;

        int _bolsa;
        internal int Bolsa
        {
            get
            {
                return _bolsa;
            }
            private set
            {
                // Pads to two digits, so a pot of 7 shows as 07.
                bolsaText.text = $"{value.ToString().PadLeft(2,'0')}";
                _bolsa = value;
            }
        }

        /// <summary>
        /// Starts at -1 after Resetar, so the first Proximo lands on 0, and the same holds for
        /// _cursorSelecao with the first Selecionar.
        /// </summary>
        int _cursor;
        int _cursorSelecao;
        /// <summary>
        /// Bot card whose BIG or SMALL label is cleared when the next top card comes up.
        /// </summary>
        int _ultimoSelecionado;

        static DobraBehaviourScript instancia;
        public static DobraBehaviourScript Instancia
        {
            get
            {
                return instancia;
            }
        }
        void Awake()
        {
            if (instancia == null)
            {
                instancia = this;
            }
            else
            {
                Destroy(this);
            }
        }

        private void Start()
        {
            dobraInformationText.text = "SELECT  A  CARD  <color=white>(USE <SELECT> BUTTON)</color>  AND  CHOOSE BIGGER  OR  SMALLER  THAN  NUMBER  CARD <color=white>(“ACE” HIGHEST)</color>";
        }

        internal void Resetar()
        {
            _cursor = -1;
            _cursorSelecao = -1;
        }

        internal void Iniciar(int bolsa, IFacilitador facilitador = null)
        {
            // Order matters here: the cursors reset before dealing, Preencher needs the freshly
            // shuffled list, and Selecionar and Proximo then move both cursors from -1 to 0.
            this.facilitador = facilitador;
            bolsaText.text = $"{bolsa.ToString().PadLeft(2, '0')}";
            _bolsa = bolsa;
            Resetar();
            MisturarBaralho();
            Preencher();
            Selecionar();
            Proximo();

            Debug.Log("#### Iniciado ####");

            // Only the top row turns face up, and the bot row stays hidden.
            StartCoroutine(VirarRepositorio(top));

            for (int i = 0; i < 5; i++)
            {
                SoundBoxBehaviourScript.Instancia().TocarVirarCarta();
            }

        }

        /// <summary>
        /// Turns each face-down card of a row in order, 0.1 seconds apart, skipping cards already
        /// face up, then waits 2 more seconds so that a caller yielding on it pauses until then.
        /// </summary>
        internal IEnumerator VirarRepositorio(CartaBehaviourScript[] repositorio)
        {
            for (int i = 0; i < repositorio.Length; i++)
            {
                if (repositorio[i].EstaVirada)
                {
                    continue;
                }
                yield return new WaitForSeconds(0.1f);
                Virar(i, repositorio);
            }
            yield return new WaitForSeconds(2);
        }

        internal void Proximo()
        {
            _cursor++;
            // Once the cursor passes the last top card the round is over, so only QuandoAcabar
            // fires and nothing is selected.
            if (_cursor >= top.Length)
            {
                if (QuandoAcabar != null)
                {
                    QuandoAcabar();
                }
                return;
            }

            top[_cursor].Selecionar();
            bot[_ultimoSelecionado].TextoIndicador = string.Empty;
            // The blink lasts until the card is deselected or StopAllCoroutines runs in EhMaior or
            // EhMenor.
            StartCoroutine(PiscarSeletor(top[_cursor]));
        }

        IEnumerator PiscarSeletor(CartaBehaviourScript carta)
        {
            while (carta.EstaSelecionada)
            {
                yield return Piscar(carta.Seletor);
            }
        }

        void Virar(int index, CartaBehaviourScript[] repositorio)
        {
            repositorio[index].Virar();
        }

        public void EhMaior()
        {
            GameControllerBehaviourScript.PararInputs();
            if(facilitador != null)
            {
                // The facilitator's card replaces the picked bot card before it is turned, so it
                // decides the comparison below.
                PreparaCartaSelecionada(facilitador.PrepararCarta(top[_cursor].Carta, EscolhaDobra.BIG, Bolsa));
            }
            
            StopAllCoroutines();
            
            _ultimoSelecionado = _cursorSelecao;
            bot[_cursorSelecao].TextoIndicador = "BIG";
            top[_cursor].Selecionar();

            bot[_cursorSelecao].Virar();
            // Ties count as BIG, so with a top 9 and a picked 9 the guess is right, whereas
            // EhMenor needs a strictly smaller card.
            if (bot[_cursorSelecao].Carta.Valor >= top[_cursor].Carta.Valor)
            {
                GameControllerBehaviourScript.AtivarInputs();
                Acertou();
            }
            else
            {
                StartCoroutine(Errou());
            }
        }

        /// <summary>
        /// Virar toggles, so this turns face-up cards of both rows back down and face-down ones up,
        /// indexing bot with top's length.
        /// </summary>
        internal void Terminar()
        {
            for (int i = 0; i < top.Length; i++)
            {
                Virar(i, bot);
                Virar(i, top);
            }
        }

        /// <summary>
        /// Reports the loss at once and zeroes the pot, then after 2 seconds reveals the remaining
        /// bot cards. It waits for that flip to end before firing QuandoErrar, re-enabling input
        /// and calling Terminar.
        /// </summary>
        IEnumerator Errou()
        {
            if(QuandoFinalizarDobra != null)
            {
                QuandoFinalizarDobra(false);
            }
            Debug.Log("#### Errouu ####");
            _bolsa = 0;
            SoundBoxBehaviourScript.Instancia().TocarErroDobra();
            yield return new WaitForSeconds(2);
            SoundBoxBehaviourScript.Instancia().TocarVirarCarta();
            yield return VirarRepositorio(bot);
            if (QuandoErrar != null)
            {
                QuandoErrar();
            }
            GameControllerBehaviourScript.AtivarInputs();
            Terminar();
        }

        void Acertou()
        {
            Debug.Log("#### Acertou ####");
            // The pot doubles on each right guess, so 5 becomes 10 and then 20.
            _bolsa *= 2;
            bolsaText.text = _bolsa.ToString();
            SoundBoxBehaviourScript.Instancia().TocarAcertoDobra();
            if(QuandoAcertar != null)
            {
                QuandoAcertar();
            }
            // Index 4 is the fifth top card, and a right guess there reports the round as won.
            if(_cursor == 4)
            {
                if(QuandoFinalizarDobra != null)
                {
                    QuandoFinalizarDobra(true);
                }
            }
        }

        IFacilitador facilitador;

        /// <summary>
        /// Takes the first remaining card whose Valor equals the requested value and removes it so
        /// it cannot be taken twice. That card goes into the picked bot slot, and if none matches
        /// the slot keeps its dealt card.
        /// </summary>
        void PreparaCartaSelecionada(ValorCarta valor)
        {
            Carta cartaSelecionada = null;
            Debug.Log("Count do baralho " +_baralhoInicial.Count);
            for (int i = 0; i < _baralhoInicial.Count; i++)
            {
                if ((int)valor == _baralhoInicial[i].Valor)
                {
                    cartaSelecionada = _baralhoInicial[i];
                    _baralhoInicial.Remove(_baralhoInicial[i]);
                    break;
                }
            }
            Debug.Log("Count do baralho " + _baralhoInicial.Count);
            if (cartaSelecionada != null)
            {
                bot[_cursorSelecao].Carta = cartaSelecionada;
            }
        }

        public void EhMenor()
        {
            GameControllerBehaviourScript.PararInputs();
            if (facilitador != null)
            {
               PreparaCartaSelecionada(facilitador.PrepararCarta(top[_cursor].Carta, EscolhaDobra.SMALL, Bolsa));
            }
            bot[_cursorSelecao].TextoIndicador = "SMALL";
            _ultimoSelecionado = _cursorSelecao;
            StopAllCoroutines();
            top[_cursor].Selecionar();

            bot[_cursorSelecao].Virar();
            if (bot[_cursorSelecao].Carta.Valor < top[_cursor].Carta.Valor)
            {
                Acertou();
                GameControllerBehaviourScript.AtivarInputs();
            }
            else
            {
                StartCoroutine(Errou());
            }
        }

        /// <summary>
        /// Advances the pick and wraps from the last card to 0, so with 5 cards index 4 goes to 0.
        /// It then clears every selector and selects the card if it is face down, or calls itself
        /// again to skip a face-up one.
        /// </summary>
        public void Selecionar()
        {
            _cursorSelecao = _cursorSelecao + 1 >= bot.Length ? 0 : _cursorSelecao + 1;

            for (int i = 0; i < bot.Length; i++)
            {
                bot[i].Selecionar(false);
            }
            if (!bot[_cursorSelecao].EstaVirada)
            {
                bot[_cursorSelecao].Selecionar();
            }
            else
            {
                Selecionar();
            }
        }

        /// <summary>
        /// Each top card is taken off the front of the list, so no bot card is dealt again on top.
        /// The bot card is read at i + 5 after that shift. For the last index i, the list needs at
        /// least 2i + 7 cards.
        /// </summary>
        void Preencher()
        {
            // Traced: i = 0 deals original card 0 to top and original card 6 to bot, and i = 1
            // deals original 1 to top and, after two removals, original 8 to bot.
            int indexDaMetadeDoBaralho = 5;
            for (int i = 0; i < top.Length; i++)
            {
                top[i].Carta = _baralhoInicial[0];
                _baralhoInicial.RemoveAt(0);
                bot[i].Carta = _baralhoInicial[i + indexDaMetadeDoBaralho];
            }
        }

        static void CortarBaralho(int index)
        {

        }

        void MisturarBaralho()
        {
            _baralhoInicial.Clear();
            // Swaps each position with a random one anywhere in the array, then copies the result
            // into the working list so every round starts from the full deck.
            for (int i = 0; i < _baralho.Length; i++)
            {
                var carta = _baralho[i];
                int indexDoAleatorio = UnityEngine.Random.Range(0, _baralho.Length);
                _baralho[i] = _baralho[indexDoAleatorio];
                _baralho[indexDoAleatorio] = carta;
            }
            for (int i = 0; i < _baralho.Length; i++)
            {
                _baralhoInicial.Add(_baralho[i]);
            }
        }

        internal IEnumerator RevelarCartas()
        {
            yield return VirarRepositorio(bot);
        }
    }
}
