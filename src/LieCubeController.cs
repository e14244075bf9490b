/*
 * Runs a cube-tilting game on this object: OnGUI shows a start menu, then a bottom status bar and
 * a survival message once the player fails. FixedUpdate takes actions one at a time from the
 * "actionQueue" component and turns the rigidbody a little each physics step until the action's
 * angle is used up. Actions flagged as lies are counted, raise the queue's lie_threshold and are
 * swapped for a freshly generated action. Start must run first, because it finds the queue and the
 * "marble_glow" player that the GUI, FixedUpdate and restartGame all read. A pair of nested
 * coroutines gives a one-shot 2-degree turn about the Y axis on the left or right arrow key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
[RequireComponent(typeof(Coroutine))]
[RequireComponent(typeof(CharacterController))]
public class LieCubeController : MonoBehaviour
{
    public object myGameActions;

    public object myGamePlayer;

    /// <summary>
    /// Either the action array being played out or the number 0, which means no action is in
    /// progress; FixedUpdate and executeAction both test for 0.
    /// </summary>
    public object cur_action;

    /// <summary>
    /// False until the Begin Game button is pressed; it gates both the HUD and FixedUpdate.
    /// </summary>
    public object begin_game;

    public object start_time;

    public object max_speed;

    /// <summary>
    /// Number of consecutive executeAction calls that hit a lie; any call without a lie resets it
    /// to 0.
    /// </summary>
    public object lie_chain;

    public object lie_count;

    /// <summary>
    /// Stops updating once the player's gameFail is true, so it keeps the time at failure for the
    /// survival message.
    /// </summary>
    public object time_alive;

    public LieCubeController()
    {
    }
    
    /// <summary>
    /// Draws the start menu before the game begins, and the HUD afterwards; it runs every GUI
    /// event, so the timer text refreshes continuously.
    /// </summary>
    public void OnGUI()
    {
        if (!RuntimeServices.ToBool(begin_game))
        {
            GUI.Box(new Rect((float)10, (float)10, (float)200, (float)180), "DeceptiCube");
            if (GUI.Button(new Rect((float)20, (float)40, (float)180, (float)50), "Begin Game"))
            {
                start_time = Time.time;
                begin_game = true;
                max_speed = 0;
                // Controls drawn after this point in the same pass, such as the Exit button, are
                // disabled.
                GUI.enabled = false;
                audio.Play();
            }
            if (GUI.Button(new Rect((float)20, (float)120, (float)180, (float)50), "Exit"))
            {
                Application.Quit();
            }
        }
        else
        {
            if (!RuntimeServices.ToBool(RuntimeServices.GetProperty(myGamePlayer, "gameFail")))
            {
                time_alive = RuntimeServices.InvokeBinaryOperator("op_Subtraction", Time.time, start_time);
            }
            // Width uses integer division, so on an odd width such as 1025 each half is 512 pixels
            // wide.
            GUI.TextField(new Rect((float)0, (float)(Screen.height - 35), (float)(Screen.width / 2), (float)35), "Bottom-left");
            GUI.TextField(new Rect((float)(Screen.width / 2), (float)(Screen.height - 35), (float)(Screen.width / 2), (float)35), (string)RuntimeServices.Coerce(RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.InvokeBinaryOperator("op_Addition", "Time Alive: ", time_alive), "\nYou have been lied to "), lie_count), " time(s)."), typeof(string)));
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
                // Drawn only after failure, as a box across the top of the screen with the
                // survival time inside.
                GUI.Box(new Rect((float)(Screen.width / 2 - 80), (float)0, (float)(Screen.width / 2 + 80), (float)80), string.Empty);
                UnityRuntimeServices.Invoke(typeof(GUI), "Label", new object[] { new Rect((float)(Screen.width / 2 - 60), (float)30, (float)(Screen.width / 2 + 60), (float)50), RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.InvokeBinaryOperator("op_Addition", "You survived ", time_alive), " seconds!") }, typeof(MonoBehaviour));
            }
        }
    }

    /// <summary>
    /// Links to the queue and player by object name; if either object is missing, Find returns null
    /// and the GetComponent call throws.
    /// </summary>
    public void Start()
    {
        myGameActions = GameObject.Find("actionQueue").GetComponent("actionQueue");
        myGamePlayer = GameObject.Find("marble_glow").GetComponent("PlayerControl");
        cur_action = 0;
        begin_game = false;
        lie_count = 0;
        // start_time is not set here, so getStartTime returns 0 until Begin Game is pressed.
        lie_chain = 0;
    }

    /// <summary>
    /// Restarts the timer and clears the current action, then straightens the cube and asks the
    /// player and queue to reset themselves; lie_count and lie_chain keep their values.
    /// </summary>
    public void restartGame()
    {
        start_time = Time.time;
        cur_action = 0;
        // Each quaternion component is zeroed in its own read-modify-write, because
        // transform.rotation returns a copy; w is left untouched.
        Quaternion rotation = transform.rotation;
        rotation.x = 0;
        transform.rotation = rotation;
        rotation = transform.rotation;
        rotation.y = 0;
        transform.rotation = rotation;
        rotation = transform.rotation;
        rotation.z = 0;
        transform.rotation = rotation;
        UnityRuntimeServices.Invoke(myGamePlayer, "restartGame", new object[0], typeof(MonoBehaviour));
        UnityRuntimeServices.Invoke(myGameActions, "restartGame", new object[0], typeof(MonoBehaviour));
        audio.Play();
    }
    
    public void Update()
    {
        if (Input.GetKey("escape"))
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// Runs at the physics rate, so each action advances by Time.deltaTime per fixed step, whatever
    /// the frame rate.
    /// </summary>
    public void FixedUpdate()
    {
        if (RuntimeServices.ToBool(begin_game))
        {
            if (RuntimeServices.EqualityOperator(cur_action, 0))
            {
                // The popped value is checked again below, so a queue that returns 0 just leaves
                // the cube idle for this step.
                cur_action = UnityRuntimeServices.Invoke(myGameActions, "popAction", new object[0], typeof(MonoBehaviour));
            }
            if (!RuntimeServices.EqualityOperator(cur_action, 0))
            {
                // executeAction returns the same array while the action is still running, and 0
                // once it is finished, which makes the next step pop a new one.
                cur_action = executeAction(cur_action);
            }
        }
    }

    public IEnumerator updateEnvironment()
    {
        return new LieCubeController.EnvironmentUpdater(this).GetEnumerator();
    }

    public IEnumerator RotateWorld(object angle)
    {
        return new LieCubeController.WorldRotator(angle, this).GetEnumerator();
    }

    /// <summary>
    /// Returns 0 while start_time is still null or 0, which is before the first Begin Game press.
    /// </summary>
    public object getStartTime()
    {
        if (RuntimeServices.ToBool(start_time))
        {
            return start_time;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Index 0 is the angle still to turn, 1 the axis (1 for X, 2 for Z), 2 the signed rate in
    /// degrees per second, and 3 the lie flag (1 means a lie).
    /// </summary>
    public object executeAction(object turn_data)
    {
        object step = null;
        // The lie flag is checked on every call, so a replacement that is itself flagged is
        // replaced again on the next step, which lengthens lie_chain.
        if (RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(turn_data, string.Empty, new object[] { 3 }), 1) && !RuntimeServices.ToBool(RuntimeServices.GetProperty(myGamePlayer, "gameFail")))
        {
            lie_count = RuntimeServices.InvokeBinaryOperator("op_Addition", lie_count, 1);
            lie_chain = RuntimeServices.InvokeBinaryOperator("op_Addition", lie_chain, 1);
            // The threshold grows by lie_chain / 2, rounded: a chain of 2 adds 1, and a chain of 4
            // adds 2.
            RuntimeServices.SetProperty(myGameActions, "lie_threshold", RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.GetProperty(myGameActions, "lie_threshold"), Mathf.Round(RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Division", lie_chain, 2)))));
            turn_data = UnityRuntimeServices.Invoke(myGameActions, "generateAction", new object[0], typeof(MonoBehaviour));
        }
        else
        {
            lie_chain = 0;
        }
        if (RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(turn_data, string.Empty, new object[] { 1 }), 1))
        {
            // Rotates about the cube's local X by rate × deltaTime, which is 0.9 degrees for rate
            // 45 at a 0.02 s step; the product is applied after the current rotation.
            step = Quaternion.Euler(new Vector3(RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(turn_data, string.Empty, new object[] { 2 })), (float)0, (float)0) * Time.deltaTime);
            transform.rigidbody.MoveRotation((Quaternion)RuntimeServices.InvokeBinaryOperator("op_Multiply", transform.rigidbody.rotation, step));
        }
        else
        {
            // Any axis value other than 1 or 2 turns nothing, but the remaining angle below is
            // still used up.
            if (RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(turn_data, string.Empty, new object[] { 1 }), 2))
            {
                step = Quaternion.Euler(new Vector3((float)0, (float)0, RuntimeServices.UnboxSingle(RuntimeServices.GetSlice(turn_data, string.Empty, new object[] { 2 }))) * Time.deltaTime);
                transform.rigidbody.MoveRotation((Quaternion)RuntimeServices.InvokeBinaryOperator("op_Multiply", transform.rigidbody.rotation, step));
            }
        }
        // Mutates the array in place, so the returned turn_data carries the reduced remaining
        // angle into the next call.
        RuntimeServices.SetSlice(turn_data, string.Empty, new object[] { 0, RuntimeServices.InvokeBinaryOperator("op_Subtraction", RuntimeServices.GetSlice(turn_data, string.Empty, new object[] { 0 }), RuntimeServices.InvokeBinaryOperator("op_Multiply", RuntimeServices.GetSlice(turn_data, string.Empty, new object[] { 2 }), Time.deltaTime)) });
        // Finishes once the remaining angle crosses zero in the direction of the rate: angle 90
        // with rate 45 ends after about 2 seconds, and -90 with rate -45 likewise. If the signs
        // differ, it ends after one step, and a rate of 0 never ends.
        if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", RuntimeServices.GetSlice(turn_data, string.Empty, new object[] { 2 }), 0)) && RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThanOrEqual", RuntimeServices.GetSlice(turn_data, string.Empty, new object[] { 0 }), 0)) || RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", RuntimeServices.GetSlice(turn_data, string.Empty, new object[] { 2 }), 0)) && RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", RuntimeServices.GetSlice(turn_data, string.Empty, new object[] { 0 }), 0)))
        {
            return 0;
        }
        else
        {
            return turn_data;
        }
    }

    /// <summary>
    /// Builds text such as "X axis: 90 degrees 45 fast" from the angle, the axis and the rate.
    /// </summary>
    public object parseAction(object thisAction)
    {
        object description = string.Empty;
        description = RuntimeServices.InvokeBinaryOperator("op_Addition", description, getAxisName(RuntimeServices.GetSlice(thisAction, string.Empty, new object[] { 1 })));
        // The text reads "<angle> degrees <rate> fast".
        description = RuntimeServices.InvokeBinaryOperator("op_Addition", description, RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.GetSlice(thisAction, string.Empty, new object[] { 0 }), " degrees "), RuntimeServices.GetSlice(thisAction, string.Empty, new object[] { 2 })), " fast"));
        return description;
    }

    /// <summary>
    /// Returns null for any axis other than 1 or 2.
    /// </summary>
    public object getAxisName(object thisAxis)
    {
        object axisName = null;
        if (RuntimeServices.EqualityOperator(thisAxis, 1))
        {
            axisName = "X axis: ";
        }
        else
        {
            if (RuntimeServices.EqualityOperator(thisAxis, 2))
            {
                axisName = "Z axis: ";
            }
        }
        return axisName;
    }

    [Serializable]
    internal sealed class WorldRotator : GenericGenerator<WaitForSeconds>
    {
        internal object Angle;
        
        internal LieCubeController Owner;

        public WorldRotator(object angle, LieCubeController owner)
        {
            Angle = angle;
            Owner = owner;
        }

        public override IEnumerator<WaitForSeconds> GetEnumerator()
        {
            return new LieCubeController.WorldRotator.WorldRotatorIterator(Angle, Owner);
        }

        [Serializable]
        internal sealed class WorldRotatorIterator : GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
        {
            internal object Angle;
            
            internal LieCubeController Owner;

            public WorldRotatorIterator(object angle, LieCubeController owner)
            {
                Angle = angle;
                Owner = owner;
            }

            /// <summary>
            /// The first call turns the owner 2 degrees about Y in the sign of Angle, or not at all
            /// for 0, and waits 0.05 s. The second call moves to the finished state without setting
            /// result, so it returns false and the coroutine ends.
            /// </summary>
            public override bool MoveNext()
            {
                bool result = default(bool);
                switch (_state)
                {
                    case 1:
                        break;
                    case 2:
                        Yield(1, null);
                        break;
                    default:
                        if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", Angle, 0)))
                        {
                            Owner.transform.Rotate((float)0, (float)(-2), (float)0);
                        }
                        else
                        {
                            if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", Angle, 0)))
                            {
                                Owner.transform.Rotate((float)0, (float)2, (float)0);
                            }
                        }
                        result = Yield(2, new WaitForSeconds(0.05f));
                        break;
                }
                return result;
            }
        }
    }

    [Serializable]
    internal sealed class EnvironmentUpdater : GenericGenerator<Coroutine>
    {
        internal LieCubeController Owner;

        public EnvironmentUpdater(LieCubeController owner)
        {
            Owner = owner;
        }

        public override IEnumerator<Coroutine> GetEnumerator()
        {
            return new LieCubeController.EnvironmentUpdater.EnvironmentUpdaterIterator(Owner);
        }

        [Serializable]
        internal sealed class EnvironmentUpdaterIterator : GenericGeneratorEnumerator<Coroutine>, System.Collections.IEnumerator
        {
            internal LieCubeController Owner;

            public EnvironmentUpdaterIterator(LieCubeController owner)
            {
                Owner = owner;
            }

            /// <summary>
            /// The first call starts a WorldRotator and waits for it: left gives +1, a +2 degree
            /// turn, and right gives -1, a -2 degree turn. With neither key held, it returns false
            /// at once. After the nested coroutine completes, it ends, so each run yields at most
            /// one turn.
            /// </summary>
            public override bool MoveNext()
            {
                bool result = default(bool);
                switch (_state)
                {
                    case 1:
                        break;
                    case 2:
                    case 3:
                        Yield(1, null);
                        break;
                    default:
                        if (Input.GetKey("left"))
                        {
                            result = Yield(2, Owner.StartCoroutine_Auto(Owner.RotateWorld(1)));
                        }
                        else if (Input.GetKey("right"))
                        {
                            result = Yield(3, Owner.StartCoroutine_Auto(Owner.RotateWorld(-1)));
                        }
                        else
                        {
                            Yield(1, null);
                        }
                        break;
                }
                return result;
            }
        }
    }
}
