/*
 * Keeps an ordered queue of Actions that is used from the front. NextAction removes and returns
 * the first action, or returns null once the queue is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionPlan{

	public string name
	{
		get { return _name; }
	}

	private List<Action> actions;
	private string _name;

	public ActionPlan(){
		actions = new List<Action>();
	}

	public ActionPlan(string Name){
		actions = new List<Action>();
		_name = Name;
	}
	
	/// <summary>
	/// The list passed in is stored as it is, not copied, so NextAction also removes items from the
	/// caller's list.
	/// </summary>
	public ActionPlan(List<Action> newActions){
		actions = newActions;
	}
	
	public ActionPlan(Action action){
		actions = new List<Action>();
		actions.Add(action);
	}
	
	public void AddAction(Action a){
		actions.Add(a);
	}
	
	public Action NextAction(){
		if (actions.Count < 1 )
			return null;
		else
		{
			Action a = actions[0];
			actions.RemoveAt(0);
			return a;
		}
	}
}
