/*
 * Chooses slot-machine outcomes by steering them toward a payout band. PreprepararRoletas works
 * out the session payout percentage from SessionInformation, fills a 3x3 grid of Tipo symbols from
 * four symbol tiers, and returns it column-first. The grid comes from one of three kinds of
 * layout: a forced line of JOIA, fixed tier patterns, or independent weighted draws.
 * PrepararBonusDiamante reuses the stored percentage to size a diamond bonus and resets the spin
 * counter that gates the JOIA layout. PrepararRoleta draws a single weighted symbol, PrepararCarta
 * draws a card for a BIG/SMALL round, and all of these draws share one System.Random.
 */
using System;
using Basicos;

namespace Helpers
{
    public class FacilitadorHelper : IFacilitador
    {
        /// <summary>
        /// Machine controller captured in Awake when the helper is built.
        /// </summary>
        MaquinaController _maquina;
        /// <summary>
        /// One generator shared by every draw in this class, so grid cells, bonus counts, single
        /// symbols and cards all come from the same stream, created once per helper instance.
        /// </summary>
        System.Random rand = new System.Random();

        /// <summary>
        /// Payout percentage from the most recent PreprepararRoletas call. PrepararBonusDiamante
        /// reads it, and it stays 0 until the first spin, which puts a bonus before any spin in the
        /// under-50 band.
        /// </summary>
        private float percentual;
        /// <summary>
        /// Spins counted since construction or since the last PrepararBonusDiamante call. The JOIA
        /// layout is possible only once this exceeds 70.
        /// </summary>
        private float jogadas;
        /// <summary>
        /// Balance read at construction. It is added to the bet total in the payout denominator, so
        /// the percentage measures winnings against the starting credit as well as against the
        /// bets.
        /// </summary>
        private float creditoInicial = 0f;
        private float qtdBonus;

        /// <summary>
        /// Band edges used only by PrepararBonusDiamante to size the diamond draw.
        /// </summary>
        private const int MAX_PAYOUT = 90;
        private const int MIN_PAYOUT = 75;

        /// <summary>
        /// especial and azar persist between spins. Each is set true only when the previous spin
        /// left it false, so neither can be true on two consecutive calls.
        /// </summary>
        private bool especial = false;
        private bool acumulado = false;
        private bool azar = false;

        /// <summary>
        /// Called by the constructor rather than by an engine, so the controller and the starting
        /// balance are read once, at the moment the helper is created.
        /// </summary>
        private void Awake()
        {
            _maquina = MaquinaController.Instancia();
            creditoInicial = SessionInformation.Instancia.Saldo;
        }

        /// <summary>
        /// Nine cells in row-major order (index = row * 3 + column). The array is reused across
        /// calls, and every layout below writes all nine cells, so nothing carries over from the
        /// previous spin.
        /// </summary>
        Tipo[] tabela = new Tipo[9];

        /// <summary>
        /// In the weighted draws, nivel4 is picked least often and nivel1 most often. nivel1 and
        /// nivel2 share LARANJA, SINO and MELANCIA, which raises those symbols' frequency. Only
        /// nivel2 contains JOIA.
        /// </summary>
        private Tipo[] nivel4 = { Tipo.TRIPLO_SETE, Tipo.SETE, Tipo.OITO };
        private Tipo[] nivel3 = { Tipo.BARRA_AZUL, Tipo.BARRA_VERMELHO, Tipo.BARRA_VERDE };
        private Tipo[] nivel2 = { Tipo.JOIA, Tipo.LARANJA, Tipo.MELANCIA, Tipo.GRAPEFRUITE, Tipo.SINO };
        private Tipo[] nivel1 = { Tipo.LARANJA, Tipo.SINO, Tipo.MELANCIA, Tipo.AZEITONA };

        public FacilitadorHelper()
        {
            Awake();
        }

