using System;
using System.Collections.Generic;
using System.Linq;
using Basicos;
using UnityEngine;

/// <summary>
/// The slot-machine scene of examples/, loaded with a saved credit, and played through the
/// engine stand-in's clicks and frame loop. A FacilitadorFixo hands the machine the grids to show.
/// </summary>
sealed class Cabine
{
    public readonly CenaSlot Cena;
    public readonly FacilitadorFixo Facilitador = new FacilitadorFixo();

    public Cabine(int credito, bool facilitadorDoJogo = false)
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("credito", credito);
        CenaSlot.Registrar();
        Engine.LoadScene(CenaSlot.NOME);
        Engine.Frame();
        Cena = CenaSlot.Atual;
        if (!facilitadorDoJogo)
            Maquina.Facilitador = Facilitador;
    }

    public MaquinaController Maquina
    {
        get { return MaquinaController.Instancia(); }
    }

    public int Moedas
    {
        get { return int.Parse(Texto("moedasDoJogador")); }
    }

    public string Texto(string nome)
    {
        return Cena.Textos[nome].text;
    }

    /// <summary>The button's label, or null while it can't be pressed.</summary>
    public string Botao(int botao)
    {
        var b = Cena.Botoes[botao - 1];
        return b.interactable ? b.GetComponentInChildren<UnityEngine.UI.Text>().text : null;
    }

    public bool Clicar(int botao)
    {
        bool clicou = Engine.Click(Cena.Botoes[botao - 1]);
        Engine.Frame();
        return clicou;
    }

    public void Esperar(float segundos)
    {
        Engine.Run(segundos);
    }

    /// <summary>Bets 16 (two coins a line), starts and lets the reels stop by themselves.</summary>
    public void Jogar(params string[] linhas)
    {
        Facilitador.Grades.Enqueue(Grade(linhas));
        Clicar(1);
        Clicar(1);
        Clicar(6);
        Esperar(6);
    }

    /// <summary>The top, middle and bottom rows, each three Tipo names; the grid is [coluna, linha].</summary>
    public static Tipo[,] Grade(params string[] linhas)
    {
        var grade = new Tipo[3, 3];
        for (int linha = 0; linha < 3; linha++)
        {
            var tipos = linhas[linha].Split(' ', StringSplitOptions.RemoveEmptyEntries);
            for (int coluna = 0; coluna < 3; coluna++)
                grade[coluna, linha] = Enum.Parse<Tipo>(tipos[coluna]);
        }
        return grade;
    }

    /// <summary>The rows the reels show, as Grade takes them.</summary>
    public string[] Mostrado()
    {
        return Enumerable.Range(0, 3).Select(linha => string.Join(" ", Enumerable.Range(0, 3).Select(coluna =>
            Cena.Roletas[coluna * 3 + linha].GetComponentsInChildren<UnityEngine.UI.Image>().First(i => i.name == "principal").sprite.name))).ToArray();
    }
}

/// <summary>Hands the machine chosen outcomes: the seam the program gives FacilitadorHelper.</summary>
sealed class FacilitadorFixo : IFacilitador
{
    public readonly Queue<Tipo[,]> Grades = new Queue<Tipo[,]>();
    public Tipo Regiro = Tipo.SINO;
    public int Diamantes = 3;
    public ValorCarta Carta = ValorCarta.AS;

    public Tipo[,] PreprepararRoletas()
    {
        return Grades.Count > 1 ? Grades.Dequeue() : Grades.Peek();
    }

    public int PrepararBonusDiamante()
    {
        return Diamantes;
    }

    public Tipo PrepararRoleta()
    {
        return Regiro;
    }

    public ValorCarta PrepararCarta(Carta comparativo, EscolhaDobra escolha, int bolsa)
    {
        return Carta;
    }
}
