/*
 * Checks that PvpData survives a round trip through its string form, and that a partial string
 * leaves the fields it does not list at their starting values.
 */
using System;
using Xunit;

public class SaveDataTests
{
	[Fact]
	public void PvpDataIsReadBackAsItWasSaved()
	{
		PvpData saved = new PvpData();
		saved.grade = 3; saved.rank = 12; saved.point = 250; saved.totalPoint = 900;
		saved.win = 7; saved.lost = 2; saved.lastWin = true; saved.lastResult = ePVPRESULT.RESULT_02;
		saved.playCount = 9; saved.isGotWeekReward = true;
		saved.nextRewardDate = new DateTime(2026, 12, 14, 9, 30, 15);

		PvpData read = new PvpData(saved.ToString());

		// Comparing the two strings covers every saved field, including the ones not asserted one
		// by one below.
		Assert.Equal(saved.ToString(), read.ToString());
		Assert.Equal((3, 12, 250, 900, 7, 2, 9), (read.grade, read.rank, read.point, read.totalPoint, read.win, read.lost, read.playCount));
		Assert.True(read.lastWin && read.isGotWeekReward);
		Assert.Equal(ePVPRESULT.RESULT_02, read.lastResult);
		Assert.Equal(saved.nextRewardDate, read.nextRewardDate);
	}

	[Fact]
	public void APartialPvpSaveLeavesTheRestAtTheStart()
	{
		// Only grade is present here, so the other counters stay 0 and the reward date matches
		// that of a newly made PvpData.
		PvpData read = new PvpData("{\"grade\":2}");

		Assert.Equal(2, read.grade);
		Assert.Equal(0, read.point + read.win + read.lost + read.playCount);
		Assert.Equal(new PvpData().nextRewardDate, read.nextRewardDate);
	}
}
