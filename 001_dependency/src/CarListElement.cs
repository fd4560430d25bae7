/*
 * Binds one grid cell to a car's info and its list entry, and shows the car's name, class, rating
 * and thumbnail. Clicks are sent through a static event shared by all cells and through a per-cell
 * event. When the UIToggle turns on, the cell asks UICenterOnClick to scroll it to the center.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(UIToggle))]
public class CarListElement : MonoBehaviour {
	public UITexture icon;
	public UISprite iconSelect;
	[Serializable]
	public class CarClassIcon {
		public InfoCarData.CarClass carClass;
		public UIWidget icon;
	}
	public CarClassLabel carClassLabel;
	public CarRaitingLabel carRaitingLabel;
    public bool baseRatingOnly;

	[Serializable]
	public class CarModificationIcon {
		public InfoCarData.CarModification carMod;
		public UIWidget icon;
	}

	public UILabel carNameLabel;
	
	[SerializeField]
	public UIToggle toggle;
	[SerializeField]
	private UICenterOnClick centerOnClick;

	private InfoCarData.CarInfo _carInfo = null;
	
	/// <summary>
	/// Static event, raised by every cell. Listeners receive the cell that was clicked.
	/// </summary>
	public static event Action<CarListElement> OnClickElement;
	public event Action OnClickAction;
	
	
	/// <summary>
	/// Reads false when there is no selection sprite, and writing is ignored in that case.
	/// </summary>
	public bool iconSelectShow {
		get {
			return iconSelect!=null && iconSelect.gameObject.activeSelf;
		} 
		set {
			if(iconSelect ) {
				iconSelect.gameObject.SetActive(value);
			}
		}
	}
    public CarList.CarData carInstaData { get; set; }
    
	public InfoCarData.CarInfo carInfo {
		get {
			return _carInfo;
		}
		// Each assignment repaints the cell, which reads carInfo, so it must be non-null.
		set {
			_carInfo = value;
			Repaint();
		}
	}
	
	/// <summary>
	/// Starts with no texture so that the first thumbnail check requests one. The toggle handler is
	/// registered once here.
	/// </summary>
	void Awake() {
		icon.mainTexture = null;
		if(!toggle) {
			toggle = GetComponent<UIToggle>();
		}
		toggle.onChange.Add(new EventDelegate(OnToggle));
		
		if(!centerOnClick) {
			centerOnClick = GetComponent<UICenterOnClick>();
		}
	}
	
	/// <summary>
	/// Rating priority: a positive forced rating comes first. Next is the owned car's rating,
	/// unless baseRatingOnly is set. Otherwise the base rating from Opponents is used.
	/// </summary>
	public void Repaint() {
		if(carClassLabel) {			
			carClassLabel.carClass = carInfo.carClass;
		}

		if(carRaitingLabel) {
            if (carInstaData != null && carInstaData.forcedRating > 0) {
                carRaitingLabel.rating = carInstaData.forcedRating;
            } else {
                var car = Settings.Instance.GetMyCar(carInfo.id);
                if (car != null && !baseRatingOnly) {
                    carRaitingLabel.rating = car.Rating;
                } else {
                    carRaitingLabel.rating = Opponents.Instance.GetBaseRating(carInfo.id);
                }
            }
		}
		
		carNameLabel.text = carInfo.fullName;
	}
	
	/// <summary>
	/// Only a true value does anything. Deselecting leaves the scroll position as it is.
	/// </summary>
	public void SetSelection(bool isSelect) {
		
		if(isSelect && centerOnClick) {
			centerOnClick.OnClick();
		}
	}

	private void OnToggle() {
		SetSelection(toggle.value);
	}

    /// <summary>
    /// Performs the same binding as CarList's rebuild. Here the thumbnail is refreshed only when
    /// the texture is missing or its name differs.
    /// </summary>
    public void BindCar(CarList.CarData data) {
        carInstaData = data;
        carInfo = InfoCarData.instance.CarInfoByName(data.name);
        data.icon = this;

        var thumb = CarThumbnails.ToTexName(data.name, data.presetId);
        if (icon.mainTexture == null || icon.mainTexture.name != thumb) {
            InfoCarData.instance.carThumbnails.GetThumbnailForCar(data.name, data.presetId, (res) => {
                icon.mainTexture = res;
            });
        }

    }
	
	/// <summary>
	/// Raised by NGUI's OnClick message. It notifies the static listeners first, then this cell's
	/// own listeners.
	/// </summary>
	private void OnClick() {
		if(OnClickElement != null) {
			OnClickElement(this);
		}
		if(OnClickAction != null) {
			OnClickAction();
		}
	}
}
