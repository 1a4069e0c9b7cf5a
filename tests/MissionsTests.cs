/*
 * Checks Missions end to end through Host: each test sets TotalScore, loads a mission, types
 * commands and matches fragments of the summary line. Parallel runs are off because PlayerPrefs,
 * Time, the scene list and the level name are shared statics. Each test relies on Load's own
 * resets, which clear the scene and set timeScale to 1, plus the TotalScore it writes itself.
 */
using UnityEngine;
using Xunit;

// The engine's statics (PlayerPrefs, Time, the level) are shared by every scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of Missions, driven through the example host's scene and frames as a player
/// would see them.
/// </summary>
public class MissionsTests
{
	static Host Load(string mission, int totalScore)
	{
		// PlayerPrefs outlives each test, so TotalScore is set before loading; the score shown
		// after load follows it, 150 in the start test.
		PlayerPrefs.SetInt("TotalScore", totalScore);
		Host host = new Host();
		host.Run("load " + mission);
		return host;
	}

	[Fact]
	public void StartTurnsOnOnlyTheMissionsOwnEnemiesAndSoldiers()
	{
		Host host = Load("M2", 150);
		// wait 0 plays no extra frames, but Run still plays its own one.
		string seen = host.Run("wait 0");
		// M2 allows 200 seconds and M11 300; an unknown mission gives 0 and no enemies or
		// soldiers.
		Assert.StartsWith("Time Left : 200 | score 150 | canvases 3 | ", seen);
		Assert.Contains("| targets 0,1,2,3 | enemies 4,5,6,7 | soldiers 1,2 | player (10, 0, 0) | camera cam | joysticks on |", seen);
		seen = host.Run("load M11");
		Assert.StartsWith("Time Left : 300 |", seen);
		Assert.Contains("| enemies 1,2,3,4,5,6,7,8,9,10 | soldiers none | player (0, 0, 0) |", seen);
		seen = host.Run("load other");
		Assert.StartsWith("Time Left : 0 |", seen);
		Assert.Contains("| enemies none | soldiers none |", seen);
	}

	[Fact]
	public void TimerCountsDownAndWarnsBetweenFifteenAndTenSeconds()
	{
		Host host = Load("M2", 0);
		Assert.Equal(200, host.missions.totalTime);
		// The load frame, 185 s and the command's own frame bring the timer to 15, where canvas 2
		// shows; five seconds more hide it again.
		Assert.StartsWith("Time Left : 15 | score 0 | canvases 2,3 |", host.Run("wait 185"));
		Assert.StartsWith("Time Left : 10 | score 0 | canvases 3 |", host.Run("wait 5"));
	}

	[Fact]
	public void PowerMovesTheHealthBarAndBelowOneSpawnsTheRagdollOnce()
	{
		Host host = Load("M2", 0);
		Assert.Contains("| health 0 |", host.Run("wait 0"));
		// power 11 and power 5 both light bar 1 only; power 61 lights bars 1 and 7 and shows
		// canvas 5 for less than 2.5 s.
		Assert.Contains("| health 1 |", host.Run("power 11"));
		Assert.Contains("| health 1 |", host.Run("power 5"));
		string seen = host.Run("power 61");
		Assert.Contains("| canvases 3,5 | health 1,7 |", seen);
		Assert.Contains("| canvases 3 |", host.Run("wait 2.5"));
		seen = host.Run("power 24");
		// Hides german1 and places a ragdoll at german's (5, 0, 5); a second later there is still
		// only one.
		Assert.Contains("| german1 off | ragdolls (5, 0, 5) |", seen);
		Assert.Contains("| ragdolls (5, 0, 5) |", host.Run("wait 1"));
	}

