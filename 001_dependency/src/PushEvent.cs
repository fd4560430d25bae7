using UnityEngine;

public class PushEvent : MonoBehaviour
{
    public bool onStart = false;
    public bool onAwake = false;
    /// <summary>
    /// Event.Last means no event is set; Push then does nothing.
    /// </summary>
    public GameEvents.Event tutorEvent = GameEvents.Event.Last;

    /// <summary>
    /// If both flags are set, the event is pushed twice.
    /// </summary>
    void Awake()
    {
        if (onAwake)
        {
            Push();
        }
    }
	// Use this for initialization
	void Start ()
    {
        if (onStart)
        {
            Push();
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public void Push()
    {
        if (tutorEvent != GameEvents.Event.Last)
        {
            //prevent showing cards from tutorial script!
            GameEvents.Push(tutorEvent, false);
        }
    }
}
