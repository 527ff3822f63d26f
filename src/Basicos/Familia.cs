namespace Basicos
{
    /// <summary>
    /// The family of a piece, set with its Tipo in the scene: FRUTA holds LARANJA, MELANCIA,
    /// GRAPEFRUITE and AZEITONA, BARRA the three bars and SETE both sevens.
    /// </summary>
    public enum Familia
    {
        FRUTA,
        BARRA,
        SETE,
        OITO,
        JOIA,
        SINO
    }
}
