/*
 * Screen for choosing a custom car paint color and clear-coat material, previewing the choice on
 * the car and charging for it. OnPush saves the car's current color, material, paint id and decal
 * id, switches the car to the custom preset, and loads the saved values into the pickers. Update
 * polls the picker color and a listener catches material changes; both call Repaint, which
 * refreshes the price, enables buying only when something differs from the saved values, and
 * writes the picker values into the custom paint before reapplying the preset. OnPop restores the
 * saved state unless BuyIt succeeded. ResolveDependencies runs in Start, OnEnable and OnPush, so
 * carShower is set whichever of them runs first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CustomizationCustomScreen : IScreen
{
    private CarShower carShower;

    public CarMaterialList materialSelector;

    public UIButton buyButton;
    public UILabel commonPriceLabel;
    public UILabel premiumPriceLabel;
    public PaintPrice paintPrice;

    public UIButton randomButton;
    public float repaintDelay;

    public ColorPickerNgui colorPicker;

    /// <summary>
    /// Reset to transparent black on enable, so the first Update after enabling compares against it
    /// and usually repaints.
    /// </summary>
    private Color prevColor = new Color(0,0,0,0);

    private ClearCoatType saveMaterial;
    private Color saveColor;
    private int savePaintDataId;
    private int saveDecaSetId;

    /// <summary>
    /// Set by a successful BuyIt; OnPop reads it to decide whether to restore the saved paint.
    /// </summary>
    private bool buy;

    private void ResolveDependencies()
    {
        carShower = CarShower.holder.Resolve(null);
    }
    
    string carName
    {
        get
        {
            return Settings.Instance.currentCar.Model;
        }
    }

    bool screenInStack
    {
        get
        {
            return ScreenController.instance.ScreenInStack<CustomizationCustomScreen>();
        }
    }

    CarVisualSettings paintData
    {
        get
        {
            return carShower.carVisual.settings;
        }
    }

    CarPaintDesc customPaint
    {
        get
        {
            // The custom preset id is used as a paint Id here; Find returns null when no paint has
            // it.
            return paintData.Paints.Find(p => p.Id == Settings.customPresetId);
        }
    }

    void Start()
    {
        ResolveDependencies();
        
        buyButton.onClick.Add(new EventDelegate(BuyIt));

        randomButton.onClick.Add(new EventDelegate(RandomPaint));

        materialSelector.AddListener(() =>
        {
            OnMaterialChange();
        });
    }

    void OnEnable()
    {
        ResolveDependencies();
        
        prevColor = new Color(0, 0, 0, 0);
    }

    public override void OnPush()
    {
        ResolveDependencies();
        
        var data = carShower.carVisual;

        // The color and material are read before the custom preset is applied.
        this.saveColor = data.settings.Paint.palette[0];
        this.saveMaterial = data.settings.Paint.clearCoatType;

        data.ApplyPreset(Settings.customPresetId);

        // These ids are what OnPop restores when nothing is bought.
        this.savePaintDataId = this.paintData.PaintId;
        this.saveDecaSetId = this.paintData.DecalsId;

        this.paintData.ChangeCustomPaint(Settings.customPresetId);
        this.paintData.ChangeCustomDecalSet(Settings.customPresetId);
        
        colorPicker.color = this.saveColor;
        materialSelector.currentMaterial = this.saveMaterial;

        buy = false;

        // Reset pushes the saved values into the pickers again and repaints, so the custom paint
        // and the price match them.
        Reset();
    }
    
    public override void OnPop()
    {
        // The profile's PaintId is still the previous preset unless a purchase set it to the
        // custom id.
        int presetId = Settings.Instance.currentCar.PaintId;

        // After a purchase, BuyIt has already replaced saveColor and saveMaterial, so Reset keeps
        // the bought look.
        Reset();

        if (!buy)
        {
            // With no purchase, the custom paint gets its old color back, the ids are restored,
            // and the car reapplies the profile's preset.
            customPaint.palette[0] = saveColor;
            this.paintData.ChangeCustomPaint(this.savePaintDataId);
            this.paintData.ChangeCustomDecalSet(this.saveDecaSetId);
            
            carShower.carVisual.ApplyPreset(presetId);
        }
    }

    private void BuyIt()
    {
        var price = GetPrice();

        // When SpendIt fails, the bank screen opens with this price instead.
        if (price.SpendIt(Money.SpendType.Styling))
        {
            var color = colorPicker.color;
            var material = materialSelector.currentMaterial;

            // The bought values become the new baseline, so the buy button disables and Reset
            // keeps them.
            saveColor = color;
            saveMaterial = material;

            // The paint is stored as alpha, red, green, blue, then the material as an int.
            Settings.Instance.currentCar.CustomPaint = new NetworkModel.Paint(color.a, color.r, color.g, color.b, (int)material);
            Settings.Instance.currentCar.PaintId = Settings.customPresetId;

            var customPresetInfo = new NetworkModel.CustomPaintInfo();
            // The custom preset's paint, wheel paint and decal set ids are copied;
            // OriginalPresetId is carried over from the existing info.
            var nohisPreset = this.paintData.GetPresetById(Settings.customPresetId);

            customPresetInfo.PaintId = nohisPreset.PaintId;
            customPresetInfo.WheelPaintId = nohisPreset.WheelPaintId;
            customPresetInfo.DecalSetId = nohisPreset.DecalSetId;
            customPresetInfo.OriginalPresetId = Settings.Instance.currentCar.CustomPresetInfo.OriginalPresetId;

            Settings.Instance.currentCar.CustomPresetInfo = customPresetInfo;
            Settings.Instance.currentCar.PaintId = Settings.customPresetId;

            this.paintData.ChangeCustomPaint(Settings.customPresetId);
            this.paintData.ChangeCustomDecalSet(Settings.customPresetId);

            // buy must be true before the screen is popped, so OnPop skips the restore.
            buy = true;

            Settings.Instance.SaveProfile();

            Settings.Instance.currentCar.CustomPresetInfo.NeedGenerateThumbnail = true;
            carShower.GenerateThumbnalIfNeeded();

            ScreenController.instance.PopScreen();

            var eventParams = new List<Tuple<string, string>>{
                new Tuple<string, string>("Car", Settings.Instance.profile.CurrentCar),
                new Tuple<string, string>("Type", "CarPaint"),
                new Tuple<string, string>("Lvl", Fame.instance.level.ToString())
            };
            
            GameEvents.Push(GameEvents.Event.BuyStyling, eventParams, false);
        }
        else
        {
            ScreenController.instance.ShowBank(ScreenController.Transition2Bank.CustomizationCustom, price);
        }
    }

    void Update()
    {
        // Color changes are found by polling, since ColorPickerNgui raises no change event;
        // material changes come through the listener added in Start.
        if (prevColor != colorPicker.color)
        {
            Repaint();
        }

        prevColor = colorPicker.color;
    }

    void OnMaterialChange()
    {
        Repaint();
    }

    void Reset()
    {
        colorPicker.color = saveColor;
        materialSelector.currentMaterial = saveMaterial;

        Repaint();
    }

    private void RandomPaint()
    {
        // The random index covers every material toggle.
        materialSelector.selected = UnityEngine.Random.Range(0, materialSelector.toggles.Count);
        // Random opaque RGB color.
        colorPicker.color = new Color(UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), 1);
        Repaint();
    }

    public void Repaint()
    {
        var price = GetPrice();

        this.commonPriceLabel.text = price.ToStringCommon(true).Replace("$", string.Empty);
        // Only one label shows: the premium price when premium is above 0, otherwise the common
        // price with "$" removed.
        this.commonPriceLabel.gameObject.SetActive(price.premium <= 0);

        this.premiumPriceLabel.text = price.ToStringPremium(true);
        this.premiumPriceLabel.gameObject.SetActive(price.premium > 0);

        var colorIsSame = colorPicker.color == saveColor;
        var materialIsSame = materialSelector.currentMaterial == saveMaterial;
        // For example, a changed color with the same material gives true and enables the buy
        // button.
        var hasChanges = !(colorIsSame && materialIsSame);

        buyButton.isEnabled = hasChanges;

        UpdateCar();
    }

    void UpdateCar()
    {
        // Picker values are written into the custom paint first, so ApplyPreset shows them.
        UpdateCustomPaint();

        var shower = carShower.carVisual;
        // Apply to vehicle every time
        shower.ApplyPreset(Settings.customPresetId);
    }

    Money GetPrice()
    {
        var data = paintPrice.GetPriceByName(carName);
        var result = new Money();
        // The base custom price plus the chosen material's price if it is listed; for example, 100
        // plus a material entry of 50 gives 150.
        result += data.customPrice;

        var materialPrice = data.materialPrices.Find(a => a.material == materialSelector.currentMaterial);
        if (materialPrice != null)
        {
            result += materialPrice.price;
        }

        return result;
    }

    CarPaintDesc UpdateCustomPaint()
    {
        // customPaint searches the paint list on each access; both writes go to the same entry.
        customPaint.palette[0] = colorPicker.color;
        customPaint.clearCoatType = materialSelector.currentMaterial;

        return customPaint;
    }
}
