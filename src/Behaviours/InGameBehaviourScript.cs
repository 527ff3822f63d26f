/*
 * Drives the slot machine's on-screen panel. In Start it subscribes to static events raised by
 * MaquinaController, BonusDiamanteHelper and DobraBehaviourScript, and turns each event into label
 * text, button labels and button enabled states. MudarInterface is the central switch from a
 * machine state to a screen layout, and the handlers either call it or use the same layout helpers
 * directly. Coin transfers run as coroutines that move a win or bonus into the player's coin label
 * one unit per wait; they share the estaContando flag with MaquinaPronta and PularContagem.
 * Message animations are also coroutines, and every stop helper calls StopAllCoroutines, so
 * stopping one stops all of them.
 */
using Basicos;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Behaviours;
using Helpers;

namespace Behaviours
{
    public class InGameBehaviourScript : UIController
    {

        [Header("Labels principais")]
        [SerializeField]
        Text aposta;
        [SerializeField]
        Text bolsa;
        [SerializeField]
        Text moedasDoJogador;
        [SerializeField]
        Text jogadasGratis;
        [SerializeField]
        Text ultimaJogada;
        [SerializeField]
        Text quantidadeDeJogadas;
        [SerializeField]
        Text mensagemPrincipal;
        [SerializeField]
        Text mensagemSecundaria;

        [Header("Bonus")]
        [SerializeField]
        Text bonus888;
        [SerializeField]
        Text bonusFrutas;
        [SerializeField]
        Text vezesBonusFrutas;
        [SerializeField]
        Text bonusMensagem;

        [Header("Stops")]
        [SerializeField]
        Image coluna1;
        [SerializeField]
        Image coluna2;
        [SerializeField]
        Image coluna3;
        [SerializeField]
        Sprite padrao;
        [SerializeField]
        Sprite parado;

        [Header("Icones do ambinente")]
        [SerializeField]
        Image diamante;
        [SerializeField]
        Image bar_verde;
        [SerializeField]
        Image bar_azul;
        [SerializeField]
        Image bar_vermelho;

        [Header("Botões")]
        [SerializeField]
        Button play;
        [SerializeField]
        Button stop1;
        [SerializeField]
        Button stop2;
        [SerializeField]
        Button stop3;
        [SerializeField]
        Button stopAll;
        [SerializeField]
        Button start;
        [SerializeField]
        Button plus;

        /// <summary>
        /// One Text per betting position, indexed by casting a Posicoes value to int. Nothing in
        /// this class fills it, so every element must come from serialized data.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        Text[] apostas = new Text[PosicoesApostaEnumerator.Count()];

        /// <summary>
        /// True while a coin-count coroutine is running. MaquinaPronta skips its layout while it is
        /// set, and PularContagem clears it to end a count early.
        /// </summary>
        bool estaContando;
        /// <summary>
        /// Spin counter shown in quantidadeDeJogadas. It is pre-incremented on each QuandoLigar, so
        /// the first spin shows 1.
        /// </summary>
        int _quantidadeDeJogadas;
        /// <summary>
        /// Last win reported by QuandoPontuar, kept even when it is zero. RecolherMoedas counts it
        /// down and resets it to 0 at the end.
        /// </summary>
        int _bolsa;

        /// <summary>
        /// Singleton kept by Awake. Instancia returns null until the first instance's Awake has
        /// run.
        /// </summary>
        static InGameBehaviourScript instancia;

        public static InGameBehaviourScript Instancia()
        {
            return instancia;
        }

        void Awake()
        {
            if (instancia == null)
            {
                instancia = this;
            }
            else
            {
                // Only this component is destroyed, not its GameObject, so the duplicate's other
                // components stay alive.
                Destroy(this);
            }
        }

        void Start()
        {
            Inicializar();
        }

