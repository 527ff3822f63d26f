namespace Basicos
{
    /// <summary>
    /// The symbol a piece shows; NULO marks a reel whose result is left to chance.
    /// </summary>
    public enum Tipo
    {
        NULO,
        SETE,
        TRIPLO_SETE,
        OITO,
        BARRA_VERDE,
        BARRA_AZUL,
        BARRA_VERMELHO,
        JOIA,
        SINO,
        LARANJA,
        MELANCIA,
        GRAPEFRUITE,
        AZEITONA
    }
}
