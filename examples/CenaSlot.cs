/*
 * Builds the slot-machine cabinet object by object and fills each script's serialized fields
 * through Engine.SetField by field name, so each name string must match a field of that script.
 * The nine reels are kept column by column: index k is column k/3 and row k%3, and Tela reads them
 * back as Roletas[coluna * 3 + linha]. Texts created with no parent are also recorded in Textos,
 * which Tela prints. Objects such as clips and sprites get the name of the role they play, so Tela
 * can show a scene's state as text by reading names off its objects.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Basicos;
using Behaviours;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The slot-machine scene, built in code as the editor would have saved it: every script of the
/// cabinet with its serialized fields set. Also prints what the screen shows.
/// </summary>
public class CenaSlot
{
    /// <summary>
    /// Key registered with Engine; the menu's slot entry uses the same value as its scene name.
    /// </summary>
    public const string NOME = "Slot";

    /// <summary>
    /// Set by the factory in Registrar; Program treats a slot scene that has a Maquina as the
    /// screen to print.
    /// </summary>
    public static CenaSlot Atual { get; private set; }

    /// <summary>botao1 = PLAY, 2 = STOP ALL, 3 = STOP 1, 4 = STOP 2, 5 = STOP 3, 6 = START, 7 = +1, 8 = -1.</summary>
    public readonly Button[] Botoes = new Button[8];
    /// <summary>
    /// Nine reels in column-major order: index = column * 3 + row.
    /// </summary>
    public readonly RoletaBehaviourScript[] Roletas = new RoletaBehaviourScript[9];
    /// <summary>
    /// Only parentless texts made through Texto, keyed by object name; a later text with the same
    /// name replaces the earlier one.
    /// </summary>
    public readonly Dictionary<string, Text> Textos = new Dictionary<string, Text>();
    /// <summary>
    /// One label per bet line, indexed by Posicoes.
    /// </summary>
    public readonly Text[] ApostasPorLinha = new Text[8];
    /// <summary>
    /// Bet-line objects indexed by Posicoes; they start inactive and Tela lists those active in the
    /// hierarchy.
    /// </summary>
    public readonly GameObject[] Linhas = new GameObject[8];
    public readonly Dictionary<string, Camera> Cameras = new Dictionary<string, Camera>();
    public readonly CartaBehaviourScript[] Topo = new CartaBehaviourScript[5];
    public readonly CartaBehaviourScript[] Baixo = new CartaBehaviourScript[5];
    /// <summary>
    /// The three info pages, created inactive.
    /// </summary>
    public readonly GameObject[] Paginas = new GameObject[3];
    public MaquinaBehaviourScript Maquina;
    public SpriteRenderer Cachorro;
    /// <summary>
    /// The sound box's AudioSource; Tela names its clip while it is playing.
    /// </summary>
    AudioSource som;
    /// <summary>
    /// Parent of the seven-highlight images; Tela counts the Images beneath it.
    /// </summary>
    GameObject destaques;
    Text bolsaDobra;

    public static void Registrar()
    {
        Engine.RegisterScene(NOME, () => Atual = new CenaSlot());
    }

    CenaSlot()
    {
        Objeto("EventSystem").AddComponent<EventSystem>();

        // Each clip is named after its field, so the "som:" line of Tela tells which effect is
        // playing.
        var caixa = Objeto("SoundBox").AddComponent<SoundBoxBehaviourScript>();
        foreach (var clip in new[] { "aposta", "virarCarta", "erroDobra", "acertoDobra", "pegandoMoedas", "combinacaoEncontrada" })
            Engine.SetField(caixa, clip, new AudioClip { name = clip });
        // Reads the AudioSource asked for by SoundBoxBehaviourScript's RequireComponent.
        som = caixa.GetComponent<AudioSource>();

        // Main and Botoes start active, Dobra and Info inactive; Tela picks its view from whether
        // Info or Dobra is active.
        foreach (var nome in new[] { "Main", "Botoes", "Dobra", "Info" })
            Cameras[nome] = Objeto(nome + "Camera", null, nome == "Main" || nome == "Botoes").AddComponent<Camera>();

        // One sprite per Tipo named after it, so a reel's principal image name reads as its
        // symbol.
        var sprites = new Dictionary<Tipo, Sprite>();
        foreach (Tipo tipo in System.Enum.GetValues(typeof(Tipo)))
            sprites[tipo] = new Sprite { name = tipo.ToString() };
        for (int k = 0; k < 9; k++)
        {
            var objeto = Objeto("Roleta " + k);
            // Integer division gives the column and the remainder the row: k = 7 gives (200,
            // -100), column 2, row 1.
            objeto.transform.localPosition = new Vector3(k / 3 * 100, -(k % 3) * 100);
            var roleta = Roletas[k] = objeto.AddComponent<RoletaBehaviourScript>();
            foreach (var imagem in new[] { "cima", "principal", "baixo", "planoDeFundo" })
                Engine.SetField(roleta, imagem, Objeto(imagem, objeto.transform).AddComponent<Image>());
            var pecas = new List<Peca>();
            // Each reel gets the same pieces in the same order: every Tipo but NULO, with its
            // family from FamiliaDe.
            foreach (var tipo in sprites.Keys.Where(t => t != Tipo.NULO))
                pecas.Add(new Peca(sprites[tipo], tipo, FamiliaDe(tipo)));
            Engine.SetField(roleta, "ListaDePecas", pecas);
        }

        Maquina = Objeto("Maquina").AddComponent<MaquinaBehaviourScript>();
        Maquina._listaDeRoletas = Roletas;

        var linhas = Objeto("Linhas").AddComponent<LinhasBehaviourScript>();
        // Each line object is named after (Posicoes)i, so an index of Linhas, ApostasPorLinha and
        // the bets all mean the same line.
        for (int i = 0; i < 8; i++)
            Linhas[i] = Objeto(((Posicoes)i).ToString(), linhas.transform, false);
        Engine.SetField(linhas, "linhas", Linhas);

        destaques = Objeto("Destaques");
        destaques.AddComponent<RectTransform>();
        var prefab = Objeto("Destaque");
        prefab.AddComponent<Image>().sprite = new Sprite { name = "destaque" };
        // The highlight prefab carries an Image, which is what the script receives and what Tela
        // counts.
        Engine.SetField(destaques.AddComponent<SeteDestaquesBehaviourScript>(), "prefabDestaque", Engine.AsPrefab(prefab).GetComponent<Image>());

        var alternador = Objeto("Alternador").AddComponent<AlternadorDeMarcacaoBehaviourScript>();
        alternador.LinhasContainer = linhas.gameObject;
        alternador.SlotDestaqueContainer = destaques;

        var dobra = Objeto("Dobra").AddComponent<DobraBehaviourScript>();
        var baralho = new List<Carta>();
        // Four suits times values 2 to 14 make 52 cards; the sprite name is rank then suit, so
        // valor 10 picks "T" and suit 'C' gives "TC".
        foreach (var naipe in "COEP")
            for (int valor = 2; valor <= 14; valor++)
                baralho.Add(new Carta { Valor = valor, Sprite = new Sprite { name = "23456789TJQKA"[valor - 2] + naipe.ToString() } });
        Engine.SetField(dobra, "_baralho", baralho.ToArray());
        for (int i = 0; i < 5; i++)
        {
            Topo[i] = Carta("Topo " + i, dobra.transform);
            Baixo[i] = Carta("Baixo " + i, dobra.transform);
        }
        Engine.SetField(dobra, "top", Topo);
        Engine.SetField(dobra, "bot", Baixo);
        Engine.SetField(dobra, "dobraInformationText", Texto("dobraInformation", dobra.transform));
        // The double-up purse text is kept so Tela can print it while the Dobra camera is active.
        Engine.SetField(dobra, "bolsaText", bolsaDobra = Texto("bolsaDobra", dobra.transform));

        var informacao = Objeto("Informacao").AddComponent<InformacaoBehaviourScript>();
        // Pages are named "Pagina 1" to "Pagina 3", the names Tela prints for the active ones.
        for (int i = 0; i < 3; i++)
            Paginas[i] = Objeto("Pagina " + (i + 1), informacao.transform, false);
        // The dog object starts inactive; its child Corpo holds the sprite, and the parent holds
        // the animator handed to Informacao.
        var cachorro = Objeto("Cachorro", null, false);
        Cachorro = Objeto("Corpo", cachorro.transform).AddComponent<SpriteRenderer>();
        Cachorro.sprite = new Sprite { name = "cachorro" };
        cachorro.AddComponent<ReSkinAnimation>().spriteSheetName = "Dourado";
        Engine.SetField(informacao, "etapas", Paginas);
        Engine.SetField(informacao, "intervalo", 2);
        Engine.SetField(informacao, "DogAnimatorInfo", cachorro.AddComponent<Animator>());

        for (int i = 0; i < 8; i++)
        {
            Botoes[i] = Objeto("Botao " + (i + 1)).AddComponent<Button>();
            // Each button gets a child Text because Tela reads every button's label; only button 8
            // starts with "-1".
            Texto("label", Botoes[i].transform, i == 7 ? "-1" : "");
        }

        var inGame = Objeto("InGame").AddComponent<InGameBehaviourScript>();
        // These texts have no parent, so Texto also records them in Textos for Tela.
        foreach (var nome in new[] { "aposta", "bolsa", "moedasDoJogador", "jogadasGratis", "ultimaJogada", "quantidadeDeJogadas", "mensagemPrincipal", "mensagemSecundaria", "bonus888", "bonusFrutas", "vezesBonusFrutas", "bonusMensagem" })
            Engine.SetField(inGame, nome, Texto(nome));
        foreach (var nome in new[] { "coluna1", "coluna2", "coluna3", "diamante", "bar_verde", "bar_azul", "bar_vermelho" })
            Engine.SetField(inGame, nome, Objeto(nome).AddComponent<Image>());
        Engine.SetField(inGame, "padrao", new Sprite { name = "padrao" });
        Engine.SetField(inGame, "parado", new Sprite { name = "parado" });
        // The seven names go to Botoes[0] to Botoes[6]; button 8 is not given to InGame.
        var nomesDosBotoes = new[] { "play", "stopAll", "stop1", "stop2", "stop3", "start", "plus" };
        for (int i = 0; i < nomesDosBotoes.Length; i++)
            Engine.SetField(inGame, nomesDosBotoes[i], Botoes[i]);
        // Bet labels sit under Apostas, so they stay out of Textos; Tela appends ApostasPorLinha
        // itself.
        var apostas = Objeto("Apostas").transform;
        for (int i = 0; i < 8; i++)
            ApostasPorLinha[i] = Texto("aposta " + (Posicoes)i, apostas);
        Engine.SetField(inGame, "apostas", ApostasPorLinha);

        var controle = Objeto("GameController").AddComponent<GameControllerBehaviourScript>();
        // The camera key plus "Camera" gives the field name, for example "MainCamera".
        foreach (var camera in Cameras)
            Engine.SetField(controle, camera.Key + "Camera", camera.Value);
        Engine.SetField(controle, "informacaoContainer", informacao.gameObject);
        // All eight buttons go to the controller as botao1 to botao8.
        for (int i = 0; i < 8; i++)
            Engine.SetField(controle, "botao" + (i + 1), Botoes[i]);
    }

    /// <summary>
    /// A null parent leaves the object at the root; ativo false creates it inactive.
    /// </summary>
    static GameObject Objeto(string nome, Transform pai = null, bool ativo = true)
    {
        var objeto = new GameObject(nome);
        objeto.transform.SetParent(pai);
        objeto.SetActive(ativo);
        return objeto;
    }

    /// <summary>
    /// Only a parentless text is added to Textos, and any earlier entry under the same name is
    /// replaced.
    /// </summary>
    Text Texto(string nome, Transform pai = null, string texto = "")
    {
        var label = Objeto(nome, pai).AddComponent<Text>();
        label.text = texto;
        if (pai == null)
            Textos[nome] = label;
        return label;
    }

    /// <summary>
    /// A card is an Image face, a child indicador Text and an inactive seletor; CartaNaTela reads
    /// the face sprite and the first child Text.
    /// </summary>
    CartaBehaviourScript Carta(string nome, Transform pai)
    {
        var objeto = Objeto(nome, pai);
        objeto.AddComponent<Image>();
        var carta = objeto.AddComponent<CartaBehaviourScript>();
        Engine.SetField(carta, "_indicador", Objeto("indicador", objeto.transform).AddComponent<Text>());
        Engine.SetField(carta, "_seletor", Objeto("seletor", objeto.transform, false));
        return carta;
    }

    /// <summary>
    /// The default case gives FRUTA to LARANJA, MELANCIA, GRAPEFRUITE and AZEITONA; NULO would land
    /// there too, but it is left out of the piece lists.
    /// </summary>
    static Familia FamiliaDe(Tipo tipo)
    {
        switch (tipo)
        {
            case Tipo.SETE:
            case Tipo.TRIPLO_SETE: return Familia.SETE;
            case Tipo.OITO: return Familia.OITO;
            case Tipo.BARRA_VERDE:
            case Tipo.BARRA_AZUL:
            case Tipo.BARRA_VERMELHO: return Familia.BARRA;
            case Tipo.JOIA: return Familia.JOIA;
            case Tipo.SINO: return Familia.SINO;
            default: return Familia.FRUTA;
        }
    }

    /// <summary>What the screen shows, read from the scene's own objects.</summary>
    public string Tela()
    {
        var tela = new StringBuilder();
        tela.AppendLine("cameras: " + string.Join(", ", Cameras.Where(c => c.Value.gameObject.activeSelf).Select(c => c.Key)));
        // The Info view comes first, then Dobra; with neither active the reel grid is printed.
        if (Cameras["Info"].gameObject.activeSelf)
        {
            tela.AppendLine("info: " + string.Join(", ", Paginas.Where(p => p.activeSelf).Select(p => p.name)));
        }
        else if (Cameras["Dobra"].gameObject.activeSelf)
        {
            tela.AppendLine("cartas:  " + string.Join(" ", Topo.Select(CartaNaTela)));
            tela.AppendLine("         " + string.Join(" ", Baixo.Select(CartaNaTela)));
            tela.AppendLine("bolsa: " + bolsaDobra.text);
        }
        else
        {
            for (int linha = 0; linha < 3; linha++)
                tela.AppendLine("  " + string.Join(" | ", Enumerable.Range(0, 3).Select(coluna => RoletaNaTela(Roletas[coluna * 3 + linha]))));
        }
        // Only texts that are active in the hierarchy and not empty are printed, with line breaks
        // flattened to spaces.
        foreach (var texto in Textos.Values.Concat(ApostasPorLinha))
            if (texto.gameObject.activeInHierarchy && texto.text != "")
                tela.AppendLine(texto.name + ": " + texto.text.Replace("\n", " "));
        // Each button shows its number, its label text and "(off)" when it is not interactable.
        tela.AppendLine(string.Join("  ", Botoes.Select((b, i) => "[" + (i + 1) + " " + b.GetComponentInChildren<Text>().text + (b.interactable ? "" : " (off)") + "]")));
        var linhas = Linhas.Where(l => l.activeInHierarchy).Select(l => l.name);
        if (linhas.Any())
            tela.AppendLine("linhas: " + string.Join(", ", linhas));
        // Counts every Image under destaques; at zero the line is left out.
        int setes = destaques.transform.GetComponentsInChildren<Image>().Length;
        if (setes > 0)
            tela.AppendLine("setes em destaque: " + setes);
        if (som.isPlaying)
            tela.AppendLine("som: " + som.clip.name);
        return tela.ToString();
    }

    static string RoletaNaTela(RoletaBehaviourScript roleta)
    {
        // First throws if no child Image is named "principal"; each reel built here has one. A
        // missing sprite gives an empty name.
        var nome = roleta.GetComponentsInChildren<Image>().First(i => i.name == "principal").sprite?.name;
        var animacao = roleta.GetComponent<Animator>().state;
        // The Idle and ParadaAnimation states are left out, any other state is shown in
        // parentheses, and padding to 12 keeps the three columns aligned.
        return (nome + (animacao != null && animacao != "Idle" && animacao != "ParadaAnimation" ? " (" + animacao + ")" : "")).PadRight(12);
    }

    static string CartaNaTela(CartaBehaviourScript carta)
    {
        var imagem = carta.GetComponent<Image>().sprite;
        var indicador = carta.GetComponentInChildren<Text>().text;
        // "carta_virada" in the face name is shortened to "##", a missing face prints "--" and a
        // non-empty indicator is added in parentheses.
        return (imagem ? imagem.name.Replace("carta_virada", "##") : "--") + (indicador != "" ? "(" + indicador + ")" : "");
    }
}
