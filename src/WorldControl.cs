/*
 * Runs a rotating-world game. OnGUI shows a start menu until Begin is pressed, then a status bar
 * with the upcoming actions, the time alive and the lie count. After Begin, FixedUpdate takes one
 * action at a time from the action queue component, and executeAction turns this object's
 * rigidbody a little on each physics step until the action's angle is used up. cur_action holds 0
 * between actions. Start finds the queue and player components by name, and every other method
 * reaches them through late-bound RuntimeServices calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(Coroutine))]
[RequireComponent(typeof(CharacterController))]
public class WorldControl : MonoBehaviour
{
	/// <summary>
	/// Calls to popAction, generateAction, restartGame, lie_threshold and actionList_queue are
	/// resolved by name at run time, so the component found in Start must provide these members.
	/// </summary>
	public object myGameActions;

	public object myGamePlayer;

	/// <summary>
	/// 0 means no action is running; any other value is the action array being played out.
	/// </summary>
	public object cur_action;

	public object begin_game;

	public object show_help;

	public object start_time;

	public object max_speed;

	/// <summary>
	/// Counts lies in a row; any truthful action resets it, and it sets how much the lie threshold
	/// grows.
	/// </summary>
	public object lie_chain;

	public object lie_count;

	public object time_alive;

	public WorldControl()
	{
	}

	public void OnGUI()
	{
		if (!RuntimeServices.ToBool(begin_game))
		{
			GUI.Box(new Rect((float)10, (float)10, (float)230, (float)270), "DeceptiCube");
			if (GUI.Button(new Rect((float)35, (float)40, (float)180, (float)50), "Begin Game"))
			{
				// Time alive is measured from this moment; restartGame resets it the same way.
				start_time = Time.time;
				begin_game = true;
				max_speed = 0;
				GUI.enabled = false;
				audio.Play();
			}
			if (GUI.Button(new Rect((float)35, (float)120, (float)180, (float)50), "Help and Credits"))
			{
				show_help = !RuntimeServices.ToBool(show_help);
			}
			if (GUI.Button(new Rect((float)35, (float)200, (float)180, (float)50), "Exit"))
			{
				Application.Quit();
			}
			if (RuntimeServices.ToBool(show_help))
			{
				GUI.TextField(new Rect((float)220, (float)120, (float)275, (float)260), "Goal: Survive as long as possible.\n\nArrow Keys: Move\n\nExit: Escape Key\n\n\tThe computer will list the next 5 rotations in\nthe order they will be executed, but beware,\nthe computer may be lying!\n\nGame Designers:\nAlex Morgan\nJordan Reed\nSam Carter\nTaylor Brooks\nCasey Lane\n\nMusic From:\nhttp://music.example/artist");
			}
		}
		else
		{
			// time_alive only advances while the player has not failed, so it freezes when the
			// player fails and the final message shows that value.
			if (!RuntimeServices.ToBool(RuntimeServices.GetProperty(myGamePlayer, "gameFail")))
			{
				time_alive = Time.time - ((float)start_time);
			}
			// Left and right halves of a 35-pixel strip along the bottom of the screen.
			GUI.TextField(new Rect((float)0, (float)(Screen.height - 35), (float)(Screen.width / 2), (float)35), parseAction());
			GUI.TextField(new Rect((float)(Screen.width / 2), (float)(Screen.height - 35), (float)(Screen.width / 2), (float)35), "Time Alive: " + time_alive + "\nYou have been lied to " + lie_count + " time(s).");
			if (GUI.Button(new Rect((float)(Screen.width - 50), (float)(Screen.height - 70), (float)50, (float)30), "Quit"))
			{
				Application.Quit();
			}
			if (GUI.Button(new Rect((float)(Screen.width - 130), (float)(Screen.height - 70), (float)70, (float)30), "Restart"))
			{
				restartGame();
			}
			if (RuntimeServices.ToBool(RuntimeServices.GetProperty(myGamePlayer, "gameFail")))
			{
				GUI.Box(new Rect((float)(Screen.width / 2 - 80), (float)0, (float)(Screen.width / 2 + 80), (float)80), string.Empty);
				GUI.Label(new Rect((float)(Screen.width / 2 - 60), (float)30, (float)(Screen.width / 2 + 60), (float)50), "You survived " + time_alive + " seconds!");
			}
		}
	}

	public void Start()
	{
		myGameActions = GameObject.Find("actionQueue").GetComponent("actionQueue");
		myGamePlayer = GameObject.Find("marble_glow").GetComponent("PlayerControl");
		cur_action = 0;
		begin_game = false;
		show_help = false;
		lie_count = 0;
		lie_chain = 0;
	}

	public void restartGame()
	{
		start_time = Time.time;
		lie_count = 0;
		cur_action = 0;
		// transform.rotation returns a copy, so each component is zeroed on a local copy and then
		// written back.
		Quaternion transform_rotation = transform.rotation;
		transform_rotation.x = (float)0;
		transform.rotation = transform_rotation;
		transform_rotation = transform.rotation;
		transform_rotation.y = (float)0;
		transform.rotation = transform_rotation;
		transform_rotation = transform.rotation;
		transform_rotation.z = (float)0;
		transform.rotation = transform_rotation;
		// The player and the queue reset themselves through calls resolved by name, so both
		// components need a restartGame method.
		RuntimeServices.Invoke(myGamePlayer, "restartGame", new object[0]);
		RuntimeServices.Invoke(myGameActions, "restartGame", new object[0]);
		audio.Play();
	}

	public void Update()
	{
		if (Input.GetKey("escape"))
		{
			Application.Quit();
		}
	}

	public void FixedUpdate()
	{
		if (RuntimeServices.ToBool(begin_game))
		{
			// An empty slot pulls the next action, and the second check runs it in the same step.
			// That action then runs on every step until executeAction returns 0.
			if (RuntimeServices.EqualityOperator(cur_action, 0))
			{
				cur_action = RuntimeServices.Invoke(myGameActions, "popAction", new object[0]);
			}
			if (!RuntimeServices.EqualityOperator(cur_action, 0))
			{
				cur_action = executeAction(cur_action);
			}
		}
	}

	/// <summary>
	/// The left key starts a +2 degree turn about Y and the right key a -2 degree turn; with
	/// neither key pressed nothing happens.
	/// </summary>
	public IEnumerator updateEnvironment()
	{
		if (Input.GetKey("left"))
		{
			yield return StartCoroutine(RotateWorld(1));
		}
		else
		{
			if (Input.GetKey("right"))
			{
				yield return StartCoroutine(RotateWorld(-1));
			}
		}
	}

	/// <summary>
	/// Only the sign of angle counts: the turn is 2 degrees about Y either way, or none for 0, and
	/// a 0.05 second wait follows.
	/// </summary>
	public IEnumerator RotateWorld(object angle)
	{
		if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", angle, 0)))
		{
			transform.Rotate((float)0, (float)-2, (float)0);
		}
		else if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", angle, 0)))
		{
			transform.Rotate((float)0, (float)2, (float)0);
		}
		yield return new WaitForSeconds(0.05f);
	}

	public object getStartTime()
	{
		object result;
		// Before Begin start_time is unset, and a time of 0 also reads as false, so both cases
		// return 0.
		if (RuntimeServices.ToBool(start_time))
		{
			result = start_time;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Reads turn_data as [0] remaining degrees, [1] axis code (1 for X, 2 for Z), [2] signed speed
	/// in degrees per second and [3] a lie flag, where 1 marks a lie. Returns the same array while
	/// degrees remain, or 0 once the action is done.
	/// </summary>
	public object executeAction(object turn_data)
	{
		Quaternion quaternion;
		// Lies are counted only while the player is still alive. A lying action is replaced by the
		// result of generateAction, so the action that was listed never runs.
		if (RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(turn_data, string.Empty, new object[] { 3 }), 1) && !RuntimeServices.ToBool(RuntimeServices.GetProperty(myGamePlayer, "gameFail")))
		{
			lie_count = RuntimeServices.InvokeBinaryOperator("op_Addition", lie_count, 1);
			lie_chain = RuntimeServices.InvokeBinaryOperator("op_Addition", lie_chain, 1);
			// The threshold rises by lie_chain / 2, rounded; a chain of 4 adds 2.
			RuntimeServices.SetProperty(myGameActions, "lie_threshold", RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.GetProperty(myGameActions, "lie_threshold"), Mathf.Round(RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Division", lie_chain, 2)))));
			turn_data = RuntimeServices.Invoke(myGameActions, "generateAction", new object[0]);
		}
		else
		{
			lie_chain = 0;
		}
		if (RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(turn_data, string.Empty, new object[] { 1 }), 1))
		{
			// Each step turns speed × deltaTime degrees, so a speed of 45 with a 0.02 step turns
			// 0.9 degrees. Axis codes other than 1 and 2 turn nothing but still count down.
			quaternion = Quaternion.Euler((Vector3.right * RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(turn_data, string.Empty, new object[] { 2 }))) * Time.deltaTime);
			transform.rigidbody.MoveRotation(transform.rigidbody.rotation * quaternion);
		}
		else
		{
			if (RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(turn_data, string.Empty, new object[] { 1 }), 2))
			{
				quaternion = Quaternion.Euler((Vector3.forward * RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(turn_data, string.Empty, new object[] { 2 }))) * Time.deltaTime);
				transform.rigidbody.MoveRotation(transform.rigidbody.rotation * quaternion);
			}
		}
		// The remaining degrees shrink by the same amount each step, so 90 degrees at 45 per
		// second ends after 100 steps of 0.02.
		RuntimeServices.SetSlice(turn_data, string.Empty, new object[] { 0, RuntimeServices.InvokeBinaryOperator("op_Subtraction", RuntimeServices.GetSlice(turn_data, string.Empty, new object[] { 0 }), RuntimeServices.InvokeBinaryOperator("op_Multiply", RuntimeServices.GetSlice(turn_data, string.Empty, new object[] { 2 }), Time.deltaTime)) });
		// The action is done when the remainder reaches or crosses zero in its direction of
		// travel, which covers both positive and negative speeds.
		if ((RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", RuntimeServices.GetSlice(turn_data, string.Empty, new object[] { 2 }), 0)) && RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThanOrEqual", RuntimeServices.GetSlice(turn_data, string.Empty, new object[] { 0 }), 0))) || (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", RuntimeServices.GetSlice(turn_data, string.Empty, new object[] { 2 }), 0)) && RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", RuntimeServices.GetSlice(turn_data, string.Empty, new object[] { 0 }), 0))))
		{
			return 0;
		}
		else
		{
			return turn_data;
		}
	}

	public string parseAction()
	{
		string text = string.Empty;
		// The queue holds the newest action first and each entry is prepended, so the text lists
		// the actions in the order they run.
		object queue = RuntimeServices.GetProperty(myGameActions, "actionList_queue");
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(queue);
		while (enumerator.MoveNext())
		{
			object action = enumerator.Current;
			text = "[" + getAxisName(RuntimeServices.GetSlice(action, string.Empty, new object[] { 1 })) + RuntimeServices.GetSlice(action, string.Empty, new object[] { 0 }) + " degrees.]  " + text;
		}
		text = "Upcoming Actions:\n" + text;
		return text;
	}

	/// <summary>
	/// Codes other than 1 and 2 return null, which adds nothing when concatenated.
	/// </summary>
	public object getAxisName(object thisAxis)
	{
		object axisName = null;
		if (RuntimeServices.EqualityOperator(thisAxis, 1))
		{
			axisName = "X-Axis: ";
		}
		else
			if (RuntimeServices.EqualityOperator(thisAxis, 2))
		{
			axisName = "Z-Axis: ";
		}
		return axisName;
	}

	public void Main()
	{
	}
}
