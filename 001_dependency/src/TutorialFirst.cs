/*
 * Sends the player into the first tutorial level until its stats record a win. This is skipped if
 * the save is unsupported, editor skipping is on, or the level is already won. While the tutorial
 * is not won, each frame it requests the load once from the Start or Garage scene. On a GPU model
 * flagged as unsupported, it plays a copy of the level whose comics open with the hardware
 * warning; otherwise, from the Start scene it shows that warning as a loading message if needed
 * and loads the Garage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TutorialFirst : TutorialBase
{
    public LevelData firstTutorial;
    public string hardwareWarning = "We apologize, but game is not optimized for your device configuration, so you may experience issues while playing.";
    public bool skipTutorialInEditor;

    public bool skipTutorial
    {
        get
        {
            // Skipping applies only when running in the editor, so builds ignore
            // skipTutorialInEditor.
            return skipTutorialInEditor && Application.isEditor;
        }
    }

    private bool loadRequested;

    private LevelData.Comics.Phrase DeviceWarning()
    {
        var warning = new LevelData.Comics.Phrase();
        warning.person = LevelData.Comics.PersonList.JustinCarr;
        warning.action = LevelData.Comics.Phrase.PhraseAction.Nothing;
        warning.text = hardwareWarning;
        return warning;
    }

    protected override IEnumerator Activate()
    {
        var stats = Settings.Instance.profile.Stats;
        Func<bool> firstTutorialCompleted = () => {
            // Won means a stats entry exists under the tutorial asset's name and its IsWon is set.
            // A missing entry counts as not won.
            return stats.ContainsKey(firstTutorial.name) && stats[firstTutorial.name].IsWon;
        };

        if (!Settings.UnsupportedSave && !skipTutorial && !firstTutorialCompleted()) {
            while (!firstTutorialCompleted()) {
                Scene activeScene = SceneManager.GetActiveScene();
                String currentSceneName = activeScene.name;

                // Set once the load is requested so the loop does not request it again every frame
                // while the scene changes, and cleared once another scene is active, so a lost
                // tutorial is loaded again on the return to the Start or Garage scene.
                if (!loadRequested)
                {
                    //TUTORIAL
                    if (currentSceneName == "Start" || currentSceneName == "Garage")
                    {
                        Scene current = SceneManager.GetActiveScene();
                        // Requests the load only once the active scene has finished loading;
                        // otherwise the check repeats next frame.
                        if (current.isLoaded)
                        {
                            var firstTutorialInst = this.firstTutorial;
                            if (GpuInfo.UnsupportedModel())
                            {
                                // Works on a clone so the warning phrase goes into the copy's
                                // comics. Inserting it into the shared asset would add another
                                // phrase on each load.
                                firstTutorialInst = Instantiate(this.firstTutorial.gameObject).GetComponent<LevelData>();
                                // Gives the clone the asset's name, which is the name the
                                // completion check looks up.
                                firstTutorialInst.name = this.firstTutorial.name;
                                firstTutorialInst.comics.phrases.Insert(0, DeviceWarning());
                                // Keeps the clone alive through the scene load it is passed to.
                                DontDestroyOnLoad(firstTutorialInst);
                            }
                            ActionButton.LoadScene(firstTutorialInst.sceneName, firstTutorialInst, null);
                            loadRequested = true;
                        }
                    }
                }
                else if (currentSceneName != "Start" && currentSceneName != "Garage")
                {
                    loadRequested = false;
                }
                yield return null;
            }
        }
        else 
        {
            if (SceneManager.GetActiveScene().name == "Start")
            {
                if (GpuInfo.UnsupportedModel())
                    LoadingMessage.PushMessage(hardwareWarning, false);
                // Waits one frame before loading the Garage.
                yield return null;
                ActionButton.LoadScene("Garage");
            }
        }
    }
}
