using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Prize = RaffleManager.Prize;

public class RaffleTests {
    public RaffleTests() {
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.InitState(7);
    }

    private class Setup {
        public List<Prize> Prizes = new List<Prize>();
        // These go to a second level, played by no routine.
        public List<Prize> OtherPrizes = new List<Prize>();
        public float PrizeProbability = 1;
        public RaffleManager.MaxRate Cap;
        public int StartNumbers;
        public Prize ExtraOpener;
    }

    /// <summary>
    /// One level played in a routine of ten games.
    /// </summary>
    private class TestRaffle : RaffleManager {
        // Configure runs inside the base constructor, so the setup can't come as an argument.
        private static Setup next;

        public static TestRaffle Create(Setup setup) {
            next = setup;
            return new TestRaffle();
        }

        protected override void Configure() {
            var level = new Level { Index = 1, PrizeProbability = next.PrizeProbability, MaxRate = next.Cap };
            next.Prizes.ForEach(level.AddPrize);
            AddLevel(level);
            if (next.OtherPrizes.Count > 0) {
                var other = new Level { Index = 2 };
                next.OtherPrizes.ForEach(other.AddPrize);
                AddLevel(other);
            }
            var routine = new Routine();
            for (var i = 0; i < 10; ++i) {
                routine.AddLevel(level);
            }
            AddRoutine(routine);
            if (next.ExtraOpener != null) {
                AddExtraOpenerPrize(next.ExtraOpener);
            }
            StartNumbersAmount = next.StartNumbers;
        }

        public List<PrizeInCard> Won => GetRaffledPrizes(true);
        public float LowCap => LowMaxRate.Value;
        public Statistics Stats => statistics;
    }

    private class LevelsRaffle : RaffleManager {
        public static int Amount;

        protected override void Configure() {
            BuildAndAddLevels(Amount);
        }
    }

    /// <summary>
    /// Positions 0-14 of a card hold first .. first + 14.
    /// </summary>
    private static List<List<int>> Cards(params int[] firsts) {
        return firsts.Select(first => Enumerable.Range(first, 15).ToList()).ToList();
    }

    private static Prize TopRow(int reward) {
        return new Prize { Name = "Top row", Pattern = new[] { 0, 1, 2, 3, 4 }, Reward = reward };
    }

    [Fact]
    public void AGameOfTheExampleDrawsTheStartThenTheExtrasThenTheRest() {
        var raffle = new BingoRaffle();
        var cards = BingoRaffle.NewCards(3);
        var cardNumbers = cards.SelectMany(card => card).ToList();
        raffle.SetCards(cards);
        var drawn = raffle.StartRaffle(30, 3).Where(n => n != 0).ToList();
        Assert.True(drawn.Count >= 20);
        for (var i = 0; i < 2; ++i) {
            var extra = raffle.RaffleExtra(10);
            Assert.Contains(extra, cardNumbers);
            Assert.DoesNotContain(extra, drawn);
            drawn.Add(extra);
        }
        Assert.Equal(raffle.InstantTotalGain, raffle.Gain());
        var all = raffle.GetAllRaffledNumbers();
        Assert.Equal(drawn, all.Take(drawn.Count));
        Assert.Equal(cardNumbers.OrderBy(n => n), all.OrderBy(n => n));
        raffle.FinishGame(raffle.Gain());
        Assert.Equal(50, new BingoRaffle().TotalSpent);
    }

    [Fact]
    public void TheStartDrawsStartNumbersAmountAndPadsWithZerosToTheDistinctCardNumbers() {
        // A full card can't fit in 7 numbers, so it is taken back.
        var fullCard = new Prize { Name = "Full card", Pattern = Enumerable.Range(0, 15).ToArray(), Reward = 1 };
        var raffle = TestRaffle.Create(new Setup { Prizes = { fullCard }, StartNumbers = 7 });
        // 11 to 15 are on both cards, so there are 25 distinct numbers.
        raffle.SetCards(Cards(1, 11));
        var drawn = raffle.StartRaffle(100, 2);
        Assert.Equal(25, drawn.Count);
        Assert.Equal(7, drawn.Take(7).Where(n => n >= 1 && n <= 25).Distinct().Count());
        Assert.All(drawn.Skip(7), n => Assert.Equal(0, n));
        Assert.Empty(raffle.Won);
    }

    [Fact]
    public void APrizeIsTakenBackWhenItPushesTheGainRateOverItsLevelCap() {
        var raffle = TestRaffle.Create(new Setup {
            Prizes = { TopRow(1) },
            Cap = new RaffleManager.MaxRate { Value = 0.6f },
            StartNumbers = 5
        });
        raffle.SetCards(Cards(1));
        // It pays 100 on 100 spent: a rate of 1.
        raffle.StartRaffle(100, 1);
        Assert.Empty(raffle.Won);
        // It pays 100 on 200 spent: 0.5.
        raffle.StartRaffle(100, 1);
        Assert.Single(raffle.Won);
    }