	[Fact]
	public void TargetsAddScoreHideLabelsAndPlayTheCutscene()
	{
		Host host = Load("M2", 0);
		string seen = host.Run("target 1");
		Assert.Contains("| score 50 | canvases 3,6 | health 0 | targets 1,2,3 |", seen);
		Assert.Contains("| camera cam2 | joysticks off | player plays none | german plays jumpAttack |", seen);
		// Cutscene camera still on after 3.4 s; another 0.1 s switches back to cam and turns the
		// joysticks on.
		Assert.Contains("| score 50 | canvases 3 | health 0 | targets 1,2,3 |", host.Run("wait 3.4"));
		Assert.Contains("| camera cam | joysticks on |", host.Run("wait 0.1"));
		// A joystick coroutine starts on each frame of the first cutscene, and the last one ends
		// 3.4 s after the first.
		host.Run("wait 3.5");
		// A second target adds another 50 and hides label 1 as well.
		seen = host.Run("target 1");
		Assert.Contains("| score 100 | canvases 3,6 | health 0 | targets 2,3 |", seen);
		Assert.Contains("| camera cam2 | joysticks off |", seen);
		Assert.Contains("| camera cam | joysticks on |", host.Run("wait 3.5"));
	}

	[Fact]
	public void WinSavesTheScoreMarksTheLevelAndPausesOnTheWinCanvas()
	{
		Host host = Load("M2", 100);
		// Adds 50 to the saved 100 and writes TotalScore and the completed flag at once; the win
		// canvas 0 and the pause follow 4 s later.
		string seen = host.Run("target 4");
		Assert.Contains("| score 150 | canvases 3,6 |", seen);
		Assert.Contains("| TotalScore 150 | completed yes", seen);
		Assert.DoesNotContain("paused", host.Run("wait 3.9"));
		seen = host.Run("wait 0.1");
		Assert.Contains("| canvases 0,3 |", seen);
		Assert.EndsWith("| paused", seen);
		// While paused, five more seconds change nothing.
		Assert.Equal(seen, host.Run("wait 5"));
		// Loading resets timeScale and shows the saved 150; M5's win shows canvas 4 instead of 0.
		Assert.Contains("| score 150 |", host.Run("load M5"));
		host.Run("target 4");
		Assert.Contains("| canvases 3,4 |", host.Run("wait 4"));
	}

	[Fact]
	public void TimeOutLosesOnTheLoseCanvasThreeSecondsLater()
	{
		Host host = Load("M2", 0);
		// Canvas 1 and hiding the joysticks come 3 s after the timer reaches zero.
		Assert.Contains("| canvases 3 |", host.Run("wait 200"));
		Assert.Contains("| joysticks on |", host.Run("wait 2.9"));
		string seen = host.Run("wait 0.1");
		Assert.Contains("| canvases 1,3 |", seen);
		Assert.Contains("| joysticks off |", seen);
	}

	[Fact]
	public void ContactOnLayerNineAttacksAndScores()
	{
		Host host = Load("M2", 0);
		// Only layer 9 counts; a second hit adds nothing until canvas 6 has hidden again 2.5 s
		// later.
		string seen = host.Run("hit 3");
		Assert.Contains("| score 0 | canvases 3 |", seen);
		Assert.Contains("| german plays none |", seen);
		seen = host.Run("hit 9");
		Assert.Contains("| score 50 | canvases 3,6 |", seen);
		Assert.Contains("| german plays Lion_Attack_Loop |", seen);
		Assert.Contains("| score 50 |", host.Run("hit 9"));
		Assert.Contains("| canvases 3 |", host.Run("wait 2.5"));
		Assert.Contains("| score 100 | canvases 3,6 |", host.Run("hit 9"));
	}

	[Fact]
	public void DeathPlaysAndNIsBackToZeroTwoSecondsLater()
	{
		Host host = Load("M2", 0);
		// n returns to 0 only after 2 s of frames.
		Assert.Contains("| player plays death |", host.Run("die"));
		host.Run("wait 1.9");
		Assert.Equal(1, host.missions.n);
		host.Run("wait 0.1");
		Assert.Equal(0, host.missions.n);
	}
}
