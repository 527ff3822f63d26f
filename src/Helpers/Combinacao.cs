using Basicos;

namespace Helpers
{
    /// <summary>
    /// A line of the grid that pays, with the points it pays for each coin bet on it.
    /// </summary>
    public class Combinacao
    {
        public Combinacao(Posicoes posicao, int pontos)
        {
            Posicao = posicao;
            Pontos = pontos;
        }

        public Posicoes Posicao { get; private set; }

        public int Pontos { get; private set; }
    }
}
