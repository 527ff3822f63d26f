namespace Basicos
{
    /// <summary>
    /// Chooses what the machine shows: the reels of a spin, the reel of a respin, the diamonds
    /// of the bonus and the hidden card of the double-up.
    /// </summary>
    public interface IFacilitador
    {
        Tipo[,] PreprepararRoletas();

        int PrepararBonusDiamante();

        Tipo PrepararRoleta();

        ValorCarta PrepararCarta(Carta comparativo, EscolhaDobra escolha, int bolsa);
    }
}
