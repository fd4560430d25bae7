/*
 * Asks the player to choose between the device save and a cloud save, using three states that each
 * show one StateGroup. From the question, yes moves to restore confirmation and no moves to
 * overwrite confirmation. In either confirmation, no returns to the question and yes calls
 * Continue, which pops the screen and passes true to resultHandle only for restore. Setting state
 * or lastTimeStamp repaints both dates and the visible group; a state change also raises
 * OnStateChanged. Show pushes the screen, then sets the cloud timestamp and the handler.
 */
using System;
using UnityEngine;

public class SaveDataConflictScreen : IScreen
{
    [Serializable]
    public class StateGroup
    {
        public State state;
        public GameObject group;
        public UIButton yes;
        public UIButton no;
    }

    public enum State
    {
        Question,
        ConfirmationRestore,
        ConfirmationOverwrite
    }

    private State _state;
    private DateTime _lastTimeStamp;
    
    private event Action stateChanged;
    public event Action OnStateChanged { add { stateChanged += value; } remove { stateChanged -= value; } }

    public StateGroup saveConflictQuestion;
    public StateGroup saveFromCloud;
    public StateGroup saveFromDevice;

    public UILabel deviceSaveDate;
    public UILabel iCloudSaveDate;
    public Action<bool> resultHandle;

    public State state
    {
        get { return this._state; }
        set { _state = value; Repaint(); if (stateChanged != null) stateChanged(); }
    }

    public DateTime lastTimeStamp
    {
        get { return this._lastTimeStamp; }
        set { this._lastTimeStamp = value; Repaint(); }
    }
    
    void Awake()
    {
        saveConflictQuestion.yes.onClick.Add(new EventDelegate(() => {state = State.ConfirmationRestore;}));
        saveConflictQuestion.no.onClick.Add(new EventDelegate(() => {state = State.ConfirmationOverwrite;}));

        saveFromCloud.yes.onClick.Add(new EventDelegate(Continue));
        saveFromCloud.no.onClick.Add(new EventDelegate(() => { state = State.Question; }));

        saveFromDevice.yes.onClick.Add(new EventDelegate(Continue));
        saveFromDevice.no.onClick.Add(new EventDelegate(() => {state = State.Question;}));
    }

    void OnEnable()
    {
        // Every time the screen is enabled, it starts again at the question.
        state = State.Question;
    }

    void Repaint()
    {
        var df = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat;

        this.deviceSaveDate.text = Settings.Instance.GetTimeStamp().ToLocalTime().ToString(df);
        this.iCloudSaveDate.text = lastTimeStamp.ToLocalTime().ToString(df);

        // The visible group is matched by each StateGroup's own state field, so each group must
        // have its state set to the one it represents.
        foreach (var stateGroup in new[]{this.saveConflictQuestion, this.saveFromCloud, this.saveFromDevice})
        {
            stateGroup.group.SetActive( stateGroup.state == state);
        }
    }

    void Continue()
    {
        if (this._state != State.Question)
        {
            if (ScreenController.instance != null)
            {
                ScreenController.instance.PopScreen();
            }

            // resultHandle must be set before a confirmation is accepted, and it is cleared after
            // the call.
            this.resultHandle(this._state == State.ConfirmationRestore);
            this.resultHandle = null;
        }
    }


    void Back()
    {
        state = State.Question;
        Repaint();
    }

    public static void Show(DateTime lastTimeStamp, Action<bool> resultHandle)
    {
        var instance = ScreenController.instance.PushScreen<SaveDataConflictScreen>(true, true);
        instance.lastTimeStamp = lastTimeStamp;
        instance.resultHandle = resultHandle;
    }
}
