/*
 * Shows a list of games and places a padlock, labelled with the required level, on each game that
 * ScoreManager reports as locked. Clicking a game either loads its scene or shows a fading locked
 * message beside its padlock, offset to the left or right. Each game's root must contain a
 * PadlockPosition child.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIGameList : MonoBehaviour {

    [SerializeField] private UIGameLockedMessage uiGameLockedMessage;
    [SerializeField] private float messageOffset;
    [SerializeField] private GameObject uiPadlockPrefab;
    [SerializeField] private List<Game> games;

    void Start() {
        foreach (var game in games) {
            if (!ScoreManager.Instance.IsGameUnlocked(game.name)) {
                InsertPadlock(game);
            }
        }
    }

    void InsertPadlock(Game game) {
        var uiPadlock = InstantiatePadlock(game);
        var levelText = uiPadlock.transform.Find("LevelText").GetComponent<Text>();
        // The label reads L plus the level, for example L5, so the prefab must contain a LevelText
        // child with a Text component.
        levelText.text = "L" + ScoreManager.Instance.GetLevelToUnlockGame(game.name).ToString();
    }

    GameObject InstantiatePadlock(Game game) {
        var parent = game.root.Find("PadlockPosition");
        var go = Instantiate(uiPadlockPrefab);
        go.transform.SetParent(parent);
        // Reset after parenting so the padlock sits exactly on PadlockPosition.
        go.transform.localPosition = Vector3.zero;
        return go;
    }

    public void GameClicked(string gameName) {
        var game = games.Find(g => g.name.Equals(gameName));
        if (game == null) { return; }
        if (!ScoreManager.Instance.IsGameUnlocked(gameName)) {
            int level = ScoreManager.Instance.GetLevelToUnlockGame(gameName);
            Vector3 messagePosition = game.root.Find("PadlockPosition").transform.position;
            // With an offset of 20 and messageAtRight set, x moves 20 to the right; otherwise it
            // moves 20 to the left.
            messagePosition.x += game.messageAtRight ? this.messageOffset : -this.messageOffset;
            uiGameLockedMessage.Show(level, messagePosition, game.messageAtRight);
        } else {
            SceneManager.LoadScene(game.sceneName);
        }
    }

    [System.Serializable]
    public class Game {
        public string name;
        public Transform root;
        public string sceneName;
        public bool messageAtRight = false; 
    }

}
