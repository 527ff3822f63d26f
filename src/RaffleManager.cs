/*
 * Chooses the drawn numbers for each round of a card-and-pattern game so that the ratio of total
 * gain to total spent stays near target caps. A subclass builds levels of prizes, routines and
 * extra-opener prizes in Configure. SetCards then supplies the cards. StartRaffle takes the
 * round's level from the current routine, plants prizes and extra-opener setups, fills with
 * neutral numbers and pads with zeros. RaffleExtra then picks each further number one at a time.
 * Every draw goes through InsertNumber and RemoveNumber, which move numbers between
 * availableNumbers and raffledNumbers and mark the cached InstantTotalGain stale, so any attempt
 * can be undone when the gain rate would pass a cap. Spending and gain persist in Statistics
 * through PlayerPrefs, and spending since the last top-level prize lowers the shared low and high
 * caps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Keeps all per-round state in one instance, so rounds on the same instance must run one after
/// another; the nested types describe the prizes, levels, routines and rate caps that the outer
/// methods consult.
/// </summary>
public abstract class RaffleManager {
    /// <summary>
    /// Fixed value of StaticMaxRate and the value the low cap resets to before any reduction.
    /// </summary>
    private const float MAX_RATE = 0.75f;
    /// <summary>
    /// HighMaxRate reads the low cap plus this, so with the low cap at 0.75 it is 0.77.
    /// </summary>
    private const float HIGH_MAX_RATE_OFFSET = 0.02f;
    /// <summary>
    /// Each full 20000 spent since the last top-level prize takes 0.01 off the low cap; see
    /// UpdateLowMaxRate.
    /// </summary>
    private const float SPENT_STEP_REDUCTION = 20000;
    /// <summary>
    /// Number of rounds per routine that get an extra-opener prize set up, counted down by
    /// HandleExtraOpenerPrizes.
    /// </summary>
    private const int MIN_EXTRAS_BY_ROUTINE = 5;

    /// <summary>
    /// Order matters: statistics load before ConfigureMaxRates because the low cap depends on saved
    /// spending, the caps exist before Configure so levels can reference them, and UpdatePrizes
    /// runs last to gather the prizes Configure put on levels. Configure runs inside the base
    /// constructor, before any subclass constructor body.
    /// </summary>
    public RaffleManager() {
        prizes = new List<Prize>();
        extraOpenerPrizes = new List<Prize>();

        levels = new List<Level>();
        gameNumbers = new List<int>();
        raffledNumbers = new List<int>();
        cards = new List<List<int>>();
        routines = new List<Routine>();

        // The first StartRaffle increments this to 0, which HandleRoutine and CurrentRoutine use
        // as the game index.
        gameCount = -1;

        statistics = new Statistics();
        statistics.Load();

        ConfigureMaxRates();
        Configure();
        UpdatePrizes();
    }

    /// <summary>
    /// Flat list of every prize from every level, rebuilt by UpdatePrizes; the draw logic scans it
    /// for each card.
    /// </summary>
    private List<Prize> prizes;
    /// <summary>
    /// Prizes that count as set up for an extra draw when one number short on a card; filled by
    /// AddExtraOpenerPrize.
    /// </summary>
    private List<Prize> extraOpenerPrizes;

    /// <summary>
    /// Kept sorted by Index ascending by UpdateLevelOrder.
    /// </summary>
    private List<Level> levels;
    private List<Routine> routines;

    /// <summary>
    /// Distinct numbers across all cards in first-seen order; the pool each round copies into
    /// availableNumbers.
    /// </summary>
    private List<int> gameNumbers;
    /// <summary>
    /// This round's draw order; StartRaffle returns this same list object, so later RaffleExtra and
    /// GetAllRaffledNumbers calls change what a caller holds.
    /// </summary>
    protected List<int> raffledNumbers;
    /// <summary>
    /// Numbers of gameNumbers not yet drawn; null until the first StartRaffle, and InsertNumber and
    /// RemoveNumber keep a number in only one of this and raffledNumbers.
    /// </summary>
    private List<int> availableNumbers;
    /// <summary>
    /// The caller's list from SetCards, held by reference; StartRaffle shuffles it in place.
    /// </summary>
    private List<List<int>> cards;

    protected Statistics statistics;

    /// <summary>
    /// Three caps: static stays at MAX_RATE, low falls with spending, high follows low at an
    /// offset. Levels hold these same objects, so a change to the low cap is seen by every level
    /// that uses it at once.
    /// </summary>
    private MaxRate staticMaxRate;
    private MaxRate lowMaxRate;
    private MaxRate highMaxRate;

    /// <summary>
    /// Per-prize reward factor, set by StartRaffle as bid divided by card count with integer
    /// division, e.g. 100 over 3 cards gives 33.
    /// </summary>
    public int RewardMultiplier { get; set; }
    /// <summary>
    /// Draw count StartRaffle aims for; prizes that would push past it are undone and neutral
    /// numbers fill up to it.
    /// </summary>
    protected int StartNumbersAmount { get; set; }

    private int gameCount;
    private int totalNumbers;
    /// <summary>
    /// Count of distinct card numbers, set by SetCards; StartRaffle pads to it with zeros and
    /// GetAllRaffledNumbers fills to it.
    /// </summary>
    protected virtual int TotalNumbers {
        get => totalNumbers;
        set => totalNumbers = value;
    }

    protected MaxRate StaticMaxRate => staticMaxRate;
    protected MaxRate LowMaxRate => lowMaxRate;
    protected MaxRate HighMaxRate => highMaxRate;

    /// <summary>
    /// Loosest cap in force. With the low cap at 0.75 the high cap is 0.77 and this is 0.77; once
    /// low drops to 0.73 or below, high is about 0.75 or less and the static 0.75 wins.
    /// </summary>
    private float MaxRateValue {
        get {
            return Mathf.Max(StaticMaxRate.Value, LowMaxRate.Value, HighMaxRate.Value);
        }
    }

    /// <summary>
    /// Level with the highest Index; throws when no level exists.
    /// </summary>
    private Level MaxLevel {
        get {
            return levels.OrderByDescending(level => level.Index).First();
        }
    }

    /// <summary>
    /// Routine in play and where it began; null until the first round.
    /// </summary>
    private CurrentRoutine currentRoutine;
    /// <summary>
    /// Fetched anew for each round; the default Level.CreateCurrentLevel makes a fresh object, so
    /// its prize count starts at zero.
    /// </summary>
    protected CurrentLevel currentLevel;

    /// <summary>
    /// Ratio of gain, including prizes already showing this round, to total spent, e.g. gain 600
    /// over spent 1000 gives 0.6. Returns 1 before anything is spent so the ratio stays defined.
    /// </summary>
    public float InstantGainRate {
        get {
            if (statistics.TotalSpent == 0) {
                return 1;
            }

            return (float)InstantTotalGain / statistics.TotalSpent;
        }
    }

    /// <summary>
    /// Set by InsertNumber and RemoveNumber; when true the next read of InstantTotalGain
    /// recomputes.
    /// </summary>
    private bool needToUpdateInstantTotalGain;
    private int instantTotalGain;
    /// <summary>
    /// Lazily sums the rewards of prizes complete on the cards now, each times RewardMultiplier,
    /// plus saved TotalGain. Inner prizes are dropped so a larger pattern is not paid alongside the
    /// smaller patterns inside it.
    /// </summary>
    public int InstantTotalGain {
        get {
            if (needToUpdateInstantTotalGain) {
                instantTotalGain = 0;
                var prizes = GetRaffledPrizes(true);
                foreach (var prizeInCard in prizes) {
                    instantTotalGain += prizeInCard.Prize.GetReward(RewardMultiplier);
                }
                instantTotalGain += statistics.TotalGain;
                needToUpdateInstantTotalGain = false;
            }
            return instantTotalGain;
        }
    }

    public int TotalSpent => statistics.TotalSpent;

    /// <summary>
    /// Subclasses build levels, prizes, routines and extra-opener prizes here; it runs from the
    /// base constructor.
    /// </summary>
    protected abstract void Configure();

    /// <summary>
    /// Rebuilds the flat prize list from the levels. Call it again after changing level prizes
    /// outside Configure, since the list and the inner-prize links are not refreshed otherwise.
    /// </summary>
    protected virtual void UpdatePrizes() {
        prizes.Clear();

        foreach (var level in levels) {
            prizes.AddRange(level.Prizes);
        }

        UpdateInnerPrizes();
    }

    /// <summary>
    /// Links each prize to every other prize whose pattern positions all lie within its own, e.g.
    /// positions 0,1,2,3 contain 1,2. Patterns are card positions, so the link holds on every card.
    /// Two prizes with equal patterns become inner prizes of each other.
    /// </summary>
    private void UpdateInnerPrizes() {
        foreach (var prize in prizes) {
            prize.ClearInnerPrizes();
            if (prize.Pattern == null) continue;
            var pattern = prize.Pattern.ToList();
            foreach (var anotherPrize in prizes) {
                if (anotherPrize == prize) continue;
                if (anotherPrize.Pattern == null) continue;
                var anotherPattern = anotherPrize.Pattern.ToList();
                var isInnerPrize = anotherPattern.TrueForAll(n => pattern.Contains(n));
                if (isInnerPrize) {
                    prize.AddInnerPrize(anotherPrize);
                }
            }
        }
    }

    /// <summary>
    /// Creates the three cap objects once; levels keep references to them, so they must exist
    /// before Configure and are never replaced afterwards.
    /// </summary>
    private void ConfigureMaxRates() {
        staticMaxRate = new MaxRate { Value = MAX_RATE };

        lowMaxRate = new MaxRate();
        // The high cap reads the low cap on every access, so it needs no update of its own.
        highMaxRate = new RelativeMaxRate { RelativeTo = lowMaxRate, Offset = HIGH_MAX_RATE_OFFSET };

        UpdateLowMaxRate();
    }

    /// <summary>
    /// Registers a level and re-sorts whenever its Index later changes, keeping levels ordered.
    /// </summary>
    protected void AddLevel(Level level) {
        levels.Add(level);
        level.OnIndexUpdate += index => UpdateLevelOrder();
        UpdateLevelOrder();
    }

    /// <summary>
    /// Replaces the list with a sorted copy rather than sorting in place.
    /// </summary>
    private void UpdateLevelOrder() {
        levels = levels.OrderBy(level => level.Index).ToList();
    }

    /// <summary>
    /// Adds a stock set of 3, 4 or 5 levels with routines and returns them so the caller can add
    /// prizes; any other count throws. In each stock set the top level never appears in a routine,
    /// so StartRaffle never plants its prizes, while RaffleExtra prefers them when one is a number
    /// short.
    /// </summary>
    protected List<Level> BuildAndAddLevels(int amount) {
        switch (amount) {
            case 3:
                return AddDefaultThreeLevels();
            case 4:
                return AddDefaultFourLevels();
            case 5:
                return AddDefaultFiveLevels();
            default:
                throw new Exception("Not implemented");
        }
    }

    /// <summary>
    /// Level 1 gives a prize often but at most once a game and has no cap, level 2 uses the low
    /// cap, and level 3 offers a prize on every try under the static cap. Each of the three
    /// routines spans ten games: six at level 1 and four at level 2.
    /// </summary>
    private List<Level> AddDefaultThreeLevels() {
        var list = new List<Level>();

        var l1 = new Level {
            Index = 1,
            PrizeProbability = 0.67f,
            PrizeLimitSingleGame = 1
        };
        list.Add(l1);
        AddLevel(l1);

        // No PrizeLimitSingleGame, so the default Int32.MaxValue applies and every card may get a
        // prize.
        var l2 = new Level {
            Index = 2,
            PrizeProbability = 0.5f,
            MaxRate = LowMaxRate
        };
        list.Add(l2);
        AddLevel(l2);

        var l3 = new Level {
            Index = 3,
            PrizeProbability = 1,
            MaxRate = StaticMaxRate
        };
        list.Add(l3);
        AddLevel(l3);

        AddRoutine(
            new Routine()
            .AddLevel(l1)
            .AddLevel(l2)
            .AddLevel(l2)
            .AddLevel(l1)
            .AddLevel(l1)
            .AddLevel(l2)
            .AddLevel(l1)
            .AddLevel(l2)
            .AddLevel(l1)
            .AddLevel(l1)
        );
        AddRoutine(
            new Routine()
            .AddLevel(l2)
            .AddLevel(l1)
            .AddLevel(l1)
            .AddLevel(l2)
            .AddLevel(l2)
            .AddLevel(l1)
            .AddLevel(l1)
            .AddLevel(l2)
            .AddLevel(l1)
            .AddLevel(l1)
        );
        AddRoutine(
            new Routine()
            .AddLevel(l1)
            .AddLevel(l2)
            .AddLevel(l1)
            .AddLevel(l2)
            .AddLevel(l1)
            .AddLevel(l2)
            .AddLevel(l1)
            .AddLevel(l1)
            .AddLevel(l2)
            .AddLevel(l1)
        );

        return list;
    }

    /// <summary>
    /// Like the three-level set, but levels 2 and 3 share the low cap and level 4 uses the static
    /// cap at probability 0.5. Each routine has five level-1 games, three level-2 games and two
    /// level-3 games.
    /// </summary>
    private List<Level> AddDefaultFourLevels() {
        var list = new List<Level>();

        var l1 = new Level {
            Index = 1,
            PrizeProbability = 0.67f,
            PrizeLimitSingleGame = 1
        };
        list.Add(l1);
        AddLevel(l1);

        var l2 = new Level {
            Index = 2,
            PrizeProbability = 0.5f,
            MaxRate = LowMaxRate
        };
        list.Add(l2);
        AddLevel(l2);

        var l3 = new Level {
            Index = 3,
            PrizeProbability = 0.5f,
            MaxRate = LowMaxRate
        };
        list.Add(l3);
        AddLevel(l3);

        var l4 = new Level {
            Index = 4,
            PrizeProbability = 0.5f,
            MaxRate = StaticMaxRate
        };
        list.Add(l4);
        AddLevel(l4);

        AddRoutine(
            new Routine()
            .AddLevel(l1)
            .AddLevel(l2)
            .AddLevel(l1)
            .AddLevel(l2)
            .AddLevel(l1)
            .AddLevel(l2)
            .AddLevel(l1)
            .AddLevel(l3)
            .AddLevel(l1)
            .AddLevel(l3)
        );
        AddRoutine(
            new Routine()
            .AddLevel(l1)
            .AddLevel(l3)
            .AddLevel(l2)
            .AddLevel(l1)
            .AddLevel(l3)
            .AddLevel(l2)
            .AddLevel(l1)
            .AddLevel(l1)
            .AddLevel(l2)
            .AddLevel(l1)
        );
        AddRoutine(
            new Routine()
            .AddLevel(l2)
            .AddLevel(l1)
            .AddLevel(l3)
            .AddLevel(l1)
            .AddLevel(l2)
            .AddLevel(l1)
            .AddLevel(l3)
            .AddLevel(l2)
            .AddLevel(l1)
            .AddLevel(l1)
        );

        return list;
    }

    /// <summary>
    /// Adds a fifth level: level 4 takes the high cap and level 5 the static cap. Each routine has
    /// three games each of levels 1 to 3 and one of level 4.
    /// </summary>
    private List<Level> AddDefaultFiveLevels() {
        var list = new List<Level>();

        var l1 = new Level {
            Index = 1,
            PrizeProbability = 0.67f,
            PrizeLimitSingleGame = 1
        };
        list.Add(l1);
        AddLevel(l1);

        var l2 = new Level {
            Index = 2,
            PrizeProbability = 0.5f,
            MaxRate = LowMaxRate
        };
        list.Add(l2);
        AddLevel(l2);

        var l3 = new Level {
            Index = 3,
            PrizeProbability = 0.5f,
            MaxRate = LowMaxRate
        };
        list.Add(l3);
        AddLevel(l3);

        var l4 = new Level {
            Index = 4,
            PrizeProbability = 0.5f,
            MaxRate = HighMaxRate
        };
        list.Add(l4);
        AddLevel(l4);

        var l5 = new Level {
            Index = 5,
            PrizeProbability = 1,
            MaxRate = StaticMaxRate
        };
        list.Add(l5);
        AddLevel(l5);

        AddRoutine(
            new Routine()
            .AddLevel(l1)
            .AddLevel(l2)
            .AddLevel(l1)
            .AddLevel(l3)
            .AddLevel(l1)
            .AddLevel(l4)
            .AddLevel(l2)
            .AddLevel(l3)
            .AddLevel(l2)
            .AddLevel(l3)
        );
        AddRoutine(
            new Routine()
            .AddLevel(l3)
            .AddLevel(l1)
            .AddLevel(l3)
            .AddLevel(l2)
            .AddLevel(l1)
            .AddLevel(l2)
            .AddLevel(l3)
            .AddLevel(l4)
            .AddLevel(l1)
            .AddLevel(l2)
        );
        AddRoutine(
            new Routine()
            .AddLevel(l2)
            .AddLevel(l1)
            .AddLevel(l4)
            .AddLevel(l3)
            .AddLevel(l1)
            .AddLevel(l3)
            .AddLevel(l2)
            .AddLevel(l3)
            .AddLevel(l2)
            .AddLevel(l1)
        );

        return list;
    }

    /// <summary>
    /// Union of the prizes' pattern positions with first occurrence kept, e.g. [0,1,2] and [2,3]
    /// give [0,1,2,3]; a prize with a null Pattern throws in the foreach.
    /// </summary>
    protected int[] JoinPatterns(params Prize[] prizes) {
        var patterns = new List<int>();

        foreach (var prize in prizes) {
            foreach (var n in prize.Pattern) {
                if (!patterns.Contains(n)) {
                    patterns.Add(n);
                }
            }
        }

        return patterns.ToArray();
    }

    /// <summary>
    /// Same union for raw position arrays.
    /// </summary>
    protected int[] JoinPatterns(params int[][] patterns) {
        var list = new List<int>();

        foreach (var pattern in patterns) {
            foreach (var n in pattern) {
                if (!list.Contains(n)) {
                    list.Add(n);
                }
            }
        }

        return list.ToArray();
    }

    /// <summary>
    /// Returns null when no level has that Index.
    /// </summary>
    protected Level GetLevel(int index) {
        return levels.Find(level => level.Index == index);
    }

    protected void AddExtraOpenerPrize(Prize prize) {
        extraOpenerPrizes.Add(prize);
    }

    /// <summary>
    /// StartRaffle picks among these at random, so at least one routine must exist by then.
    /// </summary>
    protected void AddRoutine(Routine routine) {
        routines.Add(routine);
    }

    /// <summary>
    /// Lets a subclass replace the stock routines added by BuildAndAddLevels.
    /// </summary>
    protected void ClearRoutines() {
        routines.Clear();
    }

    /// <summary>
    /// Lowers the low cap by 0.01 per full step of spending since the last top-level prize, e.g.
    /// 45000 gives floor(2.25) = 2 steps, so 0.75 - 0.02 = 0.73. Below 20000 it returns to 0.75. No
    /// lower bound is applied; at 1500000 the cap reaches 0.
    /// </summary>
    private void UpdateLowMaxRate() {
        if (statistics.SpentSinceLastMaxLevelPrize < SPENT_STEP_REDUCTION) {
            lowMaxRate.Value = MAX_RATE;
        } else {
            float reduction = Mathf.FloorToInt(statistics.SpentSinceLastMaxLevelPrize / SPENT_STEP_REDUCTION) * 0.01f;
            lowMaxRate.Value = MAX_RATE - reduction;
        }
    }

    /// <summary>
    /// Collects the distinct numbers of the cards, e.g. cards [1,2,3] and [3,4] give gameNumbers
    /// 1,2,3,4 and TotalNumbers 4. Must run before StartRaffle, which draws only from these
    /// numbers.
    /// </summary>
    public void SetCards(List<List<int>> cards) {
        TotalNumbers = 0;
        this.cards = cards;
        gameNumbers.Clear();
        foreach (var cardNumbers in cards) {
            foreach (var number in cardNumbers) {
                if (gameNumbers.Contains(number)) continue;
                gameNumbers.Add(number);
                TotalNumbers += 1;
            }
        }
    }

    /// <summary>
    /// Builds one round's draw. The bid counts as spent before any prize is placed, so rate checks
    /// already include it. Prizes and extra-opener setups go in first and neutral numbers fill up
    /// to StartNumbersAmount. The draw is then shuffled so planted numbers do not appear in
    /// insertion order. Zeros pad to TotalNumbers last, so they stay at the end.
    /// </summary>
    public virtual List<int> StartRaffle(int bid, int cardsAmount) {
        if (ScoreManager.Instance) {
            ScoreManager.Instance.AddScore(bid);
        }
        ++gameCount;
        // Integer division, so a cardsAmount of 0 throws DivideByZeroException.
        RewardMultiplier = bid / cardsAmount;
        raffledNumbers.Clear();
        availableNumbers = new List<int>(gameNumbers);
        // The new round has nothing drawn yet, so the cached gain is just the saved total.
        needToUpdateInstantTotalGain = false;
        instantTotalGain = statistics.TotalGain;
        AddSpent(bid);
        // Shuffling cards changes which card gets the first chance at a prize, which matters when
        // a level allows one prize per game.
        Shuffle(cards);
        HandleRoutine();
        HandlePrizes();
        HandleExtraOpenerPrizes();
        CompleteStartNumbersWithNeutral();
        ShuffleRaffledNumbers();
        CompleteWithZeros();
        return raffledNumbers;
    }

    /// <summary>
    /// Picks one more number after the initial draw. If the rate is already at or above the loosest
    /// cap, it returns a neutral number. Otherwise it tries prizes one number short, top-level ones
    /// first, and keeps the first whose completion leaves the rate within the cap of the levels it
    /// completes. E.g. spent 1000 and gain 700 give 0.70, under 0.77, so a prize is tried; if gain
    /// rises to 800, 0.80 exceeds a low cap of 0.75 and the number is taken back.
    /// </summary>
    public int RaffleExtra(int bid) {
        if (ScoreManager.Instance) {
            ScoreManager.Instance.AddScore(bid);
        }
        AddSpent(bid);
        if (InstantGainRate >= MaxRateValue) {
            return InsertNeutralNumber();
        }
        int raffled;
        var lusciousPrizes = GetLusciousPrizes();
        var oldPrizes = GetRaffledPrizes(true);
        // Drops candidates whose prize is already won on any card, not only on the same card.
        lusciousPrizes.RemoveAll(lp => oldPrizes.Find(op => op.Prize == lp.Prize) != null);
        while (lusciousPrizes.Count > 0) {
            var lp = lusciousPrizes.Find(candidate => MaxLevel.ContainsPrize(candidate.Prize));
            var hasMaxLevelPrize = lp != null;
            if (!hasMaxLevelPrize) {
                lp = GetRandom(lusciousPrizes);
            }
            lusciousPrizes.Remove(lp);
            // A luscious prize lacks exactly one number, so index 0 is that number.
            raffled = lp.Prize.GetRemainderNumbers(lp.Card, raffledNumbers)[0];
            InsertNumber(raffled);
            var newPrizes = GetRaffledPrizes(true);
            // Contains uses PrizeInCard.Equals, matching prize and card reference, so only the
            // prizes this number completed remain.
            newPrizes.RemoveAll(np => oldPrizes.Contains(np));
            var levelsByNewPrizes = new List<Level>();
            foreach (var np in newPrizes) {
                var level = GetLevelOfPrize(np.Prize);
                // Levels without a cap, such as stock level 1, add no limit; if only they are hit,
                // the loosest cap applies.
                if (level.MaxRate == null) continue;
                if (!levelsByNewPrizes.Contains(level)) {
                    levelsByNewPrizes.Add(level);
                }
            }
            var maxRate = levelsByNewPrizes.Count == 0 ?
                MaxRateValue :
                levelsByNewPrizes.Max(level => level.MaxRate.Value);
            // A rate equal to the cap is allowed; only a rate above it undoes the number, and the
            // loop tries the next candidate.
            if (InstantGainRate > maxRate) {
                RemoveNumber(raffled);
            } else {
                if (hasMaxLevelPrize) {
                    // Resets the spending counter; the low cap itself is recomputed only at the
                    // next AddSpent.
                    statistics.SpentSinceLastMaxLevelPrize = 0;
                }
                return raffled;
            }
        }
        return InsertNeutralNumber();
    }

    /// <summary>
    /// First level whose prize list holds this exact object, or null.
    /// </summary>
    private Level GetLevelOfPrize(Prize prize) {
        foreach (var level in levels) {
            if (level.ContainsPrize(prize)) {
                return level;
            }
        }

        return null;
    }

    /// <summary>
    /// Prize-card pairs one number from completion, with inner pairs dropped so only the largest
    /// pattern on a card is offered. A prize with no pattern has no numbers and never qualifies.
    /// </summary>
    private List<PrizeInCard> GetLusciousPrizes() {
        List<PrizeInCard> lusciousPrizes = new List<PrizeInCard>();
        foreach (var cardNumbers in cards) {
            foreach (var prize in prizes) {
                if (prize.GetRemainderNumbers(cardNumbers, raffledNumbers).Count != 1) continue;
                lusciousPrizes.Add(new PrizeInCard { Prize = prize, Card = cardNumbers });
            }
        }

        RemoveInnerPrizes(lusciousPrizes);

        return lusciousPrizes;
    }

    /// <summary>
    /// Pads with 0 up to TotalNumbers; does nothing if the list is already that long.
    /// </summary>
    private void CompleteWithZeros() {
        for (var i = raffledNumbers.Count; i < TotalNumbers; ++i) {
            raffledNumbers.Add(0);
        }
    }

    private void CompleteStartNumbersWithNeutral() {
        if (raffledNumbers.Count < StartNumbersAmount) {
            InsertNeutralNumbers(StartNumbersAmount - raffledNumbers.Count);
        }
    }

    /// <summary>
    /// Clamped to the pool size so GetRandom never gets an empty list.
    /// </summary>
    private void InsertNeutralNumbers(int max) {
        var amount = Mathf.Min(max, availableNumbers.Count);
        for (int i = 0; i < amount; ++i) {
            InsertNeutralNumber();
        }
    }

    private int InsertNeutralNumber() {
        var neutralNumber = GetNeutralNumber();
        InsertNumber(neutralNumber);
        return neutralNumber;
    }

    /// <summary>
    /// Random available number that finishes no prize on any card. Precious numbers are all still
    /// available, so equal counts mean every available number is precious, and the pick falls back
    /// to any of them. Throws when no number is available.
    /// </summary>
    private int GetNeutralNumber() {
        var copyAvailableNumbers = new List<int>(availableNumbers);
        var preciousNumbers = GetPreciousNumbers();
        if (preciousNumbers.Count < copyAvailableNumbers.Count) {
            copyAvailableNumbers.RemoveAll(n => preciousNumbers.Contains(n));
        }
        return GetRandom(copyAvailableNumbers);
    }

    /// <summary>
    /// Distinct numbers that are the last missing number of some prize on some card.
    /// </summary>
    private List<int> GetPreciousNumbers() {
        var preciousNumbers = new List<int>();
        foreach (var cardNumbers in cards) {
            foreach (var prize in prizes) {
                var remainder = prize.GetRemainderNumbers(cardNumbers, raffledNumbers);
                if (remainder.Count == 1 && !preciousNumbers.Contains(remainder[0])) {
                    preciousNumbers.Add(remainder[0]);
                }
            }
        }

        return preciousNumbers;
    }

    /// <summary>
    /// Uses one of the routine's extra-opener credits when an extra-opener prize is already one
    /// number short on some card, or when one can be set up that way.
    /// </summary>
    private void HandleExtraOpenerPrizes() {
        if (currentRoutine.ExtrasRemainder == 0) return;
        if (HasExtraEnablerPrize() || TryToInsertExtraEnablerPrize()) {
            currentRoutine.ExtrasRemainder--;
        }
    }

    /// <summary>
    /// Tries random cards and random extra-opener prizes, leaving one missing number out and
    /// drawing the rest. Drawing only adds wins, so a change in the count of won prizes means a new
    /// one completed; those numbers are then removed and a different number is left out. Returns
    /// true, numbers kept, on the first try that completes nothing. Numbers drawn before the call
    /// are never removed.
    /// </summary>
    private bool TryToInsertExtraEnablerPrize() {
        var oldPrizes = GetRaffledPrizes();
        var frozenNumbers = new List<int>(raffledNumbers);
        var cardsCopy = new List<List<int>>(cards);
        while (cardsCopy.Count > 0) {
            var cardNumbers = GetRandom(cardsCopy);
            cardsCopy.Remove(cardNumbers);
            var extraOpenerPrizesCopy = new List<Prize>(extraOpenerPrizes);
            while (extraOpenerPrizesCopy.Count > 0) {
                var prize = GetRandom(extraOpenerPrizesCopy);
                extraOpenerPrizesCopy.Remove(prize);
                var possibleNumbers = prize.GetNumbers(cardNumbers);
                possibleNumbers.RemoveAll(n => frozenNumbers.Contains(n));
                if (possibleNumbers.Count == 0) {
                    extraOpenerPrizesCopy.Remove(prize);
                    continue;
                }
                var possibleNumbersCopy = new List<int>(possibleNumbers);
                while (possibleNumbersCopy.Count > 0) {
                    var invisibleNumber = GetRandom(possibleNumbersCopy);
                    possibleNumbers.Remove(invisibleNumber);
                    foreach (int number in possibleNumbers) {
                        InsertNumber(number);
                    }
                    var newPrizes = GetRaffledPrizes();
                    if (newPrizes.Count != oldPrizes.Count) {
                        foreach (int number in possibleNumbers) {
                            RemoveNumber(number);
                        }
                        possibleNumbers.Add(invisibleNumber);
                        possibleNumbersCopy.Remove(invisibleNumber);
                        continue;
                    }
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Prize-card pairs complete with the current draw; pass true to keep only outermost patterns.
    /// </summary>
    protected List<PrizeInCard> GetRaffledPrizes(bool removeInnerPrizes = false) {
        return GetRaffledPrizes(raffledNumbers, removeInnerPrizes);
    }

    /// <summary>
    /// Every prize is checked on every card, so a prize with a null pattern, having no numbers,
    /// counts as complete on each card.
    /// </summary>
    protected List<PrizeInCard> GetRaffledPrizes(List<int> raffledNumbers, bool removeInnerPrizes = false) {
        var raffledPrizes = new List<PrizeInCard>();
        foreach (var cardNumbers in cards) {
            foreach (var prize in prizes) {
                if (!prize.CheckVictory(cardNumbers, raffledNumbers)) continue;
                raffledPrizes.Add(new PrizeInCard { Prize = prize, Card = cardNumbers });
            }
        }

        if (removeInnerPrizes) {
            RemoveInnerPrizes(raffledPrizes);
        }

        return raffledPrizes;
    }

    /// <summary>
    /// Removes every pair that is an inner prize of another pair on the same card. Removal waits
    /// until the scan ends so the list is not changed while it is enumerated. An inner prize with
    /// no matching pair adds null, which Remove then does not find.
    /// </summary>
    private void RemoveInnerPrizes(List<PrizeInCard> prizesInCards) {
        var prizesToRemove = new List<PrizeInCard>();
        foreach (var prizeInCard in prizesInCards) {
            foreach (var innerPrize in prizeInCard.Prize.InnerPrizes) {
                var innerPrizeInCard = prizesInCards.Find(
                    ip => ip.Prize == innerPrize
                    && ip.Card == prizeInCard.Card
                );
                prizesToRemove.Add(innerPrizeInCard);
            }
        }

        foreach (var prize in prizesToRemove) {
            prizesInCards.Remove(prize);
        }
    }

    /// <summary>
    /// True when any extra-opener prize lacks exactly one number on any card.
    /// </summary>
    private bool HasExtraEnablerPrize() {
        foreach (var cardNumbers in cards) {
            foreach (var prize in extraOpenerPrizes) {
                if (prize.GetRemainderNumbers(cardNumbers, raffledNumbers).Count == 1) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// A zero bid changes nothing. Spending updates the low cap at once, but Statistics is saved
    /// only by FinishGame.
    /// </summary>
    private void AddSpent(int spent) {
        if (spent == 0) return;
        statistics.TotalSpent += spent;
        statistics.SpentSinceLastMaxLevelPrize += spent;
        UpdateLowMaxRate();
    }

    /// <summary>
    /// Virtual so a subclass can order the draw differently; it runs before the zero padding.
    /// </summary>
    protected virtual void ShuffleRaffledNumbers() {
        Shuffle(raffledNumbers);
    }

    /// <summary>
    /// Swaps each position with a random position anywhere in the list, using Unity's shared random
    /// generator.
    /// </summary>
    protected void Shuffle<T>(List<T> list) {
        for (int i = 0; i < list.Count; ++i) {
            var temp = list[i];
            var randomIndex = UnityEngine.Random.Range(0, list.Count);
            list[i] = list[randomIndex];
            list[randomIndex] = temp;
        }
    }

    /// <summary>
    /// Starts a routine on the first round and whenever the current one has covered all its games,
    /// e.g. a ten-game routine begun at game 0 covers games 0 to 9 and game 10 gets a new one.
    /// </summary>
    private void HandleRoutine() {
        if (currentRoutine == null || currentRoutine.IsFinalized(gameCount)) {
            NewRoutine();
        }
    }

    /// <summary>
    /// Picks a routine at random and restores the extra-opener credits.
    /// </summary>
    private void NewRoutine() {
        currentRoutine = new CurrentRoutine {
            Routine = GetRandom(routines),
            StartGameCount = gameCount,
            ExtrasRemainder = MIN_EXTRAS_BY_ROUTINE
        };
    }

    /// <summary>
    /// The round's level is the same for all cards; each card gets one chance at a prize.
    /// </summary>
    private void HandlePrizes() {
        currentLevel = currentRoutine.GetCurrentLevel(gameCount);
        Debug.Log("Level: " + currentLevel.Level.Index);
        foreach (var cardNumbers in cards) {
            TryToInsertPrize(cardNumbers);
        }
    }

    /// <summary>
    /// Places a prize's numbers on one card, then undoes them if the rate passes this level's cap
    /// or the draw exceeds StartNumbersAmount; uncapped levels face only the count check. The rate
    /// is measured after insertion, so any other prizes the numbers complete are counted too.
    /// </summary>
    protected virtual void TryToInsertPrize(List<int> cardNumbers) {
        var prize = currentLevel.SelectPrizeToGain();
        if (prize == null) return;
        var frozenNumbers = new List<int>(raffledNumbers);
        InsertPrize(cardNumbers, prize);
        if (
            currentLevel.Level.MaxRate != null && InstantGainRate > currentLevel.Level.MaxRate.Value
            ||
            raffledNumbers.Count > StartNumbersAmount
        ) {
            // Numbers drawn before this prize stay, so an earlier prize on another card that also
            // uses them is kept. The gained counter is decremented to match.
            RemovePrize(cardNumbers, prize, frozenNumbers);
        } else {
            Debug.Log("Prize inserted: " + prize.Name);
        }
    }

    /// <summary>
    /// Numbers already drawn are skipped by InsertNumber, so shared numbers are not added twice.
    /// </summary>
    protected void InsertPrize(List<int> cardNumbers, Prize prize) {
        var numbersToInsert = prize.GetNumbers(cardNumbers);
        foreach (var number in numbersToInsert) {
            InsertNumber(number);
        }
        currentLevel.AddPrizeGained();
    }

    /// <summary>
    /// Passing frozenNumbers keeps the numbers drawn before the prize; without it every number of
    /// the prize is removed.
    /// </summary>
    protected void RemovePrize(List<int> cardNumbers, Prize prize, List<int> frozenNumbers = null) {
        var numbersToRemove = prize.GetNumbers(cardNumbers);
        if (frozenNumbers != null) numbersToRemove.RemoveAll(n => frozenNumbers.Contains(n));
        foreach (var number in numbersToRemove) {
            RemoveNumber(number);
        }
        currentLevel.RemovePrizeGained();
    }

    /// <summary>
    /// Ignores numbers not in the pool, repeats included, so a number is drawn at most once. The
    /// stale flag takes the passed value; random fill passes false.
    /// </summary>
    protected void InsertNumber(int number, bool updateCurrentRaffleTotalGain = true) {
        if (!availableNumbers.Contains(number)) return;
        availableNumbers.Remove(number);
        raffledNumbers.Add(number);
        needToUpdateInstantTotalGain = updateCurrentRaffleTotalGain;
    }

    /// <summary>
    /// Ignores numbers not drawn; a removed number goes back at the end of the pool.
    /// </summary>
    protected void RemoveNumber(int number) {
        if (!raffledNumbers.Contains(number)) return;
        raffledNumbers.Remove(number);
        availableNumbers.Add(number);
        needToUpdateInstantTotalGain = true;
    }

    /// <summary>
    /// Strips the zero padding, then draws random numbers to complete TotalNumbers, giving the full
    /// draw order; numbers RaffleExtra appended after the padding move up to follow the initial
    /// draw. 0 is the padding value, so a card number of 0 would be removed too.
    /// </summary>
    public List<int> GetAllRaffledNumbers() {
        raffledNumbers.RemoveAll(n => n == 0);
        InsertRandomNumbers(TotalNumbers - raffledNumbers.Count);
        return raffledNumbers;
    }

    private void InsertRandomNumbers(int max) {
        var amount = Mathf.Min(max, availableNumbers.Count);
        for (int i = 0; i < amount; ++i) {
            InsertRandomNumber();
        }
    }

    /// <summary>
    /// Random, not neutral: these numbers may complete prizes, and the cached gain is not marked
    /// stale.
    /// </summary>
    private void InsertRandomNumber() {
        var number = GetRandom(availableNumbers);
        InsertNumber(number, false);
    }

    public void FinishGame() {
        FinishGame(0);
    }

    /// <summary>
    /// Adds a non-negative gain to the saved total and persists statistics; a negative gain only
    /// saves. The overload without a gain passes 0.
    /// </summary>
    public void FinishGame(int gain) {
        if (gain >= 0) {
            statistics.TotalGain += gain;
            instantTotalGain = statistics.TotalGain;
        }
        statistics.Save();
    }

    /// <summary>
    /// Unity's integer Range excludes the upper bound, so every index is valid; an empty list
    /// throws.
    /// </summary>
    protected static T GetRandom<T>(List<T> list) {
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    /// <summary>
    /// Rate after adding a reward, e.g. gain 900, spent 1200 and reward 300 give 1200 / 1200 = 1.
    /// </summary>
    protected static float PredictGainRate(int lastTotalGain, int totalSpent, int reward) {
        return PredictGainRate(lastTotalGain + reward, totalSpent);
    }

    /// <summary>
    /// Float division, so a spent value of 0 gives infinity or NaN rather than an exception.
    /// </summary>
    protected static float PredictGainRate(int totalGain, int totalSpent) {
        return (float)totalGain / totalSpent;
    }

    /// <summary>
    /// A named pattern of card positions with a base reward; the same prize object is checked
    /// against every card.
    /// </summary>
    public class Prize {
        private List<Prize> innerPrizes;
        public Prize() {
            innerPrizes = new List<Prize>();
            Tag = string.Empty;
        }

        public string Name { get; set; }
        public string Tag { get; set; }
        public int[] Pattern { get; set; }
        /// <summary>
        /// Readable only through GetReward, which scales it by the round's multiplier.
        /// </summary>
        public int Reward { private get; set; }
        /// <summary>
        /// Returns a copy, so callers cannot change the links except through AddInnerPrize.
        /// </summary>
        public List<Prize> InnerPrizes => new List<Prize>(innerPrizes);

        public int GetReward(int rewardMultiplier) {
            return Reward * rewardMultiplier;
        }

        public void AddInnerPrize(Prize prize) {
            innerPrizes.Add(prize);
        }

        public void ClearInnerPrizes() {
            innerPrizes.Clear();
        }

        /// <summary>
        /// Maps pattern positions to this card's numbers, e.g. pattern [0,2] on card [5,9,14] gives
        /// [5,14]. No pattern gives an empty list; a position past the card's end throws.
        /// </summary>
        public List<int> GetNumbers(List<int> cardNumbers) {
            var numbers = new List<int>();
            if (Pattern == null) return numbers;
            foreach (var index in Pattern) {
                numbers.Add(cardNumbers[index]);
            }
            return numbers;
        }

        /// <summary>
        /// True when every pattern number is drawn; an empty pattern counts as complete.
        /// </summary>
        public bool CheckVictory(List<int> cardNumbers, List<int> raffledNumbers) {
            var numbers = GetNumbers(cardNumbers);
            foreach (var n in numbers) {
                if (!raffledNumbers.Contains(n)) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Pattern numbers not yet drawn; a count of 1 marks a prize one number short.
        /// </summary>
        public List<int> GetRemainderNumbers(List<int> cardNumbers, List<int> raffledNumbers) {
            var remainder = new List<int>();
            var numbers = GetNumbers(cardNumbers);
            foreach (var n in numbers) {
                if (!raffledNumbers.Contains(n)) {
                    remainder.Add(n);
                }
            }
            return remainder;
        }
    }

    /// <summary>
    /// Pairs a prize with the card it sits on.
    /// </summary>
    public class PrizeInCard {
        public PrizeInCard() {

        }

        public Prize Prize { get; set; }
        public List<int> Card { get; set; }

        /// <summary>
        /// Equal when both the prize and the card list are the same objects; List Contains and
        /// Remove rely on this.
        /// </summary>
        public override bool Equals(object other) {
            if (other == null) return false;
            PrizeInCard prizeInCard = other as PrizeInCard;
            if (prizeInCard == null) return false;
            return Prize == prizeInCard.Prize && Card == prizeInCard.Card;
        }

        public override int GetHashCode() {
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// Group of prizes sharing a chance per game, a per-game prize limit and an optional rate cap.
    /// </summary>
    public class Level {
        private List<Prize> prizes;
        private int index;
        public Level() {
            prizes = new List<Prize>();
            // No per-game limit unless one is set.
            PrizeLimitSingleGame = Int32.MaxValue;
        }

        public event Action<int> OnIndexUpdate;

        public int Index {
            get => index;
            set {
                // Fires only on a real change, so setting the same Index does not re-sort.
                if (index == value) return;
                index = value;
                if (OnIndexUpdate != null) OnIndexUpdate(index);
            }
        }

        public float PrizeProbability { get; set; }
        public int PrizeLimitSingleGame { get; set; }
        /// <summary>
        /// Null means TryToInsertPrize skips the rate check for this level, and RaffleExtra falls
        /// back to the loosest cap.
        /// </summary>
        public MaxRate MaxRate { get; set; }
        public List<Prize> Prizes => new List<Prize>(prizes);

        public void AddPrize(Prize prize) {
            prizes.Add(prize);
        }

        public void RemovePrize(Prize prize) {
            prizes.Remove(prize);
        }

        public bool ContainsPrize(Prize prize) {
            return prizes.Find(p => prize == p) != null ;
        }

        /// <summary>
        /// First prize with an exact, case-sensitive name match, or null.
        /// </summary>
        public Prize GetPrizeByName(string name) {
            foreach (var prize in prizes) {
                if (prize.Name.Equals(name)) {
                    return prize;
                }
            }
            return null;
        }

        /// <summary>
        /// Tags default to empty, so an empty tag returns the untagged prizes.
        /// </summary>
        public List<Prize> GetPrizesByTag(string tag) {
            var list = new List<Prize>();
            foreach (var prize in prizes) {
                if (prize.Tag.Equals(tag)) {
                    list.Add(prize);
                }
            }
            return list;
        }

        /// <summary>
        /// Virtual so a level type can supply its own per-round state.
        /// </summary>
        public virtual CurrentLevel CreateCurrentLevel() {
            return new CurrentLevel() { Level = this };
        }
    }

    /// <summary>
    /// Per-round view of a level that counts the prizes placed this round.
    /// </summary>
    public class CurrentLevel {
        private int prizesGained;

        public CurrentLevel() {

        }

        public Level Level { get; set; }

        public virtual Prize SelectPrizeToGain() {
            var canGainPrize = CanGainPrize();
            return canGainPrize ? GetNextPrizeToGain() : null;
        }

        /// <summary>
        /// Refuses when the random value is not below PrizeProbability, e.g. 0.67 passes about two
        /// tries in three, or when the level's per-game limit is used up.
        /// </summary>
        protected virtual bool CanGainPrize() {
            if (UnityEngine.Random.value >= Level.PrizeProbability) return false;
            if (prizesGained >= Level.PrizeLimitSingleGame) return false;
            return true;
        }

        /// <summary>
        /// Random prize of the level; a level with no prizes throws.
        /// </summary>
        protected virtual Prize GetNextPrizeToGain() {
            return GetRandom(Level.Prizes);
        }

        public virtual void AddPrizeGained() {
            prizesGained++;
        }

        public virtual void RemovePrizeGained() {
            // This is paired with AddPrizeGained so an undone prize does not count toward
            // PrizeLimitSingleGame.
            prizesGained--;
        }
    }

    /// <summary>
    /// Ordered list of levels, one per game; a level may repeat.
    /// </summary>
    public class Routine {
        private List<Level> levels;

        public Routine() {
            levels = new List<Level>();
        }

        public int Size => levels.Count;

        public Level this[int index] => levels[index];

        /// <summary>
        /// Returns itself so calls can be chained.
        /// </summary>
        public Routine AddLevel(Level level) {
            levels.Add(level);
            return this;
        }
    }

    /// <summary>
    /// Tracks where a routine began and the extra-opener credits left.
    /// </summary>
    public class CurrentRoutine {
        public CurrentRoutine() {

        }

        public Routine Routine { get; set; }
        public int StartGameCount { get; set; }
        public int ExtrasRemainder { get; set; }

        /// <summary>
        /// The index counts games since the start, e.g. start 10 and game 13 give the fourth level;
        /// returns null once the routine is done.
        /// </summary>
        public CurrentLevel GetCurrentLevel(int gameCount) {
            if (IsFinalized(gameCount)) return null;

            var index = gameCount - StartGameCount;

            return CreateCurrentLevel(index);
        }

        /// <summary>
        /// Done when the game index reaches the start plus the routine size.
        /// </summary>
        public virtual bool IsFinalized(int gameCount) {
            return gameCount >= (StartGameCount + Routine.Size);
        }

        protected virtual CurrentLevel CreateCurrentLevel(int index) {
            var level = Routine[index];

            return level.CreateCurrentLevel();
        }
    }

    /// <summary>
    /// Mutable cap shared by reference between levels.
    /// </summary>
    public class MaxRate {
        public MaxRate() {

        }

        public virtual float Value { get; set; }
    }

    /// <summary>
    /// Computed on each read from the referenced cap plus Offset.
    /// </summary>
    public class RelativeMaxRate : MaxRate {
        public RelativeMaxRate() {

        }

        public MaxRate RelativeTo { get; set; }
        public float Offset { get; set; }

        public override float Value => RelativeTo.Value + Offset;
    }

    /// <summary>
    /// Lifetime spending and gain, persisted in PlayerPrefs.
    /// </summary>
    public class Statistics {
        private const string PF_TOTAL_SPENT = "TotalSpent";
        private const string PF_TOTAL_GAIN = "TotalGain";
        private const string PF_SPENT_SINCE_LAST_MAX_LEVEL_PRIZE = "SpentSinceLastMaxLevelPrize";

        public Statistics() {

        }

        public int TotalSpent { get; set; }
        public int TotalGain { get; set; }
        public int SpentSinceLastMaxLevelPrize { get; set; }

        /// <summary>
        /// Missing keys load as 0.
        /// </summary>
        public void Load() {
            TotalSpent = PlayerPrefs.GetInt(PF_TOTAL_SPENT, 0);
            TotalGain = PlayerPrefs.GetInt(PF_TOTAL_GAIN, 0);
            SpentSinceLastMaxLevelPrize = PlayerPrefs.GetInt(PF_SPENT_SINCE_LAST_MAX_LEVEL_PRIZE, 0);
        }

        /// <summary>
        /// PlayerPrefs.Save writes the values to storage.
        /// </summary>
        public void Save() {
            PlayerPrefs.SetInt(PF_TOTAL_SPENT, TotalSpent);
            PlayerPrefs.SetInt(PF_TOTAL_GAIN, TotalGain);
            PlayerPrefs.SetInt(PF_SPENT_SINCE_LAST_MAX_LEVEL_PRIZE, SpentSinceLastMaxLevelPrize);
            PlayerPrefs.Save();
        }
    }
}