        /// <summary>
        /// Each call counts a spin, recomputes percentual, updates the azar and especial flags from
        /// one roll, picks a layout from those flags and the payout band, then converts tabela to
        /// the column-first grid the machine uses.
        /// </summary>
        public Tipo[,] PreprepararRoletas()
        {
            // The spin is counted before the JOIA check, so after a reset the 71st spin is the
            // first that can qualify.
            jogadas++;

            // With no bets yet the payout defaults to 50, which selects the fixed-pattern branch
            // for payouts below 60.
            percentual = 50;

            if (SessionInformation.Instancia.TotalApostas > 0)
            {
                // Example: 300 won against 400 bet plus 100 starting credit gives 300 / 500 * 100
                // = 60, which falls in the 60–80 band.
                percentual = (SessionInformation.Instancia.TotalGanhos / (SessionInformation.Instancia.TotalApostas + creditoInicial)) * 100;
            }

            UnityEngine.Debug.Log("TOTAL DE GANHOS: " + SessionInformation.Instancia.TotalGanhos);
            UnityEngine.Debug.Log("TOTAL DE APOSTAS: " + SessionInformation.Instancia.TotalApostas);
            UnityEngine.Debug.Log("PERCENTUAL DE PAGAMENTO: " + percentual + " %");

            // Next(1, 20) yields 1..19, and this one roll drives both flags: 16..19 (4 of 19) for
            // azar and exactly 5 for especial. The two can therefore never be set by the same
            // roll.
            int valor = rand.Next(1, 20);

            // If azar was already true from the previous spin, this takes the else branch and
            // clears it, even on a roll of 16 or more.
            if (valor >= 16 && !azar)
            {
                azar = true;
            }
            else
            {
                azar = false;
            }

            // especial also needs more than 70 spins since the last diamond bonus. Like azar, it
            // is cleared on the spin after it fires.
            if (valor == 5 && !especial && jogadas > 70)
            {
                especial = true;
            }
            else
            {
                especial = false;
            }

            // The JOIA branch ignores both percentual and azar. Each of its eight layouts puts
            // JOIA on one line and fills the other six cells from nivel1, nivel3 and nivel4, none
            // of which holds JOIA, so exactly three JOIA appear.
            if (especial)
            {
                // The roll of 1..8 picks the line: 1–3 are the top, middle and bottom rows, 4 the
                // main diagonal, 5 the left column, 6 the middle column, 7 the right column and 8
                // the anti-diagonal.
                valor = rand.Next(1, 9);

                if (valor == 1)
                {
                    tabela[0] = Tipo.JOIA;
                    tabela[1] = Tipo.JOIA;
                    tabela[2] = Tipo.JOIA;
                    // Next(0, Length) returns an index from 0 to Length - 1, so each tier draw
                    // picks one of its symbols with equal chance.
                    tabela[3] = nivel1[rand.Next(0, nivel1.Length)];
                    tabela[4] = nivel1[rand.Next(0, nivel1.Length)];
                    tabela[5] = nivel3[rand.Next(0, nivel3.Length)];
                    tabela[6] = nivel1[rand.Next(0, nivel1.Length)];
                    tabela[7] = nivel1[rand.Next(0, nivel1.Length)];
                    tabela[8] = nivel3[rand.Next(0, nivel3.Length)];
                }
                else if (valor == 2)
                {
                    tabela[0] = nivel1[rand.Next(0, nivel1.Length)];
                    tabela[1] = nivel1[rand.Next(0, nivel1.Length)];
                    tabela[2] = nivel3[rand.Next(0, nivel3.Length)];
                    tabela[3] = Tipo.JOIA;
                    tabela[4] = Tipo.JOIA;
                    tabela[5] = Tipo.JOIA;
                    tabela[6] = nivel1[rand.Next(0, nivel1.Length)];
                    tabela[7] = nivel1[rand.Next(0, nivel1.Length)];
                    tabela[8] = nivel3[rand.Next(0, nivel3.Length)];
                }
                else if (valor == 3)
                {
                    tabela[0] = nivel3[rand.Next(0, nivel3.Length)];
                    tabela[1] = nivel1[rand.Next(0, nivel1.Length)];
                    tabela[2] = nivel3[rand.Next(0, nivel3.Length)];
                    tabela[3] = nivel3[rand.Next(0, nivel3.Length)];
                    tabela[4] = nivel1[rand.Next(0, nivel1.Length)];
                    tabela[5] = nivel3[rand.Next(0, nivel3.Length)];
                    tabela[6] = Tipo.JOIA;
                    tabela[7] = Tipo.JOIA;
                    tabela[8] = Tipo.JOIA;
                }
                else if (valor == 4)
                {
                    tabela[0] = Tipo.JOIA;
                    tabela[1] = nivel1[rand.Next(0, nivel1.Length)];
                    tabela[2] = nivel1[rand.Next(0, nivel1.Length)];
                    tabela[3] = nivel1[rand.Next(0, nivel1.Length)];
                    tabela[4] = Tipo.JOIA;
                    tabela[5] = nivel1[rand.Next(0, nivel1.Length)];
                    tabela[6] = nivel1[rand.Next(0, nivel1.Length)];
                    tabela[7] = nivel1[rand.Next(0, nivel1.Length)];
                    tabela[8] = Tipo.JOIA;
                }
                else if (valor == 5)
                {
                    tabela[0] = Tipo.JOIA;
                    tabela[1] = nivel1[rand.Next(0, nivel1.Length)];
                    tabela[2] = nivel4[rand.Next(0, nivel4.Length)];
                    tabela[3] = Tipo.JOIA;
                    tabela[4] = nivel3[rand.Next(0, nivel3.Length)];
                    tabela[5] = nivel1[rand.Next(0, nivel1.Length)];
                    tabela[6] = Tipo.JOIA;
                    tabela[7] = nivel1[rand.Next(0, nivel1.Length)];
                    tabela[8] = nivel1[rand.Next(0, nivel1.Length)];
                }
                else if (valor == 6)
                {
                    tabela[0] = nivel1[rand.Next(0, nivel1.Length)];
                    tabela[1] = Tipo.JOIA;
                    tabela[2] = nivel1[rand.Next(0, nivel1.Length)];
                    tabela[3] = nivel3[rand.Next(0, nivel3.Length)];
                    tabela[4] = Tipo.JOIA;
                    tabela[5] = nivel1[rand.Next(0, nivel1.Length)];
                    tabela[6] = nivel1[rand.Next(0, nivel1.Length)];
                    tabela[7] = Tipo.JOIA;
                    tabela[8] = nivel4[rand.Next(0, nivel4.Length)];
                }
                else if (valor == 7)
                {
                    tabela[0] = nivel1[rand.Next(0, nivel1.Length)];
                    tabela[1] = nivel4[rand.Next(0, nivel4.Length)];
                    tabela[2] = Tipo.JOIA;
                    tabela[3] = nivel1[rand.Next(0, nivel1.Length)];
                    tabela[4] = nivel1[rand.Next(0, nivel1.Length)];
                    tabela[5] = Tipo.JOIA;
                    tabela[6] = nivel3[rand.Next(0, nivel3.Length)];
                    tabela[7] = nivel1[rand.Next(0, nivel1.Length)];
                    tabela[8] = Tipo.JOIA;
                }
                else if (valor == 8)
                {
                    tabela[0] = nivel1[rand.Next(0, nivel1.Length)];
                    tabela[1] = nivel1[rand.Next(0, nivel1.Length)];
                    tabela[2] = Tipo.JOIA;
                    tabela[3] = nivel1[rand.Next(0, nivel1.Length)];
                    tabela[4] = Tipo.JOIA;
                    tabela[5] = nivel1[rand.Next(0, nivel1.Length)];
                    tabela[6] = Tipo.JOIA;
                    tabela[7] = nivel3[rand.Next(0, nivel3.Length)];
                    tabela[8] = nivel1[rand.Next(0, nivel1.Length)];
                }
            }
            else
            {
                // Below 60% payout, one of eleven fixed tier patterns is used whatever azar is.
                // Next(1, 12) picks 1..11, and each pattern fixes only which tier feeds each cell,
                // not the symbol itself.
                if (percentual < 60)
                {
                    valor = rand.Next(1, 12);

                    if (valor == 1)
                    {
                        // nivel2 cells here can still produce JOIA, because nivel2 is the one tier
                        // that contains it.
                        tabela[0] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[1] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[2] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[3] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[4] = nivel3[rand.Next(0, nivel3.Length)];
                        tabela[5] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[6] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[7] = nivel4[rand.Next(0, nivel4.Length)];
                        tabela[8] = nivel1[rand.Next(0, nivel1.Length)];
                    }
                    else if (valor == 2)
                    {
                        tabela[0] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[1] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[2] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[3] = nivel3[rand.Next(0, nivel3.Length)];
                        tabela[4] = nivel4[rand.Next(0, nivel4.Length)];
                        tabela[5] = nivel3[rand.Next(0, nivel3.Length)];
                        tabela[6] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[7] = nivel3[rand.Next(0, nivel3.Length)];
                        tabela[8] = nivel2[rand.Next(0, nivel2.Length)];
                    }
                    else if (valor == 3)
                    {
                        tabela[0] = nivel4[rand.Next(0, nivel4.Length)];
                        tabela[1] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[2] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[3] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[4] = nivel4[rand.Next(0, nivel4.Length)];
                        tabela[5] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[6] = nivel3[rand.Next(0, nivel3.Length)];
                        tabela[7] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[8] = nivel3[rand.Next(0, nivel3.Length)];
                    }
                    else if (valor == 4)
                    {
                        tabela[0] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[1] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[2] = nivel4[rand.Next(0, nivel4.Length)];
                        tabela[3] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[4] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[5] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[6] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[7] = nivel3[rand.Next(0, nivel3.Length)];
                        tabela[8] = nivel4[rand.Next(0, nivel4.Length)];
                    }
                    else if (valor == 5)
                    {
                        tabela[0] = nivel4[rand.Next(0, nivel4.Length)];
                        tabela[1] = nivel3[rand.Next(0, nivel3.Length)];
                        tabela[2] = nivel4[rand.Next(0, nivel4.Length)];
                        tabela[3] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[4] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[5] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[6] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[7] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[8] = nivel2[rand.Next(0, nivel2.Length)];
                    }
                    else if (valor == 6)
                    {
                        tabela[0] = nivel3[rand.Next(0, nivel3.Length)];
                        tabela[1] = nivel3[rand.Next(0, nivel3.Length)];
                        tabela[2] = nivel3[rand.Next(0, nivel3.Length)];
                        tabela[3] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[4] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[5] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[6] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[7] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[8] = nivel1[rand.Next(0, nivel1.Length)];
                    }
                    else if (valor == 7)
                    {
                        tabela[0] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[1] = nivel4[rand.Next(0, nivel4.Length)];
                        tabela[2] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[3] = nivel4[rand.Next(0, nivel4.Length)];
                        tabela[4] = nivel3[rand.Next(0, nivel3.Length)];
                        tabela[5] = nivel3[rand.Next(0, nivel3.Length)];
                        tabela[6] = nivel3[rand.Next(0, nivel3.Length)];
                        tabela[7] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[8] = nivel1[rand.Next(0, nivel1.Length)];
                    }
                    else if (valor == 8)
                    {
                        tabela[0] = nivel3[rand.Next(0, nivel3.Length)];
                        tabela[1] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[2] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[3] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[4] = nivel3[rand.Next(0, nivel3.Length)];
                        tabela[5] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[6] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[7] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[8] = nivel3[rand.Next(0, nivel3.Length)];
                    }
                    else if (valor == 9)
                    {
                        tabela[0] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[1] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[2] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[3] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[4] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[5] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[6] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[7] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[8] = nivel2[rand.Next(0, nivel2.Length)];
                    }
                    else if (valor == 10)
                    {
                        tabela[0] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[1] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[2] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[3] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[4] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[5] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[6] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[7] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[8] = nivel3[rand.Next(0, nivel3.Length)];
                    }
                    else if (valor == 11)
                    {
                        tabela[0] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[1] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[2] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[3] = nivel3[rand.Next(0, nivel3.Length)];
                        tabela[4] = nivel3[rand.Next(0, nivel3.Length)];
                        tabela[5] = nivel3[rand.Next(0, nivel3.Length)];
                        tabela[6] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[7] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[8] = nivel1[rand.Next(0, nivel1.Length)];
                    }
                }
                else if (percentual < 80 && !azar)
                {
                    // Between 60% and 80% with azar false, each cell is drawn independently from
                    // 0..100. Values 0..5 (6 of 101) give nivel4, 6..20 (15) give nivel3, 21..50
                    // (30) give nivel2, and 51..100 (50) give nivel1.
                    for (int i = 0; i < tabela.Length; i++)
                    {
                        valor = rand.Next(0, 101);

                        if (valor <= 5)
                        {
                            tabela[i] = nivel4[rand.Next(0, nivel4.Length)];
                        }
                        else if (valor <= 20)
                        {
                            tabela[i] = nivel3[rand.Next(0, nivel3.Length)];
                        }
                        else if (valor <= 50)
                        {
                            tabela[i] = nivel2[rand.Next(0, nivel2.Length)];
                        }
                        else if (valor <= 100)
                        {
                            // Every draw of 0..100 that passed the earlier tests satisfies this
                            // one, so every cell is written.
                            tabela[i] = nivel1[rand.Next(0, nivel1.Length)];
                        }
                    }
                }
                else if (percentual >= 80 || azar)
                {
                    // This branch covers every payout of 60 or more that the previous branch
                    // skipped: 80% and above, or azar set while the payout is at least 60. Each of
                    // its eleven patterns holds at most one nivel4 cell, while several under-60
                    // patterns hold two.
                    valor = rand.Next(1, 12);

                    if (valor == 1)
                    {
                        tabela[0] = nivel4[rand.Next(0, nivel4.Length)];
                        tabela[1] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[2] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[3] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[4] = nivel3[rand.Next(0, nivel3.Length)];
                        tabela[5] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[6] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[7] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[8] = nivel3[rand.Next(0, nivel3.Length)];
                    }
                    else if (valor == 2)
                    {
                        tabela[0] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[1] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[2] = nivel4[rand.Next(0, nivel4.Length)];
                        tabela[3] = nivel3[rand.Next(0, nivel3.Length)];
                        tabela[4] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[5] = nivel3[rand.Next(0, nivel3.Length)];
                        tabela[6] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[7] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[8] = nivel2[rand.Next(0, nivel2.Length)];
                    }
                    else if (valor == 3)
                    {
                        tabela[0] = nivel3[rand.Next(0, nivel3.Length)];
                        tabela[1] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[2] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[3] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[4] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[5] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[6] = nivel4[rand.Next(0, nivel4.Length)];
                        tabela[7] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[8] = nivel1[rand.Next(0, nivel1.Length)];
                    }
                    else if (valor == 4)
                    {
                        tabela[0] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[1] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[2] = nivel3[rand.Next(0, nivel3.Length)];
                        tabela[3] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[4] = nivel4[rand.Next(0, nivel4.Length)];
                        tabela[5] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[6] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[7] = nivel3[rand.Next(0, nivel3.Length)];
                        tabela[8] = nivel1[rand.Next(0, nivel1.Length)];
                    }
                    else if (valor == 5)
                    {
                        tabela[0] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[1] = nivel4[rand.Next(0, nivel4.Length)];
                        tabela[2] = nivel3[rand.Next(0, nivel3.Length)];
                        tabela[3] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[4] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[5] = nivel3[rand.Next(0, nivel3.Length)];
                        tabela[6] = nivel3[rand.Next(0, nivel3.Length)];
                        tabela[7] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[8] = nivel1[rand.Next(0, nivel1.Length)];
                    }
                    else if (valor == 6)
                    {
                        tabela[0] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[1] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[2] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[3] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[4] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[5] = nivel3[rand.Next(0, nivel3.Length)];
                        tabela[6] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[7] = nivel4[rand.Next(0, nivel4.Length)];
                        tabela[8] = nivel1[rand.Next(0, nivel1.Length)];
                    }
                    else if (valor == 7)
                    {
                        tabela[0] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[1] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[2] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[3] = nivel3[rand.Next(0, nivel3.Length)];
                        tabela[4] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[5] = nivel3[rand.Next(0, nivel3.Length)];
                        tabela[6] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[7] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[8] = nivel2[rand.Next(0, nivel2.Length)];
                    }
                    else if (valor == 8)
                    {
                        tabela[0] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[1] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[2] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[3] = nivel3[rand.Next(0, nivel3.Length)];
                        tabela[4] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[5] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[6] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[7] = nivel4[rand.Next(0, nivel4.Length)];
                        tabela[8] = nivel2[rand.Next(0, nivel2.Length)];
                    }
                    else if (valor == 9)
                    {
                        tabela[0] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[1] = nivel3[rand.Next(0, nivel3.Length)];
                        tabela[2] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[3] = nivel3[rand.Next(0, nivel3.Length)];
                        tabela[4] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[5] = nivel3[rand.Next(0, nivel3.Length)];
                        tabela[6] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[7] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[8] = nivel2[rand.Next(0, nivel2.Length)];
                    }
                    else if (valor == 10)
                    {
                        tabela[0] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[1] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[2] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[3] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[4] = nivel3[rand.Next(0, nivel3.Length)];
                        tabela[5] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[6] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[7] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[8] = nivel3[rand.Next(0, nivel3.Length)];
                    }
                    else if (valor == 11)
                    {
                        tabela[0] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[1] = nivel3[rand.Next(0, nivel3.Length)];
                        tabela[2] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[3] = nivel4[rand.Next(0, nivel4.Length)];
                        tabela[4] = nivel3[rand.Next(0, nivel3.Length)];
                        tabela[5] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[6] = nivel1[rand.Next(0, nivel1.Length)];
                        tabela[7] = nivel2[rand.Next(0, nivel2.Length)];
                        tabela[8] = nivel1[rand.Next(0, nivel1.Length)];
                    }
                }
            }


            // The three logged rows follow tabela's row-major order, top row first.
            UnityEngine.Debug.Log(tabela[0] + " | " + tabela[1] + " | " + tabela[2]);
            UnityEngine.Debug.Log(tabela[3] + " | " + tabela[4] + " | " + tabela[5]);
            UnityEngine.Debug.Log(tabela[6] + " | " + tabela[7] + " | " + tabela[8]);

            // The first index is the column: tipos[c, r] = tabela[r * 3 + c]. For example,
            // tipos[1, 2] is tabela[7], the bottom row's middle cell.
            Tipo[,] tipos = new Tipo[3, 3] { { tabela[0], tabela[3], tabela[6] }, { tabela[1], tabela[4], tabela[7] }, { tabela[2], tabela[5], tabela[8] } };

            // The prize for this grid is computed through MaquinaController only for the log
            // below. The grid is returned unchanged whatever it pays.
            int premio = MaquinaController.Instancia().PrevisualizarPremio(tipos);

            UnityEngine.Debug.Log("Preview premio " + premio + " ##### ");

            return tipos;
        }