    [Fact]
    public void AnExtraCompletesAOneShortPrizeUnderTheCapAndGivesANeutralNumberOverIt() {
        var topRow = TopRow(1);
        var raffle = TestRaffle.Create(new Setup {
            Prizes = { topRow },
            PrizeProbability = 0,
            Cap = new RaffleManager.MaxRate { Value = 0.6f },
            ExtraOpener = topRow
        });
        var cards = Cards(1);
        raffle.SetCards(cards);
        var drawn = raffle.StartRaffle(100, 1).Where(n => n != 0);
        // The extra opener leaves the top row one number short.
        var missing = cards[0].Take(5).Except(drawn).Single();
        // 100 on 150 spent is over the level's cap, though under the highest cap (0.77).
        Assert.NotEqual(missing, raffle.RaffleExtra(50));
        Assert.Empty(raffle.Won);
        // 100 on 250 spent is under it.
        Assert.Equal(missing, raffle.RaffleExtra(100));
        Assert.Single(raffle.Won);
    }

    [Fact]
    public void AnInnerPrizeIsPaidOnlyThroughItsOuterPrize() {
        var twoRows = new Prize { Name = "Two rows", Pattern = Enumerable.Range(0, 10).ToArray(), Reward = 6 };
        var raffle = TestRaffle.Create(new Setup {
            Prizes = { twoRows },
            OtherPrizes = { TopRow(2) },
            StartNumbers = 10
        });
        raffle.SetCards(Cards(1));
        raffle.StartRaffle(10, 1);
        // Both are complete on the card, but only the two rows pay: 6 x 10.
        Assert.Equal(twoRows, Assert.Single(raffle.Won).Prize);
        Assert.Equal(60, raffle.InstantTotalGain);
    }

    [Fact]
    public void ANewRoutineStartsAfterItsTenGamesWithFiveExtraOpenersAgain() {
        var topRow = TopRow(1);
        var raffle = TestRaffle.Create(new Setup { Prizes = { topRow }, PrizeProbability = 0, ExtraOpener = topRow });
        raffle.SetCards(Cards(1));
        // Nothing but an extra opener's four numbers is drawn.
        var drawnCounts = new List<int>();
        for (var game = 0; game < 12; ++game) {
            drawnCounts.Add(raffle.StartRaffle(10, 1).Count(n => n != 0));
        }
        Assert.Equal(new[] { 4, 4, 4, 4, 4, 0, 0, 0, 0, 0, 4, 4 }, drawnCounts);
    }

    [Fact]
    public void BuildAndAddLevelsThrowsForAnAmountWithoutPresetRoutines() {
        LevelsRaffle.Amount = 4;
        new LevelsRaffle();
        LevelsRaffle.Amount = 6;
        Assert.Throws<Exception>(() => new LevelsRaffle());
    }

    [Fact]
    public void TheLowCapFallsWithTheSpendSinceTheLastMaxLevelPrize() {
        // It pays nothing, so an extra always keeps it.
        var topRow = TopRow(0);
        var raffle = TestRaffle.Create(new Setup { Prizes = { topRow }, PrizeProbability = 0, ExtraOpener = topRow });
        raffle.SetCards(Cards(1));
        raffle.StartRaffle(19999, 1);
        Assert.Equal(0.75, raffle.LowCap, 4);
        // 45000 is two full steps of 20000. This extra completes the max-level top row.
        raffle.RaffleExtra(25001);
        Assert.Equal(0.73, raffle.LowCap, 4);
        // The count starts again from the top row: 20000 since then (65000 in all) is one step.
        raffle.RaffleExtra(20000);
        Assert.Equal(0.74, raffle.LowCap, 4);
    }

    [Fact]
    public void FinishGameSavesTheStatisticsTheNextRaffleLoads() {
        var setup = new Setup { Prizes = { TopRow(1) }, PrizeProbability = 0, StartNumbers = 5 };
        var raffle = TestRaffle.Create(setup);
        raffle.SetCards(Cards(1));
        raffle.StartRaffle(100, 1);
        Assert.Equal(0, TestRaffle.Create(setup).TotalSpent);
        raffle.FinishGame(30);
        Assert.Equal(100, TestRaffle.Create(setup).TotalSpent);
        Assert.Equal(30, TestRaffle.Create(setup).Stats.TotalGain);
        // A negative gain is left out, but the spend is still saved.
        raffle.StartRaffle(100, 1);
        raffle.FinishGame(-1);
        Assert.Equal(200, TestRaffle.Create(setup).TotalSpent);
        Assert.Equal(30, TestRaffle.Create(setup).Stats.TotalGain);
    }
}
