/*
 * Builds the game-list menu scene in code: an EventSystem, a ScoreManager that gives 100 points
 * per level and puts Bingo at level 2, a hidden locked-game message, a padlock prefab and a
 * UIGameList with one entry per game. Registrar hands Engine a factory that stores each new scene
 * in Atual, so Atual stays null until the scene is loaded. Each game button sends its click to
 * UIGameList.GameClicked with that game's name. Tela then reads the padlock texts and the message
 * back out of the scene to print it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The game-list menu, built in code as the editor would have saved it: the slot machine, open
/// from level 1, and the bingo, locked until level 2. Also prints what the screen shows.
/// </summary>
public class CenaMenu
{
    /// <summary>
    /// Key the scene is registered under with Engine, and the name Program passes to load it.
    /// </summary>
    public const string NOME = "Menu";

    /// <summary>
    /// Null until the factory in Registrar runs; Program.EstaNoMenu tests it to pick which screen
    /// to print.
    /// </summary>
    public static CenaMenu Atual { get; private set; }

    /// <summary>
    /// Game name to its button; Program looks up the word typed after "click" here.
    /// </summary>
    public readonly Dictionary<string, Button> Jogos = new Dictionary<string, Button>();
    /// <summary>
    /// The PadlockPosition transform of each game; Tela reports a padlock wherever a Text shows up
    /// beneath it.
    /// </summary>
    readonly Dictionary<string, Transform> posicoesDosCadeados = new Dictionary<string, Transform>();
    /// <summary>
    /// Kept so Tela can read its activeSelf, its child text and its CanvasGroup alpha.
    /// </summary>
    GameObject mensagem;

    public static void Registrar()
    {
        Engine.RegisterScene(NOME, () => Atual = new CenaMenu());
    }

    CenaMenu()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();

        var pontos = new GameObject("ScoreManager").AddComponent<ScoreManager>();
        Engine.SetField(pontos, "pointsPerLevel", 100);
        Engine.SetField(pontos, "gameLevels", new List<ScoreManager.GameLevel> { new ScoreManager.GameLevel { name = "Bingo", level = 2 } });

        // The message needs a CanvasGroup (Tela prints its alpha) and a child Text, which is
        // handed to UIGameLockedMessage as its message; it starts inactive.
        mensagem = new GameObject("GameLockedMessage");
        mensagem.AddComponent<RectTransform>();
        mensagem.AddComponent<CanvasGroup>();
        var texto = new GameObject("Message").AddComponent<Text>();
        texto.transform.SetParent(mensagem.transform);
        var bloqueado = mensagem.AddComponent<UIGameLockedMessage>();
        Engine.SetField(bloqueado, "message", texto);
        Engine.SetField(bloqueado, "showTime", 2f);
        Engine.SetField(bloqueado, "hideTime", 0.5f);
        mensagem.SetActive(false);

        var cadeado = new GameObject("Padlock");
        new GameObject("LevelText").AddComponent<Text>().transform.SetParent(cadeado.transform);
        Engine.AsPrefab(cadeado);

        var lista = new GameObject("GameList");
        var jogos = new List<UIGameList.Game>();
        var menu = lista.AddComponent<UIGameList>();
        // The slot entry uses CenaSlot.NOME so its sceneName matches the key the slot scene is
        // registered under.
        foreach (var nome in new[] { CenaSlot.NOME, "Bingo" })
        {
            var raiz = new GameObject(nome).transform;
            raiz.SetParent(lista.transform);
            var posicao = new GameObject("PadlockPosition").transform;
            posicao.SetParent(raiz);
            posicoesDosCadeados[nome] = posicao;
            var botao = Jogos[nome] = new GameObject("Button").AddComponent<Button>();
            botao.transform.SetParent(raiz);
            // The foreach variable is fresh on each pass, so each button's listener passes its own
            // game name.
            botao.onClick.AddListener(() => menu.GameClicked(nome));
            // Only the Bingo entry has messageAtRight set.
            jogos.Add(new UIGameList.Game { name = nome, root = raiz, sceneName = nome, messageAtRight = nome == "Bingo" });
        }
        Engine.SetField(menu, "uiGameLockedMessage", bloqueado);
        Engine.SetField(menu, "messageOffset", 50f);
        Engine.SetField(menu, "uiPadlockPrefab", cadeado);
        Engine.SetField(menu, "games", jogos);
    }

    /// <summary>What the screen shows, read from the scene's own objects.</summary>
    public string Tela()
    {
        var tela = new StringBuilder();
        foreach (var jogo in posicoesDosCadeados)
        {
            var nivel = jogo.Value.GetComponentInChildren<Text>();
            // nivel is null when no Text sits under the position, and the game line is then
            // printed without a padlock.
            tela.AppendLine(jogo.Key + (nivel ? "  [cadeado " + nivel.text + "]" : ""));
        }
        if (mensagem.activeSelf)
            tela.AppendLine("mensagem: " + mensagem.transform.GetComponentInChildren<Text>().text + " (alpha " + mensagem.GetComponent<CanvasGroup>().alpha.ToString("0.00") + ")");
        return tela.ToString();
    }
}
