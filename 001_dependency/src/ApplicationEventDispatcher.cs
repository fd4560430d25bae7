/*
 * Forwards Unity's per-frame update, level-load, pause and quit messages to plain C# events
 * through a MonoBehaviour that survives scene loads. A static constructor also installs a log
 * callback that passes only errors and exceptions to OnLogError subscribers. The constructor finds
 * or creates the behaviour and points it at itself, so the behaviour raises the events of
 * whichever dispatcher was constructed last. StartCoroutine lets code that has no MonoBehaviour
 * run coroutines on that object.
 */
using System;
using System.Collections;
using dependency;
using UnityEngine;

public class ApplicationEventDispatcher {
    ApplicationEventDispatcherBehaviour behaviour;

    public ApplicationEventDispatcher() {
        // Reuses a behaviour already in the scene, if there is one, so constructing more
        // dispatchers does not add more objects.
        behaviour = UnityEngine.Object.FindObjectOfType(typeof(ApplicationEventDispatcherBehaviour)) as ApplicationEventDispatcherBehaviour;
        if (behaviour == null) {
            var dispatcherObject = new GameObject("ApplicationEventDispatcher");
            behaviour = dispatcherObject.AddComponent<ApplicationEventDispatcherBehaviour>();
        }

        behaviour.dispatcher = this;
    }

    static event Application.LogCallback olog;
    public static event Application.LogCallback OnLogError {
        add {
            olog += value;
        }
        remove {
            olog -= value;
        }
    }

    static Application.LogCallback log;
    /// <summary>
    /// Runs once per type before first use. Application.RegisterLogCallback holds a single handler,
    /// so this replaces any handler registered earlier.
    /// </summary>
    static ApplicationEventDispatcher() {
        if (log == null) {
            log = (condition, stackTrace, type) => {
                if (type == LogType.Error || type == LogType.Exception) {
                    if (olog != null)
                        olog(condition, stackTrace, type);
                }
            };
        }

        Application.RegisterLogCallback(log);
    }

    event Action<float> OnUpdate0;
    public event Action<float> OnUpdate {
        add {
            OnUpdate0 += value;
        }
        remove {
            OnUpdate0 -= value;
        }
    }

    event Action OnSuspend0;
    public event Action OnSuspend {
        add {
            OnSuspend0 += value;
        }
        remove {
            OnSuspend0 -= value;
        }
    }

    event Action OnResume0;
    public event Action OnResume {
        add {
            OnResume0 += value;
        }
        remove {
            OnResume0 -= value;
        }
    }

    event Action OnLevelLoaded0;
    public event Action OnLevelLoaded {
        add {
            OnLevelLoaded0 += value;
        }
        remove {
            OnLevelLoaded0 -= value;
        }
    }

    public Coroutine StartCoroutine(IEnumerator routine) {
        return behaviour.StartCoroutine(routine);
    }

        
    /// <summary>
    /// Nested so it can invoke the dispatcher's private event fields directly. Awake keeps it alive
    /// across level loads.
    /// </summary>
    public class InternalDispatcherBehaviour : MonoBehaviour {
        public ApplicationEventDispatcher dispatcher;

        void Awake() {
            DontDestroyOnLoad(this);
        }
            
        void Start() {
        }

        void Update() {
            // When no dispatcher has been assigned, one is looked up in the dependency container
            // by type under an empty name.
            if (dispatcher == null) {
                dispatcher = this.ResolveType<ApplicationEventDispatcher>(string.Empty, false);
            }
            if (dispatcher.OnUpdate0 != null) {
                dispatcher.OnUpdate0(Time.deltaTime);
            }
        }

        void OnLevelWasLoaded() {
            if (dispatcher.OnLevelLoaded0 != null) {
                dispatcher.OnLevelLoaded0();
            }
        }

        /// <summary>
        /// Suspend and resume are raised only on iOS and Android, and pause is ignored elsewhere.
        /// Quitting raises OnSuspend on every platform.
        /// </summary>
        void OnApplicationPause(bool pause) {
            switch (Application.platform) {
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
                if (pause) {
                    if (dispatcher.OnSuspend0 != null)
                        dispatcher.OnSuspend0();
                } else if (dispatcher.OnResume0 != null) {
                    dispatcher.OnResume0();
                }
                break;
            }
        }

        void OnApplicationQuit() {
            if (dispatcher.OnSuspend0 != null) {
                dispatcher.OnSuspend0();
            }
        }
    }
}

/// <summary>
/// This is the concrete type that the dispatcher constructor searches for and adds.
/// </summary>
class ApplicationEventDispatcherBehaviour : ApplicationEventDispatcher.InternalDispatcherBehaviour {
}
