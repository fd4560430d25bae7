/*
 * Fixes the tagged camera controller at each of a serialized list of camera points in turn,
 * starting both from Start and from OnEnable, so on first activation the whole chain runs twice.
 * BeginMoving looks the controller up by the "CameraController" tag if it is not cached.
 * PlaceCamera then resets the index and places the first point, and the completion callback
 * OnPlaced advances to the next point until the list is used up, then invokes the callback that
 * PlaceCamera stored. Each callback runs straight after FixOnPosition returns, so the whole chain
 * finishes inside one call. OnDisable unfixes the controller and clears the cached reference, so
 * the next enable looks it up again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CameraPlacer : MonoBehaviour
{
    [SerializeField]
    private List<CameraPlacerSettings> cameraPoints;

    [SerializeField]
    private bool placeCameraOnEnable = true;

    private GarageFreeViewCameraController cameraController;
    /// <summary>
    /// Index of the point being placed; PlaceCamera resets it to 0 and OnPlaced advances it.
    /// </summary>
    private int settingsIndex = 0;
    
    /// <summary>
    /// Stored by PlaceCamera and invoked once, after the last point has been placed.
    /// </summary>
    private GarageCameraMover.OnMoverFinished onAllPointsFinished;

    public List<CameraPlacerSettings> CameraPoints
    {
        get
        {
            return this.cameraPoints;
        }
    }

    public void Start()
    {
        this.BeginMoving();
    }

    public void Awake()
    {
    }

    private void InitCamera()
    {
        if (this.cameraController == null)
        {
            this.cameraController =  GameObject.FindGameObjectWithTag("CameraController").GetComponent<GarageFreeViewCameraController>();
        }
    }

    private void OnEnable()
    {
        this.BeginMoving();
    }

    public void BeginMoving()
    {
        this.InitCamera();
        if (this.placeCameraOnEnable)
        {
            this.PlaceCamera(new GarageCameraMover.OnMoverFinished(this.OnEnablePlacersFinished));
        }
    }

    private void OnDisable()
    {
        this.cameraController.Unfix();
        this.cameraController = null;
    }

    private void OnEnablePlacersFinished()
    {
    }

    public void PlaceCamera(GarageCameraMover.OnMoverFinished onFinishedCallback)
    {
        // With no points, the method returns before storing the callback, so that callback is
        // never invoked.
        if (this.cameraPoints.Count == 0)
        {
            return;
        }
        
        this.onAllPointsFinished = onFinishedCallback;

        this.settingsIndex = 0;
        PlaceCameraBySettings(cameraPoints[this.settingsIndex], new GarageCameraMover.OnMoverFinished(this.OnPlaced));
    }

    private void OnPlaced()
    {
        ++this.settingsIndex;
        // With 3 points, OnPlaced runs three times; on the third run the index becomes 3, which
        // equals Count, so the stored callback fires instead.
        if (this.settingsIndex < this.cameraPoints.Count)
        {
            PlaceCameraBySettings(cameraPoints[this.settingsIndex], new GarageCameraMover.OnMoverFinished(this.OnPlaced));
        }
        else
        {
            if (this.onAllPointsFinished != null)
            {
                this.onAllPointsFinished.Invoke();
            }
        }
    }

    private void PlaceCameraBySettings(CameraPlacerSettings settings, GarageCameraMover.OnMoverFinished onFinishedCallback)
    {
        cameraController.FixOnPosition(settings.Position, settings.Distance, settings.Polar, settings.Azimuth);
        onFinishedCallback();
    }
}
