/*
 * Formats a single action as text. parseAction joins the axis label from slot 1, the degrees from
 * slot 0 and the speed from slot 2, giving for example "X axis: 90 degrees 45 fast". Start looks
 * up the action queue component by name, but parseAction uses only its argument.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class eventList_2txt : MonoBehaviour
{
	public object myGameActions;

	public eventList_2txt()
	{
	}

	public void Start()
	{
		myGameActions = GameObject.Find("actionQueue").GetComponent("actionQueue");
	}

	public object parseAction(object thisAction)
	{
		object result = string.Empty;
		result = (string)result + getAxisName(RuntimeServices.GetSlice(thisAction, string.Empty, new object[] { 1 }));
		result = (string)result + RuntimeServices.GetSlice(thisAction, string.Empty, new object[] { 0 }) + " degrees " + RuntimeServices.GetSlice(thisAction, string.Empty, new object[] { 2 }) + " fast";
		return result;
	}

	public object getAxisName(object thisAxis)
	{
		object result = null;
		if (RuntimeServices.EqualityOperator(thisAxis, 1))
		{
			result = "X axis: ";
		}
		else
			if (RuntimeServices.EqualityOperator(thisAxis, 2))
		{
			result = "Z axis: ";
		}
		return result;
	}

	public void Main()
	{
	}
}
