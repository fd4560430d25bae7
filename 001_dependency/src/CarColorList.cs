/*
 * Toggle selector that shows one color swatch per paint preset of the named car, filtered by race
 * or stock and by the special flag. Setting carName repaints the toggles. The presets list is
 * rebuilt from the car's visual settings on every read, so presetId maps between the selected
 * index and a preset Id through that filtered list.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarColorList : ToggleSelector
{
    public bool useOnlySpecialPaints;
    public PresetType presetType;
    
    private string _carName = null;
    public string carName
    {
        get { return _carName; }
        set 
        { 
            _carName = value;
            Repaint();
        }
    }
    
    public CarVisualSettings paintData
    {
        get
        {
            return CarVisualSettings.LoadSettingsByCarName(_carName, true);
        }
    }

    public int presetId
    {
        get
        {
            return presets[this.selected].Id;
        }
        set
        {
            // FindIndex gives -1 when no listed preset has this Id, and selected then becomes -1.
            this.selected = presets.FindIndex(p => p.Id == value);
        }
    }

    public List<CarVisualPreset> presets
    {
        get
        {
            // Auto follows whether the current car has the RaceMod upgrade.
            bool race = presetType == PresetType.Race || (presetType == PresetType.Auto && Settings.Instance.currentCar.Upgrades.RaceMod);
            List<CarVisualPreset> list = new List<CarVisualPreset>();
            
            if(paintData != null)
            {
                foreach(var preset in paintData.Presets)
                {
                    // Both flags must match exactly, so when useOnlySpecialPaints is false,
                    // special presets are left out.
                    if(preset.RaceOnly == race && preset.Special == useOnlySpecialPaints)
                        list.Add(preset);
                }
            }
            
            return list;
        }
    }

    public void Repaint()
    {
        var paintData = CarVisualSettings.LoadSettingsByCarName(_carName, true);
        List<CarVisualPreset> list = presets;

        for (int i = 0; i < toggles.Count; i++)
        {
            var toggle = toggles[i];

            // The custom preset's toggle is hidden but keeps its index, so toggle i still matches
            // list[i].
            if (i < list.Count && list[i].Id != Settings.customPresetId)
            {
                toggle.gameObject.SetActive(true);

                var color = paintData.GetCarPaintById(list[i].PaintId).palette[0];
                // The swatch uses the first palette color of the preset's paint, made fully
                // opaque.
                color.a = 1;

                toggle.GetComponent<AnimatedColor>().color = color;
            }
            else
            {
                toggle.gameObject.SetActive(false);
            }
        }

        // With 5 presets and selected 7, this gives 4; with an empty list Mathf.Clamp returns the
        // max, -1.
        selected = Mathf.Clamp(selected, 0, list.Count - 1);
    }

    public enum PresetType
    {
        Stock,
        Race,
        Auto
    }
}
