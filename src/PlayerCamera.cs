/*
 * Places the camera each frame on the ray from the world origin through a point four units above
 * the object named marble_glow, then turns it to face the origin. Its distance from the origin is
 * that lifted point's distance plus 25, or a fixed 90 once the lifted distance passes 70. Update
 * also starts a coroutine every frame that reads the q and e keys and passes a height step of -0.1
 * or 0.1 to adjustCameraHeight.
 */
#pragma warning disable 0162
#pragma warning disable 0219
#pragma warning disable 0414
using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class PlayerCamera : UnityEngine.MonoBehaviour
{
	public int camera_hover_distance;
	
	public int camera_height;
	
	public PlayerCamera()
	{
		this.camera_hover_distance = 3;
		this.camera_height = 1;
	}
	
	public  void Start()
	{
		global::UnityEngine.MonoBehaviour.print( "Camera loaded" );
	}
	
	public  void Update()
	{
		// A new coroutine starts every frame, so each frame a key is held adds its own height
		// step.
		this.StartCoroutine_Auto( this.updateHeight() );
		global::UnityEngine.Vector3 ball_pos = global::UnityEngine.GameObject.Find( "marble_glow" ).transform.position;
		object delta_pos = null;
		int max_width_control = 70;
		ball_pos.y = ball_pos.y + 4;
		delta_pos = ball_pos.normalized;
		// Example: marble at (30, 0, 40) is lifted to (30, 4, 40), magnitude about 50.2, so the
		// camera sits about 75.2 units out in that direction; any lifted magnitude above 70 gives
		// 90.
		if (ball_pos.magnitude > max_width_control)
			delta_pos = global::Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator( "op_Multiply", ((object)(max_width_control+20)), delta_pos);
		else
			delta_pos = global::Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator( "op_Multiply", ((object)(ball_pos.magnitude+25)), delta_pos);
		this.transform.position = ((global::UnityEngine.Vector3)(delta_pos));
		this.transform.LookAt( new global::UnityEngine.Vector3((0), (0), (0)) );
	}
	
	public  global::System.Collections.IEnumerator updateHeight()
	{
		if( global::UnityEngine.Input.GetKey( "q" ) )
		{
			yield return this.StartCoroutine_Auto( this.adjustCameraHeight( 0.1F * -1 ) );
		}
		else
		{
			if( global::UnityEngine.Input.GetKey( "e" ) )
			{
				yield return this.StartCoroutine_Auto( this.adjustCameraHeight( 0.1F ) );
			}
		}
	}
	
	public  global::System.Collections.IEnumerator adjustCameraHeight( object delta )
	{
		// delta is typed object, so the addition goes through runtime operator dispatch before the
		// result is stored back as an int.
		this.camera_height = global::Boo.Lang.Runtime.RuntimeServices.UnboxInt32(global::Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator( "op_Addition", ((object)(this.camera_height)), ((object)(delta)) ));
		yield return new global::UnityEngine.WaitForSeconds( 0.01F );
	}
}
