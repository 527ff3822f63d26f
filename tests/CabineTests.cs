/*
 * Plays the slot-machine scene as a player would, through Cabine. Each test builds a cabinet from
 * a saved credit, queues grids or outcomes on the FacilitadorFixo, or sets SessionInformation
 * figures after the scene is loaded. It then clicks numbered buttons and runs the simulated clock
 * for a number of seconds. It then checks texts, button labels, reel states, animator states and
 * SessionInformation. Waits are sized to let the reels stop and the coins count up, so the
 * assertions after them see the settled state.
 */
using System.Linq;
using Basicos;
using UnityEngine;
using Xunit;

/// <summary>The cabinet's jobs, played through the slot-machine scene as a player does.</summary>
public class CabineTests
{
    // Three rows that make no line, no seven, no eight and not all fruits.
    const string N0 = "SINO LARANJA AZEITONA";
    const string N1 = "MELANCIA GRAPEFRUITE SINO";
    const string N2 = "AZEITONA SINO LARANJA";

    [Fact]
    public void ApostaMaisOitoMaisUmMenosUmENadaSemMoedas()
    {
        var cabine = new Cabine(100);
        // Button 1 moves eight coins into the bet, one to each line, so 100 becomes 92 and the bet
        // reads "08".
        cabine.Clicar(1);
        Assert.Equal(("08", 92), (cabine.Texto("aposta"), cabine.Moedas));
        Assert.All(cabine.Cena.ApostasPorLinha, linha => Assert.Equal("1", linha.text));
        cabine.Clicar(7);
        Assert.Equal(("09", 91, "2"), (cabine.Texto("aposta"), cabine.Moedas, cabine.Cena.ApostasPorLinha[0].text));
        cabine.Clicar(8);
        Assert.Equal(("08", 92), (cabine.Texto("aposta"), cabine.Moedas));
        // The saved credit follows the coins at once, before any spin has been played.
        Assert.Equal(92, PlayerPrefs.GetInt("credito", 0));

        // With no coins, neither the bet nor the start does anything, and button 1 still reads
        // PLAY.
        var semMoedas = new Cabine(0);
        semMoedas.Clicar(1);
        semMoedas.Clicar(6);
        Assert.Equal(("0", 0, "PLAY"), (semMoedas.Texto("aposta"), semMoedas.Moedas, semMoedas.Botao(1)));
    }

    [Fact]
    public void ORoloParaSozinhoComOFacilitadorDoJogo()
    {
        var cabine = new Cabine(100, true);
        cabine.Clicar(1);
        cabine.Clicar(1);
        cabine.Clicar(6);
        Assert.All(cabine.Cena.Roletas, roleta => Assert.True(roleta.Ativa));
        Assert.Equal("STOP ALL", cabine.Botao(2));
        // Each lone eight of a losing spin is spun again, one after the other.
        for (int i = 0; i < 60 && cabine.Maquina.EstadoDaMaquina == EstadoDaMaquina.GIRANDO; i++)
            cabine.Esperar(1);
        Assert.All(cabine.Cena.Roletas, roleta => Assert.False(roleta.Ativa));
        // Reel k sits in column k / 3 and row k % 3 of the shown rows (reel 4 is the centre), so
        // the selected pieces must match the sprites shown.
        Assert.Equal(string.Join(" ", cabine.Cena.Roletas.Select(r => r.PecaSelecionada.tipo)),
            string.Join(" ", Enumerable.Range(0, 9).Select(k => cabine.Mostrado()[k % 3].Split(' ')[k / 3])));
        // One play is counted, and 100 - 16 = 84 is left in the session balance.
        Assert.Equal(("1", 84), (cabine.Texto("quantidadeDeJogadas"), SessionInformation.Instancia.Saldo));
    }

