/*
 * Holds the outcome of one spin: the matched Combinacao entries, the loose sevens and the eights
 * as lists of the reels that show them, plus a Bonus888 flag.
 */
using System.Collections.Generic;
using Helpers;

namespace Basicos
{
		public class ResultadoDaJogada
		{
				/// <summary>
				/// Every list stays null and Bonus888 stays false until the properties are
				/// assigned.
				/// </summary>
				public ResultadoDaJogada ()
				{
				}

				public ResultadoDaJogada(List<Combinacao> combinacoes, List<RoletaController> setesSoltos, List<RoletaController> oitos)
				{
						Combinacoes = combinacoes;
						Oitos = oitos;
						SetesSoltos = setesSoltos;
				}

				public bool Bonus888 { get; set; }

				public List<Combinacao> Combinacoes { get; set; }

				public List<RoletaController> SetesSoltos { get; set; }

				public List<RoletaController> Oitos { get; set; }
		}
}
