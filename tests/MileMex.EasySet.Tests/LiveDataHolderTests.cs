/*
 * Checks LiveDataHolder's running statistics. Minimum, maximum, average and most recent follow
 * each Add, while Reset and an empty AddAll clear the history. SetShortTrend trims the history to
 * the newest 720 samples and recomputes the statistics.
 */
using MileMex.EasySet.Core.Data;
using Xunit;

namespace MileMex.EasySet.Tests;

public class LiveDataHolderTests
{
    [Fact]
    public void MinMaxAndAverageFollowTheValues()
    {
        var holder = new LiveDataHolder();
        var start = new DateTime(2026, 1, 1);

        holder.Add(5, start);
        Assert.Equal(5, holder.GetMin().Value);
        Assert.Equal(5, holder.GetMax().Value);

        holder.Add(2, start.AddSeconds(5));
        holder.Add(8, start.AddSeconds(10));

        Assert.Equal(2, holder.GetMin().Value);
        Assert.Equal(8, holder.GetMax().Value);
        // The average of 5, 2 and 8 is 15 / 3 = 5.
        Assert.Equal(5, holder.GetAverage());
        Assert.Equal(8, holder.GetMostRecent().Value);

        holder.Reset();
        holder.Add(-3, start.AddSeconds(15));
        Assert.Equal(-3, holder.GetMax().Value);
        Assert.Equal(-3, holder.GetAverage());
        Assert.Single(holder.GetAll());

        // An empty history leaves the holder empty.
        holder.AddAll(new float[0]);
        Assert.Empty(holder.GetAll());
        // With no samples left, the average is 0.
        Assert.Equal(0, holder.GetAverage());
    }

    [Fact]
    public void TrimmingDropsTheOldestAndRecalculates()
    {
        var holder = new LiveDataHolder();
        var start = new DateTime(2026, 1, 1);

        // The extremes come first, so the short trend drops them.
        holder.Add(1000, start);
        holder.Add(-1000, start.AddSeconds(5));
        for (int i = 0; i < 720; i++)
        {
            holder.Add(i % 10, start.AddSeconds(10 + 5 * i));
        }

        // 722 samples were added, so trimming to 720 drops the first two, 1000 and -1000; that
        // leaves 72 of each digit from 0 to 9, with an average of 4.5.
        holder.SetShortTrend();

        Assert.Equal(720, holder.GetAll().Length);
        Assert.Equal(9, holder.GetMax().Value);
        Assert.Equal(0, holder.GetMin().Value);
        Assert.Equal(4.5f, holder.GetAverage(), 3);

        holder.Add(100, start.AddDays(1));
        // The trimmed holder stays at 720 samples after one more Add, and the new 100 becomes the
        // maximum.
        Assert.Equal(720, holder.GetAll().Length);
        Assert.Equal(100, holder.GetMax().Value);
    }
}
