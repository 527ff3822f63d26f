namespace Basicos
{
    /// <summary>
    /// Hands out the bet lines in turn, one coin each, wrapping after the last.
    /// </summary>
    public static class PosicoesApostaEnumerator
    {
        private const int QUANTIDADE = (int)Posicoes.COMPLETO;
        private static int atual;

        public static int Count()
        {
            return QUANTIDADE;
        }

        /// <summary>
        /// Gives the line whose turn it is and passes the turn to the next.
        /// </summary>
        public static Posicoes PosicaoAtual()
        {
            var posicao = (Posicoes)atual;
            atual = (atual + 1) % QUANTIDADE;
            return posicao;
        }

        public static void Resetar()
        {
            atual = 0;
        }
    }
}