    [Fact]
    public void OFacilitadorDoJogoContaOSaldoInicialNoPercentualDePagamento()
    {
        new Cabine(100, true);
        SessionInformation.Instancia.Saldo = 900;
        SessionInformation.Instancia.TotalGanhos = 100;
        SessionInformation.Instancia.TotalApostas = 100;
        // A fresh FacilitadorHelper reads the session figures set just above, and
        // PreprepararRoletas runs before the bonus is drawn.
        IFacilitador facilitador = new Helpers.FacilitadorHelper();
        facilitador.PreprepararRoletas();
        // 100 won of 100 bet and 900 at the start is 10%: up to 8 diamonds, where 100% gives at most 2.
        Assert.Contains(Enumerable.Range(0, 50).Select(_ => facilitador.PrepararBonusDiamante()), n => n > 2);
    }

    [Fact]
    public void StopUmDoisTresEStopAllParamSoAsSuasColunas()
    {
        var cabine = new Cabine(100);
        int paradas = 0;
        System.Action contar = () => paradas++;
        // The event is static, so the handler comes off in the finally block to keep later tests
        // from counting these stops.
        Behaviours.RoletasHandlerScript.QuandoTodasPararem += contar;
        try
        {
            cabine.Facilitador.Grades.Enqueue(Cabine.Grade(N0, N1, N2));
            cabine.Clicar(1);
            cabine.Clicar(1);
            cabine.Clicar(6);
            for (int coluna = 0; coluna < 3; coluna++)
            {
                // Buttons 3, 4 and 5 stop columns 0, 1 and 2 in turn; after column c stops, only
                // the reels with k / 3 > c still spin.
                cabine.Clicar(3 + coluna);
                Assert.Equal(Enumerable.Range(0, 9).Select(k => k / 3 > coluna), cabine.Cena.Roletas.Select(r => r.Ativa));
            }
            // The event fires once, when the third column stops, not once for each column.
            Assert.Equal(1, paradas);
            cabine.Esperar(2);
            Assert.Equal(N1, cabine.Mostrado()[1]);

            // With a single grid queued, FacilitadorFixo peeks instead of dequeuing, so this
            // second spin gets the same grid; button 2 then stops every column at once and the
            // event fires a second time.
            cabine.Clicar(6);
            cabine.Clicar(2);
            Assert.All(cabine.Cena.Roletas, roleta => Assert.False(roleta.Ativa));
            Assert.Equal(2, paradas);
        }
        finally
        {
            Behaviours.RoletasHandlerScript.QuandoTodasPararem -= contar;
        }
    }

    [Fact]
    public void UmaLinhaPagaNaBolsaETakeLevaAsMoedasEOCredito()
    {
        var cabine = new Cabine(100);
        cabine.Jogar("SINO SINO SINO", N1, N2);
        // The top line of bells pays 20 into the purse, and both TAKE and DOUBLE are offered.
        Assert.Equal(("YOU WIN  20", "TAKE", "DOUBLE"), (cabine.Texto("bolsa"), cabine.Botao(5), cabine.Botao(3)));
        Assert.True(cabine.Cena.Linhas[(int)Posicoes.LINHA_SUPERIOR].activeSelf);
        cabine.Clicar(5);
        cabine.Esperar(3);
        // After the take and the count-up, 84 + 20 = 104 reaches both the coins and the saved
        // credit.
        Assert.Equal((104, 104, "PLAY"), (cabine.Moedas, PlayerPrefs.GetInt("credito", 0), cabine.Botao(1)));
    }

    [Fact]
    public void SetesSoltosPagamDoisOuMaisEUmTriploValeTres()
    {
        var cabine = new Cabine(100);
        cabine.Jogar("SETE SINO LARANJA", "SINO TRIPLO_SETE AZEITONA", "LARANJA AZEITONA SETE");
        Assert.Equal("YOU WIN  80", cabine.Texto("bolsa"));
        // The TRIPLO_SETE sits in the middle row of the middle column, which is reel 4, so that
        // reel plays its animation.
        Assert.Equal("Triplo7Animation", cabine.Cena.Roletas[4].GetComponent<Animator>().state);
    }

