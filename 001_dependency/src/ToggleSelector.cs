using System;
using System.Collections.Generic;
using UnityEngine;

// One toggle of the list is the selected one; a click on a toggle selects it.
public class ToggleSelector : MonoBehaviour
{
	public List<UIToggle> toggles = new List<UIToggle>();

	int _selected = -1;
	event Action onSelect;
	EventDelegate listener;

	public int selected
	{
		get { return _selected; }
		set { Select(value); }
	}

	void Awake()
	{
		if (toggles.Count == 0)
			Collect(true);
		else
			Listen();
	}

	void Collect(bool includeInactive)
	{
		toggles.Clear();
		foreach (var toggle in GetComponentsInChildren<UIToggle>(includeInactive))
			toggles.Add(toggle);
		Listen();
	}

	void Listen()
	{
		if (listener == null)
			listener = new EventDelegate(OnToggleChanged);
		foreach (var toggle in toggles)
		{
			toggle.onChange.Remove(listener);
			toggle.onChange.Add(listener);
		}
	}

	void OnToggleChanged()
	{
		var toggle = UIToggle.current;
		if (toggle && toggle.value)
			Select(toggles.IndexOf(toggle));
	}

	public void Select(int index)
	{
		bool changed = index != _selected;
		_selected = index;
		for (int i = 0; i < toggles.Count; i++)
			if (toggles[i].value != (i == index))
				toggles[i].value = i == index;
		if (changed && onSelect != null)
			onSelect();
	}

	public void AddListener(Action callback)
	{
		onSelect += callback;
	}

	// Takes the toggles of the children now shown, then lets the caller restore its selection.
	public void RebuildSelector(Action callback)
	{
		Collect(false);
		if (callback != null)
			callback();
	}
}
