// One test a job of the game, through the example's scene and the stand-in's frames, then the rules
// that the jobs rest on. The stand-in's state is static, so all tests are one class, one collection.
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Array = UnityScript.Lang.Array;

public class GameTests
{
	/// <summary>
	/// xUnit makes a new instance for each test, so each test builds its own scene. BuildScene
	/// calls Player.Reset first, which clears the objects, keys, coroutines, clicks and time left
	/// behind by the previous test.
	/// </summary>
	public GameTests() => Program.BuildScene();

	/// <summary>
	/// GetComponent(string) matches on the class name, so these lookups find the scripts that
	/// Program.BuildScene added to the named objects.
	/// </summary>
	static WorldControl World => (WorldControl)GameObject.Find("block_2").GetComponent("WorldControl");

	static actionQueue Queue => (actionQueue)GameObject.Find("actionQueue").GetComponent("actionQueue");

	static PlayerControl Marble => (PlayerControl)GameObject.Find("marble_glow").GetComponent("PlayerControl");

	static Array Queued => (Array)Queue.actionList_queue;

	/// <summary>
	/// Runs every line through Program.Run in order and returns only the last line's output.
	/// </summary>
	static string Play(params string[] lines) => lines.Select(Program.Run).ToList().Last();

	/// <summary>
	/// Slots as the tests read them: 0 is the angle left in degrees, 1 is the axis (1 for X,
	/// anything else Z), 2 is the rate with the same sign as the angle, and 3 is 1 for a lie and 0
	/// for the truth.
	/// </summary>
	static Array Turn(params object[] slots)
	{
		var turn = new Array();
		turn.AddRange(slots);
		return turn;
	}

	/// <summary>
	/// Run writes each drawn newline as a backslash and n, so the time ends at the first backslash
	/// after the "Time Alive: " label.
	/// </summary>
	static string TimeAlive(string shown) => shown.Split("Time Alive: ")[1].Split('\\')[0];

	[Fact]
	public void TitleMenuTogglesHelpAndBeginsTheGame()
	{
		Assert.DoesNotContain("Goal:", Play("wait 1"));
		Assert.Contains("TextField: Goal: Survive as long as possible.", Play("click Help and Credits", "wait 1"));
		Assert.DoesNotContain("Goal:", Play("click Help and Credits", "wait 1"));
		string shown = Play("click Begin Game", "wait 5");
		Assert.DoesNotContain("Begin Game", shown);
		Assert.InRange(float.Parse(TimeAlive(shown)), 0.09f, 0.11f);
		Assert.EndsWith("playing: block_2\n", shown);
	}

	[Theory]
	[InlineData("click Exit")]
	[InlineData("click Begin Game|click Quit")]
	[InlineData("escape 1")]
	public void ExitQuitAndEscapeEndTheProgram(string lines)
	{
		// One InlineData can hold several input lines, split on the bar.
		Assert.EndsWith("quit\n", Play(lines.Split('|')));
		Assert.True(Player.quit);
	}

	[Fact]
	public void FiveGeneratedActionsAreQueuedAndListed()
	{
		string shown = Play("click Begin Game", "wait 1");
		Assert.Equal(5, Queued.length);
		// Lie threshold after one frame; see the comment on the Restart test for how 94 arises.
		Assert.Equal(94, Queue.lie_threshold);
		// Reversed, so the listing starts from index 4, which the next test treats as the oldest
		// action.
		string listed = string.Concat(Queued.Cast<Array>().Reverse().Select(a => "[" + ((int)a[1] == 1 ? "X" : "Z") + "-Axis: " + a[0] + " degrees.]  "));
		Assert.Contains("TextField: Upcoming Actions:\\n" + listed + "\n", shown);
		foreach (Array action in Queued)
		{
			Assert.Contains(action[1], new object[] { 1, 2 });
			// Angle and rate share a sign, so an action always turns toward using its angle up.
			Assert.Equal(Math.Sign((int)action[0]), Math.Sign((float)action[2]));
			Assert.Contains(action[3], new object[] { 0, 1 });
		}
	}