    [Fact]
    public void DobraGanhaDobraABolsaEPerdeAEsvazia()
    {
        var cabine = new Cabine(100);
        cabine.Jogar("SINO SINO SINO", N1, N2);
        cabine.Clicar(3);
        Assert.True(cabine.Cena.Cameras["Dobra"].gameObject.activeSelf);
        Assert.Equal(("BIG", "SMALL", "SELECT"), (cabine.Botao(2), cabine.Botao(4), cabine.Botao(5)));
        // The ten cards dealt to the top and bottom rows are all different.
        Assert.Equal(10, cabine.Cena.Topo.Concat(cabine.Cena.Baixo).Select(c => c.Carta).Distinct().Count());
        // The hidden card is the fixed AS, and BIG wins against it, doubling the purse from 20 to
        // 40.
        cabine.Clicar(2);
        cabine.Esperar(1);
        Assert.Equal(("YOU WIN  40", "DOUBLE"), (cabine.Texto("bolsa"), cabine.Botao(3)));

        cabine.Clicar(3);
        // SMALL against the same AS loses, so the purse is emptied and the coins stay at 100 - 16
        // = 84.
        cabine.Clicar(4);
        Assert.Equal("SORRY!", cabine.Texto("mensagemSecundaria"));
        cabine.Esperar(5);
        Assert.Equal((0, 84, "PLAY"), (cabine.Maquina.Bolsa, cabine.Moedas, cabine.Botao(1)));
        Assert.True(cabine.Cena.Cameras["Main"].gameObject.activeSelf);
    }

    [Fact]
    public void CincoDobrasGanhasFechamAFileiraEOFimDelaPagaABolsa()
    {
        var cabine = new Cabine(100);
        cabine.Jogar("SINO SINO SINO", N1, N2);
        // A deck dealt the same each time, with no value three times on top: a hidden card of the top one's value ties, and BIG wins a tie.
        Random.InitState(1);
        // Each round opens the double, sets the hidden card to the value of the i-th top card, and
        // picks BIG, so five wins take the purse to 20 × 2^5 = 640.
        for (int i = 0; i < 5; i++)
        {
            cabine.Clicar(3);
            cabine.Facilitador.Carta = (ValorCarta)cabine.Cena.Topo[i].Carta.Valor;
            cabine.Clicar(2);
            cabine.Esperar(1);
        }
        Assert.Equal(("YOU WIN  640", "CONGRATULATIONS!"), (cabine.Texto("bolsa"), cabine.Texto("mensagemSecundaria")));
        // After the fifth win DOUBLE can no longer be pressed, and only TAKE is left.
        Assert.Equal((null, "TAKE"), (cabine.Botao(3), cabine.Botao(5)));
        // Past the last card the row ends: the purse goes to the coins.
        Behaviours.DobraBehaviourScript.Instancia.Proximo();
        Assert.Equal((0, 84 + 640), (cabine.Maquina.Bolsa, SessionInformation.Instancia.Saldo));
    }

    [Fact]
    public void LinhaDeBarrasDaJogadasGratis()
    {
        var cabine = new Cabine(100);
        // This grid is queued ahead of the one Jogar adds, so the first spin gets the bar line:
        // FacilitadorFixo dequeues while more than one grid waits, and then keeps peeking at N0,
        // N1, N2.
        cabine.Facilitador.Grades.Enqueue(Cabine.Grade("BARRA_VERDE BARRA_VERDE BARRA_VERDE", N1, N2));
        cabine.Jogar(N0, N1, N2);
        Assert.Equal(("12", "YOU WIN  40"), (cabine.Texto("jogadasGratis"), cabine.Texto("bolsa")));
        cabine.Clicar(5);
        cabine.Esperar(3);
        // A free spin shows the count it starts from, and takes no coin.
        Assert.Equal(("12", "2"), (cabine.Texto("jogadasGratis"), cabine.Texto("quantidadeDeJogadas")));
        // 124 is 100 - 16 + 40, because the second play, which was free, took no coins.
        Assert.Equal(124, cabine.Moedas);
    }

