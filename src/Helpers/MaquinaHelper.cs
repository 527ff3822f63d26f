/*
 * Scores a spin of the three-by-three reel grid and raises game events for what it finds.
 * VerificarCombinacoes first walks the eight bet lines through the celulasDasLinhas table, reading
 * each cell with Peca. It prices a line of three equal symbols with Pontos, or gives a line of
 * mixed bars the fixed mixed-bar amount. It then makes one pass over all nine reels for the
 * whole-grid checks and the sevens and eights. Every event goes through Disparar, which a preview
 * call silences, and the instance itself holds no state while the events are static and shared by
 * all subscribers.
 */
using System;
using System.Collections.Generic;
using Basicos;

namespace Helpers
{
    /// <summary>
    /// Reads the nine reels, indexed [coluna, linha] with line 0 on top: the bet lines of one
    /// symbol, mixed bars, the whole grid of one symbol, all fruits, loose sevens and eights. Only
    /// one instance is kept.
    /// </summary>
    public class MaquinaHelper
    {
        /// <summary>
        /// Raised with the bar type of a line of three equal bars, or with Tipo.NULO for a line of
        /// mixed bars.
        /// </summary>
        public static event Action<Tipo> QuandoEncontrarCombinacaoBar;
        public static event Action QuandoEncontrarCombinacaoOito;
        public static event Action QuandoEncontrarCombinacaoDiamante;
        public static event Action QuandoEncontrarCombinacaoALLFRUIT;

        private const int PONTOS_BARRAS_MISTAS = 10;

        /// <summary>
        /// The cells [coluna, linha] of each bet line, in the order of Posicoes.
        /// </summary>
        private static readonly int[,,] celulasDasLinhas =
        {
            { { 0, 0 }, { 1, 0 }, { 2, 0 } },
            { { 0, 1 }, { 1, 1 }, { 2, 1 } },
            { { 0, 2 }, { 1, 2 }, { 2, 2 } },
            { { 0, 0 }, { 0, 1 }, { 0, 2 } },
            { { 1, 0 }, { 1, 1 }, { 1, 2 } },
            { { 2, 0 }, { 2, 1 }, { 2, 2 } },
            { { 0, 0 }, { 1, 1 }, { 2, 2 } },
            { { 0, 2 }, { 1, 1 }, { 2, 0 } }
        };

        private static MaquinaHelper instancia;

        public static MaquinaHelper Instancia()
        {
            if (instancia == null)
            {
                instancia = new MaquinaHelper();
            }
            return instancia;
        }

        /// <summary>
        /// With previsualizar the result is the same and no event is raised.
        /// </summary>
        public ResultadoDaJogada VerificarCombinacoes(RoletaController[,] roletas, bool previsualizar = false)
        {
            var resultado = new ResultadoDaJogada(new List<Combinacao>(), new List<RoletaController>(), new List<RoletaController>());

            // posicao indexes both celulasDasLinhas and the Posicoes enum, so both must list the
            // lines in the same order.
            for (int posicao = 0; posicao < PosicoesApostaEnumerator.Count(); posicao++)
            {
                Peca a = Peca(roletas, posicao, 0);
                Peca b = Peca(roletas, posicao, 1);
                Peca c = Peca(roletas, posicao, 2);
                // A line of three equal bars is caught here and pays its colour's 20, so the
                // mixed-bar branch below is reached only when the bars differ: green, blue, green
                // pays PONTOS_BARRAS_MISTAS, 10.
                if (a.tipo == b.tipo && b.tipo == c.tipo)
                {
                    resultado.Combinacoes.Add(new Combinacao((Posicoes)posicao, Pontos(a.tipo)));
                    if (a.familia == Familia.BARRA)
                    {
                        Disparar(previsualizar, () => QuandoEncontrarCombinacaoBar?.Invoke(a.tipo));
                    }
                    else if (a.tipo == Tipo.OITO)
                    {
                        // Set even in a preview, since only the events are held back.
                        resultado.Bonus888 = true;
                        Disparar(previsualizar, QuandoEncontrarCombinacaoOito);
                    }
                    else if (a.tipo == Tipo.JOIA)
                    {
                        Disparar(previsualizar, QuandoEncontrarCombinacaoDiamante);
                    }
                }
                else if (a.familia == Familia.BARRA && b.familia == Familia.BARRA && c.familia == Familia.BARRA)
                {
                    resultado.Combinacoes.Add(new Combinacao((Posicoes)posicao, PONTOS_BARRAS_MISTAS));
                    Disparar(previsualizar, () => QuandoEncontrarCombinacaoBar?.Invoke(Tipo.NULO));
                }
            }

            // The grid counts as complete only when all nine reels match the top-left one.
            Tipo primeiro = roletas[0, 0].PecaSelecionada.tipo;
            bool completo = true;
            bool todasFrutas = true;
            foreach (RoletaController roleta in roletas)
            {
                Peca peca = roleta.PecaSelecionada;
                completo &= peca.tipo == primeiro;
                todasFrutas &= peca.familia == Familia.FRUTA;
                // Every seven, triple seven and eight is collected, also those inside a paying
                // line.
                if (peca.tipo == Tipo.SETE || peca.tipo == Tipo.TRIPLO_SETE)
                {
                    resultado.SetesSoltos.Add(roleta);
                }
                else if (peca.tipo == Tipo.OITO)
                {
                    resultado.Oitos.Add(roleta);
                }
            }
            if (completo)
            {
                // A full grid also matches all eight lines, so nine SINO give eight line entries
                // of 10 plus this one of 10 at the head of the list, and a bar, eight or jewel
                // event fires once per line.
                resultado.Combinacoes.Insert(0, new Combinacao(Posicoes.COMPLETO, Pontos(primeiro)));
            }
            if (todasFrutas)
            {
                Disparar(previsualizar, QuandoEncontrarCombinacaoALLFRUIT);
            }
            return resultado;
        }

        /// <summary>
        /// Loose sevens pay one coin of the bet each, a triple seven three.
        /// </summary>
        public static int Bonus7(int setes, int triplos, int aposta)
        {
            // Two sevens and one triple seven at a bet of 5 give (2 + 3) * 5 = 25.
            return (setes + 3 * triplos) * aposta;
        }

        public static int BonusDiamante(int diamantes, int aposta)
        {
            // Three diamonds at a bet of 2 give 6.
            return diamantes * aposta;
        }

        private static Peca Peca(RoletaController[,] roletas, int posicao, int celula)
        {
            return roletas[celulasDasLinhas[posicao, celula, 0], celulasDasLinhas[posicao, celula, 1]].PecaSelecionada;
        }

        private static void Disparar(bool previsualizar, Action evento)
        {
            // A preview raises nothing; an event with no subscriber arrives here as null and is
            // skipped.
            if (!previsualizar && evento != null)
            {
                evento();
            }
        }

        private static int Pontos(Tipo tipo)
        {
            // Points for each coin on a line of three; any type not listed, such as NULO, pays 0.
            switch (tipo)
            {
                case Tipo.TRIPLO_SETE: return 100;
                case Tipo.SETE: return 50;
                case Tipo.OITO: return 30;
                case Tipo.BARRA_VERDE:
                case Tipo.BARRA_AZUL:
                case Tipo.BARRA_VERMELHO: return 20;
                case Tipo.JOIA: return 15;
                case Tipo.SINO: return 10;
                case Tipo.MELANCIA:
                case Tipo.GRAPEFRUITE: return 8;
                case Tipo.LARANJA:
                case Tipo.AZEITONA: return 5;
                default: return 0;
            }
        }
    }
}
