/*
 * Keeps a buffer of randomly generated actions, refilled to queueLength (5) each frame while
 * WorldControl's begin_game is true. Each action is a four-element array: a signed left/right
 * amount, an up/down code of 1 or 2, a falseStep magnitude with the same sign as the first
 * element, and a 0/1 flag drawn against lie_threshold. Ranges widen with time since the world's
 * start time, and lie_threshold drops by one per action to 10, so the 1 flag grows common.
 * pushAction adds at the front and popAction takes from the end, giving first-in first-out order;
 * viewAction reads by index.
 */
#pragma warning disable 0162
#pragma warning disable 0219
#pragma warning disable 0414
using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class actionQueue : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// UnityScript Array with the newest action at index 0 and the oldest at the end.
	/// </summary>
	public object actionList_queue;
	
	/// <summary>
	/// Size the queue is refilled to each frame.
	/// </summary>
	public object queueLength;
	
	/// <summary>
	/// Seconds since WorldControl's start time, refreshed in Update and after each generated
	/// action.
	/// </summary>
	public object elapsed_time;
	
	public object startTime;
	
	/// <summary>
	/// Starts at 99; a random value scaled to 0..99 below it yields flag 0, otherwise 1.
	/// </summary>
	public object lie_threshold;
	
	public int lie_chain;
	
	public object myGame;
	
	public object actionTransform;
	
	public actionQueue()
	{
		this.lie_chain = 0;
	}
	
	public  void pushAction( object newAction )
	{
		// The queue is replaced by a new array holding the new action followed by the old entries.
		global::UnityScript.Lang.Array array = new global::UnityScript.Lang.Array();
		array[ 0 ] = newAction;
		this.actionList_queue = array.Concat( ((global::System.Collections.ICollection)(global::Boo.Lang.Runtime.RuntimeServices.Coerce( this.actionList_queue, typeof(global::System.Collections.ICollection) ))), new object[]{} );
		return;
	}
	
	[global::Boo.Lang.DuckTypedAttribute()]
	public  object popAction()
	{
		// An empty queue returns 0, not null, so callers must tell 0 apart from an action array.
		if( global::Boo.Lang.Runtime.RuntimeServices.ToBool( global::Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator( "op_GreaterThan", ((object)(global::Boo.Lang.Runtime.RuntimeServices.GetProperty( this.actionList_queue, "length" ))), ((object)(0)) ) ) )
		{
			return global::Boo.Lang.Runtime.RuntimeServices.Invoke( this.actionList_queue, "pop", new object[]{} );
		}
		else
		{
			return 0;
		}
	}
	
	public  void Update()
	{
		object action = null;
		// Start time is re-read every frame, so a new start time after a restart takes effect at
		// once.
		this.startTime = global::UnityScript.Lang.UnityRuntimeServices.Invoke( this.myGame, "getStartTime", new object[]{}, typeof(global::UnityEngine.MonoBehaviour) );
		this.elapsed_time = global::Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator( "op_Subtraction", ((object)(global::UnityEngine.Time.time)), ((object)(this.startTime)) );
		// Fills up to queueLength within one frame; while begin_game is false nothing is added but
		// existing entries stay.
		while( ( global::Boo.Lang.Runtime.RuntimeServices.ToBool( global::Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator( "op_LessThan", ((object)(global::Boo.Lang.Runtime.RuntimeServices.GetProperty( this.actionList_queue, "length" ))), ((object)(this.queueLength)) ) ) && global::Boo.Lang.Runtime.RuntimeServices.ToBool( global::Boo.Lang.Runtime.RuntimeServices.GetProperty( this.myGame, "begin_game" ) ) ) )
		{
			action = this.generateAction();
			this.pushAction( action );
		}
	}
	
	public  void Start()
	{
		this.myGame = global::UnityEngine.GameObject.Find( "block_2" ).GetComponent( "WorldControl" );
		this.queueLength = 5;
		this.actionList_queue = new global::UnityScript.Lang.Array();
		this.lie_threshold = 99;
		this.lie_chain = 0;
	}
	
	public  void restartGame()
	{
		// queueLength and myGame are kept, so Update refills the emptied queue on the next frame
		// that begin_game is true.
		this.actionList_queue = new global::UnityScript.Lang.Array();
		this.lie_threshold = 99;
		this.lie_chain = 0;
	}
	
	public  object generateAction()
	{
		object actionArray = null;
		object rightLeft = null;
		object upDown = null;
		object falseStep = null;
		int raiseCheck = 15;
		object ranCheck = null;
		object ranDir = null;
		object ranStep = null;
		actionArray = new global::UnityScript.Lang.Array();
		ranCheck = global::UnityEngine.Random.value;
		// Bound for the left/right range: 15 plus elapsed seconds, capped at 90 and truncated.
		// Example: 20.7 s gives 35, so rightLeft is 10..34 or -35..-11, since the int Random.Range
		// excludes its maximum.
		raiseCheck = ((int)(global::UnityEngine.Mathf.Min( 90F, global::Boo.Lang.Runtime.RuntimeServices.UnboxSingle(global::Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator( "op_Addition", ((object)(raiseCheck)), ((object)(this.elapsed_time)) )) )));
		// The two tests on ranCheck are complementary, so exactly one sets rightLeft: 0.5 or more
		// picks the positive range.
		if( global::Boo.Lang.Runtime.RuntimeServices.ToBool( global::Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator( "op_GreaterThanOrEqual", ((object)(global::Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator( "op_Subtraction", ((object)(ranCheck)), ((object)(0.5F)) ))), ((object)(0)) ) ) )
		{
			rightLeft = global::UnityEngine.Random.Range( 10, raiseCheck );
		}
		if( global::Boo.Lang.Runtime.RuntimeServices.ToBool( global::Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator( "op_LessThan", ((object)(global::Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator( "op_Subtraction", ((object)(ranCheck)), ((object)(0.5F)) ))), ((object)(0)) ) ) )
		{
			rightLeft = global::UnityEngine.Random.Range( raiseCheck * -1, -10 );
		}
		ranStep = global::UnityEngine.Random.value;
		// Same split for the up/down code: 1 for 0.5 or more, otherwise 2.
		if( global::Boo.Lang.Runtime.RuntimeServices.ToBool( global::Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator( "op_GreaterThanOrEqual", ((object)(global::Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator( "op_Subtraction", ((object)(ranStep)), ((object)(0.5F)) ))), ((object)(0)) ) ) )
		{
			upDown = 1;
		}
		if( global::Boo.Lang.Runtime.RuntimeServices.ToBool( global::Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator( "op_LessThan", ((object)(global::Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator( "op_Subtraction", ((object)(ranStep)), ((object)(0.5F)) ))), ((object)(0)) ) ) )
		{
			upDown = 2;
		}
		ranDir = ((object)(global::UnityEngine.Random.value));
		// At the starting threshold of 99 nearly every flag is 0; at the floor of 10 about 89 in
		// 99 are 1.
		ranDir = global::Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator( "op_Multiply", ((object)(ranDir)), ((object)(99)) );
		if( global::Boo.Lang.Runtime.RuntimeServices.ToBool( global::Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator( "op_LessThan", ((object)(ranDir)), ((object)(this.lie_threshold)) ) ) )
		{
			ranDir = ((object)(0));
		}
		else
		{
			ranDir = ((object)(1));
		}
		// 10 plus a random share of elapsed time, e.g. 10 to 30 at 20 s, negated below when
		// rightLeft is negative so both share a sign.
		falseStep = global::Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator( "op_Addition", ((object)(global::Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator( "op_Multiply", ((object)(global::UnityEngine.Random.value)), ((object)(this.elapsed_time)) ))), ((object)(10)) );
		if( global::Boo.Lang.Runtime.RuntimeServices.ToBool( global::Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator( "op_LessThan", ((object)(rightLeft)), ((object)(0)) ) ) )
		{
			falseStep = global::Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator( "op_Multiply", ((object)(falseStep)), ((object)(-1)) );
		}
		// Stores rightLeft, upDown, falseStep and ranDir at indexes 0 to 3.
		global::Boo.Lang.Runtime.RuntimeServices.SetSlice( actionArray, string.Empty, new object[]{ ((object)(0)), ((object)(rightLeft)) } );
		global::Boo.Lang.Runtime.RuntimeServices.SetSlice( actionArray, string.Empty, new object[]{ ((object)(1)), ((object)(upDown)) } );
		global::Boo.Lang.Runtime.RuntimeServices.SetSlice( actionArray, string.Empty, new object[]{ ((object)(2)), ((object)(falseStep)) } );
		global::Boo.Lang.Runtime.RuntimeServices.SetSlice( actionArray, string.Empty, new object[]{ ((object)(3)), ((object)(ranDir)) } );
		// Time.time is fixed within a frame, so actions made in one Update share the same elapsed
		// value.
		this.elapsed_time = global::Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator( "op_Subtraction", ((object)(global::UnityEngine.Time.time)), ((object)(this.startTime)) );
		// 99, 98 and so on down to 10, where it stays.
		this.lie_threshold = ((object)(global::UnityEngine.Mathf.Max( 10, global::Boo.Lang.Runtime.RuntimeServices.UnboxInt32(global::Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator( "op_Subtraction", ((object)(this.lie_threshold)), ((object)(1)) )) )));
		return actionArray;
	}
	
	[global::Boo.Lang.DuckTypedAttribute()]
	public  object viewAction( object index )
	{
		if( ( global::Boo.Lang.Runtime.RuntimeServices.ToBool( global::Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator( "op_LessThan", ((object)(index)), ((object)(global::Boo.Lang.Runtime.RuntimeServices.GetProperty( this.actionList_queue, "length" )))))
		&& global::Boo.Lang.Runtime.RuntimeServices.ToBool( global::Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator( "op_GreaterThanOrEqual", ((object)(index)), ((object)(0)))) ) )
		{
			// Reads actionList_queue[index]; indexes outside 0..length-1 return 0 instead.
			return global::Boo.Lang.Runtime.RuntimeServices.GetSlice( this, "actionList_queue", new object[]{ index } );
		}
		else
		{
			return 0;
		}
	}
}
