/*
 * Machine states, from ready and spinning through diamond bonus and double-up.
 */
namespace Basicos
{
    public enum EstadoDaMaquina
    {
        PRONTO,
        GIRANDO,
        FINALIZADO,
        RECOLHENDO,
        RECOLHIDO,
        BONUS_DIAMANTE,
        BONUS_DIAMANTE_FINALIZADO,
        DOBRA_ATIVA,
        DOBRA_RODADA,
        DOBRA_FINALIZADA
    }
}
