/*
 * Keeps a list of named actions. Add appends even when the name already exists, Remove drops every
 * entry with that name, and Execute runs only the first match, doing nothing when none is found.
 */
using UnityEngine;
using System.Collections.Generic;

public class CallbackAction : MonoBehaviour {

	List<Tuple<string, System.Action>> actions = new List<Tuple<string, System.Action>>();

	public void Add(string name, System.Action act)
	{
		actions.Add(Tuple.Create<string, System.Action>(name, act));
	}

	public void Remove(string name)
	{
		actions.RemoveAll((act) => act._1 == name);
	}

	public void Execute(string name)
	{
		var found = actions.Find((act) => act._1 == name);
		if(found != null) {
			found._2();
		}
	}
}
