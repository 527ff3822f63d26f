/*
 * Entry point: the first argument picks the mode, and "-v" anywhere turns on Engine logging.
 * "menu" and "slot" start the interactive loop in Jogar, "leaderboard" and "raffle" run the
 * library examples, and anything else prints usage to stderr with exit code 2. Jogar registers
 * both scenes so either one can load the other, loads the chosen scene, runs one frame and prints
 * the screen. It then runs each typed command and prints the screen again, choosing the menu or
 * slot view through EstaNoMenu.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The host's part of the game: registers the scenes, loads the first, runs the frame loop,
/// passes typed commands to the scene's buttons and prints the screen after each. Also runs the
/// library examples.
/// </summary>
static class Program
{
    const string USO = "usage: examples (menu | slot | leaderboard | raffle) [-v]\n"
        + "commands: 1..8 press a cabinet button, w N wait N seconds, click NAME click a game, q quit";

    static int Main(string[] args)
    {
        Engine.LogEnabled = args.Contains("-v");
        switch (args.FirstOrDefault())
        {
            case "menu":
                Jogar(CenaMenu.NOME);
                return 0;
            case "slot":
                Jogar(CenaSlot.NOME);
                return 0;
            case "leaderboard":
                LeaderboardExample.Run();
                return 0;
            case "raffle":
                RaffleExample.Run();
                return 0;
            default:
                Console.Error.WriteLine(USO);
                return 2;
        }
    }

    static void Jogar(string cena)
    {
        CenaMenu.Registrar();
        CenaSlot.Registrar();
        Engine.LoadScene(cena);
        Engine.Frame();
        Console.Write(Tela());
        string linha;
        while ((linha = Console.ReadLine()) != null)
        {
            // Splits into at most two parts, so everything after "click " stays one game name.
            var comando = linha.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines are skipped without echo or reprint.
            if (comando.Length == 0) continue;
            Console.WriteLine("> " + linha.Trim());
            if (comando[0] == "q") break;
            // Invariant culture makes "w 1.5" parse the same under any locale.
            if (comando[0] == "w" && comando.Length == 2 && float.TryParse(comando[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var segundos))
            {
                Engine.Run(segundos);
            }
            else if (comando[0] == "click" && comando.Length == 2 && EstaNoMenu() && CenaMenu.Atual.Jogos.TryGetValue(comando[1], out var jogo))
            {
                Engine.Click(jogo);
                Engine.Frame();
            }
            else if (int.TryParse(comando[0], out var botao) && botao >= 1 && botao <= 8 && !EstaNoMenu())
            {
                // A button is clicked only outside the menu; when Click returns false a note is
                // printed, and the frame still runs.
                if (!Engine.Click(CenaSlot.Atual.Botoes[botao - 1]))
                    Console.WriteLine("(button " + botao + " does nothing now)");
                Engine.Frame();
            }
            else
            {
                Console.WriteLine(USO);
                // continue skips the screen reprint after an unknown command.
                continue;
            }
            Console.Write(Tela());
        }
        Engine.Quit();
    }

    static bool EstaNoMenu()
    {
        // Once a slot scene exists with its Maquina, the slot screen is printed even though
        // CenaMenu.Atual stays set.
        return CenaMenu.Atual != null && (CenaSlot.Atual == null || CenaSlot.Atual.Maquina == null);
    }

    static string Tela()
    {
        return EstaNoMenu() ? CenaMenu.Atual.Tela() : CenaSlot.Atual.Tela();
    }
}
