/*
 * Rodar starts the examples program in menu mode as a child dotnet process, with PLAYERPREFS_PATH
 * pointing at a temporary JSON prefs file. It writes every command to standard input and returns
 * all standard output. The test seeds the file, runs a betting session, parses what was saved,
 * then runs again to see the saved values read back.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;

/// <summary>
/// Two runs of the examples program, as a player starts the game twice: what the first saves, the
/// second reads back.
/// </summary>
public class ReinicioTests
{
    static string Rodar(string prefs, params string[] comandos)
    {
        // The examples assembly is expected next to the test binaries.
        var inicio = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "examples.dll") + " menu")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true
        };
        inicio.Environment["PLAYERPREFS_PATH"] = prefs;
        using (var processo = Process.Start(inicio))
        {
            processo.StandardInput.Write(string.Join("\n", comandos) + "\n");
            // Closing standard input after the last command gives the program end of input.
            processo.StandardInput.Close();
            // All output is read before WaitForExit, so a full output pipe cannot block the child
            // while the test waits on it.
            var saida = processo.StandardOutput.ReadToEnd();
            processo.WaitForExit();
            return saida;
        }
    }

    static int Int(JsonDocument prefs, string chave)
    {
        return prefs.RootElement.GetProperty("Ints").GetProperty(chave).GetInt32();
    }

    [Fact]
    public void CreditoSessaoEPontosSobrevivemAoReinicio()
    {
        var prefs = Path.GetTempFileName();
        // Credit 200 and an accumulator of 1234.5 are seeded; with no score saved, Bingo starts
        // locked.
        File.WriteAllText(prefs, "{\"Ints\":{\"credito\":200},\"Floats\":{\"acumulado888\":1234.5}}");

        // The first run opens Slot, sends "1" thirteen times, then "6", "w 8" and "q".
        var primeira = Rodar(prefs, new[] { "click Slot" }.Concat(Enumerable.Repeat("1", 13)).Concat(new[] { "6", "w 8", "q" }).ToArray());
        Assert.Contains("Bingo  [cadeado L2]", primeira);
        Assert.Contains("bonus888: 1234", primeira);
        using (var salvas = JsonDocument.Parse(File.ReadAllText(prefs)))
        {
            // Score and total bets are both saved as 104.
            Assert.Equal((104, 104), (Int(salvas, "score"), Int(salvas, "totalApostas")));
            Assert.Equal(1237.62, salvas.RootElement.GetProperty("Floats").GetProperty("acumulado888").GetDouble(), 2);
            // The credit the first run saved must appear, with its newline, as moedasDoJogador in
            // the second run.
            var credito = Int(salvas, "credito");

            var segunda = Rodar(prefs, "click Slot", "q");
            Assert.DoesNotContain("cadeado", segunda);
            Assert.Contains("moedasDoJogador: " + credito + "\n", segunda.Replace("\r", ""));
            Assert.Contains("bonus888: 1237", segunda);
        }
        File.Delete(prefs);
    }
}
