/*
 * Drives the player object with forces from the arrow keys while the WorldControl component on
 * block_2 reports begin_game and the fall flag is clear. Each frame Update starts updatePosition2,
 * which faces the object toward block_2, casts a short ray down to judge ground slope and height,
 * and pushes the body forward along its heading and sideways along a cross product with the ground
 * normal. Falling below y = -30 sets gameFail, stops the world's audio and plays this object's
 * own; restartGame clears the flag and resets position and velocity. updatePosition, step and turn
 * write similar vectors into vert and horizon without applying force.
 */
#pragma warning disable 0162
#pragma warning disable 0219
#pragma warning disable 0414
using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class PlayerControl : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Slope limit in degrees between the ground normal and world up; steeper ground sets slide to
	/// 1, which blocks forward pushing. Set to 60 in Start.
	/// </summary>
	public float slide_angle;
	
	/// <summary>
	/// Flag of 0 or 1, held as object and compared through runtime operators.
	/// </summary>
	public object slide;
	
	/// <summary>
	/// Results of the latest downward RaycastAll; only element 0 is read.
	/// </summary>
	public global::UnityEngine.RaycastHit[] hit;
	
	/// <summary>
	/// Sideways vector written by turn.
	/// </summary>
	public object horizon;
	
	/// <summary>
	/// Forward vector written by step.
	/// </summary>
	public object vert;
	
	/// <summary>
	/// 0 while playing, 1 after a fall; it gates input handling and makes the fall branch run once
	/// per fall.
	/// </summary>
	public object gameFail;
	
	/// <summary>
	/// WorldControl component found by name, so begin_game and audio are read on it late-bound.
	/// </summary>
	public object myGame;
	
	public PlayerControl()
	{
	}
	
	public  void Start()
	{
		global::UnityEngine.MonoBehaviour.print( "PlayerControl Started" );
		this.myGame = global::UnityEngine.GameObject.Find( "block_2" ).GetComponent( "WorldControl" );
		this.slide = 0;
		this.slide_angle = 60;
		this.horizon = new global::UnityEngine.Vector3((0), (0), (0));
		this.vert = new global::UnityEngine.Vector3((0), (0), (0));
		this.gameFail = 0;
	}
	
	public  void Update()
	{
		// StartCoroutine runs the coroutine up to its first yield at once, and updatePosition2
		// applies its force before that yield, so force is applied once per frame.
		if( ( global::Boo.Lang.Runtime.RuntimeServices.ToBool( global::Boo.Lang.Runtime.RuntimeServices.GetProperty( this.myGame, "begin_game" ) ) && ! global::Boo.Lang.Runtime.RuntimeServices.ToBool( this.gameFail ) ) )
		{
			this.StartCoroutine_Auto( this.updatePosition2() );
		}
		// Testing gameFail == 0 keeps the audio from being stopped and restarted on every frame
		// spent below -30.
		if( ( this.transform.position.y < -30 && global::Boo.Lang.Runtime.RuntimeServices.EqualityOperator( this.gameFail, 0 ) ) )
		{
			this.gameFail = 1;
			global::UnityScript.Lang.UnityRuntimeServices.Invoke( global::Boo.Lang.Runtime.RuntimeServices.GetProperty( this.myGame, "audio" ), "Stop", new object[]{}, typeof(global::UnityEngine.MonoBehaviour) );
			this.audio.Play();
		}
	}
	
	public  void restartGame()
	{
		this.gameFail = 0;
		// Puts the object back at (4, 3, 4) and zeroes velocity so the fall speed does not carry
		// into the new run.
		this.transform.position = new global::UnityEngine.Vector3((4), (3), (4));
		this.transform.rigidbody.velocity = new global::UnityEngine.Vector3((0), (0), (0));
	}
	
	/// <summary>
	/// Up or down picks step with -5 or 5, and left or right picks turn with -0.5 or 0.5; each
	/// branch waits for the coroutine it started.
	/// </summary>
	public  global::System.Collections.IEnumerator updatePosition()
	{
		if( global::UnityEngine.Input.GetKey( "up" ) )
		{
			yield return this.StartCoroutine_Auto( this.step( -5 ) );
		}
		else
		{
			if( global::UnityEngine.Input.GetKey( "down" ) )
			{
				yield return this.StartCoroutine_Auto( this.step( 5 ) );
			}
		}
		if( global::UnityEngine.Input.GetKey( "left" ) )
		{
			yield return this.StartCoroutine_Auto( this.turn( 0.5F * -1 ) );
		}
		else
		{
			if( global::UnityEngine.Input.GetKey( "right" ) )
			{
				yield return this.StartCoroutine_Auto( this.turn( 0.5F ) );
			}
		}
	}
	
	public  global::System.Collections.IEnumerator step( object step_size )
	{
		global::UnityEngine.Vector3 position = this.transform.position;
		this.transform.LookAt( global::UnityEngine.GameObject.Find( "block_2" ).transform );
		// Heading in radians after facing block_2; its sine and cosine give the horizontal
		// direction.
		float yaw = this.transform.eulerAngles.y * global::UnityEngine.Mathf.Deg2Rad;
		// The ray starts one unit above the object and reaches four units down, so a hit distance
		// near 1 means ground level with the object's position.
		this.hit = global::UnityEngine.Physics.RaycastAll( new global::UnityEngine.Vector3(position.x, position.y + 1, position.z), -global::UnityEngine.Vector3.up, 4 );
		if( this.hit[ 0 ].distance > 0 )
		{
			// Example: ground tilted 70 degrees from up exceeds 60 and marks sliding.
			if( global::UnityEngine.Vector3.Angle( this.hit[ 0 ].normal, global::UnityEngine.Vector3.up ) > this.slide_angle )
			{
				global::UnityEngine.Debug.Log( global::UnityEngine.Vector3.Angle( this.hit[ 0 ].normal, global::UnityEngine.Vector3.up ) );
				this.slide = 1;
			}
			else
			{
				this.slide = 0;
			}
			global::UnityEngine.Debug.Log( this.hit[ 0 ].distance );
			global::UnityEngine.Debug.Log( this.slide );
		}
		// Only on gentle ground with a hit 1 to 1.5 units below the ray origin is vert set to
		// (-step_size·sin yaw, current vertical velocity, -step_size·cos yaw); otherwise vert
		// keeps its old value.
		if( ( global::Boo.Lang.Runtime.RuntimeServices.ToBool( global::Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator( "op_LessThan", ((object)(this.slide)), ((object)(1)) ) ) && ( this.hit[ 0 ].distance < 1.5 && this.hit[ 0 ].distance > 1 ) ))
		{
			this.vert = new global::UnityEngine.Vector3(global::Boo.Lang.Runtime.RuntimeServices.UnboxSingle(global::Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator( "op_Multiply", ((object)(global::Boo.Lang.Runtime.RuntimeServices.InvokeUnaryOperator( "op_UnaryNegation", step_size ))), ((object)(global::UnityEngine.Mathf.Sin( yaw ))) )), this.transform.rigidbody.velocity.y, global::Boo.Lang.Runtime.RuntimeServices.UnboxSingle(global::Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator( "op_Multiply", ((object)(global::Boo.Lang.Runtime.RuntimeServices.InvokeUnaryOperator( "op_UnaryNegation", step_size ))), ((object)(global::UnityEngine.Mathf.Cos( yaw ))) )));
		}
		global::UnityEngine.Debug.Log( this.vert );
		yield return new global::UnityEngine.WaitForSeconds( 0.01F );
	}
	
	public  global::System.Collections.IEnumerator turn( object deg )
	{
		global::UnityEngine.Vector3 sideAxis = new global::UnityEngine.Vector3((0), (0), (0));
		global::UnityEngine.Vector3 position = this.transform.position;
		this.hit = global::UnityEngine.Physics.RaycastAll( new global::UnityEngine.Vector3(position.x, position.y + 1, position.z), -global::UnityEngine.Vector3.up, 4 );
		if( this.hit[ 0 ].distance > 0 )
		{
			// Crossing the position vector, measured from the world origin, with the ground normal
			// gives an axis perpendicular to both; it stays zero when the distance test fails.
			sideAxis = global::UnityEngine.Vector3.Cross( new global::UnityEngine.Vector3(position.x, position.y, position.z), this.hit[ 0 ].normal );
			sideAxis.Normalize();
		}
		position = this.transform.position;
		this.transform.LookAt( global::UnityEngine.GameObject.Find( "block_2" ).transform );
		// Each component is deg × 15 × the axis component; deg 0.5 gives 7.5 × sideAxis.
		this.horizon = new global::UnityEngine.Vector3(global::Boo.Lang.Runtime.RuntimeServices.UnboxSingle(global::Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator( "op_Multiply", ((object)(global::Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator( "op_Multiply", ((object)(deg)), ((object)(15)) ))), ((object)(sideAxis.x)) )), global::Boo.Lang.Runtime.RuntimeServices.UnboxSingle(global::Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator( "op_Multiply", ((object)(global::Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator( "op_Multiply", ((object)(deg)), ((object)(15)) ))), ((object)(sideAxis.y)) )), global::Boo.Lang.Runtime.RuntimeServices.UnboxSingle(global::Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator( "op_Multiply", ((object)(global::Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator( "op_Multiply", ((object)(deg)), ((object)(15)) ))), ((object)(sideAxis.z)) )));
		yield return new global::UnityEngine.WaitForSeconds( 0.01F );
	}
	
	public  global::System.Collections.IEnumerator updatePosition2()
	{
		// Input codes: 1 up, 2 down, 0 none; turns use 3 left, 4 right. Up wins over down and left
		// over right.
		int forwardInput = 0;
		int turnInput = 0;
		// Up turns 14 into -14; with the negation in moveForce, up pushes along +(sin yaw, cos
		// yaw), toward block_2, and down the opposite way.
		float stepSpeed = 14;
		float turnAmount = 0;
		if( global::UnityEngine.Input.GetKey( "up" ) )
		{
			forwardInput = 1;
			stepSpeed *= -1;
		}
		else
		{
			if( global::UnityEngine.Input.GetKey( "down" ) )
			{
				forwardInput = 2;
				stepSpeed *= 1;
			}
		}
		if( global::UnityEngine.Input.GetKey( "left" ) )
		{
			turnInput = 3;
			turnAmount = 0.5F * -1;
		}
		else
		{
			if( global::UnityEngine.Input.GetKey( "right" ) )
			{
				turnInput = 4;
				turnAmount = 0.5F;
			}
		}
		global::UnityEngine.Vector3 turnForce = new global::UnityEngine.Vector3((0), (0), (0));
		global::UnityEngine.Vector3 moveForce = new global::UnityEngine.Vector3((0), (0), (0));
		global::UnityEngine.Vector3 sideAxis = new global::UnityEngine.Vector3((0), (0), (0));
		global::UnityEngine.Vector3 position;
		if( ( forwardInput == 1 || forwardInput == 2 ) )
		{
			position = this.transform.position;
			this.transform.LookAt( global::UnityEngine.GameObject.Find( "block_2" ).transform );
			float yaw = this.transform.eulerAngles.y * global::UnityEngine.Mathf.Deg2Rad;
			this.hit = global::UnityEngine.Physics.RaycastAll( new global::UnityEngine.Vector3(position.x, position.y + 1, position.z), -global::UnityEngine.Vector3.up, 4 );
			if( ( this.hit.Length > 0 && this.hit[ 0 ].distance > 0 ) )
			{
				// Steep ground frees rotation so the body can tumble; gentle ground freezes it.
				if( global::UnityEngine.Vector3.Angle( this.hit[ 0 ].normal, global::UnityEngine.Vector3.up ) > this.slide_angle )
				{
					this.slide = 1;
					this.transform.rigidbody.freezeRotation = false;
				}
				else
				{
					this.slide = 0;
					this.transform.rigidbody.freezeRotation = true;
				}
				// Quaternion is a struct, so each component is zeroed on a copy and assigned back;
				// after the three passes only w is left.
				global::UnityEngine.Quaternion rotationX = this.transform.rigidbody.rotation;
				rotationX.x = 0;
				this.transform.rigidbody.rotation = rotationX;
				global::UnityEngine.Quaternion rotationY = this.transform.rigidbody.rotation;
				rotationY.y = 0;
				this.transform.rigidbody.rotation = rotationY;
				global::UnityEngine.Quaternion rotationZ = this.transform.rigidbody.rotation;
				rotationZ.z = 0;
				this.transform.rigidbody.rotation = rotationZ;
			}
			// Forward force only when not sliding and ground lies 0.5 to 1.5 units below the ray
			// origin; airborne or sliding frames get no push.
			if( ( global::Boo.Lang.Runtime.RuntimeServices.ToBool( global::Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator( "op_LessThan", ((object)(this.slide)), ((object)(1)) ) ) && ( this.hit.Length > 0 && this.hit[ 0 ].distance < 1.5 && this.hit[ 0 ].distance > 0.5 ) ))
			{
				moveForce = new global::UnityEngine.Vector3(stepSpeed * -1 * global::UnityEngine.Mathf.Sin(yaw), 0, stepSpeed * -1 * global::UnityEngine.Mathf.Cos(yaw));
			}
		}
		if( ( turnInput == 3 || turnInput == 4 ) )
		{
			position = this.transform.position;
			this.hit = global::UnityEngine.Physics.RaycastAll( new global::UnityEngine.Vector3(position.x, position.y + 1, position.z), -global::UnityEngine.Vector3.up, 4 );
			if( ( this.hit.Length > 0 && this.hit[ 0 ].distance > 0 ) )
			{
				sideAxis = global::UnityEngine.Vector3.Cross( new global::UnityEngine.Vector3(position.x, position.y, position.z), this.hit[ 0 ].normal );
				sideAxis.Normalize();
			}
			// Turning uses the same height window as moving but ignores slide, so steering works
			// on steep ground.
			if( ( this.hit.Length > 0 && this.hit[ 0 ].distance < 1.5 && this.hit[ 0 ].distance > 0.5 ) )
			{
				// x uses gain 45, y and z use 35; turnAmount 0.5 gives 22.5 × sideAxis.x on x.
				turnForce = new global::UnityEngine.Vector3(turnAmount * 45 * sideAxis.x, turnAmount * 35 * sideAxis.y, turnAmount * 35 * sideAxis.z);
			}
			if( this.hit.Length > 0 )
			{
				global::UnityEngine.Debug.Log( global::Boo.Lang.Runtime.RuntimeServices.op_Addition( "dist ", ((object)(this.hit[ 0 ].distance)) ) );
			}
		}
		// Vertical parts are dropped so pushes stay horizontal. Example: up held at yaw 0 gives
		// moveForce (0, 0, 14), and AddForce receives (0, 0, 98).
		global::UnityEngine.Vector3 totalForce = new global::UnityEngine.Vector3(turnForce.x, 0, turnForce.z) + new global::UnityEngine.Vector3(moveForce.x, 0, moveForce.z);
		global::UnityEngine.Debug.Log( global::Boo.Lang.Runtime.RuntimeServices.op_Addition( "combined", ((object)(totalForce)) ) );
		this.transform.rigidbody.AddForce( 7 * totalForce );
		// The wait is the last step, so the coroutine has no further effect after it.
		yield return new global::UnityEngine.WaitForSeconds( 0.01F );
	}
}
