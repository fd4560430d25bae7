/*
 * Keeps a stack of screens under this object. Only the top screen is activated, and pushing hides
 * the previous top unless the new screen is a popup. Screens are found among the controller's
 * children, inactive ones included, or else instantiated inactive from Resources by name. Every
 * push, pop and removal then runs the onScreenStackChanged delegates. The bank opens through the
 * same stack, with its currency tab chosen from a price and the balance.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenController : MonoBehaviour
{
	public static ScreenController instance { get; private set; }

	public enum Transition2Bank
	{
		FalseStartRelaunch,
		RestoreInterupted,
		OfferUpgradeCarLikeBestCar,
		CustomizationCustom,
		LadderRefresh,
		LadderBuyOne,
		LadderBuyPack
	}

	public const string BankScreenName = "Bank";

	readonly List<IScreen> stack = new List<IScreen>();

	public List<EventDelegate> onScreenStackChanged = new List<EventDelegate>();

	public IScreen current
	{
		// The top of the stack, or null when it is empty. previousScreen is the screen just below
		// it.
		get { return stack.Count > 0 ? stack[stack.Count - 1] : null; }
	}

	public string currentScreen
	{
		get { return current ? current.name : null; }
	}

	public string previousScreen
	{
		get { return stack.Count > 1 ? stack[stack.Count - 2].name : null; }
	}

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	public static Object Resources_Load(string name)
	{
		return ResourcesLoader.Load(name, false, true);
	}

	public T GetScreen<T>(bool load = false) where T : IScreen
	{
		// Searches the children, inactive ones included, first. Only with load true is a prefab
		// named after the type instantiated.
		var screen = GetComponentInChildren<T>(true);
		if (screen == null && load)
			screen = Load(typeof(T).Name) as T;
		return screen;
	}

	public IScreen FindScreen(string screenName, bool load)
	{
		foreach (var screen in GetComponentsInChildren<IScreen>(true))
			if (screen.name == screenName)
				return screen;
		// Matches by GameObject name. Load sets that name to the requested one, so a loaded screen
		// is found next time.
		return load ? Load(screenName) : null;
	}

	IScreen Load(string screenName)
	{
		var prefab = Resources_Load(screenName) as GameObject;
		if (prefab == null)
			return null;
		// Created under this controller and kept inactive until pushed.
		var go = Instantiate(prefab, transform);
		go.name = screenName;
		go.SetActive(false);
		return go.GetComponent<IScreen>();
	}

	public IScreen PushScreen(string screenName, bool load = false, bool popup = false)
	{
		var screen = FindScreen(screenName, load);
		if (screen == null)
		{
			Debug.LogError("ScreenController.PushScreen : no screen " + screenName);
			return null;
		}
		return PushScreen(screen, load, popup);
	}

	public IScreen PushScreen(IScreen screen, bool load, bool popup)
	{
		var top = current;
		// Pushing the screen that is already on top does nothing: no callbacks and no stack-change
		// event.
		if (top == screen)
			return screen;
		if (top != null)
		{
			top.OnDeactivate();
			top.OnLoseFocus();
			// A popup keeps the screen under it on view.
			if (!popup)
				top.gameObject.SetActive(false);
		}
		// A screen lower in the stack moves to the top instead of appearing twice.
		stack.Remove(screen);
		stack.Add(screen);
		screen.gameObject.SetActive(true);
		// Order on push: the old top is deactivated and loses focus, then the new screen is shown
		// and gets OnPush, then Activate.
		screen.OnPush();
		screen.Activate();
		EventDelegate.Execute(onScreenStackChanged);
		return screen;
	}

	public T PushScreen<T>(bool load = false, bool popup = false) where T : IScreen
	{
		// Looked up by the type's name, so the child or prefab must be named exactly after the
		// class.
		return PushScreen(typeof(T).Name, load, popup) as T;
	}

	public T PushPopup<T>() where T : IScreen
	{
		// A popup is loaded from Resources when it is not already a child.
		return PushScreen<T>(true, true);
	}

	public IScreen PushPopup(IScreen screen)
	{
		return PushScreen(screen, false, true);
	}

	// The bank opens on the tab of the given currency; the transition names where it was opened from.
	public BankScreen ShowBank(string transition, Money.Type type)
	{
		BankScreen.Transition = transition;
		var bank = PushScreen(BankScreenName, true) as BankScreen;
		// If the bank cannot be found or loaded, PushScreen logs an error and null is returned.
		if (bank)
			bank.moneyType = type;
		return bank;
	}

	public BankScreen ShowBank(Transition2Bank transition, Money price)
	{
		// Opens the premium tab when the price needs more premium currency than the balance holds,
		// otherwise the common tab. Example: a price of 50 premium with 30 held gives Premium.
		return ShowBank(transition.ToString(), price.premium > Money.Balance().premium ? Money.Type.Premium : Money.Type.Common);
	}

	public bool ScreenIsActive<T>() where T : IScreen
	{
		return current is T;
	}

	public void PopScreenTo<T>() where T : IScreen
	{
		int index = stack.FindLastIndex(screen => screen is T);
		// Pops everything above the last screen of type T. Example: with stack A,B,C,D and T at
		// index 1, 4 − 1 − 1 = 2 screens are popped. Nothing happens when T is absent or already
		// on top.
		if (index >= 0 && index < stack.Count - 1)
			PopScreen(stack.Count - 1 - index);
	}

	public bool ScreenInStack<T>() where T : IScreen
	{
		return stack.Exists(screen => screen is T);
	}

	public static void UpdatePlatformFilterComponents(IScreen screen)
	{
	}

	public class ScreenInput : MonoBehaviour
	{
		public bool inputAccept = true;

		public static void SetColliderInput(Collider collider, bool accept)
		{
			collider.enabled = accept;
		}

		public static void SetInput(GameObject target, bool accept)
		{
			foreach (var collider in target.GetComponentsInChildren<Collider>(true))
				SetColliderInput(collider, accept);
		}
	}

	public void SetScreenInputAccept(IScreen screen, bool accept)
	{
		// Adds ScreenInput on first use. Only the flag is stored here; colliders are left
		// unchanged.
		screen.GetOrCreate<ScreenInput>().inputAccept = accept;
	}

	public void RemoveScreenFromStack(string screenName)
	{
		// The last screen with that name is removed. Removing the top goes through PopScreen so
		// the next screen is shown. A lower screen is dropped without touching the top.
		int index = stack.FindLastIndex(screen => screen.name == screenName);
		if (index < 0)
			return;
		if (index == stack.Count - 1)
			PopScreen();
		else
		{
			Drop(index);
			EventDelegate.Execute(onScreenStackChanged);
		}
	}

	public void PopScreen(int count = 1)
	{
		// Stops once the stack is empty, so a count larger than the stack simply empties it.
		for (int i = 0; i < count && stack.Count > 0; i++)
			Drop(stack.Count - 1);
		var next = current;
		if (next != null)
		{
			// The exposed screen is shown and activated again, but it gets no OnPush and no focus
			// callback.
			next.gameObject.SetActive(true);
			next.Activate();
		}
		EventDelegate.Execute(onScreenStackChanged);
	}

	void Drop(int index)
	{
		var screen = stack[index];
		stack.RemoveAt(index);
		// A dropped screen gets OnDeactivate, then OnPop, and is hidden. It stays a child and can
		// be pushed again.
		screen.OnDeactivate();
		screen.OnPop();
		screen.gameObject.SetActive(false);
	}
}
