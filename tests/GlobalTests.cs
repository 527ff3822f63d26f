/*
 * Each test drives a menu scene and a slot scene through the Engine harness, reading their state
 * after each frame. AbrirMenu clears PlayerPrefs, seeds the score and credit, registers both
 * scenes, loads the menu and runs one frame before returning CenaMenu.Atual. The first test
 * follows a locked game's padlock and its fading message, then a scene switch that happens only on
 * the next frame. The second bets until Bingo unlocks and reloads the menu to see the padlock
 * gone. The third builds a reel component by hand.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The game list's padlocks, locked message and scene load, and the reel prototype.</summary>
public class GlobalTests
{
    static CenaMenu AbrirMenu(int pontos)
    {
        // Clearing every key first keeps a score or unlock saved by an earlier test out of this
        // menu.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("score", pontos);
        PlayerPrefs.SetInt("credito", 100);
        CenaMenu.Registrar();
        CenaSlot.Registrar();
        Engine.LoadScene(CenaMenu.NOME);
        Engine.Frame();
        return CenaMenu.Atual;
    }

    [Fact]
    public void UmJogoFechadoMostraCadeadoEMensagemEOAbertoCarregaACena()
    {
        var menu = AbrirMenu(0);
        // With 0 points Bingo is listed with the level-2 padlock; carriage returns are stripped so
        // the comparison holds under either line ending.
        Assert.Equal("Slot\nBingo  [cadeado L2]\n", menu.Tela().Replace("\r", ""));
        Engine.Click(menu.Jogos["Bingo"]);
        Engine.Frame();
        Assert.Contains("mensagem: Atinja o nível 2 para desbloquear esse jogo (alpha 1.00)", menu.Tela());
        // The message starts at alpha 1.00; after 2.2 s it shows a lower alpha, and by 2.7 s it is
        // gone.
        Engine.Run(2.2f);
        Assert.Contains("(alpha 0.", menu.Tela());
        Engine.Run(0.5f);
        Assert.DoesNotContain("mensagem", menu.Tela());

        var anterior = CenaSlot.Atual;
        Engine.Click(menu.Jogos["Slot"]);
        // The click alone leaves CenaSlot.Atual unchanged; the new slot scene exists only after
        // the next Frame.
        Assert.Same(anterior, CenaSlot.Atual);
        Engine.Frame();
        Assert.True(CenaSlot.Atual.Maquina);
        Assert.True(ScoreManager.Instance);
    }

    [Fact]
    public void AsApostasSomamPontosQueAbremOJogoNoProximoInicio()
    {
        var menu = AbrirMenu(90);
        Assert.False(ScoreManager.Instance.IsGameUnlocked("Bingo"));
        Engine.Click(menu.Jogos["Slot"]);
        Engine.Frame();
        Engine.Click(CenaSlot.Atual.Botoes[0]);
        Engine.Click(CenaSlot.Atual.Botoes[0]);
        Assert.False(ScoreManager.Instance.IsGameUnlocked("Bingo"));
        // Starting from 90 points, the two clicks on Botoes[0] leave Bingo locked, and the click
        // on Botoes[5] unlocks it.
        Engine.Click(CenaSlot.Atual.Botoes[5]);
        Assert.True(ScoreManager.Instance.IsGameUnlocked("Bingo"));

        Engine.LoadScene(CenaMenu.NOME);
        Engine.Frame();
        // Only a fresh load of the menu is checked, and it lists Bingo without the padlock.
        Assert.Equal("Slot\nBingo\n", CenaMenu.Atual.Tela().Replace("\r", ""));
    }

    [Fact]
    public void OPrototipoDeRoloGiraAteParar()
    {
        var objeto = new GameObject("Card");
        var card = objeto.AddComponent<CardBehaviourScript>();
        // The animator, five sprites and the three Image slots are all assigned before the first
        // Frame runs the component.
        card.anim = objeto.AddComponent<Animator>();
        card.sprites = Enumerable.Range(0, 5).Select(i => new Sprite { name = "s" + i }).ToArray();
        card.baixo = new GameObject("baixo").AddComponent<Image>();
        card.meio = new GameObject("meio").AddComponent<Image>();
        card.cima = new GameObject("cima").AddComponent<Image>();
        Engine.Frame();
        // Over eight frames the middle slot shows exactly three distinct sprite names out of the
        // five.
        var vistos = Enumerable.Range(0, 8).Select(i => { Engine.Frame(); return card.meio.sprite.name; }).Distinct().Count();
        Assert.Equal(3, vistos);

        // Parar switches the animator to ParadaAnimation at speed 1 straight away, without waiting
        // for a frame.
        card.Parar();
        Assert.Equal(("ParadaAnimation", 1f), (card.anim.state, card.anim.speed));
        Engine.Run(0.2f);
        // After 0.2 s the middle sprite is taken, and it is the same object another 0.2 s later,
        // so the reel has stopped.
        var parado = card.meio.sprite;
        Engine.Run(0.2f);
        Assert.Same(parado, card.meio.sprite);
    }
}
