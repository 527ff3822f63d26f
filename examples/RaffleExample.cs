using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The draw engine set up as a bingo game sets it up. A card holds 15 numbers in 3 rows of 5, so
/// positions 0-4 are the top row, 5-9 the middle row and 10-14 the bottom row.
/// </summary>
public class BingoRaffle : RaffleManager {
    private static readonly int[] TopRow = { 0, 1, 2, 3, 4 };
    private static readonly int[] MiddleRow = { 5, 6, 7, 8, 9 };
    private static readonly int[] BottomRow = { 10, 11, 12, 13, 14 };

    protected override void Configure() {
        var levels = BuildAndAddLevels(3);
        levels[0].AddPrize(new Prize { Name = "Corners", Pattern = new[] { 0, 4, 10, 14 }, Reward = 1 });
        levels[0].AddPrize(new Prize { Name = "Top row", Pattern = TopRow, Reward = 2 });
        levels[1].AddPrize(new Prize { Name = "Middle row", Pattern = MiddleRow, Reward = 2 });
        levels[1].AddPrize(new Prize { Name = "Two rows", Pattern = JoinPatterns(TopRow, MiddleRow), Reward = 6 });
        // The V holds no other prize's pattern, so a near-win on it completes nothing else.
        var v = new Prize { Name = "V", Pattern = new[] { 0, 6, 12, 8, 4 }, Reward = 4 };
        levels[2].AddPrize(v);
        var fullCard = JoinPatterns(TopRow, MiddleRow, BottomRow);
        levels[2].AddPrize(new Prize { Name = "Full card", Pattern = fullCard, Reward = 30 });
        AddExtraOpenerPrize(v);
        StartNumbersAmount = 20;
    }

    /// <summary>
    /// The prizes won so far this game, an inner prize counted through its outer prize only.
    /// </summary>
    public List<PrizeInCard> WonPrizes() {
        return GetRaffledPrizes(true);
    }

    public int Gain() {
        return WonPrizes().Sum(won => won.Prize.GetReward(RewardMultiplier));
    }

    /// <summary>
    /// Cards of 15 numbers from 1 to 90, no number on two cards.
    /// </summary>
    public static List<List<int>> NewCards(int amount) {
        var pool = Enumerable.Range(1, 90).ToList();
        var cards = new List<List<int>>();
        for (var i = 0; i < amount; ++i) {
            var card = new List<int>();
            while (card.Count < 15) {
                var number = GetRandom(pool);
                pool.Remove(number);
                card.Add(number);
            }
            cards.Add(card);
        }
        return cards;
    }
}

internal static class RaffleExample {
    private const int Bid = 40;
    private const int ExtraBid = 10;

    internal static void Run() {
        var raffle = new BingoRaffle();
        Console.WriteLine($"Spent in earlier runs: {raffle.TotalSpent}");
        for (var game = 1; game <= 3; ++game) {
            var cards = BingoRaffle.NewCards(4);
            // StartRaffle shuffles the list it was given, so prizes are reported by this order.
            var order = new List<List<int>>(cards);
            Console.WriteLine($"== Game {game}: bid {Bid} on {cards.Count} cards (rows split by |)");
            foreach (var card in order) {
                var rows = Enumerable.Range(0, 3).Select(row => string.Join(" ", card.Skip(row * 5).Take(5)));
                Console.WriteLine($"  card {order.IndexOf(card) + 1}: " + string.Join(" | ", rows));
            }
            raffle.SetCards(cards);
            Console.WriteLine("Drawn: " + string.Join(" ", raffle.StartRaffle(Bid, cards.Count)));
            PrintPrizes(raffle, order);
            for (var extra = 1; extra <= 2; ++extra) {
                Console.WriteLine($"Extra {extra} (bid {ExtraBid}): {raffle.RaffleExtra(ExtraBid)}");
                PrintPrizes(raffle, order);
            }
            // The gain is taken before the rest of the numbers come out: those don't pay.
            var gain = raffle.Gain();
            Console.WriteLine("All numbers: " + string.Join(" ", raffle.GetAllRaffledNumbers()));
            raffle.FinishGame(gain);
            Console.WriteLine($"Gain {gain}; TotalSpent {raffle.TotalSpent}, "
                + $"InstantTotalGain {raffle.InstantTotalGain}, InstantGainRate {raffle.InstantGainRate:0.000}");
        }
    }

    private static void PrintPrizes(BingoRaffle raffle, List<List<int>> order) {
        var won = raffle.WonPrizes().Select(prize => prize.Prize.Name
            + $" on card {order.IndexOf(prize.Card) + 1} ({prize.Prize.GetReward(raffle.RewardMultiplier)})");
        Console.WriteLine("  Prizes: " + (won.Any() ? string.Join(", ", won) : "none"));
    }
}