    [Fact]
    public void OitoOitoOitoPagaOAcumuladoEVoltaAoInicio()
    {
        // Under the minimum a small balance plays what it bets: one coin on each of the rows,
        // none on the column of eights, so the purse stays empty.
        var cabine = new Cabine(10);
        // The 888 jackpot is set after the scene loads, so the payout below starts from 1500.
        SessionInformation.Instancia.Acumulado888 = 1500;
        cabine.Facilitador.Grades.Enqueue(Cabine.Grade("OITO LARANJA AZEITONA", "OITO GRAPEFRUITE SINO", "OITO SINO LARANJA"));
        // Three clicks of button 7 with a credit of 10 place one coin on each row.
        cabine.Clicar(7);
        cabine.Clicar(7);
        cabine.Clicar(7);
        cabine.Clicar(6);
        cabine.Esperar(6);
        Assert.Equal(("YOU  WIN  \n 888  BONUS !", "TAKE", null), (cabine.Texto("bonusMensagem"), cabine.Botao(5), cabine.Botao(3)));
        cabine.Clicar(5);
        // Taking resets the jackpot to 1000 and credits it whole: 10 - 3 + 1500 = 1507.
        Assert.Equal((1000f, 1507), (SessionInformation.Instancia.Acumulado888, SessionInformation.Instancia.Saldo));
        // The wait grows with the jackpot, 0.06 seconds a coin plus one second, which is 91
        // seconds here.
        cabine.Esperar(1500 * 0.06f + 1);
        Assert.Equal((1507, "PLAY", "START"), (cabine.Moedas, cabine.Botao(1), cabine.Botao(6)));
    }

    [Fact]
    public void UmOitoSozinhoRegiraSoASuaRoleta()
    {
        var cabine = new Cabine(100);
        cabine.Facilitador.Regiro = Tipo.SINO;
        // The lone eight is the right-hand reel of the top row, and Regiro makes its respin land
        // on SINO.
        cabine.Jogar("SINO SINO OITO", N1, N2);
        Assert.Equal("RESPIN", cabine.Texto("mensagemPrincipal"));
        cabine.Esperar(3);
        Assert.Equal("SINO SINO SINO", cabine.Mostrado()[0]);
        // The respin completes the line of bells, which pays 20 like a line dealt whole.
        Assert.Equal("YOU WIN  20", cabine.Texto("bolsa"));
    }

    [Fact]
    public void TodasAsFrutasContamAteOAcumuladoDeFrutas()
    {
        const string FRUTAS = "MELANCIA AZEITONA GRAPEFRUITE";
        var cabine = new Cabine(100);
        SessionInformation.Instancia.VezesFrutasRestantes = 2;
        SessionInformation.Instancia.AcumuladoFrutas = 1000;
        cabine.Jogar("LARANJA LARANJA LARANJA", FRUTAS, FRUTAS);
        // Two all-fruit spins were left, so this one brings the counter down to 1, and the line of
        // oranges still offers DOUBLE.
        Assert.Equal(("1", "DOUBLE"), (cabine.Texto("vezesBonusFrutas"), cabine.Botao(3)));
        cabine.Clicar(5);
        cabine.Esperar(3);

        // The jackpot is read as whole coins before the second play, and that amount is what the
        // final sum expects paid.
        int acumulado = (int)SessionInformation.Instancia.AcumuladoFrutas;
        int moedas = cabine.Moedas;
        cabine.Jogar("LARANJA LARANJA LARANJA", FRUTAS, FRUTAS);
        Assert.Equal("YOU  WIN  \n ALLFRUIT  BONUS !", cabine.Texto("bonusMensagem"));
        cabine.Clicar(5);
        // The wait is scaled to the jackpot as in the 888 test; the click after it takes the purse
        // of the line of oranges.
        cabine.Esperar(acumulado * 0.06f + 1);
        cabine.Clicar(5);
        cabine.Esperar(3);
        // The sum is the bet of 16 out, the fruit jackpot in, and 10 for the line of oranges; the
        // counter is back at 3.
        Assert.Equal((moedas - 16 + acumulado + 10, "3", "PLAY"), (cabine.Moedas, cabine.Texto("vezesBonusFrutas"), cabine.Botao(1)));
    }

