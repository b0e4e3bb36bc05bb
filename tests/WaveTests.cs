/*
 * Checks the wave generator and the per-day tables: random waves are checked against their limits
 * over many rounds, while tutorial waves and table rows are matched against exact values. The
 * assembly attribute in this file runs every test class one at a time, because tests change shared
 * static state such as Host.ScreenHeight.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class WaveTests : GameTest
{
	/// <summary>
	/// Five empty holders; random waves leave holder 0 empty.
	/// </summary>
	WaveManager NewWaves()
	{
		var waves = new GameObject("WaveManager").AddComponent<WaveManager>();
		waves.wave = Enumerable.Range(0, 5).Select(i => new ScoopHolder()).ToArray();
		return waves;
	}

	[Fact]
	public void RandomWavesKeepSizeScoopLimitAndOnePowerUp()
	{
		var waves = NewWaves();
		// A fixed seed makes the 300 rounds repeatable; power-ups are flavors numbered 100 and up,
		// regular ones 0 to 4.
		Random.InitState(7);
		for (int n = 0; n < 300; n++)
		{
			waves.CreateWave(6, 3, 5, 3, true, false, true);
			var scoops = waves.incomingScoops.ToList();
			Assert.InRange(scoops.Count, 3, 5);
			Assert.Equal(scoops.Count, waves.wave.Skip(1).Sum(h => h.scoop.Count));
			Assert.Empty(waves.wave[0].scoop);
			Assert.All(waves.wave, h => Assert.True(h.scoop.Count <= 3));
			var powers = scoops.Where(f => f >= 100).ToList();
			Assert.True(powers.Count <= 1);
			Assert.All(powers, f => Assert.Contains(f, new[] { (int)Flavor.rush, (int)Flavor.golden }));
			Assert.All(scoops.Where(f => f < 100), f => Assert.InRange(f, 0, 4));
		}
	}

	[Fact]
	public void TrendWaveIsAllTrendy()
	{
		var waves = NewWaves();
		waves.CreateTrendWave(5, 4, 2);
		Assert.Equal(4, waves.incomingScoops.Count);
		Assert.All(waves.incomingScoops, f => Assert.Equal((int)Flavor.trendy, f));
		Assert.All(waves.wave, h => Assert.True(h.scoop.Count <= 2));
	}

	[Fact]
	public void TutorialWavesAreScripted()
	{
		var waves = NewWaves();
		// Holders are separated by "|" and scoops by ",", so "|3|||" is one scoop of 3 in holder
		// 1.
		string Orders() => string.Join("|", waves.wave.Select(h => string.Join(",", h.scoop)));
		waves.CreateTutorialWave(0);
		Assert.Equal("|3|||", Orders());
		waves.CreateTutorialWave(1);
		Assert.Equal("||2||1", Orders());
		waves.CreateTutorialWave(2);
		Assert.Equal("|||3,1|", Orders());
		waves.CreateTutorialWave(3);
		Assert.Equal("||2,1,3||", Orders());
		// incomingScoops keeps growing across the four calls, giving 1+2+2+3 = 8 entries.
		Assert.Equal(new[] { 3, 2, 1, 3, 1, 3, 1, 2 }, waves.incomingScoops.ToArray());
	}

	[Fact]
	public void DayTableGivesPriceGoalAndReusesItsLastRow()
	{
		var days = new GameObject("LevelValues").AddComponent<LevelValues>();
		Assert.Equal(1, days.GetScoopPrice(4));
		Assert.Equal(2, days.GetScoopPrice(5));
		Assert.Equal(6, days.GetScoopGoal(0));
		Assert.Equal(40, days.GetScoopGoal(50));
		Assert.Equal((1, 4, 2, 2), (days.GetMinQueue(0), days.GetMaxQueue(0), days.GetMaxFlavors(0), days.GetMaxScoop(0)));
		Assert.Equal((5, 6, 5, 3), (days.GetMinQueue(80), days.GetMaxQueue(80), days.GetMaxFlavors(80), days.GetMaxScoop(80)));
		// Rows past the end of the table reuse the last one, so days 34 and 99 match and day 80
		// gets its limits.
		Assert.Equal(days.GetActivePowerUps(34), days.GetActivePowerUps(99));
		Assert.Equal(new[] { true, false, false }, days.GetActivePowerUps(10));
	}
}
