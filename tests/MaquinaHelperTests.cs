/*
 * Each test writes a chosen 3x3 grid of Tipo into the nine reels of a Cabine's scene, has every
 * reel prepare its pre-result, and passes the reels to
 * MaquinaHelper.Instancia().VerificarCombinacoes. The returned ResultadoDaJogada gives the paid
 * combinations, the bonus flags and the reels holding sevens and eights. The constructor
 * subscribes recorders to MaquinaHelper's static events and Dispose removes them. xUnit builds a
 * new instance for each test, so handlers from earlier tests do not keep adding to the record. The
 * static bet enumerator is tested on its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Basicos;
using Helpers;
using Xunit;

/// <summary>
/// The rules MaquinaHelper reads the grid by, on the reels of the slot-machine scene; the events
/// it raises are recorded.
/// </summary>
public class MaquinaHelperTests : IDisposable
{
    /// <summary>
    /// Filler rows: none of their rows, columns or diagonals holds three equal types, and the SINO
    /// among them keeps the grid from being all fruit.
    /// </summary>
    const string N0 = "SINO LARANJA AZEITONA";
    const string N1 = "MELANCIA GRAPEFRUITE SINO";
    const string N2 = "AZEITONA SINO LARANJA";

    readonly Cabine cabine = new Cabine(100);
    readonly List<string> eventos = new List<string>();
    /// <summary>
    /// The handlers are kept in fields because removing them in Dispose needs the same delegate
    /// instances that were added.
    /// </summary>
    readonly Action<Tipo> bar;
    readonly Action oito, diamante, frutas;

    public MaquinaHelperTests()
    {
        MaquinaHelper.QuandoEncontrarCombinacaoBar += bar = tipo => eventos.Add("BAR " + tipo);
        MaquinaHelper.QuandoEncontrarCombinacaoOito += oito = () => eventos.Add("888");
        MaquinaHelper.QuandoEncontrarCombinacaoDiamante += diamante = () => eventos.Add("JOIA");
        MaquinaHelper.QuandoEncontrarCombinacaoALLFRUIT += frutas = () => eventos.Add("ALLFRUIT");
    }

    public void Dispose()
    {
        MaquinaHelper.QuandoEncontrarCombinacaoBar -= bar;
        MaquinaHelper.QuandoEncontrarCombinacaoOito -= oito;
        MaquinaHelper.QuandoEncontrarCombinacaoDiamante -= diamante;
        MaquinaHelper.QuandoEncontrarCombinacaoALLFRUIT -= frutas;
    }

    /// <summary>
    /// Reel k takes cell [k / 3, k % 3]; for example, k = 5 takes grade[1, 2]. The preselected type
    /// is set before PrepararPreResultado is called on the same reel.
    /// </summary>
    ResultadoDaJogada Verificar(Tipo[,] grade, bool previsualizar = false)
    {
        var roletas = new RoletaController[3, 3];
        for (int k = 0; k < 9; k++)
        {
            var roleta = roletas[k / 3, k % 3] = cabine.Cena.Roletas[k];
            roleta.TipoPreSelecionado = grade[k / 3, k % 3];
            roleta.PrepararPreResultado();
        }
        return MaquinaHelper.Instancia().VerificarCombinacoes(roletas, previsualizar);
    }

    static string Combinacoes(ResultadoDaJogada resultado)
    {
        // Each combination is rendered as its position and points, joined with ", ", so
        // "LINHA_SUPERIOR 10" is one top-row win.
        return string.Join(", ", resultado.Combinacoes.Select(c => c.Posicao + " " + c.Pontos));
    }

    [Fact]
    public void CadaTipoEmLinhaPagaOsSeusPontosEOsBonusDisparamOsSeusEventos()
    {
        var esperado = new Dictionary<Tipo, (int, string)>
        {
            { Tipo.TRIPLO_SETE, (100, "") }, { Tipo.SETE, (50, "") }, { Tipo.OITO, (30, "888") },
            { Tipo.BARRA_VERDE, (20, "BAR BARRA_VERDE") }, { Tipo.BARRA_AZUL, (20, "BAR BARRA_AZUL") },
            { Tipo.BARRA_VERMELHO, (20, "BAR BARRA_VERMELHO") }, { Tipo.JOIA, (15, "JOIA") }, { Tipo.SINO, (10, "") },
            { Tipo.MELANCIA, (8, "") }, { Tipo.GRAPEFRUITE, (8, "") }, { Tipo.LARANJA, (5, "") }, { Tipo.AZEITONA, (5, "") }
        };
        foreach (var tipo in esperado.Keys)
        {
            eventos.Clear();
            // A line of three of one type on top of the filler rows pays only LINHA_SUPERIOR, with
            // the points from the table.
            var resultado = Verificar(Cabine.Grade(tipo + " " + tipo + " " + tipo, N1, N2));
            Assert.Equal("LINHA_SUPERIOR " + esperado[tipo].Item1, Combinacoes(resultado));
            Assert.Equal(esperado[tipo].Item2, string.Join(" ", eventos));
            // Bonus888 is set only by the OITO line; the bars, JOIA and OITO raise events, and the
            // other types raise none.
            Assert.Equal(tipo == Tipo.OITO, resultado.Bonus888);
        }
    }

    [Fact]
    public void AsOitoLinhasSaoAsLinhasAsColunasEAsDiagonais()
    {
        // The entries are grade indices in Posicoes order. The first entry is LINHA_SUPERIOR at
        // [0,0] [1,0] [2,0], the cells the first string of Cabine.Grade fills.
        var linhas = new[]
        {
            "0,0 1,0 2,0", "0,1 1,1 2,1", "0,2 1,2 2,2",
            "0,0 0,1 0,2", "1,0 1,1 1,2", "2,0 2,1 2,2",
            "0,0 1,1 2,2", "0,2 1,1 2,0"
        };
        for (int posicao = 0; posicao < linhas.Length; posicao++)
        {
            // A fresh filler grid for each line leaves the three JOIA cells as the only paying
            // line.
            var grade = Cabine.Grade(N0, N1, N2);
            foreach (var celula in linhas[posicao].Split(' ').Select(c => c.Split(',').Select(int.Parse).ToArray()))
                grade[celula[0], celula[1]] = Tipo.JOIA;
            // Casting the index to Posicoes only works while the array order matches the enum
            // order; a JOIA line pays 15.
            Assert.Equal((Posicoes)posicao + " 15", Combinacoes(Verificar(grade)));
        }
    }

    [Fact]
    public void BarrasDeCoresMisturadasPagamDezEDisparamBarNulo()
    {
        var resultado = Verificar(Cabine.Grade("BARRA_VERDE BARRA_AZUL BARRA_VERMELHO", N1, N2));
        // Three bars of different colours still form a line, but they pay 10 instead of 20, and
        // the BAR event carries NULO instead of a colour.
        Assert.Equal("LINHA_SUPERIOR 10", Combinacoes(resultado));
        Assert.Equal("BAR NULO", string.Join(" ", eventos));
    }

    [Fact]
    public void NoveIguaisComecamComCompletoENoveFrutasDisparamUmaVez()
    {
        var sinos = Verificar(Cabine.Grade("SINO SINO SINO", "SINO SINO SINO", "SINO SINO SINO"));
        // Nine equal cells give nine combinations: COMPLETO, listed first, plus the eight lines.
        Assert.Equal(9, sinos.Combinacoes.Count);
        Assert.Equal("COMPLETO 10", Combinacoes(sinos).Split(", ")[0]);
        // SINO does not count as fruit, so nine of them fire nothing.
        Assert.Empty(eventos);

        var laranjas = Verificar(Cabine.Grade("LARANJA LARANJA LARANJA", "LARANJA LARANJA LARANJA", "LARANJA LARANJA LARANJA"));
        Assert.Equal(Posicoes.COMPLETO, laranjas.Combinacoes[0].Posicao);
        // Nine LARANJA fire ALLFRUIT only once, not once for each of the eight lines.
        Assert.Equal("ALLFRUIT", string.Join(" ", eventos));
    }

    [Fact]
    public void TodasFrutasSemLinhaNaoPagamMasDisparam()
    {
        // Every cell is fruit but no line repeats a type, so nothing is paid, yet ALLFRUIT fires.
        var resultado = Verificar(Cabine.Grade("LARANJA MELANCIA AZEITONA", "MELANCIA GRAPEFRUITE LARANJA", "GRAPEFRUITE LARANJA MELANCIA"));
        Assert.Empty(resultado.Combinacoes);
        Assert.Equal("ALLFRUIT", string.Join(" ", eventos));
        eventos.Clear();
        Verificar(Cabine.Grade(N0, N1, N2));
        Assert.Empty(eventos);
    }

    [Fact]
    public void SetesSoltosEOitosSaoAsRoletasQueOsMostram()
    {
        var resultado = Verificar(Cabine.Grade("SETE SINO OITO", "MELANCIA TRIPLO_SETE SINO", "OITO SINO SETE"));
        // TRIPLO_SETE counts among the loose sevens: SETE at grade[0,0] and grade[2,2] and
        // TRIPLO_SETE at grade[1,1] are reels 0, 4 and 8.
        Assert.Equal(new[] { 0, 4, 8 }, resultado.SetesSoltos.Select(r => Array.IndexOf(cabine.Cena.Roletas, r)));
        // The OITO of the third string is at grade[0,2] (reel 2) and the OITO of the first string
        // is at grade[2,0] (reel 6); they come back in reel order.
        Assert.Equal(new[] { 2, 6 }, resultado.Oitos.Select(r => Array.IndexOf(cabine.Cena.Roletas, r)));
    }

    [Fact]
    public void APrevisualizacaoDaOMesmoPremioSemDispararEventos()
    {
        cabine.Clicar(1);
        cabine.Clicar(1);
        var grade = Cabine.Grade("BARRA_AZUL BARRA_AZUL BARRA_AZUL", N1, N2);
        // After two clicks on button 1, PrevisualizarPremio values the blue-bar top row at 40.
        Assert.Equal(40, cabine.Maquina.PrevisualizarPremio(grade));
        // With previsualizar set, the OITO line still shows 30 points, but no 888 event fires and
        // no free plays are added.
        Assert.Equal("LINHA_SUPERIOR 30", Combinacoes(Verificar(Cabine.Grade("OITO OITO OITO", N1, N2), true)));
        Assert.Empty(eventos);
        Assert.Equal(0, cabine.Maquina.QuantidadeDeJogadasGratis);
    }

    [Fact]
    public void OEnumeradorDasApostasDaAVoltaEResetaNaPrimeiraLinha()
    {
        // The enumerator is static, so it is reset first; nine calls walk positions 0 to 7 and
        // then wrap to LINHA_SUPERIOR.
        PosicoesApostaEnumerator.Resetar();
        var posicoes = Enumerable.Range(0, 9).Select(i => PosicoesApostaEnumerator.PosicaoAtual()).ToArray();
        Assert.Equal(Enumerable.Range(0, 8).Select(i => (Posicoes)i).Append(Posicoes.LINHA_SUPERIOR), posicoes);
        PosicoesApostaEnumerator.PosicaoAtual();
        // After one more advance, Resetar brings the next call back to LINHA_SUPERIOR.
        PosicoesApostaEnumerator.Resetar();
        Assert.Equal(Posicoes.LINHA_SUPERIOR, PosicoesApostaEnumerator.PosicaoAtual());
    }
}
