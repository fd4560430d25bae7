/*
 * Groups the car's paint, window, wheel and velocity mask components. The visual settings are kept
 * on CarPaint. ApplyPreset and ApplyCustomWheels change ids in the settings and then call
 * ApplySettings, which validates the paint, applies the windows and sets the wheel rims and color
 * from WheelPaint. In play mode Start applies the settings once.
 */
using UnityEngine;

[AddComponentMenu("CarVisual/CarVisual")]
[ExecuteInEditMode]
public class CarVisual : MonoBehaviour, ICopyConstructible<CarVisual>
{
    [SerializeField]
    private CarPaint _carPaint;

    [SerializeField]
    private CarWindows _carWindows;

    [SerializeField]
    private CarWheels _carWheels;

    [SerializeField]
    private CarVelocityMask _carVelocityMask;

    public CarPaint carPaint
    {
        get
        {
            return _carPaint;
        }
    }

    public CarWindows carWindows
    {
        get
        {
            return _carWindows;
        }
    }

    public CarWheels carWheels
    {
        get
        {
            return _carWheels;
        }
    }

    public CarVelocityMask carVelocityMask
    {
        get
        {
            return _carVelocityMask;
        }
    }

    /// <summary>
    /// Reads and writes go through _carPaint, so it must be assigned before settings is used.
    /// </summary>
    public CarVisualSettings settings
    {
        get
        {
            return _carPaint.Settings;
        }
        set
        {
            _carPaint.Settings = value;
        }
    }

    public void ApplyPreset(int id)
    {
        // Presets are matched by Id. An unknown id changes nothing.
        CarVisualPreset preset = settings.Presets.Find(p => p.Id == id);

        if (preset != null)
        {
            uint setupMask = 0U;

            // Only ids that differ are written, but ApplySettings still runs whenever the preset
            // is found.
            if (settings.PaintId != preset.PaintId)
            {
                settings.PaintId = preset.PaintId;
                setupMask |= 1U;
            }

            if (settings.WheelPaintId != preset.WheelPaintId)
            {
                settings.WheelPaintId = preset.WheelPaintId;
                setupMask |= 1U;
            }
            
            if (settings.DecalsId != preset.DecalSetId)
            {
                settings.DecalsId = preset.DecalSetId;
                setupMask |= 8U;
                setupMask |= 2U;
            }

            ApplySettings();
        }
    }

    public void ApplyCustomWheels()
    {
        // If the wheels already use the custom id, nothing is reapplied.
        if (settings.WheelPaintId != Settings.customPresetId)
        {
            uint setupMask = 0U;
            settings.WheelPaintId = Settings.customPresetId;
            setupMask |= 1U;

            ApplySettings();
        }
    }
    
    public void ApplySettings()
    {
        _carPaint.Validate(31U);
        _carWindows.ApplySettings();

        // The wheels are updated last, after the paint and the windows.
        Validate();
    }

    private void Start()
    {
        if (Application.isPlaying)
        {
            ApplySettings();
        }
    }

    public void Validate()
    {
        carWheels.SetRims(settings.WheelPaint.RimId, true);
        carWheels.SetColor(settings.WheelPaint.Color);
    }

    public void CopyFrom(CarVisual source)
    {
        // Only references that are missing are filled, taking the first matching component among
        // the children. The settings are taken from source only when none are set.
        if (_carPaint == null)
        {
            _carPaint = GetComponentInChildren<CarPaint>();
        }

        if (_carWindows == null)
        {
            _carWindows = GetComponentInChildren<CarWindows>();
        }

        if (_carWheels == null)
        {
            _carWheels = GetComponentInChildren<CarWheels>();
        }

        if (_carVelocityMask == null)
        {
            _carVelocityMask = GetComponentInChildren<CarVelocityMask>();
        }
        
        if (settings == null)
        {
            settings = source.settings;
        }
    }
}