        /// <summary>
        /// Returns a diamond count that shrinks as the stored payout rises. It also resets jogadas,
        /// so the JOIA layout needs another 71 spins before it can return.
        /// </summary>
        public int PrepararBonusDiamante()
        {
            jogadas = 0;
            int qtd = 5;

            // The bands are checked in order.
            if (percentual < 50)
            {
                // Bands run as follows: under 50 gives 9, under 70 gives 8, under 75 gives 7,
                // under 80 gives 6, under 85 gives 5, under 90 gives 4, and anything else gives 3.
                // Each value is the exclusive upper bound for the draw below.
                qtd = 9;
            }
            else if (percentual < 70)
            {
                qtd = 8;
            }
            else if (percentual < MIN_PAYOUT)
            {
                // Example: 72% fails the under-50 and under-70 tests and lands here, so qtd is 7
                // and the count is 1..6.
                qtd = 7;
            }
            else if (percentual < 80)
            {
                qtd = 6;
            }
            else if (percentual < 85)
            {
                qtd = 5;
            }
            else if (percentual < MAX_PAYOUT)
            {
                qtd = 4;
            }
            else if (percentual >= MAX_PAYOUT)
            {
                qtd = 3;
            }

            // The upper bound is exclusive, so the result is 1..qtd-1. For example, a payout of
            // 40% gives qtd 9 and a result of 1..8. At 90% or more it gives 1..2.
            int numerosDiamantes = rand.Next(1, qtd);

            UnityEngine.Debug.Log("numerosDiamantes: " + numerosDiamantes);

            return numerosDiamantes;
        }