	[Fact]
	public void OldestActionTurnsTheCubeUntilItsAngleIsUsedUp()
	{
		Play("click Begin Game", "wait 1");
		var oldest = (Array)Queued[4];
		// Forced to the truth so that the action is executed rather than swapped out as a lie.
		oldest[3] = 0;
		float angle = Convert.ToSingle(oldest[0]), rate = (float)oldest[2];
		Play("wait 1");
		Assert.Same(oldest, World.cur_action);
		Assert.DoesNotContain(oldest, Queued.Cast<object>());
		// One frame uses rate × 0.02 s of the angle; with angle 30 and rate 10, 29.8 is left.
		Assert.Equal(angle - rate * 0.02f, Convert.ToSingle(oldest[0]), 3);
		// At most 500 frames (10 s) are waited for the action to finish.
		for (int frame = 0; frame < 500 && World.cur_action == oldest; frame++)
		{
			Play("wait 1");
		}
		Quaternion turned = GameObject.Find("block_2").transform.rotation;
		// From the identity, a turn about X alone has x equal to sin of half the angle (likewise z
		// for Z), so twice the arcsine gives the degrees turned, and the other component stays 0.
		float degrees = 2 * (float)Math.Asin((int)oldest[1] == 1 ? turned.x : turned.z) * Mathf.Rad2Deg;
		Assert.Equal(0, (int)oldest[1] == 1 ? turned.z : turned.x, 4);
		// The last frame can overshoot the angle by up to one frame's step, rate × 0.02, plus a
		// little for rounding.
		Assert.InRange(degrees - angle, -Math.Abs(rate) * 0.02f - 0.01f, Math.Abs(rate) * 0.02f + 0.01f);
	}

	[Fact]
	public void LieIsCountedShownAndSwappedForAFreshAction()
	{
		Play("click Begin Game", "wait 1");
		var lie = (Array)Queued[4];
		// Forced to be a lie, so the next frame should count it and take a fresh action in its
		// place.
		lie[3] = 1;
		string shown = Play("wait 1");
		Assert.Equal(1, World.lie_count);
		Assert.NotSame(lie, World.cur_action);
		Assert.IsType<Array>(World.cur_action);
		Assert.Contains("\\nYou have been lied to 1 time(s).", shown);
	}

	[Fact]
	public void ArrowsPushTheMarbleTowardAroundAndAwayFromTheCentre()
	{
		// No actions are queued, so the cube stays level and only the keys move the marble.
		Play("wait 1");
		// Set after one frame, so that the scripts' Start has already run.
		Queue.queueLength = 0;
		// Thirty frames (0.6 s) let the marble, placed at height 3, drop onto the cube's top face
		// at height 2.
		Play("click Begin Game", "wait 30");
		Rigidbody body = Marble.rigidbody;
		// The marble starts at (4, 3, 4), so inward is toward the origin in the horizontal plane.
		Vector3 inward = -new Vector3(4, 0, 4).normalized;
		Play("up 10");
		Assert.True(Vector3.Dot(body.velocity, inward) > 0.5f);
		Play("down 20");
		Assert.True(Vector3.Dot(body.velocity, inward) < -0.5f);
		body.velocity = new Vector3();
		Play("left 10");
		Vector3 left = body.velocity;
		Assert.True(left.magnitude > 0.5f && Math.Abs(Vector3.Dot(left, inward)) < 0.3f * left.magnitude);
		Play("right 20");
		Assert.True(Vector3.Dot(body.velocity, left) < 0);
		// On ground steeper than 60 degrees up pushes nothing.
		GameObject.Find("block_2").transform.rotation = Quaternion.Euler(new Vector3(70, 0, 0));
		Marble.transform.position = new Vector3(0, 8, 0);
		Play("wait 1");
		body.velocity = new Vector3();
		Play("up 2");
		Assert.Equal(1, Marble.slide);
		Assert.Equal(0, body.velocity.x + body.velocity.z);
		// In the air the ray down finds nothing, and the keys push nothing and throw nothing.
		System.IO.TextWriter error = Console.Error;
		var log = new System.IO.StringWriter();
		Console.SetError(log);
		Marble.transform.position = new Vector3(0, 20, 0);
		Play("up+left 1");
		Console.SetError(error);
		Assert.DoesNotContain("Exception", log.ToString());
	}

	[Fact]
	public void FallBelowTheFloorFailsTheRunOnce()
	{
		// Holding down for 3 s pushes the marble outward, and 150 more frames give it time to fall
		// past the floor.
		Play("click Begin Game", "down 150", "wait 150");
		Assert.Equal(1, Marble.gameFail);
		string shown = Play("wait 1");
		Assert.EndsWith("playing: marble_glow\n", shown);
		Assert.Contains("Label: You survived " + TimeAlive(shown) + " seconds!", shown);
		// Ten frames later the shown time is the same, so the clock stopped at the fall.
		Assert.Equal(TimeAlive(shown), TimeAlive(Play("wait 10")));
	}

