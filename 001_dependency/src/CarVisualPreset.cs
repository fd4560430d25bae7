/*
 * A serializable preset that links an id to paint, wheel paint and decal set ids, with race-only,
 * special and random-use flags. CarVisual.ApplyPreset finds a preset by Id and copies its three
 * ids into the settings.
 */
using System;
using UnityEngine;

[Serializable]
public class CarVisualPreset
{
    [SerializeField]
    private int _id;
    [SerializeField]
    private int _paintId;
    [SerializeField]
    private int _wheelPaintId;
    [SerializeField]
    private int _decalSetId;
    [SerializeField]
    private bool _raceOnly;
    [SerializeField]
    private bool _special;
    [SerializeField]
    private bool _useInRandom = true;

    public int Id
    {
        get => _id;
        set => _id = value;
    }

    public int PaintId
    {
        get => _paintId;
        set => _paintId = value;
    }

    public int WheelPaintId
    {
        get => _wheelPaintId;
        set => _wheelPaintId = value;
    }

    public int DecalSetId
    {
        get => _decalSetId;
        set => _decalSetId = value;
    }

    public bool UseInRandom
    {
        // A preset whose paint id is the custom preset id never counts for random selection, even
        // if the flag is set.
        get => _useInRandom && _paintId != Settings.customPresetId;
        set => _useInRandom = value;
    }

    public bool RaceOnly
    {
        get => _raceOnly;
        set => _raceOnly = value;
    }

    public bool Special
    {
    	get => _special;
        set => _special = value;
    }
}