        /// <summary>
        /// Draws one symbol with the same 6, 15, 30 and 50 out-of-101 tier weights as the 60–80
        /// grid. It does not touch jogadas, percentual or tabela.
        /// </summary>
        public Tipo PrepararRoleta()
        {
            Tipo tipo;

            int numero = rand.Next(0, 101);

            if (numero <= 5)
            {
                tipo = nivel4[rand.Next(0, nivel4.Length)];
            }
            else if (numero <= 20)
            {
                tipo = nivel3[rand.Next(0, nivel3.Length)];
            }
            else if (numero <= 50)
            {
                tipo = nivel2[rand.Next(0, nivel2.Length)];
            }
            else
            {
                tipo = nivel1[rand.Next(0, nivel1.Length)];
            }

            // An OITO from nivel4 is swapped for a fresh nivel1 draw, so this method never returns
            // OITO.
            if (tipo == Tipo.OITO)
            {
                tipo = nivel1[rand.Next(0, nivel1.Length)];
            }

            return tipo;
        }

        /// <summary>
        /// Draws a card value for a BIG/SMALL round against comparativo. At a prize of 1000 or less
        /// the first draw stands. Above 1000, a draw that lands on the side the player chose is
        /// redrawn onto the other side of the comparison card.
        /// </summary>
        public ValorCarta PrepararCarta(Carta comparativo, EscolhaDobra escolha, int bolsa)
        {
            // Next(2, 15) gives 2..14. A draw equal to comparativo.Valor satisfies neither test
            // below and is never redrawn.
            int valorCarta = rand.Next(2, 15);

            UnityEngine.Debug.Log("valorCarta: " + ((ValorCarta)valorCarta));
            UnityEngine.Debug.Log("CartaComparativa: " + comparativo);
            UnityEngine.Debug.Log("Escolha: " + escolha);
            UnityEngine.Debug.Log("Premio: " + bolsa);

            if (bolsa > 1000)
            {
                if (valorCarta > comparativo.Valor && escolha.Equals(EscolhaDobra.BIG))
                {
                    UnityEngine.Debug.Log("DOBROU BIG");
                    // Example: comparativo 10, a draw of 12 and the BIG choice, so the card is
                    // redrawn from 2..9.
                    valorCarta = rand.Next(2, comparativo.Valor);
                }
                else if (valorCarta < comparativo.Valor && escolha.Equals(EscolhaDobra.SMALL))
                {
                    UnityEngine.Debug.Log("DOBROU SMALL");

                    // No value in 2..14 lies above 14, so at that comparison value the lower draw
                    // is kept. Example: comparativo 10, a draw of 4 and the SMALL choice, so the
                    // card is redrawn from 11..14.
                    if(comparativo.Valor != 14)
                    {
                        valorCarta = rand.Next(comparativo.Valor + 1, 15);
                    }
                }
            }


            return ((ValorCarta)valorCarta);
        }
    }
}
