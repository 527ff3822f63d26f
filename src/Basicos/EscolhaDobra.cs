/*
 * The player's double-up call, big or small, passed to PrepararCarta.
 */
namespace Basicos
{
    public enum EscolhaDobra
    {
        BIG,
        SMALL
    }
}