    [Fact]
    public void LinhaDeJoiasAbreARodadaDeDiamantes()
    {
        var cabine = new Cabine(100);
        cabine.Facilitador.Diamantes = 3;
        // A second highlight pool removes itself and leaves the first one in place.
        new GameObject("destaques 2").AddComponent<Behaviours.SeteDestaquesBehaviourScript>();
        // One frame lets the new object start up, and remove itself, before the play.
        Engine.Frame();
        cabine.Jogar("JOIA JOIA JOIA", N1, N2);
        cabine.Clicar(5);
        cabine.Esperar(3);
        Assert.Equal(EstadoDaMaquina.BONUS_DIAMANTE, cabine.Maquina.EstadoDaMaquina);
        // Forty seconds let the diamond round finish: Diamantes is 3, so three reels end on the
        // dog with a diamond.
        cabine.Esperar(40);
        Assert.Equal(3, cabine.Cena.Roletas.Count(r => r.GetComponent<Animator>().state == "DogComDiamenteAnimation"));
        Assert.Equal(("YOU WIN  48", "TAKE"), (cabine.Texto("bolsa"), cabine.Botao(5)));
        cabine.Clicar(5);
        cabine.Esperar(5);
        // 84 after the bet, then 30 from the jewel line taken first and 48 from the diamonds.
        Assert.Equal((84 + 30 + 48, "PLAY"), (cabine.Moedas, cabine.Botao(1)));
    }

    [Fact]
    public void ATelaDeInformacoesPassaAsPaginasComOCachorroEVolta()
    {
        var cabine = new Cabine(100);
        // Button 4 opens the information camera on its first page.
        cabine.Clicar(4);
        Assert.True(cabine.Cena.Cameras["Info"].gameObject.activeSelf);
        Assert.True(cabine.Cena.Paginas[0].activeSelf);
        cabine.Esperar(4);
        // At four seconds the dog's parent is playing the diamond animation.
        Assert.Equal("DogDiamante", cabine.Cena.Cachorro.transform.parent.GetComponent<Animator>().state);
        cabine.Esperar(7);
        // At eleven seconds the second page is shown.
        Assert.True(cabine.Cena.Paginas[1].activeSelf);
        cabine.Esperar(13);
        // At 24 seconds the screen has gone back to the main camera, with the third page left
        // active.
        Assert.Equal((true, false), (cabine.Cena.Cameras["Main"].gameObject.activeSelf, cabine.Cena.Cameras["Info"].gameObject.activeSelf));
        Assert.True(cabine.Cena.Paginas[2].activeSelf);
    }

    [Fact]
    public void OCachorroTrocaDePeleComAFolhaDeResources()
    {
        var cabine = new Cabine(100);
        // The sheet in Resources holds a single sprite, which the dog does not wear at the start.
        var pele = Resources.LoadAll<Sprite>("Games/Dourado").Single();
        Assert.NotSame(pele, cabine.Cena.Cachorro.sprite);
        cabine.Clicar(4);
        cabine.Esperar(4);
        Assert.Same(pele, cabine.Cena.Cachorro.sprite);
    }

    [Fact]
    public void JogadasPagasCrescemOsAcumuladosEmTresPorCento()
    {
        var cabine = new Cabine(100);
        SessionInformation.Instancia.Acumulado888 = 1000;
        SessionInformation.Instancia.AcumuladoFrutas = 2000;
        cabine.Jogar(N0, N1, N2);
        // A paid bet of 16 adds 3% of 16 = 0.48 to each jackpot, while the label shows whole coins
        // only.
        Assert.Equal(1000.48f, SessionInformation.Instancia.Acumulado888, 3);
        Assert.Equal(2000.48f, SessionInformation.Instancia.AcumuladoFrutas, 3);
        Assert.Equal("1000", cabine.Texto("bonus888"));

        cabine.Facilitador.Grades.Enqueue(Cabine.Grade("BARRA_AZUL BARRA_AZUL BARRA_AZUL", N1, N2));
        // This paid play lands on the bar line, and the take then starts the free spin with the
        // N0, N1, N2 grid.
        cabine.Jogar(N0, N1, N2);
        cabine.Clicar(5);
        cabine.Esperar(10);
        // Only the paid play added its 0.48; the free spin that followed left the 888 jackpot as
        // it was.
        Assert.Equal(1000.96f, SessionInformation.Instancia.Acumulado888, 3);
    }
}
