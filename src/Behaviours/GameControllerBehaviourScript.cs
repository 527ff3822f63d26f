/*
 * Runs the slot-machine screen by turning machine state changes into button bindings and camera
 * switches. In Start it subscribes to static events from MaquinaController and MaquinaHelper, then
 * initialises the controller and prepares the first round. On each reported state, TrocarFuncoes
 * usually clears all eight buttons and binds the actions valid in that state: betting, stopping
 * reels, collecting coins, the double-up card game or a bonus. Diamond-combination events raise a
 * pending-bonus counter, and pending bonuses are played before normal betting is offered. The
 * shared EventSystem object is cached statically so input can be switched off and on from
 * elsewhere.
 */
using Basicos;
using Helpers;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Behaviours
{
    public class GameControllerBehaviourScript : GameBehaviourScript
    {
        /// <summary>
        /// Cached from EventSystem.current in the first Awake and, being static, shared by every
        /// instance; AtivarInputs and PararInputs depend on an Awake having run first.
        /// </summary>
        private static GameObject eventSystem;

        [Header("Cameras")]
        [SerializeField]
        private Camera MainCamera;

        [SerializeField]
        private Camera BotoesCamera;

        [SerializeField]
        private Camera DobraCamera;

        [SerializeField]
        private Camera InfoCamera;

        [Header("Informacoes")]
        [SerializeField]
        private GameObject informacaoContainer;

        [Header("input Controller")]
        [SerializeField]
        private Button botao1;

        [SerializeField]
        private Button botao2;

        [SerializeField]
        private Button botao3;

        [SerializeField]
        private Button botao4;

        [SerializeField]
        private Button botao5;

        [SerializeField]
        private Button botao6;

        [SerializeField]
        private Button botao7;

        [SerializeField]
        private Button botao8;

        /// <summary>
        /// Diamond bonuses earned but not yet played. Each diamond event or AdicionarBonus adds
        /// one, and each AtivarBonusDiamante takes one; for example, two diamond events in a spin
        /// leave 2, so the bonus runs twice before betting buttons are bound again.
        /// </summary>
        private int bonusDiamante;



        private void Awake()
        {
            // Only the first Awake sets the cache, so later instances keep the object found first.
            if (eventSystem == null)
            {
                eventSystem = EventSystem.current.gameObject;
            }
            // A new FacilitadorHelper is installed on the controller singleton before Start calls
            // the controller's Inicializar.
            MaquinaController.Instancia().Facilitador = new FacilitadorHelper() ;
        }
        static internal void AtivarInputs()
        {
            eventSystem.SetActive(true);
        }

        static internal void PararInputs()
        {
            eventSystem.SetActive(false);
        }

        private void Start()
        {
            Inicializar();
        }

        public void OnDestroy()
        {
            // Removes exactly the four handlers added in Inicializar; the events are static, so
            // without this they would keep calling into this destroyed object.
            MaquinaController.QuandoJogadaTerminar -= QuandoJogadaTerminarHandler;
            MaquinaHelper.QuandoEncontrarCombinacaoDiamante -= QuandoEncontrarConjuntoDiamanteHandler;
            MaquinaController.QuandoMudarOEstadoDaMaquina -= QuandoMudarOEstadoDaMaquinaHandler;
            MaquinaHelper.QuandoEncontrarCombinacaoBar -= QuandoEncontrarCombinacaoBarHandler;
        }

        private void Inicializar()
        {
            // Subscriptions come before the controller's Inicializar and PrepararJogada, so state
            // changes raised during them already reach TrocarFuncoes.
            MaquinaController.QuandoJogadaTerminar += QuandoJogadaTerminarHandler;
            MaquinaController.QuandoMudarOEstadoDaMaquina += QuandoMudarOEstadoDaMaquinaHandler;
            MaquinaHelper.QuandoEncontrarCombinacaoDiamante += QuandoEncontrarConjuntoDiamanteHandler;
            MaquinaHelper.QuandoEncontrarCombinacaoBar += QuandoEncontrarCombinacaoBarHandler;

            MaquinaController.Instancia().Inicializar();
            PrepararJogada();
        }


        /// <summary>
        /// Starts the blink coroutine matching the bar colour; any other Tipo value does nothing.
        /// </summary>
        private void QuandoEncontrarCombinacaoBarHandler(Tipo bar)
        {
            switch (bar)
            {
                case Tipo.BARRA_AZUL:
                    StartCoroutine(InGameBehaviourScript.Instancia().PiscarBarAzul());
                    break;
                case Tipo.BARRA_VERDE:
                    StartCoroutine(InGameBehaviourScript.Instancia().PiscarBarVerde());
                    break;
                case Tipo.BARRA_VERMELHO:
                    StartCoroutine(InGameBehaviourScript.Instancia().PiscarBarVermelho());
                    break;
            }
        }

        private void QuandoEncontrarConjuntoDiamanteHandler()
        {
            StartCoroutine(InGameBehaviourScript.Instancia().PiscarDiamante());
            bonusDiamante ++;
        }

        private void QuandoMudarOEstadoDaMaquinaHandler(EstadoDaMaquina estado)
        {
            TrocarFuncoes(estado);
        }

        /// <summary>
        /// RECOLHENDO and RECOLHIDO leave the current bindings untouched, and DOBRA_ATIVA calls an
        /// empty method, so the buttons bound by AtivarDobra stay in force.
        /// </summary>
        private void TrocarFuncoes(EstadoDaMaquina estado)
        {
            switch (estado)
            {
                case EstadoDaMaquina.GIRANDO:
                    MaquinaLigada();
                    break;
                case EstadoDaMaquina.PRONTO:
                    Pronta();
                    break;
                case EstadoDaMaquina.FINALIZADO:
                    JogadaTerminada();
                    break;
                case EstadoDaMaquina.RECOLHENDO:
                    break;
                case EstadoDaMaquina.RECOLHIDO:
                    break;
                case EstadoDaMaquina.BONUS_DIAMANTE:
                    BonusDiamante();
                    break;
                case EstadoDaMaquina.BONUS_DIAMANTE_FINALIZADO:
                    BonusDiamanteFinalizado();
                    break;
                case EstadoDaMaquina.DOBRA_ATIVA:
                    DobraAtiva();
                    break;
                case EstadoDaMaquina.DOBRA_RODADA:
                    DobraFinalizada();
                    break;
            }
        }

        private void QuandoJogadaTerminarHandler(bool combinacoesEncontradas)
        {
 
        }

        /// <summary>
        /// Returns to the main camera and consumes one pending bonus before the yield, so code that
        /// checks the counter while the controller's bonus runs already sees the reduced count.
        /// </summary>
        private IEnumerator AtivarBonusDiamante()
        {
            MainCamera.gameObject.SetActive(true);
            DobraCamera.gameObject.SetActive(false);
            bonusDiamante--;
            yield return MaquinaController.Instancia().AtivarBonusDiamante();
        }
        /// <summary>
        /// A pending diamond bonus takes precedence; otherwise the controller prepares the round
        /// and, if free spins remain, spins at once without waiting for input.
        /// </summary>
        private void PrepararJogada()
        {
            Debug.Log("preparando a proxima jogada");
            if (bonusDiamante > 0)
            {
                StartCoroutine(AtivarBonusDiamante());
            }
            else
            {
                MaquinaController.Instancia().PrepararJogada();
                if (MaquinaController.Instancia().QuantidadeDeJogadasGratis > 0)
                {
                    MaquinaController.Instancia().Ligar();
                }
            }
        }

        /// <summary>
        /// Clears all bindings and offers collection: an 888 bonus, then a fruit bonus, takes
        /// priority and binds only botao5 to collect it; with neither, botao3 starts the double-up
        /// and botao5 collects the coins.
        /// </summary>
        private void JogadaTerminada()
        {
            RemoverFuncoes();
            MainCamera.gameObject.SetActive(true);
            DobraCamera.gameObject.SetActive(false);
            InGameBehaviourScript.Instancia().MudarInterface(EstadoDaMaquina.FINALIZADO);
            if (MaquinaController.Instancia().TemBonus888)
            {
                botao5.onClick.AddListener(PegarBonus888);
            }
            else if (MaquinaController.Instancia().TemBonusFrutas)
            {
                botao5.onClick.AddListener(PegarBonusFrutas);
            }
            else
            {
                botao3.onClick.AddListener(AtivarDobra);
                botao5.onClick.AddListener(PegarMoedas);
            }
        }

        /// <summary>
        /// After the count coroutine starts, botao5 is rebound to skip the count animation, so a
        /// second press skips ahead instead of collecting again.
        /// </summary>
        private void PegarMoedas()
        {
            StartCoroutine(RecolhendoMoedas());
            MaquinaController.Instancia().PegarMoedas();
            botao5.onClick.RemoveAllListeners();
            botao5.onClick.AddListener(InGameBehaviourScript.Instancia().PularContagem);

        }

        private void PegarBonus888()
        {
            StartCoroutine(RecolhendoMoedasBonus888());
            MaquinaController.Instancia().PegarBonus888();
            botao5.onClick.RemoveAllListeners();
            botao5.onClick.AddListener(InGameBehaviourScript.Instancia().PularContagem);
        }

        private void PegarBonusFrutas()
        {
            StartCoroutine(RecolhendoMoedasBonusFrutas());
            MaquinaController.Instancia().PegarBonusFrutas();
            botao5.onClick.RemoveAllListeners();
            botao5.onClick.AddListener(InGameBehaviourScript.Instancia().PularContagem);
        }

        private IEnumerator RecolhendoMoedasBonus888()
        {
            var maquinaController = MaquinaController.Instancia();
            yield return InGameBehaviourScript.Instancia().RecolhendoMoedasBonus888(0.05f);
            maquinaController.PegarBonus888();
            // If Bolsa still holds value after the count, the collection screen is rebuilt through
            // JogadaTerminada; otherwise the machine is set back to PRONTO.
            if (maquinaController.Bolsa > 0)
            {
                JogadaTerminada();
            }
            else
            {
                maquinaController.EstadoDaMaquina = EstadoDaMaquina.PRONTO;
            }
        }

        private IEnumerator RecolhendoMoedasBonusFrutas()
        {
            var maquinaController = MaquinaController.Instancia();
            yield return InGameBehaviourScript.Instancia().RecolhendoMoedasBonusFrutas(0.05f);
            maquinaController.PegarBonusFrutas();
            // Same follow-up as the 888 case: a remaining Bolsa reopens collection, an empty one
            // sets PRONTO.
            if (maquinaController.Bolsa > 0) JogadaTerminada();
            else maquinaController.EstadoDaMaquina = EstadoDaMaquina.PRONTO;
        }

        private IEnumerator RecolhendoMoedas()
        {
            var maquinaController = MaquinaController.Instancia();
            // The 888 and fruit flags are passed through so the interface counts in the matching
            // way.
            yield return InGameBehaviourScript.Instancia().RecolherMoedas(0.05f, maquinaController.TemBonus888, maquinaController.TemBonusFrutas);
            // Coins taken after a double-up round leave the state at DOBRA_RODADA; the cards are
            // then revealed with the turn sound, and the double-up is closed before the next
            // round.
            if (MaquinaController.Instancia().EstadoDaMaquina == EstadoDaMaquina.DOBRA_RODADA)
            {
                SoundBoxBehaviourScript.Instancia().TocarVirarCarta();
                yield return DobraBehaviourScript.Instancia.RevelarCartas();
                DobraBehaviourScript.Instancia.Terminar();
            }
            yield return new WaitForSeconds(0.1f);
            // The short pause comes before PrepararJogada, which may start a pending diamond bonus
            // or an automatic free spin.
            PrepararJogada();
        }

        /// <summary>
        /// Public entry with the same effect as a diamond event: the diamond blinks and one bonus
        /// is queued.
        /// </summary>
        public void AdicionarBonus()
        {
            QuandoEncontrarConjuntoDiamanteHandler();
        }

        /// <summary>
        /// From FINALIZADO the controller starts a new double-up. From any other state, for example
        /// after DobraFinalizada rebinds botao3, the running card game advances with Selecionar
        /// then Proximo. Either way botao2, botao4 and botao5 then become higher, lower and select.
        /// </summary>
        public void AtivarDobra()
        {
            DobraCamera.gameObject.SetActive(true);
            MainCamera.gameObject.SetActive(false);

            if (MaquinaController.Instancia().EstadoDaMaquina == EstadoDaMaquina.FINALIZADO)
            {
                MaquinaController.Instancia().Dobrar();
            }
            else
            {
                DobraBehaviourScript.Instancia.Selecionar();
                DobraBehaviourScript.Instancia.Proximo();

            }

            RemoverFuncoes();
            botao2.onClick.AddListener(DobraBehaviourScript.Instancia.EhMaior);
            botao4.onClick.AddListener(DobraBehaviourScript.Instancia.EhMenor);
            botao5.onClick.AddListener(DobraBehaviourScript.Instancia.Selecionar);
            InGameBehaviourScript.Instancia().MudarInterface(EstadoDaMaquina.DOBRA_ATIVA);

         }

        private void Recolhendo()
        {

        }

        private void DobraAtiva()
        {

        }

        /// <summary>
        /// After a double-up round, offers the same choice as a normal win: double again with
        /// botao3 or collect with botao5.
        /// </summary>
        private void DobraFinalizada()
        {
            RemoverFuncoes();
            botao3.onClick.AddListener(AtivarDobra);
            botao5.onClick.AddListener(PegarMoedas);
            InGameBehaviourScript.Instancia().MudarInterface(EstadoDaMaquina.FINALIZADO);
        }

        /// <summary>
        /// With free spins left, the machine goes straight to the main camera and spins. Otherwise
        /// it resets the reels, makes sure only the main camera is active, and either starts a
        /// pending diamond bonus or binds betting: botao1, botao7 and botao8 bet, botao4 shows
        /// information and botao6 spins.
        /// </summary>
        private void Pronta()
        {
            InGameBehaviourScript.Instancia().LiberarColunas();

            if (MaquinaController.Instancia().QuantidadeDeJogadasGratis > 0)
            {
                MainCamera.gameObject.SetActive(true);
                DobraCamera.gameObject.SetActive(false);
                MaquinaController.Instancia().Ligar();
            }
            else
            {
                Debug.Log("### A Maquina está pronta ###");
                RemoverFuncoes();
                RoletasHandlerScript.ResetarRoletas();
                InGameBehaviourScript.Instancia().LiberarColunas();
                if (!MainCamera.gameObject.activeSelf)
                {
                    MainCamera.gameObject.SetActive(true);
                }
                if (DobraCamera.gameObject.activeSelf)
                {
                    DobraCamera.gameObject.SetActive(false);
                }
                if (bonusDiamante > 0)
                {
                    StartCoroutine(AtivarBonusDiamante());
                }
                else
                {
                    InGameBehaviourScript.Instancia().MudarInterface(EstadoDaMaquina.PRONTO);
                    botao1.onClick.AddListener(MaquinaController.Instancia().Apostar);
                    botao7.onClick.AddListener(MaquinaController.Instancia().Apostar2);
                    botao8.onClick.AddListener(MaquinaController.Instancia().ApostarMenos);
                    // Wrapped in a lambda because MostrarInformacoes is a coroutine and must be
                    // started through this MonoBehaviour.
                    botao4.onClick.AddListener(() => { StartCoroutine(MostrarInformacoes()); });
                    botao6.onClick.AddListener(MaquinaController.Instancia().Ligar);

                }
            }
        }

        /// <summary>
        /// The main camera stays off for the whole information sequence and comes back only once
        /// Iniciar's coroutine has finished.
        /// </summary>
        private IEnumerator MostrarInformacoes()
        {
            MainCamera.gameObject.SetActive(false);
            InfoCamera.gameObject.SetActive(true);
            yield return InformacaoBehaviourScript.Instancia.Iniciar();
            MainCamera.gameObject.SetActive(true);
            InfoCamera.gameObject.SetActive(false);
        }


        /// <summary>
        /// While the reels spin, botao2 stops all three columns and the sound, and botao3, botao4
        /// and botao5 each stop one column; interface columns are numbered 1 to 3 while the
        /// controller indices run 0 to 2.
        /// </summary>
        private void MaquinaLigada()
        {
            RemoverFuncoes();
            botao2.onClick.AddListener(() =>
            {
                InGameBehaviourScript.Instancia().PararColuna(1);
                InGameBehaviourScript.Instancia().PararColuna(2);
                InGameBehaviourScript.Instancia().PararColuna(3);
                MaquinaController.Instancia().Parar();
                SoundBoxBehaviourScript.Instancia().Parar();
            });
            botao3.onClick.AddListener(() =>
            {
                InGameBehaviourScript.Instancia().PararColuna(1);
                MaquinaController.Instancia().Parar(0);
            });

            botao4.onClick.AddListener(() =>
            {
                InGameBehaviourScript.Instancia().PararColuna(2);
                MaquinaController.Instancia().Parar(1);
            });

            botao5.onClick.AddListener(() =>
            {
                InGameBehaviourScript.Instancia().PararColuna(3);
                MaquinaController.Instancia().Parar(2);
            });
        }

        /// <summary>
        /// No button is bound while the diamond bonus plays, so input is ignored until
        /// BONUS_DIAMANTE_FINALIZADO.
        /// </summary>
        private void BonusDiamante()
        {
            RemoverFuncoes(); 
            InGameBehaviourScript.Instancia().MudarInterface(EstadoDaMaquina.BONUS_DIAMANTE);
        }

        private void BonusDiamanteFinalizado()
        {
            // After the bonus the only action offered is collecting coins with botao5.
            RemoverFuncoes();
            botao5.onClick.AddListener(PegarMoedas);
        }

        /// <summary>
        /// Each state handler calls this first because AddListener appends to a UnityEvent; without
        /// clearing, one press would also fire the handlers of earlier states.
        /// </summary>
        private void RemoverFuncoes()
        {
            botao1.onClick.RemoveAllListeners();
            botao2.onClick.RemoveAllListeners();
            botao3.onClick.RemoveAllListeners();
            botao4.onClick.RemoveAllListeners();
            botao5.onClick.RemoveAllListeners();
            botao6.onClick.RemoveAllListeners();
            botao7.onClick.RemoveAllListeners();
            botao8.onClick.RemoveAllListeners();
        }
    }
}