        /// <summary>
        /// Subscriptions happen in Start, after every Awake. Each one is removed again in OnDestroy
        /// because the events are static and would otherwise keep referring to a destroyed
        /// component.
        /// </summary>
        void Inicializar()
        {
            MaquinaController.QuandoPontuar += QuandoPontuarHandler;
            MaquinaController.QuandoApostar += QuandoApostarHandler;
            MaquinaController.QuandoPegarMoedas += QuandoPegarMoedasHandler;
            MaquinaController.QuandoResetarApostas += QuandoResetarApostasHandler;
            MaquinaController.QuandoAlterarAsMoedas += QuandoAlterarAsMoedasHandler;
            MaquinaController.QuandoJogadaTerminar += QuandoJogadaTerminarHandler;
            MaquinaController.QuandoLigar += QuandoLigarHandler;
            MaquinaController.QuandoRegirar += QuandoRegirarHandler;
            MaquinaController.QuandoForJogadaGratis += QuandoForJogadaGratisHandler;
            BonusDiamanteHelper.QuandoTerminarOBonus += QuandoTerminarOBonusHandler;
            DobraBehaviourScript.QuandoFinalizarDobra += DobraFinalizada;

            // Later coin coroutines parse this label back with int.Parse, so it must always hold a
            // plain integer.
            moedasDoJogador.text = SessionInformation.Instancia.Saldo.ToString();
        }

        void QuandoRegirarHandler()
        {
            mensagemPrincipal.gameObject.SetActive(true);
            mensagemPrincipal.text = "RESPIN";
        }

        void QuandoForJogadaGratisHandler(int quantidadeRestante)
        {
            // Zero or a negative count clears the label instead of showing 0.
            if (quantidadeRestante > 0)
            {
                jogadasGratis.text = string.Format("{0}", quantidadeRestante);
            }
            else
            {
                jogadasGratis.text = string.Empty;
            }
        }

        /// <summary>
        /// The moedas value only decides whether counting starts. The amount counted is _bolsa, at
        /// 0.02 seconds per coin.
        /// </summary>
        void QuandoAtivarBonusDiamantesHandler(int moedas)
        {
            DesativarBotoes();
            if (moedas > 0)
            {
                StartCoroutine(RecolherMoedas(0.02f));
            }
        }

        /// <summary>
        /// After the diamond bonus only TAKE (stop3) is enabled, while the secondary message keeps
        /// flashing until a stop helper ends it.
        /// </summary>
        void QuandoTerminarOBonusHandler(int bonus)
        {
            Debug.Log("o bonus acabou");
            DesativarBotoes();
            StartCoroutine(AnimarMensagemSecundaria("PLEASE  TAKE."));
            AtivarBotao(stop3, "TAKE");
        }

        internal void QuandoPegarMoedasHandler(int moedas)
        {

        }

        /// <summary>
        /// Records the bet used for this spin, bumps the spin counter and switches to the spinning
        /// layout.
        /// </summary>
        void QuandoLigarHandler()
        {
            ultimaJogada.text = MaquinaController.Instancia().UltimaAposta.ToString();
            quantidadeDeJogadas.text = (++_quantidadeDeJogadas).ToString();
            MudarInterface(EstadoDaMaquina.GIRANDO);
        }

        void OnDestroy()
        {
            MaquinaController.QuandoPontuar -= QuandoPontuarHandler;
            MaquinaController.QuandoApostar -= QuandoApostarHandler;
            MaquinaController.QuandoPegarMoedas -= QuandoPegarMoedasHandler;
            MaquinaController.QuandoRegirar -= QuandoRegirarHandler;
            MaquinaController.QuandoResetarApostas -= QuandoResetarApostasHandler;
            MaquinaController.QuandoAlterarAsMoedas -= QuandoAlterarAsMoedasHandler;
            MaquinaController.QuandoJogadaTerminar -= QuandoJogadaTerminarHandler;
            MaquinaController.QuandoLigar -= QuandoLigarHandler;
            MaquinaController.QuandoForJogadaGratis -= QuandoForJogadaGratisHandler;

            BonusDiamanteHelper.QuandoTerminarOBonus -= QuandoTerminarOBonusHandler;
            DobraBehaviourScript.QuandoFinalizarDobra -= DobraFinalizada;
        }

