/*
 * Keeps, for each zone object, the ranges of each spline that are visible there. When the two
 * impostor groups reported by the ImpostorManager change, it picks or merges their zone maps into
 * current and calls every listener. Queries then read current: no current means everything is
 * visible, and a spline missing from current counts as hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class VisibilityManager : MonoBehaviour {
	[System.Serializable]
	public class VizibilityZone {
		public GameObject zone;
		public List<VisibilityPart> parts = new List<VisibilityPart> ();
	}
	[System.Serializable]
	public class VisibilityPart {
		public CachedSpline spline;
		public List<FromTo> visibilityRanges = new List<FromTo>();
	}
	[System.Serializable]
	public class FromTo {
		public float from;
		public float to;

		public static FromTo Create(float from, float to){
			var fromTo = new FromTo ();
			fromTo.from = from;
			fromTo.to = to;
			return fromTo;
		}
	}
	[SerializeField] public List<VizibilityZone> zones = new List<VizibilityZone> ();
	private Dictionary<GameObject, Dictionary<CachedSpline, List<FromTo>>> runtimeZones = new Dictionary<GameObject, Dictionary<CachedSpline, List<FromTo>>> ();

	public ImpostorManager activateByImpostor;

	public bool debugDisable;
	public bool drawGizmoRegions;
	public GameObject gizmoDrawGroup;
	public CachedSpline splineFilter;

	private List<Action> onZoneChangeListeners = new List<Action>();
	public void AddChangeListener(Action onZoneChange){
		onZoneChangeListeners.Add (onZoneChange);
	}
	public void RemChangeListener(Action onZoneChange){
		onZoneChangeListeners.Remove (onZoneChange);
	}

	void Awake(){
		foreach (VizibilityZone zone in zones) {
			var map = new Dictionary<CachedSpline, List<FromTo>> ();
			foreach (var part in zone.parts) {
				// A later part for the same spline replaces an earlier part's ranges.
				map [part.spline] = part.visibilityRanges;
			}
			runtimeZones [zone.zone] = map;
		}
		// The instance that awoke last becomes Instance; OnDestroy clears it only if it still
		// points here.
		Instance = this;
	}

	void OnDestroy(){
		if (Instance == this) {
			Instance = null;
		}
	}

	public static VisibilityManager Instance { get; private set;}

	/// <summary>
	/// Holds the last pair of activators, compared by reference, so listeners fire only on a
	/// change.
	/// </summary>
	private GameObject[] prevActivators = new GameObject[2];
	void Update(){
		if (activateByImpostor) {
			var activators = activateByImpostor.CurrentImpostorGroups;
			// When both activators are null, nothing updates and current keeps its previous map.
			if (activators [0] || activators [1]) {
				if ((prevActivators[0] != activators[0]) || (prevActivators[1] != activators[1])) {
					prevActivators[0] = activators[0];
					prevActivators[1] = activators[1];
					Dictionary<CachedSpline, List<FromTo>> z1 = null; 
					if (prevActivators [0] == null || !runtimeZones.TryGetValue (prevActivators [0], out z1)) {
						z1 = null;
					}
					Dictionary<CachedSpline, List<FromTo>> z2 = null;
					if (prevActivators [1] == null || !runtimeZones.TryGetValue (prevActivators [1], out z2)) {
						z2 = null;
					}
					// Covers both activators sharing one zone and neither having a zone, which
					// leaves current null.
					if (z1 == z2) {
						current = z1;
					} else {
						if (z1 == null) {
							current = z2;
						} else if (z2 == null) {
							current = z1;
						} else {
								//merge
							current = new Dictionary<CachedSpline, List<FromTo>>(z1);
							foreach (var kw in z2) {
								List<FromTo> list;
								if (current.TryGetValue(kw.Key, out list)) {
									var newList = new List<FromTo>(list);
									newList.AddRange(kw.Value);
									current[kw.Key] = newList;
								} else {
									// Splines only in z2 share z2's list instead of a copy.
									current.Add(kw.Key, kw.Value);
								}
							}
						}
					}

					// Listeners run after current is set, in the order they were added.
					foreach (var action in onZoneChangeListeners) {
						action();
					}
				}
			}
		}
	}

	/// <summary>
	/// One range covering the whole spline, returned while no zone is active.
	/// </summary>
	private List<FromTo> visibleAll = new List<FromTo> () {FromTo.Create (0, 1)};

	public bool IsVisibleInCurrentZone(CachedSpline spline, float position){
		if (current == null) {
			return true;
		}
		List<FromTo> list;
		if (current.TryGetValue(spline, out list)) {
			foreach (var ranges in list) {
				// Both bounds are inclusive, so a range of 0.2 to 0.5 includes 0.5.
				if (ranges.from <= position && position <= ranges.to) {
					return true;
				}
			}
			return false;
		} else {
			return false;
		}
	}
		
	public List<FromTo> GetVisibility(CachedSpline spline){
		if (current == null) {
			return visibleAll;
		}
		List<FromTo> list;
		if (current.TryGetValue(spline, out list)) {
			return list;
		}else{
			// Null, unlike visibleAll, means a zone is active but leaves this spline fully hidden,
			// so callers must tell the two apart.
			return null;
		}
	}

	/// <summary>
	/// Stays null until an activator change resolves to a zone map.
	/// </summary>
	private Dictionary<CachedSpline, List<FromTo>> current;
}
