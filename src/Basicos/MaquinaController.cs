/*
 * Runs a 3x3 slot machine: the player stakes coins one at a time on pay positions, starts a spin,
 * and the reels are stopped by hand or by a timed coroutine. When the reel handler reports that
 * every reel has stopped, the result is scored from the line combinations, the stake on each
 * position and any loose sevens, and the prize is held in Bolsa. The prize can then be collected
 * into the player's coins or risked in a double-up round, whose outcome comes back through event
 * handlers. EstadoDaMaquina gates every step: betting and spinning need PRONTO, and scoring moves
 * it to FINALIZADO or back to PRONTO. Balance, jackpots and totals are mirrored into
 * SessionInformation and PlayerPrefs, and Inicializar must run before any bet because it builds
 * the reel grid and the per-position bet array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Behaviours;
using Helpers;
using UnityEngine;

namespace Basicos
{
    /// <summary>
    /// Abstract base whose public actions are virtual so a concrete machine can override them; only
    /// the first instance to wake becomes the static singleton.
    /// </summary>
    public abstract class MaquinaController : GameBehaviourScript, IMaquina
    {
        #region Configurações

        [Header("Configurações")]
        [SerializeField] internal int apostaMinima = 16;
        [SerializeField] internal int acumulado888Inicial = 1000;
        [SerializeField] internal int acumuladoFrutasInicial = 1000;
        /// <summary>
        /// Jackpots only grow while below this cap, so one increment can pass it slightly: at 4999
        /// with a 100-coin stake, 3 is added and the jackpot becomes 5002.
        /// </summary>
        [SerializeField] internal int acumuladoMaximo = 5000;
        /// <summary>
        /// Number of ALLFRUIT combinations needed to unlock the fruit bonus; the countdown is reset
        /// to this value after the bonus is collected.
        /// </summary>
        [SerializeField] internal int vezesBonusFrutasInicial = 3;
        [SerializeField] internal float tempoAutoGiro = 5;
        /// <summary>
        /// When true, Ligar starts the AutoParada coroutine, so the reels stop by themselves.
        /// </summary>
        [SerializeField] internal bool _paradaAutomatica = true;
        #endregion
        #region Objetos de Jogo
        [HideInInspector]
        public RoletaBehaviourScript[] _listaDeRoletas = new RoletaBehaviourScript[9];
        /// <summary>
        /// Grid indexed as [coluna, linha]; it stays null until Inicializar runs.
        /// </summary>
        private RoletaBehaviourScript[,] ListaDeRoletas;
        private LinhasBehaviourScript linhasBehaviour;
        #endregion
        #region Objetos Privados
        
        private int _bolsa;
        /// <summary>
        /// This starting value is replaced in Start by the credit saved in PlayerPrefs.
        /// </summary>
        private int _moedasDoJogador = 100;
        /// <summary>
        /// Counts coins actually debited by bets, so it rises only when no free spins remain.
        /// </summary>
        private int _moedasApostadas;
        private int _bonusDiamante;
        private int _quantidadeDeJogadasGratis;
        private int _apostaTotalAnterior;
        /// <summary>
        /// Coins bet on each position, indexed by (int)Posicoes; a combination on a line pays its
        /// points times the entry for that line.
        /// </summary>
        private int[] _apostas;
        private int[] ultimasApostas;
        /// <summary>
        /// True while a single reel showing an eight is being re-spun; it makes Parar stop only
        /// that reel at a faster rate and makes scoring skip a result that still shows eights.
        /// </summary>
        private bool _regirando;
        private bool _estaAtiva;
        /// <summary>
        /// Marks a free-play run in progress; _ultimaJogadaFoiGratis keeps the value it had when
        /// the current spin started, and that snapshot is what doubles the prize.
        /// </summary>
        private bool _ehJogadaGratis;
        private bool _podeGirar = true;
        private EstadoDaMaquina _estadoDaMaquina = EstadoDaMaquina.PRONTO;
        private MaquinaHelper maquinaHelper;
        private RoletasHandlerScript roletasHandler;
        private RoletaController roletaRegirando;
        private static MaquinaController instancia;
        private List<Combinacao> combinacoesEncontradas = new List<Combinacao>();
        /// <summary>
        /// Set by the helper's eights event during scoring and cleared by Resetar; it blocks the
        /// eight respin and forces FINALIZADO even with zero points.
        /// </summary>
        private bool encontrou888;
        private bool _ultimaJogadaFoiGratis;

        #endregion
        #region Propriedades

        /// <summary>
        /// Every event is static, so subscribers outlive a single machine instance; the handlers
        /// each check for null before invoking.
        /// </summary>
        public static event Action<int> QuandoPontuar;
        public static event Action<Posicoes, int, int> QuandoApostar;
        public static event Action<int> QuandoPegarMoedas;
        public static event Action QuandoResetarApostas;
        public static event Action<int> QuandoAlterarAsMoedas;
        public static event Action<RoletaController> QuandoEncontrar7;
        public static event Action QuandoLigar;
        internal static event Action QuandoJogadasGratisAcabarem;
        public static event Action<int> QuandoForJogadaGratis;
        public static event Action<bool> QuandoJogadaTerminar;
        public static event Action QuandoEstiverPronto;
        public static event Action QuandoAtivarBonusDiamantes;
        public static event Action QuandoRegirar;
        public static event Action<EstadoDaMaquina> QuandoMudarOEstadoDaMaquina;

        /// <summary>
        /// Holds the prize of the last spin; the setter raises QuandoPontuar, but PegarMoedas
        /// writes _bolsa directly, so collecting the prize does not raise it.
        /// </summary>
        internal int Bolsa
        {
            get { return _bolsa; }
            private set
            {
                _bolsa = value;
                if (QuandoPontuar != null)
                    QuandoPontuar(_bolsa);
            }
        }

        protected int MoedasDoJogador
        {
            get
            {
                return _moedasDoJogador;
            }

            // Every write through this setter updates SessionInformation.Saldo and raises
            // QuandoAlterarAsMoedas; PegarMoedas changes the backing field directly and does
            // neither.
            private set
            {
                _moedasDoJogador = value;
                SessionInformation.Instancia.Saldo = _moedasDoJogador;
                if (QuandoAlterarAsMoedas != null)
                {
                    QuandoAlterarAsMoedas(_moedasDoJogador);
                }
            }
        }

        internal int MoedasApostadas
        {
            get
            {
                return _moedasApostadas;
            }
        }
        internal IFacilitador Facilitador { get; set; }
        
        public int QuantidadeDeJogadasGratis
        {
            get { return _quantidadeDeJogadasGratis; }
        }

        internal EstadoDaMaquina EstadoDaMaquina
        {
            get { return _estadoDaMaquina; }
            // Raises QuandoMudarOEstadoDaMaquina on every assignment, even when the value does not
            // change.
            set
            {
                _estadoDaMaquina = value;
                if (QuandoMudarOEstadoDaMaquina != null)
                    QuandoMudarOEstadoDaMaquina(_estadoDaMaquina);
            }
        }

        /// <summary>
        /// Coins staked for the next spin; Ligar moves this value into _apostaTotalAnterior and
        /// zeroes it when the spin starts.
        /// </summary>
        internal int ApostaTotal { get; private set; }
        internal int UltimaAposta { get { return _apostaTotalAnterior; } }

        /// <summary>
        /// Consumes the fruit bonus flag: it returns true once and false on every later call until
        /// the flag is set again.
        /// </summary>
        internal bool UsarBonusFrutas()
        {
            if (TemBonusFrutas) { TemBonusFrutas = false; return true; }
            return false;
        }
        internal bool UsarBonus888()
        {
            if (TemBonus888) { TemBonus888 = false; return true; }
            return false;
        }
        internal bool TemBonus888 { get; private set; }
        internal bool TemBonusFrutas { get; private set; }
        #endregion
        #region Main methods
        public static MaquinaController Instancia()
        {
            return instancia;
        }

        /// <summary>
        /// The first instance wins; a later duplicate removes only this component, not its
        /// GameObject.
        /// </summary>
        private void Awake()
        {
            if (instancia == null)
                instancia = this;
            else
                Destroy(this);
        }
        
        /// <summary>
        /// envia um array de Tipo com o tanto de roletas que tem em uma MAquina 
        /// previsualiza e exibe, sem alterar ,o valor do premio para aquela combinacao
        /// </summary>
        /// <param name="tipos">array de Tipo com o tanto de roletas que tem em uma MAquina </param>
        /// <returns>premio da previsualizacao </returns>
        public int PrevisualizarPremio(Tipo[,] tipos)
        {
            // Forces the given 3x3 types onto the reels and scores them in preview mode; it
            // overwrites each reel's preselected type and combinacoesEncontradas, but not Bolsa or
            // the coin balance.
            int dimensaoDoArray0 = tipos.GetLength(0);
            int dimensaoDoArray1 = tipos.GetLength(1);
            if (dimensaoDoArray0 != 3 || dimensaoDoArray1 != 3)
            {
                Debug.LogError("Array de tipos ilegal. USE UMA MATRIZ TIPO 3x3");
                return 0;
            }
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    ListaDeRoletas[i, j].TipoPreSelecionado = tipos[i, j];
                    ListaDeRoletas[i, j].PrepararPreResultado();
                }
            }
            var resultado = maquinaHelper.VerificarCombinacoes(ListaDeRoletas, true);
            combinacoesEncontradas = resultado.Combinacoes;
            int pontuacao = 0;
            if (combinacoesEncontradas.Count > 0)
            {
                // A full-board combination is scored alone against the whole last stake; otherwise
                // each combination pays its points times the coins on its own line, so 10 points
                // on a line holding 3 coins adds 30.
                if (combinacoesEncontradas[0].Posicao == Posicoes.COMPLETO)
                {
                    pontuacao += combinacoesEncontradas[0].Pontos* UltimaAposta;
                }
                else
                {
                    foreach (Combinacao comb in combinacoesEncontradas)
                    {
                        
                        pontuacao += comb.Pontos * _apostas[(int)comb.Posicao];
                    }
                }
            }
            int quantidadeDe7 = 0;
            int quantidadeDeTriplo7 = 0;
            List<RoletaController> roletasCom7s = resultado.SetesSoltos;
            // Loose sevens pay only when at least two are present, and the bonus is based on the
            // last total stake.
            if (roletasCom7s.Count > 1)
            {
                foreach (var roleta in roletasCom7s)
                {

                    if (roleta.PecaSelecionada.tipo == Tipo.SETE)
                    {
                        quantidadeDe7++;
                    }
                    else if (roleta.PecaSelecionada.tipo == Tipo.TRIPLO_SETE)
                    {
                        quantidadeDeTriplo7++;
                    }
                }

                

                pontuacao += MaquinaHelper.Bonus7(quantidadeDe7, quantidadeDeTriplo7, _apostaTotalAnterior);
            }
            // A prize from a free spin is doubled, so 40 points preview as 80.
            return _ultimaJogadaFoiGratis ? pontuacao * 2 : pontuacao;
        }
        /// <summary>
        /// Liga a maquina
        /// prepara a jogada
        /// acionando as roletas com seus respectivos resultados
        /// </summary>
        public virtual void Ligar()
        {
            // Only a machine in PRONTO can start a spin, which stops repeated presses while the
            // reels are turning.
            if (EstadoDaMaquina != EstadoDaMaquina.PRONTO)
                return;

            // With nothing staked, the last stake (or the minimum) is placed automatically, one
            // coin at a time through Apostar2; the spin is abandoned if the balance cannot cover
            // it, e.g. 10 coins against a 16-coin stake gives -6.
            if (ApostaTotal == 0)
            {
                ResetarApostas();
                int qtd = _apostaTotalAnterior > 0 ? _apostaTotalAnterior : apostaMinima;
                int valor = _moedasDoJogador - qtd;
                if (valor <= -1)
                    return;

                for (int i = 0; i < qtd; i++)
                {
                    Apostar2();
                }
            }

            if (ApostaTotal <= 0)
                return;

            // A stake below the minimum is allowed only when the player cannot afford the minimum;
            // with a minimum of 16, 5 coins staked and 50 held, nothing happens and the coins stay
            // staked.
            if ((ApostaTotal >= apostaMinima || MoedasDoJogador < apostaMinima)){

                if (EstadoDaMaquina != EstadoDaMaquina.PRONTO)
                    return;
                

                // The non-short-circuit OR treats the spin as free if the flag is set or any free
                // plays remain; one play is used and the reels switch to free mode.
                if (_ehJogadaGratis | _quantidadeDeJogadasGratis > 0)
                {
                    if (QuandoForJogadaGratis != null)
                    {
                        Debug.Log("### Jogada Grátis ####");
                        QuandoForJogadaGratis(_quantidadeDeJogadasGratis);
                    }
                    _quantidadeDeJogadasGratis--;
                    TrocarModoDasRoletas(true);
                }
                // The free state is captured before the flag can be cleared below, so the spin
                // that uses the last free play is still scored as free.
                _ultimaJogadaFoiGratis = _ehJogadaGratis;
                if (_quantidadeDeJogadasGratis <= 0)
                    _ehJogadaGratis = false;

                if (QuandoLigar != null)
                    QuandoLigar();

                

                EstadoDaMaquina = EstadoDaMaquina.GIRANDO;
                AlternadorDeMarcacaoBehaviourScript.Instancia.Parar();

                _podeGirar = false;
                _estaAtiva = true;
                combinacoesEncontradas.Clear();
                linhasBehaviour.EsconderTodas();
                // The stake is committed here; later prize and bonus calculations read
                // _apostaTotalAnterior, not ApostaTotal.
                _apostaTotalAnterior = ApostaTotal;
                ApostaTotal = 0;
                PrepararPreResultado();
                SessionInformation.Instancia.TotalApostas += _apostaTotalAnterior;
                if (ScoreManager.Instance)
                {
                    ScoreManager.Instance.AddScore(_apostaTotalAnterior);
                }
                if (_paradaAutomatica)
                    _coroutineAutoParada = StartCoroutine(AutoParada());

                // Each jackpot grows by 3% of the stake, e.g. 0.48 for 16 coins. This is tested
                // after the flag may have been cleared above, so the spin that uses the last free
                // play also feeds the jackpots.
                if (!_ehJogadaGratis) {
                        float acumuladoPorJogada = (_apostaTotalAnterior * 0.03f);
                        if (SessionInformation.Instancia.Acumulado888 < acumuladoMaximo) {
                        SessionInformation.Instancia.Acumulado888 += acumuladoPorJogada;
                        InGameBehaviourScript.Instancia().SetBonus888Text(((int)SessionInformation.Instancia.Acumulado888).ToString());
                    }
                        if (SessionInformation.Instancia.AcumuladoFrutas < acumuladoMaximo) {
                        SessionInformation.Instancia.AcumuladoFrutas += acumuladoPorJogada;
                        InGameBehaviourScript.Instancia().SetBonusFrutasText(((int)SessionInformation.Instancia.AcumuladoFrutas).ToString());
                    }
                }
                
                Girar();
            }
        }
        private void PrepararPreResultado()
        {
            // The facilitator is optional; without one the reels keep their own preselection.
            if (Facilitador == null)
                return;
            Tipo[,] tiposPreSelecionados = Facilitador.PreprepararRoletas();
            int dimensaoDoArray0 = tiposPreSelecionados.GetLength(0);
            int dimensaoDoArray1 = tiposPreSelecionados.GetLength(1);
            if (dimensaoDoArray0 != 3 || dimensaoDoArray1 != 3)
            {
                Debug.LogError("Array de tipos ilegal. USE UMA MATRIZ TIPO 3x3");
                return;
            }
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    // NULO entries leave that reel's existing preselection untouched, so the
                    // facilitator can fix only some cells.
                    if (tiposPreSelecionados[i, j] != Tipo.NULO)
                        ListaDeRoletas[i, j].TipoPreSelecionado = tiposPreSelecionados[i, j];
                }
            }

        }

        IEnumerator AutoParada()
        {
            // After 2 seconds the reels stop in a fixed order, first after a half second and then
            // 0.2 seconds apart, so the last reel stops 3.9 seconds after the spin starts; reels
            // already stopped by hand are skipped.
            yield return _wait2seconds;

            Parar(0, 1);
            yield return _waitMeioSecond;
            Parar(1, 1);
            yield return _waitPonto2Seconds;
            Parar(2, 0);
            yield return _waitPonto2Seconds;
            Parar(0, 0);
            yield return _waitPonto2Seconds;
            Parar(1, 2);
            yield return _waitPonto2Seconds;
            Parar(1, 0);
            yield return _waitPonto2Seconds;
            Parar(0, 2);
            yield return _waitPonto2Seconds;
            Parar(2, 1);
            yield return _waitPonto2Seconds;
            Parar(2, 2);

        }
        /// <summary>
        /// Timed stop for the single reel re-spun after an eight: it stops 2 seconds later with
        /// deceleration 0.4.
        /// </summary>
        IEnumerator AutoParada(RoletaController slot)
        {
            yield return _wait2seconds;
            slot.Parar(0.4f);
        }
        /// <summary>
        /// metodo que aciona e gira todas as roletas
        /// </summary>
        private void Girar()
        {
            for (int i = 0; i < 3; i++)
            {
                Girar(i);
            }
        }
        /// <summary>
        /// Only reels that are not already active are started, so calling this again during a spin
        /// does not restart a reel.
        /// </summary>
        private void Girar(int coluna, int linha)
        {
            if (!ListaDeRoletas[coluna, linha].Ativa)
                ListaDeRoletas[coluna, linha].Girar();
        }
        private void Girar(int coluna)
        {
            for (int j = 0; j < 3; j++)
            {
                Girar(coluna, j);
            }
        }
        /// <summary>
        /// registra a aposta atual simples
        /// </summary>
        public virtual void Apostar2()
        {
            // Each call stakes one coin on the position PosicoesApostaEnumerator currently
            // selects; it does nothing with an empty balance.
            if (MoedasDoJogador == 0)
                return;

            // The first coin of a new stake raises the reset event before the state check, so
            // listeners clear their display even if the coin is then refused.
            if (ApostaTotal == 0 && QuandoResetarApostas != null)
                QuandoResetarApostas();

            if (EstadoDaMaquina != EstadoDaMaquina.PRONTO)
                return;
            ApostaTotal++;
            // While free plays remain, the stake grows without taking coins from the balance.
            if (_quantidadeDeJogadasGratis == 0)
            {
                MoedasDoJogador--;
                _moedasApostadas++;
            }
            SessionInformation.Instancia.Saldo = MoedasDoJogador;
            // The balance is saved to PlayerPrefs on every coin, so a crash mid-bet keeps the
            // debited amount.
            PlayerPrefs.SetInt("credito", SessionInformation.Instancia.Saldo);
            Posicoes posicoes = PosicoesApostaEnumerator.PosicaoAtual();
            Debug.Log("posicao " + (int)posicoes);
            _apostas[(int)posicoes]++;
            if (QuandoApostar != null)
                QuandoApostar(posicoes, _apostas[(int)posicoes], ApostaTotal);
        }

        /// <summary>
        /// registra a aposta atual
        /// </summary>
        public virtual void Apostar()
        {
            // Same flow as Apostar2 without the position log.
            if (MoedasDoJogador == 0)
                return;

            if (ApostaTotal == 0 && QuandoResetarApostas != null)
                QuandoResetarApostas();

            if (EstadoDaMaquina != EstadoDaMaquina.PRONTO)
                return;
            ApostaTotal++;
            if (_quantidadeDeJogadasGratis == 0)
            {
                MoedasDoJogador--;
                _moedasApostadas++;
            }
            SessionInformation.Instancia.Saldo = MoedasDoJogador;
            PlayerPrefs.SetInt("credito", SessionInformation.Instancia.Saldo);
            Posicoes posicoes = PosicoesApostaEnumerator.PosicaoAtual();
            _apostas[(int)posicoes]++;
            if (QuandoApostar != null)
                QuandoApostar(posicoes, _apostas[(int)posicoes], ApostaTotal);
        }
        /// <summary>
        /// remove a aposta atual e devolve as moedas
        /// </summary>
        public virtual void ApostarMenos()
        {
            // Removes one coin from the currently selected position and refunds it unless free
            // plays remain; an empty stake only raises the reset event.
            if (ApostaTotal == 0 && QuandoResetarApostas != null)
                QuandoResetarApostas();

            if (ApostaTotal == 0)
                return;

            if (EstadoDaMaquina != EstadoDaMaquina.PRONTO)
                return;

            ApostaTotal--;
            if (_quantidadeDeJogadasGratis == 0)
            {
                MoedasDoJogador++;
                _moedasApostadas--;
            }
            SessionInformation.Instancia.Saldo = MoedasDoJogador;
            PlayerPrefs.SetInt("credito", SessionInformation.Instancia.Saldo);
            Posicoes posicoes = PosicoesApostaEnumerator.PosicaoAtual();
            Debug.Log("posicao "+ (int)posicoes);
            _apostas[(int)posicoes]--;
            if (QuandoApostar != null)
                QuandoApostar(posicoes, _apostas[(int)posicoes], ApostaTotal);
        }

        /// <summary>
        /// Para a roleta q esxta regirando ou para as roletas manualmente 
        /// </summary>
        public virtual void Parar()
        {

            // During an eight respin only that reel is stopped, and the other reels are left as
            // they are.
            if (_regirando && roletaRegirando != null)
            {
                roletaRegirando.Parar(0.5f);
                return;
            }
            for (int i = 0; i < 3; i++)
            {
                Parar(i);
            }
        }
        /// <summary>
        /// Para as roletas de uma determinada coluna manualmente 
        /// </summary>
        public virtual void Parar(int coluna)
        {
            for (int j = 0; j < 3; j++)
            {
                Parar(coluna, j);
            }
        }

        /// <summary>
        /// metodo privado que para as roletas idividualmente
        /// </summary>
        private void Parar(int coluna, int linha, float desaceleracao = 0.8f)
        {
            // Inactive reels are skipped; while respinning, the deceleration is forced to 0.5
            // whatever value was passed.
            if (ListaDeRoletas[coluna, linha].Ativa)
            {
                desaceleracao = _regirando ? 0.5f : desaceleracao;
                if (ListaDeRoletas[coluna, linha].Ativa)
                {
                    ListaDeRoletas[coluna, linha].Parar(desaceleracao);
                }
            }
        }
        #endregion
        #region Metodos

        void Start()
        {
            Debug.Log("_moedasDoJogador: " + _moedasDoJogador);
            Debug.Log("saldo: " + SessionInformation.Instancia.Saldo);
            Debug.Log("credito: " +PlayerPrefs.GetInt("credito", 0));

            // The saved credit replaces the default 100 coins, and it starts at 0 when nothing has
            // been saved; assigning through the property also raises the balance event.
            SessionInformation.Instancia.Saldo = PlayerPrefs.GetInt("credito", 0);
            MoedasDoJogador = SessionInformation.Instancia.Saldo;

            // A zero jackpot or fruit countdown is treated as unset and seeded with the configured
            // starting value.
            if (SessionInformation.Instancia.Acumulado888 == 0)
                SessionInformation.Instancia.Acumulado888 = acumulado888Inicial;

            if (SessionInformation.Instancia.AcumuladoFrutas == 0)
                SessionInformation.Instancia.AcumuladoFrutas = acumuladoFrutasInicial;

            if (SessionInformation.Instancia.VezesFrutasRestantes == 0)
                SessionInformation.Instancia.VezesFrutasRestantes = vezesBonusFrutasInicial;

        }

        /// <summary>
        /// These waits are built once in Inicializar and reused by the stop coroutines instead of
        /// being allocated on every spin.
        /// </summary>
        private WaitForSeconds _wait2seconds;
        private WaitForSeconds _wait3seconds;
        private WaitForSeconds _waitMeioSecond;
        private WaitForSeconds _waitPonto2Seconds;
        private Coroutine _coroutineAutoParada;
        /// <summary>
        /// Metodo chamado na criacao da maquina que inicializa as rotinas iniciais e vincula as roletas com seus eventos
        /// </summary>
        internal void Inicializar()
        {
            // Must run before any bet or spin: it creates the per-position bet array and the reel
            // grid, and subscribes to the static events that OnDestroy later unsubscribes.
            maquinaHelper = MaquinaHelper.Instancia();
            linhasBehaviour = LinhasBehaviourScript.Instancia();
            InGameBehaviourScript.Instancia().SetBonus888Text(((int)SessionInformation.Instancia.Acumulado888).ToString());
            InGameBehaviourScript.Instancia().SetBonusFrutasText(((int)SessionInformation.Instancia.AcumuladoFrutas).ToString());
            InGameBehaviourScript.Instancia().SetVezesBonusFrutasText(SessionInformation.Instancia.VezesFrutasRestantes.ToString());
            int qtdPosicoes = PosicoesApostaEnumerator.Count();
            _apostas = new int[qtdPosicoes];
            for (int i = 0; i < qtdPosicoes; i++)
            {
                _apostas[(int)PosicoesApostaEnumerator.PosicaoAtual()] = 0;
            }

            RoletasHandlerScript.Init();
            RoletasHandlerScript.QuandoTodasPararem += QuandoTodasRoletasPararemHandler;
            BonusDiamanteHelper.QuandoTerminarOBonus += QuandoTerminarOBonus;
            MaquinaHelper.QuandoEncontrarCombinacaoOito += QuandoEncontrarCombinacaoOitoHandler;
            MaquinaHelper.QuandoEncontrarCombinacaoBar += QuandoEncontrarCombinacaoBarHandler;
            MaquinaHelper.QuandoEncontrarCombinacaoALLFRUIT += QuandoEncontrarCombinacaoALLFRUITHandler;
            DobraBehaviourScript.Instancia.QuandoAcertar += QuandoAcertarDobraHandler;
            DobraBehaviourScript.Instancia.QuandoErrar += QuandoErrarDobraHandler;
            DobraBehaviourScript.Instancia.QuandoAcabar += QuandoAcabarDobraHandler;
            // The grid is filled row by row from the flat list, so the inspector order of
            // _listaDeRoletas decides each reel's cell.
            ListaDeRoletas = new RoletaBehaviourScript[3, 3];
            int k = 0;
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    ListaDeRoletas[i, j] = _listaDeRoletas[k];
                    k++;
                }
            }

            _wait2seconds = new WaitForSeconds(2);
            _wait3seconds = new WaitForSeconds(3);
            _waitMeioSecond = new WaitForSeconds(0.5f);
            _waitPonto2Seconds = new WaitForSeconds(0.2f);
        }

        private void QuandoEncontrarCombinacaoALLFRUITHandler()
        {
            // Each ALLFRUIT combination counts down; the fruit bonus unlocks only when the count
            // reaches exactly 0, so with a start of 3 the third combination unlocks it.
            SessionInformation.Instancia.VezesFrutasRestantes--;
            InGameBehaviourScript.Instancia().SetVezesBonusFrutasText(SessionInformation.Instancia.VezesFrutasRestantes.ToString());

            if (SessionInformation.Instancia.VezesFrutasRestantes == 0)
                TemBonusFrutas = true;
        }

        private void QuandoAcabarDobraHandler()
        {
            // The double-up round has ended, so the current prize is collected at once.
            EstadoDaMaquina = EstadoDaMaquina.FINALIZADO;
            PegarMoedas();
        }

        private void QuandoErrarDobraHandler()
        {
            // A lost double-up forfeits the whole prize and reopens the machine for betting.
            Bolsa = 0;
            EstadoDaMaquina = EstadoDaMaquina.PRONTO;
        }

        private void QuandoAcertarDobraHandler()
        {
            Debug.Log("#### Dobrando a Bolsa ####");
            // A won double-up doubles the prize and moves to DOBRA_RODADA, so the player can
            // double again or collect.
            Bolsa *= 2;
            EstadoDaMaquina = EstadoDaMaquina.DOBRA_RODADA;
        }

        private void QuandoEncontrarCombinacaoBarHandler(Tipo bar)
        {
            Debug.Log("#### Jogada grátis encontrada ####");
            // The flag is set before the checks below, so it stays true even when no free plays
            // are added.
            _ehJogadaGratis = true;
            int jogadasGratis = 0;
            switch (bar)
            {
                case Tipo.BARRA_VERDE: jogadasGratis = 12; break;//esquerda
                case Tipo.BARRA_AZUL: jogadasGratis = 11; break;//meio
                case Tipo.BARRA_VERMELHO: jogadasGratis = 9; break;//direita
                default: jogadasGratis = 5; break;
            }
            // During a free run every bar adds its plays (blue adds 11), but the default 5 plays
            // are refused and the method returns without raising the event; on a paid spin any bar
            // adds, e.g. red gives 9.
            if (_ultimaJogadaFoiGratis & jogadasGratis != 5) _quantidadeDeJogadasGratis += jogadasGratis;
            else if (_ultimaJogadaFoiGratis & jogadasGratis == 5) return;//Quando a ultima jogada for grátis e sair 5 jogadas grátis, isso vai fazer com o que o jogador jogue infinitamente.

            if (!_ultimaJogadaFoiGratis) _quantidadeDeJogadasGratis += jogadasGratis;
            if (QuandoForJogadaGratis != null)
            {
                Debug.Log("### Jogada Grátis ####");
                QuandoForJogadaGratis(_quantidadeDeJogadasGratis);
            }


        }

        private void QuandoEncontrarCombinacaoOitoHandler()
        {
            encontrou888 = true;
            TemBonus888 = true;
        }

        private void OnDestroy()
        {
            RoletasHandlerScript.QuandoTodasPararem -= QuandoTodasRoletasPararemHandler;
            BonusDiamanteHelper.QuandoTerminarOBonus -= QuandoTerminarOBonus;
            MaquinaHelper.QuandoEncontrarCombinacaoALLFRUIT -= QuandoEncontrarCombinacaoALLFRUITHandler;
            MaquinaHelper.QuandoEncontrarCombinacaoOito -= QuandoEncontrarCombinacaoOitoHandler;
            MaquinaHelper.QuandoEncontrarCombinacaoBar -= QuandoEncontrarCombinacaoBarHandler;
            DobraBehaviourScript.Instancia.QuandoAcertar -= QuandoAcertarDobraHandler;
            DobraBehaviourScript.Instancia.QuandoErrar -= QuandoErrarDobraHandler;
            DobraBehaviourScript.Instancia.QuandoAcabar -= QuandoAcabarDobraHandler;
            SessionInformation.Save(SessionInformation.Instancia);
        }

        /// <summary>
        /// metodo que observa o fim da jogada e verifica se foi encontrado combinacoes de roletas
        /// </summary>
        private void QuandoTodasRoletasPararemHandler()
        {
            // All reels have already stopped, so the pending timed stops are cancelled before they
            // could act on a later spin.
            if (_coroutineAutoParada != null)
                StopCoroutine(_coroutineAutoParada);

            Debug.Log("Todas paradas ");
            Debug.Log("Regirando e antes da jogada: " + _regirando);
            SoundBoxBehaviourScript.Instancia().Parar();
            
            StartCoroutine(VerificaCombinacoes());

        }
        private IEnumerator VerificaCombinacoes()
        {
            // Input stays blocked while the result is scored and is turned back on at both exits
            // of this coroutine.
            GameControllerBehaviourScript.PararInputs();

            yield return new WaitForSeconds(0.7f);

            var resultado = maquinaHelper.VerificarCombinacoes(ListaDeRoletas);
            combinacoesEncontradas = resultado.Combinacoes;
            int pontuacao = 0;
            bool marcacaoDoSete = false;
            bool marcacaoDaCombinacao = false;
            // The non-short-circuit OR scores the board unless a respin is running and eights are
            // still showing.
            if (!_regirando | resultado.Oitos.Count == 0)
            {

                if (combinacoesEncontradas.Count > 0)
                {
                    SoundBoxBehaviourScript.Instancia().TocarCombinacaoEncontrada();
                    // A full-board combination pays the whole last stake times its points and
                    // highlights every reel; otherwise each line pays its points times its own
                    // stake and is drawn.
                    if (combinacoesEncontradas[0].Posicao == Posicoes.COMPLETO)
                    {
                        pontuacao += combinacoesEncontradas[0].Pontos * Instancia().UltimaAposta;
                        Debug.Log("### combinacao completo ####");
                        foreach (RoletaController roleta in ListaDeRoletas)
                        {
                            QuandoEncontrar7(roleta);
                        }
                    }
                    else
                    {
                        marcacaoDaCombinacao = true;
                        foreach (Combinacao comb in combinacoesEncontradas)
                        {
                            pontuacao += comb.Pontos * _apostas[(int)comb.Posicao];
                            linhasBehaviour.Mostrar(comb.Posicao);
                        }
                    }
                }

                int quantidadeDe7 = 0;
                int quantidadeDeTriplo7 = 0;
                List<RoletaController> roletasCom7s = resultado.SetesSoltos;
                // At least two loose sevens are needed; each is highlighted, and triple sevens add
                // a 0.3-second pause before the bonus is added.
                if (roletasCom7s.Count > 1)
                {
                    foreach (var roleta in roletasCom7s)
                    {

                        if (roleta.PecaSelecionada.tipo == Tipo.SETE)
                        {
                            quantidadeDe7++;
                        }
                        else if (roleta.PecaSelecionada.tipo == Tipo.TRIPLO_SETE)
                        {
                            quantidadeDeTriplo7++;
                        }
                    }

                    marcacaoDoSete = true;

                    if (QuandoEncontrar7 != null) {
                        foreach (var roleta in roletasCom7s) {
                            QuandoEncontrar7(roleta);
                        }
                    }

                    int bonus7 = MaquinaHelper.Bonus7(quantidadeDe7, quantidadeDeTriplo7, _apostaTotalAnterior);

                    if (quantidadeDeTriplo7 > 0)
                        yield return new WaitForSeconds(0.3f);

                    // The win sound plays here only if no line combination has already played it.
                    if (combinacoesEncontradas.Count == 0)
                        SoundBoxBehaviourScript.Instancia().TocarCombinacaoEncontrada();

                    pontuacao += bonus7;
                }
            }
            Debug.Log("encontrou o 888: " + encontrou888);
            Debug.Log("pontuação: "+pontuacao);
            // A paid spin with no prize and no 888 re-spins the first reel showing an eight,
            // scanning row by row from [0,0], with a type taken from the facilitator. The state is
            // left unchanged and the coroutine ends, so if QuandoTodasPararem fires again when
            // that reel stops, this check reruns with _regirando set.
            if (!_ultimaJogadaFoiGratis && !encontrou888 && pontuacao == 0)
            {
                foreach (RoletaBehaviourScript roleta in ListaDeRoletas)
                {
                    if (roleta.PecaSelecionada.tipo == Tipo.OITO)
                    {
                        _regirando = true;
                        roletaRegirando = roleta;
                        if(QuandoRegirar != null)
                        {
                            QuandoRegirar();
                        }
                        roleta.TipoPreSelecionado = Facilitador.PrepararRoleta();
                        roleta.Girar();
                        if (_paradaAutomatica)
                            _coroutineAutoParada = StartCoroutine(AutoParada(roleta));
                        StopCoroutine(VerificaCombinacoes());
                        GameControllerBehaviourScript.AtivarInputs();
                        yield break;
                    }
                }
            }

            // When both sevens and line combinations were marked, the two highlights are
            // alternated.
            if (marcacaoDoSete & marcacaoDaCombinacao)
            {
                AlternadorDeMarcacaoBehaviourScript.Instancia.Alternar();
            }
            Debug.Log("Regirando e depois da jogada: " + _regirando);
            _regirando = false;

            // A free spin pays double, so 25 points give a prize of 80 only from 40 points; 25
            // give 50.
            Bolsa = _ultimaJogadaFoiGratis ? 2 * pontuacao : pontuacao;
            
            yield return new WaitForSeconds(0.2f);
            if (QuandoJogadaTerminar != null)
            {
                // An empty prize clears the stake, but only when something listens to
                // QuandoJogadaTerminar.
                QuandoJogadaTerminar(Bolsa > 0);
                if (Bolsa <= 0)
                    ResetarApostas();
            }

            // Once no free plays remain, the reels leave free mode and listeners are told the
            // count is 0.
            if (QuantidadeDeJogadasGratis <= 0)
            {
                _ehJogadaGratis = false;
                Debug.Log("as jogadas gratis acabaram");
                QuandoForJogadaGratis(0);
                TrocarModoDasRoletas(false);
                if (QuandoJogadasGratisAcabarem != null)
                    QuandoJogadasGratisAcabarem();
            }

            
            // A prize or an 888 leaves the machine in FINALIZADO, waiting for collect or
            // double-up; otherwise it returns to PRONTO for the next bet.
            if (pontuacao  > 0 || encontrou888)
            {
                Resetar();
                EstadoDaMaquina = EstadoDaMaquina.FINALIZADO;
            }
            else
            {
                EstadoDaMaquina = EstadoDaMaquina.PRONTO;
            }
            GameControllerBehaviourScript.AtivarInputs();
        }
        /// <summary>
        /// Starts the diamond bonus round with a minimum diamond count from the facilitator; the
        /// payout arrives later through QuandoTerminarOBonus.
        /// </summary>
        internal IEnumerator AtivarBonusDiamante()
        {
            if (QuandoAtivarBonusDiamantes != null)
                QuandoAtivarBonusDiamantes();
            EstadoDaMaquina = EstadoDaMaquina.BONUS_DIAMANTE;
            LinhasBehaviourScript.Instancia().EsconderTodas();
            SeteDestaquesBehaviourScript.Instancia().Esconder();
            int quantidadeMinDiamantes = Facilitador.PrepararBonusDiamante();
            yield return StartCoroutine(BonusDiamanteHelper.Instancia().Inicializar(ListaDeRoletas, quantidadeMinDiamantes));
        }
        /// <summary>
        /// Resetar a aposta e as apostas para valor 0
        /// </summary>
        /// <param name="dispararEvento">indica se deve ser disparado o evento quando forem zeradas</param>
        private void ResetarApostas(bool dispararEvento = true)
        {
            // Zeroes the pending stake and every position; the last committed stake in
            // _apostaTotalAnterior is kept for prize math and the next automatic bet.
            ApostaTotal = 0;
            for (int i = 0; i < _apostas.Length; i++)
            {
                _apostas[i] = 0;
            }
            if (dispararEvento && QuandoResetarApostas != null)
                QuandoResetarApostas();
        }
        /// <summary>
        /// Reseta a jogada e as aposts para que nao interferiram outras jogadas 
        /// </summary>
        internal void Resetar()
        {
            // Clears per-spin state and bets silently, so listeners are not told the bets were
            // reset.
            _podeGirar = true;
            _estaAtiva = false;
            encontrou888 = false;
            ResetarApostas(false);
        }

        /// <summary>
        /// Prepara a jogada para ser feita
        /// fazendo aparecer linhas marcacao, etc
        /// </summary>
        internal void PrepararJogada()
        {
            // Refuses while a prize is still waiting, so it cannot be lost by preparing a new
            // play.
            if (Bolsa > 0)
                return;

            Resetar();
            EstadoDaMaquina = EstadoDaMaquina.PRONTO;
            // Sends the bet-position selection back to its start so new coins begin at the first
            // position.
            PosicoesApostaEnumerator.Resetar();
            if (QuandoEstiverPronto != null)
                QuandoEstiverPronto();
        }

        private void TrocarModoDasRoletas(bool ehJogadaGratis)
        {
            for (int i = 0; i < _listaDeRoletas.Length; i++)
            {
                _listaDeRoletas[i].AtivarModoGratis(ehJogadaGratis);
            }
        }

        private void QuandoTerminarOBonus(int diamantes)
        {
            // The diamond payout depends on the diamonds collected and the last committed stake.
            Bolsa = MaquinaHelper.BonusDiamante(diamantes, _apostaTotalAnterior);
            EstadoDaMaquina = EstadoDaMaquina.BONUS_DIAMANTE_FINALIZADO;
        }

        public void PegarBonus888()
        {
            if (TemBonus888)
            {
                TemBonus888 = false;//Caso queira que possa pegar o Bonus de varias vezes, apague essa linha.
                // The jackpot is truncated when credited, so 1234.56 pays 1234, and it is then
                // reset to its starting value.
                MoedasDoJogador += (int)SessionInformation.Instancia.Acumulado888;
                SessionInformation.Instancia.Acumulado888 = acumulado888Inicial;
            }
        }

        public void PegarBonusFrutas()
        {
            if (TemBonusFrutas)
            {
                TemBonusFrutas = false;//Caso queira que possa pegar o Bonus de varias vezes, apague essa linha.
                // Pays the fruit jackpot, then restarts both the ALLFRUIT countdown and the
                // jackpot.
                MoedasDoJogador += (int)SessionInformation.Instancia.AcumuladoFrutas;
                SessionInformation.Instancia.VezesFrutasRestantes = vezesBonusFrutasInicial;
                InGameBehaviourScript.Instancia().SetVezesBonusFrutasText(vezesBonusFrutasInicial.ToString());
                SessionInformation.Instancia.AcumuladoFrutas = acumuladoFrutasInicial;
            }
        }

        public virtual void PegarMoedas()
        {
            // Runs when a prize or either bonus flag is pending, but it credits only the prize;
            // the bonus flags are consumed only by the PegarBonus methods.
            if (_bolsa > 0 | TemBonusFrutas | TemBonus888)
            {
                ResetarApostas();
                // The prize goes straight into the backing fields, so 80 added to 20 gives 100 and
                // TotalGanhos grows by 80, with only QuandoPegarMoedas reporting the new total.
                _moedasDoJogador += _bolsa;
                SessionInformation.Instancia.Saldo = _moedasDoJogador;
                SessionInformation.Instancia.TotalGanhos += _bolsa;

                PlayerPrefs.SetInt("credito", SessionInformation.Instancia.Saldo);
                _bolsa = 0;
                if (QuandoPegarMoedas != null)
                    QuandoPegarMoedas(MoedasDoJogador);
            }
        }

        public void Dobrar()
        {
            // A double-up needs a prize; the amount and the facilitator go to the double-up
            // screen, and the outcome comes back through the Dobra handlers.
            if (Bolsa > 0)
            {
                EstadoDaMaquina = EstadoDaMaquina.DOBRA_ATIVA;
                DobraBehaviourScript.Instancia.Iniciar(Instancia().Bolsa, Facilitador);
                Debug.Log("############# Dobrando a Aposta ###########");
            }
        }

        /// <summary>
        /// The session is saved whenever the app is paused or quits, as well as in OnDestroy.
        /// </summary>
        void OnApplicationPause()
        {
            SessionInformation.Save(SessionInformation.Instancia);
        }

        void OnApplicationQuit()
        {
            SessionInformation.Save(SessionInformation.Instancia);
        }
        #endregion
    }
}
