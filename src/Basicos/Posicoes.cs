namespace Basicos
{
    /// <summary>
    /// The eight bet lines, then the whole grid. The order is the index of the bets, of their
    /// labels and of the line objects.
    /// </summary>
    public enum Posicoes
    {
        LINHA_SUPERIOR,
        LINHA_CENTRAL,
        LINHA_INFERIOR,
        COLUNA_ESQUERDA,
        COLUNA_CENTRAL,
        COLUNA_DIREITA,
        DIAGONAL_PRINCIPAL,
        DIAGONAL_SECUNDARIA,
        COMPLETO = 8
    }
}
