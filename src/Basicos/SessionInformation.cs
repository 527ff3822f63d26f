/*
 * Holds the session's balance, bet and win totals, the 888 and fruit accumulators and the fruit
 * runs left in one shared instance. The first read of Instancia creates it from six PlayerPrefs
 * keys, with 0 for any key never saved. Later changes stay in memory until Save writes all six
 * values back and flushes PlayerPrefs. The key strings in the loader and in Save must match for a
 * value to survive a restart.
 */
using UnityEngine;

namespace Basicos
{
    /// <summary>
    /// The session's balance, payout totals, jackpots and fruit countdown. One instance a run; the
    /// first use reads back what Save wrote to PlayerPrefs (0 where nothing was saved).
    /// </summary>
    public class SessionInformation
    {
        private static SessionInformation instancia;

        public static SessionInformation Instancia
        {
            get
            {
                // Created on first access only; later reads return the same object and do not
                // reload from PlayerPrefs.
                if (instancia == null)
                {
                    instancia = new SessionInformation
                    {
                        Saldo = PlayerPrefs.GetInt("saldo", 0),
                        TotalApostas = PlayerPrefs.GetInt("totalApostas", 0),
                        TotalGanhos = PlayerPrefs.GetInt("totalGanhos", 0),
                        Acumulado888 = PlayerPrefs.GetFloat("acumulado888", 0),
                        AcumuladoFrutas = PlayerPrefs.GetFloat("acumuladoFrutas", 0),
                        VezesFrutasRestantes = PlayerPrefs.GetInt("vezesFrutasRestantes", 0)
                    };
                }
                return instancia;
            }
        }

        public int Saldo { get; set; }
        public int TotalApostas { get; set; }
        public int TotalGanhos { get; set; }
        public float Acumulado888 { get; set; }
        public float AcumuladoFrutas { get; set; }
        public int VezesFrutasRestantes { get; set; }

        /// <summary>
        /// Writes whichever instance it is given, normally Instancia; PlayerPrefs.Save makes the
        /// values persist.
        /// </summary>
        public static void Save(SessionInformation sessao)
        {
            PlayerPrefs.SetInt("saldo", sessao.Saldo);
            PlayerPrefs.SetInt("totalApostas", sessao.TotalApostas);
            PlayerPrefs.SetInt("totalGanhos", sessao.TotalGanhos);
            PlayerPrefs.SetFloat("acumulado888", sessao.Acumulado888);
            PlayerPrefs.SetFloat("acumuladoFrutas", sessao.AcumuladoFrutas);
            PlayerPrefs.SetInt("vezesFrutasRestantes", sessao.VezesFrutasRestantes);
            PlayerPrefs.Save();
        }
    }
}
