/*
 * Keeps an NGUI grid of car icons in step with a list of CarData entries and tracks which icon is
 * selected. Assigning cars copies the list and may sort it. A coroutine then reuses, adds or
 * destroys grid children so that icon i shows entry i, and outside the TV version it can append a
 * shop tile at the end. Selection arrives from the centering component's callback or from
 * SelectCar. It passes through UpdateSelection, which fires selectedCarDelegates. currentIdx and
 * currentCar are read from the selected icon's position, so they depend on carIcons and _cars
 * staying aligned.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PelvaLix;

public class CarList : MonoBehaviour {

	[SerializeField]
	private GameObject childProto;
	[SerializeField]
	private UIGrid grid;
 
	[SerializeField]
	private SelectionMode updateSelectionMode;
	[SerializeField]
	private UICenterOnChild centerOnChild;
	[SerializeField]
	private bool savePosition = true;
	[SerializeField]
	private ToggleSelector toggleSelector;
	[SerializeField]
	private GameObject shopItem;
	
	private float notMovingElapsed = 0;
	private float selectionDelay = 0.5f;
	
	/// <summary>
	/// After a rebuild, carIcons[i] displays _cars[i]. currentCar and UpdateIcons both depend on
	/// this index alignment.
	/// </summary>
	private List<CarListElement> carIcons = new List<CarListElement>();

	public CarShower carShower;
	public List<EventDelegate> selectedCarDelegates = new List<EventDelegate>();
	
	public List<AudioClip> selectSounds = new List<AudioClip>();

	public bool sortCarsByPrice = false;
	public bool doNotSort = false;    
	
	public event Action onClick;
	
	public List<CarData> cars {
		get {
			return _cars;
		}
		// The setter does not keep the caller's list. SetupCars copies it, may reorder it and then
		// rebuilds the icons.
		set {
			SetupCars(value);
		}
	}

	private List<CarData> _cars = new List<CarData>();

    /// <summary>
    /// Moves the entry in both lists so they stay aligned, then rebinds the grid children by index.
    /// The target index applies to the shortened list. For example, moving 0 to 2 in [A,B,C,D]
    /// removes A to give [B,C,D], then inserts it to give [B,C,A,D].
    /// </summary>
    public void MoveCar(int from, int to){
        if(from == to){
            return;
        }
        var icon = carIcons[from];
        var car = _cars[from];
        carIcons.RemoveAt(from);
        _cars.RemoveAt(from);
        carIcons.Insert(to,icon);
        _cars.Insert(to, car);
        RebuildIcons();

    }
		
	private CarListElement currentIcon {
		get {
			return _currentIcon;
		}
		// Assignments go through UpdateSelection, so assigning null or the already selected icon
		// changes nothing and fires no delegates.
		set {
			UpdateSelection(value);
		}
	}
	
	private CarListElement _currentIcon = null;
	private string _prevCar = null;
	
	private CarThumbnails carThumbnails {
		get {
			return InfoCarData.instance.carThumbnails;
		}
	}
    
    /// <summary>
    /// One list entry, identified by car name and an index into the car's paint presets. Preset id,
    /// paint and info are looked up by name on every access and are not cached.
    /// </summary>
    public class CarData {
        public string name;
        public int presetIdx = 0;
        public int racePresetId = 0;

        
        /// <summary>
        /// Back-reference set when a grid cell is bound to this entry, so later rating changes can
        /// repaint that cell.
        /// </summary>
        internal CarListElement icon;        

        internal float _forcedRating = 0;
        public float forcedRating {
            get {return _forcedRating;}
            // Storing a rating repaints the bound cell. CarListElement.Repaint shows a positive
            // forced rating in place of the owned or base rating.
            set {
                _forcedRating = value;
                if(icon) {
                    icon.Repaint();
                }
            }
        }
        
        public readonly List<SplitCars.UpgradeInfo> categories;

        /// <summary>
        /// The presetId setter converts the id into an index with FindIndex. If no preset has that
        /// id, presetIdx becomes -1.
        /// </summary>
        public CarData(string carName, int id) {
            name = carName;
            presetId = id;
        }
        /// <summary>
        /// Selects the preset whose Id is 1. The icon is still null here, so setting forcedRating
        /// does not trigger a repaint.
        /// </summary>
        public CarData(SplitCars.CarInfo carInfo) {
            name = carInfo.carName;
            presetId = 1;
            forcedRating = carInfo.rating;
            categories = carInfo.categories;
        }

        /// <summary>
        /// Copies field by field. The copy refers to the same icon and the same categories list as
        /// the source.
        /// </summary>
        public CarData(CarData copy) {
            name = copy.name;
            presetIdx = copy.presetIdx;
            racePresetId = copy.racePresetId;
            icon = copy.icon;
            categories = copy.categories;
            forcedRating = copy.forcedRating;
        }

        public InfoCarData.CarInfo info {
            get { return InfoCarData.instance.CarInfoByName(name); }
        }
        public CarVisualSettings paintData {
            get { return CarVisualSettings.LoadSettingsByCarName(name); }
        }

        public CarPaintDesc paintDescr {
            get { return paintData.Paints[presetIdx]; }
        }
        /// <summary>
        /// The getter maps the stored index to the preset's Id, and the setter searches the presets
        /// for that Id.
        /// </summary>
        public int presetId {
            get {
                return paintData.Presets[presetIdx].Id;
            }
            set {
                presetIdx = paintData.Presets.FindIndex(a => a.Id == value);
            }
        }

        public int RacePresetId {
            // A racePresetId of 0 means unset, so the getter returns the Id of the first preset
            // marked RaceOnly instead.
            get { return racePresetId == 0 ? paintData.Presets.Find(p=>p.RaceOnly).Id : racePresetId; }
            set { racePresetId = value; }
        }

        public  bool SameCar(string carName, int id) {
            return name == carName && presetId == id;
        }
    }
	/// <summary>
	/// Returns -1 when nothing is selected, and also when the selected icon is no longer in
	/// carIcons.
	/// </summary>
	public int currentIdx {
		get {
			return currentIcon == null ? -1 : carIcons.IndexOf(currentIcon);
		}
	}
	
	/// <summary>
	/// Uses the icon's index to index cars, which relies on the two lists being aligned.
	/// </summary>
	public CarData currentCar {
		get {
			int idx = currentIdx;
			if(idx < 0) {
				return null;
			}
			return cars[idx];
		}
	}

	public bool clickedOnShop { get; set; }
	
	/// <summary>
	/// Compares by name only, so two entries for the same car with different presets count as
	/// equal.
	/// </summary>
	public class CarDataComparer : IEqualityComparer<CarData> {
	
		public bool Equals(CarData car1, CarData car2) {
			return car1.name == car2.name;
		}
		
		public int GetHashCode(CarData car) {
			return car.name.GetHashCode();
		}
	}
	


	private enum SelectionMode {
		OnFinish,
		OnStart
	}

	/// <summary>
	/// Maps to either the centering component's onFinished or its onStart delegate, chosen by
	/// updateSelectionMode. The += and -= operations in OnEnable and OnDisable therefore attach to
	/// the chosen event.
	/// </summary>
	private SpringPanel.OnFinished updateDelegate {
		get {
			switch(updateSelectionMode) {
				case SelectionMode.OnFinish:
					return centerOnChild.onFinished;
				case SelectionMode.OnStart:
					return centerOnChild.onStart;
			}
			return null;
		}
		set {
			switch(updateSelectionMode) {
			case SelectionMode.OnFinish:
				centerOnChild.onFinished = value;
				break;
			case SelectionMode.OnStart:
				centerOnChild.onStart = value;
				break;
			}
		}
	}

	/// <summary>
	/// Moves the templates under this object and hides them so they are not shown as grid cells.
	/// Cells are cloned from them later.
	/// </summary>
	void Awake() {
		
		if(shopItem) {
			shopItem.transform.parent = transform;
			shopItem.SetActive(false);
		}
		if(childProto) {
			childProto.transform.parent = transform;
			childProto.SetActive(false);
		}
	}
	
	void onClickShop(GameObject go) {
		clickedOnShop = true;
	}
	
	void OnEnable() {
		CarListElement.OnClickElement += CarListElement_OnClickElement;
		RebuildIcons();
		StartCoroutine(WaitFrameAndShowScrollView());
	}
	
	/// <summary>
	/// When savePosition is off, the selection is dropped so the next enable starts with nothing
	/// selected.
	/// </summary>
	void OnDisable() {		
		updateDelegate -= UICenterOnChild_onFinished;
		CarListElement.OnClickElement -= CarListElement_OnClickElement;

		if(!savePosition && _currentIcon) {
			_currentIcon.SetSelection(false);
			_currentIcon = null;
		}
	}
	
	/// <summary>
	/// OnClickElement is static, so this handler runs for clicks on every CarListElement while this
	/// list is enabled.
	/// </summary>
	void CarListElement_OnClickElement(CarListElement element) {
		AudioTools.PlayRandomSound(selectSounds);
		if(onClick != null) {
			onClick();
		}
	}

	/// <summary>
	/// The centering callback is attached one frame after enabling rather than at once.
	/// </summary>
	IEnumerator WaitFrameAndShowScrollView() {
		yield return null;
		if(currentIcon) {
			UpdateSelection(currentIcon);
		}	
		updateDelegate += UICenterOnChild_onFinished;
	}
	
	/// <summary>
	/// When nothing is centered, the first icon is selected, so carIcons must not be empty at that
	/// point.
	/// </summary>
	void UICenterOnChild_onFinished() {
		if(centerOnChild.centeredObject != null) {
			UpdateSelection(centerOnChild.centeredObject.GetComponent<CarListElement>());
		} else {
			UpdateSelection(carIcons[0]);
		}
	}
	
	/// <summary>
	/// Deselects the old icon before selecting the new one. SetSelection(true) makes the new icon
	/// scroll to the center. Delegates fire only on an actual change.
	/// </summary>
	void UpdateSelection(CarListElement newSelection) {
		if(newSelection == null) return;
		if(_currentIcon == newSelection) return;
		
		if(_currentIcon != null) {
			_currentIcon.SetSelection(false);
		}
		_currentIcon = newSelection;
		_currentIcon.SetSelection(true);
		
		EventDelegate.Execute(selectedCarDelegates);
	}

	/// <summary>
	/// The copy keeps later sorting from reordering the caller's list. doNotSort skips both sort
	/// orders. Otherwise, cars are sorted by the difference in priceCommon or by CarInfo's own
	/// CompareTo.
	/// </summary>
	void SetupCars(List<CarData> list) {
		_cars = new List<CarData>(list);
		if(!doNotSort)
		if(sortCarsByPrice) {
			_cars.Sort((a,b) => (int)(a.info.priceCommon - b.info.priceCommon));
		} else {
			_cars.Sort((a, b) => a.info.CompareTo(b.info));
		}
		RebuildIcons();
	}
	
	private Coroutine rebuildIcons;

	void RebuildIcons() {
		// A rebuild still waiting for the shop item's removal is replaced, so icons are appended once.
		if(rebuildIcons != null) {
			StopCoroutine(rebuildIcons);
		}
		rebuildIcons = StartCoroutine(RebuildIconsEnumerator());
	}
	
	IEnumerator RebuildIconsEnumerator() {
		clickedOnShop = false;
		carIcons.Clear();
		// Outside the TV version, the last grid child is the shop tile from the previous rebuild.
		// Destroy takes effect only at the end of the frame, so the coroutine waits a frame before
		// counting children again.
		if(!Settings.TvVersion)
		if((shopItem!=null)&&(grid.transform.childCount > 0)) {
			Destroy(grid.transform.GetChild(grid.transform.childCount - 1).gameObject);
			yield return null;
		}
		
		// Loops over whichever is larger, entries or existing children. With 3 cars and 5
		// children, children 0 to 2 are reused and 3 to 4 are destroyed. With 5 cars and 2
		// children, both children are reused and 3 new ones are added.
		int maxIdx = Mathf.Max(cars.Count, grid.transform.childCount);
		
		for(int i = 0; i < maxIdx; ++i) {
			string car = (i < cars.Count ? cars[i].name : string.Empty);
			
			Transform child = (i < grid.transform.childCount ? grid.transform.GetChild(i) : null);
			
			if(car != string.Empty) {
                // The car's visual settings are initialized before its cell is bound.
                CarVisualSettings.LoadSettingsByCarName(cars[i].name).InitCustomForCar(cars[i].name);
				if(!child) {
					// New cells are cloned from the template and given its scale.
					child = NGUITools.AddChild(grid.gameObject, childProto).transform;
					child.localScale = childProto.transform.localScale;
				}
				child.name = "carIcon_" + i;
				CarData data = cars[i];
				CarListElement carIcon = child.GetComponent<CarListElement>();
                carIcon.carInstaData = data;
                // Links both ways, so the entry can repaint its cell and the cell can read its
                // entry.
                data.icon = carIcon;
				carIcon.carInfo = InfoCarData.instance.CarInfoByName(data.name);
                carIcons.Add(carIcon);
				child.gameObject.SetActive(true);
			} else if(child) {
				Destroy(child.gameObject);
			}
		}
        // The shop tile is added last, which is why the next rebuild removes the last child first.
        if (!Settings.TvVersion)
        if (shopItem != null) {
            
			GameObject shop = NGUITools.AddChild(grid.gameObject, shopItem);
            shop.transform.localScale = shopItem.transform.localScale;
            shop.name = shopItem.name;
            shop.SetActive(true);
            UIEventListener.Get(shop).onClick += onClickShop;
        }

        grid.repositionNow = true;
		NGUITools.SetActive(childProto, false);
		// Captures the selected icon before the selector rebuild. It is null when the list is
		// empty.
		CarListElement selection = (carIcons.Count > 0 ? currentIcon : null);

		UpdateIcons();
		if(toggleSelector) {
			Action callback = null;
			// The index is captured now, and the callback restores it once the toggle selector has
			// rebuilt.
			if(savePosition) {
				int index = currentIdx;
				callback = () =>  {
					toggleSelector.selected = index;
				};
			}
			toggleSelector.RebuildSelector(callback);
		}
		if(savePosition) {
			UpdateSelection(selection);
		}
		yield return null;
	}

	/// <summary>
	/// For each cell, shows the selection mark only on the owned car that matches the player's
	/// current model. A new thumbnail is requested when the texture is missing, the texture name
	/// differs from the expected one, the preset is the custom preset or the label name differs.
	/// The texture is assigned later in the callback.
	/// </summary>
	public void UpdateIcons() {
		for(int i=0; i<carIcons.Count; ++i) {
			var carIcon = carIcons[i];
			string carName = carIcon.carInfo.id;
            if (Settings.Instance.HasCar(carName)) {
                carIcon.iconSelectShow = carName == Settings.Instance.currentCar.Model;
            } else {
                carIcon.iconSelectShow = false;
            }



			if (cars.Count > i) {
				CarData data = cars[i];
				carIcon.carInstaData = data;
				string thumb = CarThumbnails.ToTexName(data.name, data.presetId);
				if (carIcon.icon.mainTexture == null || carIcon.icon.mainTexture.name != thumb || (data.paintDescr.Id == Settings.customPresetId) || carIcon.carNameLabel.text != data.name) {
					carThumbnails.GetThumbnailForCar(data.name, data.presetId, (res) => {
						carIcon.icon.mainTexture = res;
					});
				}
			}
		}
	}

	/// <summary>
	/// Finds the first icon whose car id matches and, unless paintId is -1, whose preset id also
	/// matches. If nothing matches, it falls back to the first icon. Nothing happens when the list
	/// is empty.
	/// </summary>
	public void SelectCar(string carName = "", int paintId = -1) {
		if(carIcons.Count > 0){
			CarListElement item = carIcons.Find (a => a.carInfo.id == carName && (paintId == -1 || a.carInstaData.presetId == paintId));
			currentIcon = item==null? carIcons[0] : item;
			if(toggleSelector) {
				toggleSelector.selected = currentIdx;
			}
        }

    }

    /// <summary>
    /// Requires a selection, since currentCar is null when nothing is selected. Thumbnails are
    /// refreshed afterwards for the new preset.
    /// </summary>
    public void SetPaintIdx(int idx) {
        currentCar.presetIdx = idx;
        UpdateIcons();
    }
}