	[Fact]
	public void RestartResetsTheRun()
	{
		Play("click Begin Game", "down 150", "wait 150");
		World.lie_count = 2;
		Play("click Restart");
		Assert.Equal(0, World.lie_count);
		Assert.Equal(new Quaternion(0, 0, 0, 1), GameObject.Find("block_2").transform.rotation);
		Assert.Equal(new Vector3(4, 3, 4), Marble.transform.position);
		Assert.Equal(0, Marble.gameFail);
		Assert.Equal(0, Queued.length);
		// Five generated actions then take this to 94, one apiece, as the first-frame test checks.
		Assert.Equal(99, Queue.lie_threshold);
		string shown = Play("wait 1");
		// One frame after the restart is 0.02 s.
		Assert.InRange(float.Parse(TimeAlive(shown)), 0.01f, 0.03f);
		Assert.Equal(5, Queued.length);
		Assert.Contains("playing: block_2", shown);
	}

	[Fact]
	public void CameraFollowsTheMarbleFromAboveAndQRunsAdjustCameraHeight()
	{
		Play("wait 1");
		Transform camera = GameObject.Find("Main Camera").transform;
		Vector3 raised = Marble.transform.position + Vector3.up * 4;
		// The camera lies on the line from the origin through the marble raised 4 up, 25 further
		// out than that point.
		Assert.True((camera.position - raised.normalized * (raised.magnitude + 25)).magnitude < 1e-3f);
		// The camera looks at the origin: its forward is the negative of its normalised position.
		Assert.True((camera.rotation * Vector3.forward + camera.position.normalized).magnitude < 1e-3f);
		Marble.transform.position = new Vector3(100, 0, 0);
		Play("wait 1");
		Assert.Equal(90, camera.position.magnitude, 3);
		Play("q 1");
		Assert.Equal(0, ((PlayerCamera)GameObject.Find("Main Camera").GetComponent("PlayerCamera")).camera_height);
	}

	[Fact]
	public void QueuedActionIsDescribedAndOutOfRangeGivesZero()
	{
		Play("click Begin Game", "wait 1");
		var action = (Array)Queue.viewAction(0);
		Assert.Same(Queued[0], action);
		var list = (eventList_2txt)GameObject.Find("eventList").GetComponent("eventList_2txt");
		Assert.Equal(((int)action[1] == 1 ? "X" : "Z") + " axis: " + action[0] + " degrees " + action[2] + " fast", list.parseAction(action));
		// Indices outside 0 to 4 give 0 rather than throwing.
		Assert.Equal(0, Queue.viewAction(5));
		Assert.Equal(0, Queue.viewAction(-1));
	}

	[Fact]
	public void ActionEndsOnceItsAngleIsUsedUpEitherWay()
	{
		Play("wait 1");
		Array forward = Turn(0.3f, 1, 10f, 0), back = Turn(-0.3f, 2, -10f, 0);
		Assert.Same(forward, World.executeAction(forward));
		// With 0.3 left and rate 10, a call uses 0.2 (10 × 0.02 s), leaving 0.1. The second call
		// passes zero, so the action ends and 0 is returned; the negative action mirrors this.
		Assert.Equal(0, World.executeAction(forward));
		Assert.Same(back, World.executeAction(back));
		Assert.Equal(0, World.executeAction(back));
	}

	[Fact]
	public void QueueIsFirstInFirstOutAndZeroWhenEmpty()
	{
		Play("wait 1");
		Queue.pushAction("first");
		Queue.pushAction("second");
		Assert.Equal("first", Queue.popAction());
		Assert.Equal("second", Queue.popAction());
		Assert.Equal(0, Queue.popAction());
	}

	[Fact]
	public void LieThresholdFallsToAFloorOfTen()
	{
		Play("wait 1");
		Queue.lie_threshold = 11;
		Queue.generateAction();
		Queue.generateAction();
		Assert.Equal(10, Queue.lie_threshold);
	}

	[Fact]
	public void LiesInARowRaiseTheThresholdUntilATruthAndCountNoMoreAfterAFall()
	{
		Play("wait 1");
		Queue.lie_threshold = 50;
		// From 50, the first lie in a row lowers the threshold by one, the second leaves it, and
		// the third raises it by one: 49, 49, 50.
		foreach (int rise in new[] { 0, 1, 2 })
		{
			int before = Convert.ToInt32(Queue.lie_threshold);
			World.executeAction(Turn(1f, 1, 10f, 1));
			Assert.Equal(before + rise - 1, Convert.ToInt32(Queue.lie_threshold));
		}
		World.executeAction(Turn(1f, 1, 10f, 0));
		Assert.Equal(0, World.lie_chain);
		Marble.gameFail = 1;
		// After a fall this lie is not counted, so the count stays at the three lies above.
		World.executeAction(Turn(1f, 1, 10f, 1));
		Assert.Equal(3, World.lie_count);
	}
}
