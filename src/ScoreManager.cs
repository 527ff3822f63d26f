using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's score, the coins bet, kept in PlayerPrefs; the level that follows from it; and
/// the level that unlocks each game. One instance, kept across scenes.
/// </summary>
public class ScoreManager : MonoBehaviour {

    const string SCORE_KEY = "score";

    [SerializeField] private int pointsPerLevel = 100;
    [SerializeField] private List<GameLevel> gameLevels = new List<GameLevel>();

    public static ScoreManager Instance { get; private set; }

    int Level {
        // Level 1 at a score of 0.
        get { return 1 + PlayerPrefs.GetInt(SCORE_KEY, 0) / pointsPerLevel; }
    }

    void Awake() {
        if (Instance != null) {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void AddScore(int score) {
        PlayerPrefs.SetInt(SCORE_KEY, PlayerPrefs.GetInt(SCORE_KEY, 0) + score);
    }

    /// <summary>
    /// A game that is not listed is open from level 1.
    /// </summary>
    public int GetLevelToUnlockGame(string gameName) {
        var game = gameLevels.Find(g => g.name == gameName);
        return game == null ? 1 : game.level;
    }

    public bool IsGameUnlocked(string gameName) {
        return Level >= GetLevelToUnlockGame(gameName);
    }

    [System.Serializable]
    public class GameLevel {
        public string name;
        public int level;
    }
}
