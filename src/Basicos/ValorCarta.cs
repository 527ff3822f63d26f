/*
 * Card values from DOIS = 2 to AS = 14, matching Carta.Valor.
 */
namespace Basicos
{
    public enum ValorCarta
    {
        DOIS = 2,
        TRES,
        QUATRO,
        CINCO,
        SEIS,
        SETE,
        OITO,
        NOVE,
        DEZ,
        VALETE,
        DAMA,
        REI,
        AS
    }
}