        /// <summary>
        /// Maps a machine state to a layout. RECOLHENDO, RECOLHIDO and BONUS_DIAMANTE_FINALIZADO
        /// leave the screen unchanged, FINALIZADO is treated as a spin that found combinations, and
        /// both DOBRA_RODADA and DOBRA_FINALIZADA show the losing double-up message.
        /// </summary>
        internal void MudarInterface(EstadoDaMaquina estado)
        {
            switch (estado)
            {
                case EstadoDaMaquina.GIRANDO:
                    MaquinaGirando();
                    break;
                case EstadoDaMaquina.PRONTO:
                    MaquinaPronta();
                    break;
                case EstadoDaMaquina.FINALIZADO:
                    QuandoJogadaTerminarHandler(true);
                    break;
                case EstadoDaMaquina.RECOLHENDO:
                    break;
                case EstadoDaMaquina.RECOLHIDO:
                    break;
                case EstadoDaMaquina.BONUS_DIAMANTE:
                    BonusAtivo();
                    break;
                case EstadoDaMaquina.BONUS_DIAMANTE_FINALIZADO:
                    break;
                case EstadoDaMaquina.DOBRA_ATIVA:
                    DobraAtivada();
                    break;
                case EstadoDaMaquina.DOBRA_RODADA:
                case EstadoDaMaquina.DOBRA_FINALIZADA:
                    DobraFinalizada(false);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The two stop helpers call StopAllCoroutines, which also halts any coin-count coroutine
        /// in progress.
        /// </summary>
        void BonusAtivo()
        {
            DesativarBotoes();
            PararAnimacaoMensagemPrincipal();
            PararAnimacaoMensagemSecundaria();
            bolsa.text = string.Empty;
        }

        /// <summary>
        /// Double-up layout: the bet, win and bonus labels are blanked, and only three buttons come
        /// back on, relabelled BIG, SMALL and SELECT.
        /// </summary>
        void DobraAtivada()
        {
            DesativarBotoes();
            PararAnimacaoMensagemPrincipal();
            PararAnimacaoMensagemSecundaria();
            aposta.text = string.Empty;
            bolsa.text = string.Empty;
            bonusMensagem.text = string.Empty;

            AtivarBotao(stopAll, "BIG");
            AtivarBotao(stop2, "SMALL");
            AtivarBotao(stop3, "SELECT");
        }

        /// <summary>
        /// Also subscribed to DobraBehaviourScript.QuandoFinalizarDobra. A completed double-up
        /// leaves only TAKE enabled; an incomplete one changes the message and leaves the buttons
        /// as they were.
        /// </summary>
        void DobraFinalizada(bool concluido)
        {
            PararAnimacaoMensagemSecundaria();
            if (concluido)
            {
                DesativarBotoes();
                mensagemSecundaria.text = "CONGRATULATIONS!";
                AtivarBotao(stop3, "TAKE");
            }
            else
            {
                mensagemSecundaria.text = "SORRY!";
            }

            mensagemSecundaria.gameObject.SetActive(true);
        }

        /// <summary>
        /// Without combinations this just returns to the ready layout. With them, an 888 bonus
        /// takes precedence over the fruit bonus for the message, and the win label is hidden while
        /// a bonus message shows. DOUBLE is offered only when neither bonus is present, while TAKE
        /// is always offered.
        /// </summary>
        void QuandoJogadaTerminarHandler(bool combinacoesEncontradas)
        {
            if (!combinacoesEncontradas)
            {
                MudarInterface(EstadoDaMaquina.PRONTO);
                return;
            }

            // This must run before the StartCoroutine below: it calls StopAllCoroutines and would
            // otherwise kill the new animation.
            PararAnimacaoMensagemPrincipal();
            if (MaquinaController.Instancia().TemBonus888)
            {
                MensagemBonus888();
                bolsa.gameObject.SetActive(false);
            }
            else if (MaquinaController.Instancia().TemBonusFrutas)
            {
                MensagemBonusFrutas();
                bolsa.gameObject.SetActive(false);
            }
            else
            {
                // The TAKE / DOUBLE prompt loops until a later StopAllCoroutines.
                StartCoroutine(AnimarMensagemSecundaria());
            }

            DesativarBotoes();

            if (!MaquinaController.Instancia().TemBonus888 & !MaquinaController.Instancia().TemBonusFrutas)
            {
                AtivarBotao(stop1, "DOUBLE");
            }
            AtivarBotao(stop3, "TAKE");
        }

        void MaquinaPronta()
        {
            // Skipped while coins are being counted, so the ready layout cannot replace the
            // counting screen. RecolherMoedas clears the flag before it asks for this layout.
            if (estaContando) return;

            mensagemPrincipal.text = "PLAY OR START";
            mensagemSecundaria.text = string.Empty;
            bolsa.text = string.Empty;

            // Stops the previous animation so that only one AnimarMensagemPrincipal loop runs.
            StopAllCoroutines();
            StartCoroutine(AnimarMensagemPrincipal());

            aposta.text = "0";

            DesativarBotao(stop1);
            DesativarBotao(stop3);
            DesativarBotao(stopAll);

            AtivarBotao(play, "PLAY");
            AtivarBotao(start, "START");
            AtivarBotao(stop2, "INFO");
            AtivarBotao(plus, "+1");
        }

        /// <summary>
        /// Spinning layout: all seven buttons are set. The four stop buttons get STOP labels, and
        /// play, start and plus are disabled.
        /// </summary>
        void MaquinaGirando()
        {
            PararAnimacaoMensagemPrincipal();
            mensagemPrincipal.text = string.Empty;
            mensagemSecundaria.text = string.Empty;

            AtivarBotao(stop1, "STOP 1");
            AtivarBotao(stop2, "STOP 2");
            AtivarBotao(stop3, "STOP 3");
            AtivarBotao(stopAll, "STOP ALL");

            DesativarBotao(play);
            DesativarBotao(start);
            DesativarBotao(plus);
        }

        void QuandoEstiverProntoHandler()
        {
            MudarInterface(EstadoDaMaquina.PRONTO);
        }

        void DesativarBotao(Button button)
        {
            button.interactable = false;
        }

        /// <summary>
        /// An empty text keeps the label already on the button, which is how the coin coroutines
        /// re-enable TAKE or DOUBLE without renaming them. The label is the first Text found among
        /// the button's children.
        /// </summary>
        void AtivarBotao(Button button, string text = "")
        {
            if (text != string.Empty)
            {
                button.GetComponentInChildren<Text>().text = text;
            }
            button.interactable = true;
        }

        void DesativarBotoes()
        {
            DesativarBotao(play);
            DesativarBotao(start);
            DesativarBotao(stop1);
            DesativarBotao(stop2);
            DesativarBotao(stop3);
            DesativarBotao(stopAll);
            DesativarBotao(plus);
        }

        /// <summary>
        /// Re-enables all seven buttons without touching their labels.
        /// </summary>
        void AtivarBotoes()
        {
            AtivarBotao(play);
            AtivarBotao(start);
            AtivarBotao(stop1);
            AtivarBotao(stop2);
            AtivarBotao(stop3);
            AtivarBotao(stopAll);
            AtivarBotao(plus);
        }

        /// <summary>
        /// Blanks every per-position bet label. There is no null check, so every element of apostas
        /// must be assigned.
        /// </summary>
        void QuandoResetarApostasHandler()
        {
            foreach (Text apostaText in apostas)
            {
                apostaText.text = string.Empty;
            }
        }

        void QuandoAlterarAsMoedasHandler(int moedas)
        {
            // PadLeft(1, '0') only changes an empty string, so the number is shown as it is.
            moedasDoJogador.text = string.Format("{0}", moedas).PadLeft(1, '0');
        }

        /// <summary>
        /// Moves the 888 bonus into the coin label one coin per tempoDeEspera seconds, parsing both
        /// values from their labels. Example: bonus 3 and coins 10 show 2/11, then 1/12, then 0/13.
        /// PularContagem ends the loop early; either way the bonus label ends at 0, and the win
        /// label is redrawn from _bolsa, which is not reset here.
        /// </summary>
        internal IEnumerator RecolhendoMoedasBonus888(float tempoDeEspera)
        {
            SoundBoxBehaviourScript.Instancia().TocarPegandoMoedas();
            WaitForSeconds _tempoDeEspera = new WaitForSeconds(tempoDeEspera);
            int valorAnterior = int.Parse(moedasDoJogador.text);
            int valor888 = int.Parse(bonus888.text);
            estaContando = true;
            while (valor888 > 0 & estaContando)
            {
                ConfigurarBonusText(bonus888, --valor888);
                // PadLeft(2, '0') pads a single digit, so 7 shows as 07.
                moedasDoJogador.text = string.Format("{0}", ++valorAnterior).PadLeft(2, '0');
                yield return _tempoDeEspera;
            }
            ConfigurarBolsa(_bolsa);
            EscondeMensagemBonus();
            ConfigurarBonusText(bonus888, 0);
            // An empty text re-enables stop1 with its current label.
            AtivarBotao(stop1, string.Empty);
            estaContando = false;
            SoundBoxBehaviourScript.Instancia().Parar();
        }

        /// <summary>
        /// Same flow as RecolhendoMoedasBonus888, applied to the fruit bonus label.
        /// </summary>
        internal IEnumerator RecolhendoMoedasBonusFrutas(float tempoDeEspera)
        {
            SoundBoxBehaviourScript.Instancia().TocarPegandoMoedas();
            WaitForSeconds _tempoDeEspera = new WaitForSeconds(tempoDeEspera);
            int valorAnterior = int.Parse(moedasDoJogador.text);
            int valorFrutas = int.Parse(bonusFrutas.text);
            estaContando = true;
            while (valorFrutas > 0 & estaContando)
            {
                ConfigurarBonusText(bonusFrutas, --valorFrutas);
                moedasDoJogador.text = string.Format("{0}", ++valorAnterior).PadLeft(2, '0');
                yield return _tempoDeEspera;
            }
            ConfigurarBolsa(_bolsa);
            EscondeMensagemBonus();
            ConfigurarBonusText(bonusFrutas, 0);
            AtivarBotao(stop1, string.Empty);
            estaContando = false;
            SoundBoxBehaviourScript.Instancia().Parar();
        }

        /// <summary>
        /// Counts the win in _bolsa into the coin label, working on a copy so that _bolsa is read
        /// once at the start. Each step hides the bonus message, decrements the win label and
        /// increments the coins. Example: _bolsa 3 and coins 10 show 2/11, then 1/12, then 0/13.
        /// Only stop3 is enabled during the count.
        /// </summary>
        internal IEnumerator RecolherMoedas(float tempoDeEspera, bool recolherBonus888 = false, bool recolherBonusFrutas = false)
        {
            WaitForSeconds _tempoDeEspera = new WaitForSeconds(tempoDeEspera);
            estaContando = true;
            DesativarBotoes();
            AtivarBotao(stop3, string.Empty);

            SoundBoxBehaviourScript.Instancia().TocarPegandoMoedas();

            var valorBolsa = _bolsa;
            int valorAnterior = int.Parse(moedasDoJogador.text);

            while (valorBolsa > 0 & estaContando)
            {
                EscondeMensagemBonus();
                ConfigurarBolsa(--valorBolsa);

                moedasDoJogador.text = string.Format("{0}", ++valorAnterior).PadLeft(2, '0');

                yield return _tempoDeEspera;
            }

            EscondeMensagemBonus();
            ConfigurarBolsa(0);
            // The counted value is only visual. The final coin label comes from
            // SessionInformation.Instancia.Saldo, so a skipped count still ends on the session
            // balance.
            moedasDoJogador.text = string.Format("{0}", SessionInformation.Instancia.Saldo).PadLeft(2, '0');
            AtivarBotoes();
            // Cleared before QuandoEstiverProntoHandler, because otherwise MaquinaPronta would
            // return early and the ready layout would not appear.
            estaContando = false;
            _bolsa = 0;
            SoundBoxBehaviourScript.Instancia().Parar();
            bolsa.text = string.Empty;
            QuandoEstiverProntoHandler();
        }

        /// <summary>
        /// A running count stops at its next loop check, and the coroutine then jumps to its final
        /// values.
        /// </summary>
        public void PularContagem()
        {
            estaContando = false;
        }


        void QuandoPontuarHandler(int pontos)
        {
            // The win is stored even when it is zero, so a later RecolherMoedas counts nothing.
            // Only a positive win is displayed.
            _bolsa = pontos;
            if (pontos > 0)
            {
                ConfigurarBolsa(pontos);
            }
        }

        public void EscondeMensagemBonus()
        {
            bonusMensagem.gameObject.SetActive(false);
        }

        public void MensagemBonus888()
        {
            bonusMensagem.text = "YOU  WIN  \n 888  BONUS !";
            bonusMensagem.gameObject.SetActive(true);
        }

        public void MensagemBonusFrutas()
        {
            bonusMensagem.text = "YOU  WIN  \n ALLFRUIT  BONUS !";
            bonusMensagem.gameObject.SetActive(true);
        }

        void ConfigurarBolsa(int pontos)
        {
            // The formatted text is always longer than two characters, so PadLeft leaves it
            // unchanged.
            bolsa.text = string.Format("YOU WIN  {0}", pontos).PadLeft(2, '0');
            bolsa.gameObject.SetActive(true);
        }

        void ConfigurarBonusText(Text bonusText, int pontos)
        {
            bonusText.text = string.Format("{0}", pontos);
            bonusText.gameObject.SetActive(true);
        }

        /// <summary>
        /// total is the overall bet, padded to two digits (8 becomes 08). valor goes to that
        /// position's label, so the Posicoes value must be a valid index into apostas.
        /// </summary>
        void QuandoApostarHandler(Posicoes posicao, int valor, int total)
        {
            aposta.text = string.Format("{0}", total).PadLeft(2, '0');
            apostas[(int)posicao].text = valor.ToString();
        }

        /// <summary>
        /// Runs the inherited Piscar coroutine on the diamond icon with 4 as its second argument,
        /// and finishes when Piscar does.
        /// </summary>
        internal IEnumerator PiscarDiamante()
        {
            yield return Piscar(diamante.gameObject, 4);
        }

        internal IEnumerator PiscarBarVerde()
        {
            yield return Piscar(bar_verde.gameObject, 4);
        }

        /// <summary>
        /// Never ends by itself. The text is set again before each Piscar pass, so the message
        /// returns even if something cleared it between passes.
        /// </summary>
        internal IEnumerator AnimarMensagemSecundaria(string msg = "TAKE / DOUBLE")
        {
            while (true)
            {
                mensagemSecundaria.text = msg;
                yield return Piscar(mensagemSecundaria.gameObject);
            }
        }

        /// <summary>
        /// Alternates the two prompts, blanking one while the other's Piscar pass runs. It loops
        /// until StopAllCoroutines.
        /// </summary>
        internal IEnumerator AnimarMensagemPrincipal()
        {
            while (true)
            {
                mensagemPrincipal.text = "PLAY  OR  START";
                yield return Piscar(mensagemPrincipal.gameObject);
                mensagemSecundaria.text = "MIN  PLAY  16";
                mensagemPrincipal.text = string.Empty;
                yield return Piscar(mensagemSecundaria.gameObject);
                mensagemSecundaria.text = string.Empty;
            }
        }

        /// <summary>
        /// StopAllCoroutines ends every coroutine on this component, including coin counts and the
        /// other animation, not just this one.
        /// </summary>
        internal void PararAnimacaoMensagemPrincipal()
        {
            StopAllCoroutines();
            mensagemPrincipal.gameObject.SetActive(false);
        }

        /// <summary>
        /// Like the helper above, this ends every coroutine on the component before clearing the
        /// text.
        /// </summary>
        internal void PararAnimacaoMensagemSecundaria()
        {
            StopAllCoroutines();
            mensagemSecundaria.text = string.Empty;
        }

        /// <summary>
        /// Puts all three column images back on the default sprite; PararColuna switches them to
        /// the stopped sprite one at a time.
        /// </summary>
        internal void LiberarColunas()
        {
            coluna1.sprite = padrao;
            coluna2.sprite = padrao;
            coluna3.sprite = padrao;
        }

        internal void MensagemPrincipalText(string str)
        {
            mensagemPrincipal.text = str;
        }

        internal void MensagemSecundariaText(string str)
        {
            mensagemSecundaria.text = str;
        }

        internal void SetBonus888Text(string valor)
        {
            bonus888.text = valor;
        }

        internal void SetBonusFrutasText(string valor)
        {
            bonusFrutas.text = valor;
        }

        internal void SetVezesBonusFrutasText(string valor)
        {
            vezesBonusFrutas.text = valor;
        }

        /// <summary>
        /// Columns are numbered 1 to 3; any other number does nothing.
        /// </summary>
        internal void PararColuna(int coluna)
        {
            switch (coluna)
            {
                case 1:
                    coluna1.sprite = parado;
                    break;
                case 2:
                    coluna2.sprite = parado;
                    break;
                case 3:
                    coluna3.sprite = parado;
                    break;
            }
        }

        internal IEnumerator PiscarBarVermelho()
        {
            yield return Piscar(bar_vermelho.gameObject, 4);
        }

        internal IEnumerator PiscarBarAzul()
        {
            yield return Piscar(bar_azul.gameObject, 4);
        }

    }
}
