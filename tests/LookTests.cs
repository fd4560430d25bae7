/*
 * Tests the car's looks in the garage: custom paint bought on the customization screen, preset
 * paint and rims on the car's own settings, the colour list's preset filter, the garage camera
 * placer and the road ambient colour with its merged shadow mesh. Each test builds its objects
 * from inline JSON prefabs or plain components, then steps the engine with EngineLoop.Frame before
 * checking. Looks and Car are the shared path: Looks loads one car's settings and edits its
 * palettes and wheel paints, Car instantiates CarJson and hands it those settings, and Garage adds
 * a CarShower and a ScreenController and runs one frame.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LookTests : EngineTest
{
    /// <summary>
    /// Prefab of a car whose root CarVisual points at its three children by "#name" references:
    /// body carries the renderer, static paint map and CarPaint, windows carries CarWindows, and
    /// wheels carries a compact mesh and CarWheels.
    /// </summary>
    const string CarJson = @"{ ""name"": ""car"", ""components"": [{ ""type"": ""CarVisual"", ""_carPaint"": ""#body"", ""_carWindows"": ""#windows"", ""_carWheels"": ""#wheels"" }],
      ""children"": [
        { ""name"": ""body"", ""components"": [{ ""type"": ""MeshRenderer"", ""sharedMaterials"": [{}] }, { ""type"": ""CarStaticPaintMap"" },
            { ""type"": ""CarPaint"", ""_staticPaintMap"": ""#body"", ""_carPaintFillMeshCompact"": {}, ""_decalFillMeshCompact"": {} }] },
        { ""name"": ""windows"", ""components"": [{ ""type"": ""CarWindows"" }] },
        { ""name"": ""wheels"", ""components"": [{ ""type"": ""MeshFilter"" }, { ""type"": ""CarCompactMeshComponent"", ""compactMesh"": {} }, { ""type"": ""CarWheels"" }] } ] }";

    // Stock preset 1 paints red; race preset 2 paints blue on sport rims.
    static CarVisualSettings Looks(string car)
    {
        // Palette and wheel-paint edits below go into the object returned here, so any later
        // reader of the same settings sees red, blue and the sport wheel paint.
        var looks = CarVisualSettings.LoadSettingsByCarName(car, true);
        looks.Paints[0].palette[0] = Color.red;
        looks.Paints[1].palette[0] = Color.blue;
        // Wheel paint 3 is added to the list rather than replacing an entry, and preset index 1 is
        // pointed at it.
        looks.WheelPaints.Add(new CarWheelPaintDesc { Id = 3, RimId = "sport", Color = Color.black });
        looks.Presets[1].WheelPaintId = 3;
        return looks;
    }

    static CarVisual Car(CarVisualSettings looks)
    {
        // The prefab is instantiated first so every test gets a fresh car; the settings are
        // assigned after instantiation.
        var visual = ((GameObject)Object.Instantiate(Prefab.Read(CarJson))).GetComponent<CarVisual>();
        visual.settings = looks;
        return visual;
    }

    /// <summary>
    /// Sums the absolute RGB differences and ignores alpha; for example green against (0.0004, 1,
    /// 0) gives 0.0004, which passes the 0.001 bound.
    /// </summary>
    static bool Near(Color a, Color b) => Mathf.Abs(a.r - b.r) + Mathf.Abs(a.g - b.g) + Mathf.Abs(a.b - b.b) < 1e-3f;

    /// <summary>
    /// Builds the car from the current car model's looks, gives it a CarShower pointing back at it
    /// and a ScreenController, then runs one frame so both exist before a screen is pushed.
    /// </summary>
    static CarVisual Garage(Settings settings, out ScreenController screens)
    {
        var visual = Car(Looks(settings.currentCar.Model));
        visual.gameObject.AddComponent<CarShower>().carVisual = visual;
        screens = new GameObject("UI").AddComponent<ScreenController>();
        EngineLoop.Frame();
        return visual;
    }

    [Fact]
    public void J23_CustomPaintIsPreviewedChargedAndKeptInTheProfile()
    {
        var settings = StartSettings();
        var visual = Garage(settings, out var screens);
        Money.AddIt(new Money(1000, 0));
        // Taken after the 1000 top-up so the later check measures only the charge of the purchase.
        var before = Money.Balance().common;
        var screen = screens.PushScreen<CustomizationCustomScreen>(true);
        EngineLoop.Frame();
        // The test expects the plain screen to have nothing to buy yet, at a listed price of 500.
        Assert.False(screen.buyButton.isEnabled);
        Assert.Equal("500", screen.commonPriceLabel.text);

        screen.materialSelector.currentMaterial = ClearCoatType.Metallic;
        screen.colorPicker.color = Color.green;
        EngineLoop.Frame();
        Assert.True(screen.buyButton.isEnabled);
        // Picking metallic and a colour enables buying and raises the listed price to 700, and the
        // car previews the custom preset right away.
        Assert.Equal("700", screen.commonPriceLabel.text);
        Assert.Equal(Settings.customPresetId, visual.settings.PaintId);
        Assert.True(Near(Color.green, visual.settings.Paint.palette[0]));

        screen.buyButton.SendMessage("OnClick");
        var car = settings.currentCar;
        // The charge equals the 700 last shown on the price label.
        Assert.Equal(before - 700, Money.Balance().common);
        Assert.Equal(Settings.customPresetId, car.PaintId);
        Assert.Equal((int)ClearCoatType.Metallic, car.CustomPaint.Material);
        Assert.Equal(Settings.customPresetId, car.CustomPresetInfo.PaintId);
        // The profile records the custom preset and remembers preset 1 as the one it was made
        // from.
        Assert.Equal(1, car.CustomPresetInfo.OriginalPresetId);
        Assert.False(screens.ScreenInStack<CustomizationCustomScreen>());
        Assert.True(Near(Color.green, visual.settings.Paint.palette[0]));

        // A second car loaded with another car's settings shows that the custom paint lives in the
        // profile: InitCustomForCar brings in the model's custom data and ApplyPreset shows the
        // same green metallic paint.
        var again = Car(CarVisualSettings.LoadSettingsByCarName("other", true));
        again.settings.InitCustomForCar(car.Model);
        again.ApplyPreset(car.PaintId);
        Assert.True(Near(Color.green, again.settings.Paint.palette[0]));
        Assert.Equal(ClearCoatType.Metallic, again.carPaint.clearCoatType);
    }

    [Fact]
    public void J23_ClosingRestoresTheCarAndShortOfMoneyTheBankOpens()
    {
        var settings = StartSettings();
        var visual = Garage(settings, out var screens);
        // Empties every balance so the purchase later in the test cannot be paid.
        Money.ResetBalance(0, 0, 0, 0);
        var screen = screens.PushScreen<CustomizationCustomScreen>(true);
        EngineLoop.Frame();
        screen.colorPicker.color = Color.green;
        EngineLoop.Frame();
        // Closing without buying is expected to put back preset 1 and its red palette.
        screens.PopScreen();
        Assert.Equal(1, visual.settings.PaintId);
        Assert.Equal(Color.red, visual.settings.Paint.palette[0]);

        screen = screens.PushScreen<CustomizationCustomScreen>(true);
        screen.colorPicker.color = Color.green;
        EngineLoop.Frame();
        screen.buyButton.SendMessage("OnClick");
        // Short of money, Buy opens the bank, and the profile keeps preset 1 with no custom paint.
        Assert.IsType<BankScreen>(screens.current);
        Assert.Equal(1, settings.currentCar.PaintId);
        Assert.Null(settings.currentCar.CustomPaint);
    }

    [Fact]
    public void J24_PresetPicksPaintAndRimsOnTheCarsOwnCopyOfItsLooks()
    {
        var errors = new System.Collections.Generic.List<string>();
        // Collects every message that is not a plain Log, so warnings and errors raised during
        // preset changes fail the test.
        Application.LogCallback log = (text, stack, type) => { if (type != LogType.Log) errors.Add(text); };
        Application.logMessageReceived += log;
        var looks = CarVisualSettings.LoadSettingsByCarName("nissan_gtr");
        var visual = Car(looks);
        // The test expects assigning settings to give the car its own copy rather than the loaded
        // object.
        Assert.NotSame(looks, visual.settings);
        EngineLoop.Frame();
        Assert.Equal(looks.GetCarPaintById(1).palette[0], visual.settings.Paint.palette[0]);
        // After the first frame the body material has a _PaintMap texture.
        Assert.NotNull(visual.carPaint.GetComponent<MeshRenderer>().sharedMaterial.GetTexture("_PaintMap"));

        visual.ApplyPreset(2);
        Assert.Equal(looks.GetCarPaintById(2).palette[0], visual.settings.Paint.palette[0]);
        Assert.Equal("sport_01", visual.carWheels.rimId);
        Assert.Equal(looks.WheelPaints[1].Color, visual.carWheels.color);
        // The loaded settings still report preset 1, so ApplyPreset(2) changed only the car's
        // copy.
        Assert.Equal(1, looks.PaintId);
        visual.carWheels.raceRims = true;
        // Applying the preset again with race rims on must not log anything.
        visual.ApplyPreset(2);
        var rims = ScriptableObject.CreateInstance<CarRimsAsset>();
        // Init is called with null for its first argument and a one-triangle compact mesh; the
        // rims data later keeps all three vertices.
        rims.Init(null, new CarCompactMesh(new Mesh { vertices = new[] { Vector3.zero, Vector3.right, Vector3.forward }, triangles = new[] { 0, 1, 2 } }, new Bounds(Vector3.zero, Vector3.one * 2)));
        Application.logMessageReceived -= log;
        Assert.Empty(errors);
        Assert.Equal(3, rims.rimsData.mesh.vertices.Length);

        // Preset 77 is unknown, and the test expects the paint to stay on preset 2.
        visual.ApplyPreset(77);
        Assert.Equal(2, visual.settings.PaintId);
        visual.ApplyCustomWheels();
        Assert.Equal(Settings.customPresetId, visual.settings.WheelPaintId);
        // Custom wheels switch the wheel paint to the custom preset id and clear the rim id.
        Assert.Equal("", visual.carWheels.rimId);
        var paintMap = visual.carPaint.GetComponent<MeshRenderer>().sharedMaterial.GetTexture("_PaintMap");
        Object.Destroy(visual.gameObject);
        // The paint map texture is destroyed along with the car.
        Assert.True(paintMap == null);
    }

    [Fact]
    public void J24_ColorListShowsOnlyThePresetsOfItsKind()
    {
        // The returned settings are dropped; the colour list is expected to see the edits Looks
        // made, the blue of preset 2.
        Looks("car_b");
        var list = Make<CarColorList>("colors", l =>
        {
            // Two swatches, each with a sprite, an AnimatedColor and a toggle, so the second one
            // shows what happens to a toggle with no preset.
            for (int i = 0; i < 2; i++)
            {
                var t = new GameObject("swatch" + i);
                t.AddComponent<UISprite>();
                t.AddComponent<AnimatedColor>();
                l.toggles.Add(t.AddComponent<UIToggle>());
            }
            l.presetType = CarColorList.PresetType.Race;
        });
        // The test sets presetType first and carName last, then reads the list straight away.
        list.carName = "car_b";

        Assert.Equal(new[] { 2 }, list.presets.Select(p => p.Id));
        Assert.Equal(Color.blue, list.toggles[0].GetComponent<AnimatedColor>().color);
        // Only one race preset exists, so the second swatch is expected to be hidden.
        Assert.False(list.toggles[1].gameObject.activeSelf);
        list.presetType = CarColorList.PresetType.Stock;
        Assert.Equal(new[] { 1 }, list.presets.Select(p => p.Id));
    }

    [Fact]
    public void J44_PlacerMovesTheGarageCameraThroughItsPointsUntilDisabled()
    {
        var cam = new GameObject("cam") { tag = "CameraController" }.AddComponent<GarageFreeViewCameraController>();
        // The first camera point gives only a distance; the second gives distance 5, polar 90,
        // azimuth 0 and position (1, 0, 0).
        var go = Prefab.Read(@"{ ""components"": [{ ""type"": ""CameraPlacer"", ""cameraPoints"": [
            { ""Distance"": 9 }, { ""Distance"": 5, ""Polar"": 90, ""Azimuth"": 0, ""Position"": { ""x"": 1, ""y"": 0, ""z"": 0 } } ] }] }");
        var placer = ((GameObject)Object.Instantiate(go)).GetComponent<CameraPlacer>();

        // Right after instantiation the camera is expected to be fixed at the last point: distance
        // 5 and position (1, 0, 5), that is, 5 units along z from the point's position.
        Assert.True(cam.isFixed);
        Assert.Equal(5f, cam.distance);
        Assert.True(Vector3.Distance(new Vector3(1, 0, 5), cam.transform.position) < 1e-4f);
        int finished = 0;
        // PlaceCamera calls its callback once, before it returns.
        placer.PlaceCamera(() => finished++);
        Assert.Equal(1, finished);
        placer.gameObject.SetActive(false);
        // Deactivating the placer releases the camera.
        Assert.False(cam.isFixed);
    }

    [Fact]
    public void J25_AmbientIsBakedFromTheRoadLayerAndShadowsMergeIntoOneMesh()
    {
        // A single 100-unit lane along z from the origin forms track 1.
        var lane = TrackTests.Lane("lane", Vector3.zero, new Vector3(0, 0, 100));
        TrackTests.Track(1, lane);
        var road = new GameObject("road") { layer = 8 };
        var box = road.AddComponent<BoxCollider>();
        // The road box spans x from -5 to 5 and z from 0 to 50, with its top at y = 0; the roof
        // spans z from 0 to 100 at about y = 0.5.
        box.center = new Vector3(0, -0.5f, 25);
        box.size = new Vector3(10, 1, 50);
        var roof = new GameObject("roof").AddComponent<BoxCollider>();
        roof.center = new Vector3(0, 0.5f, 50);
        roof.size = new Vector3(10, 0.1f, 100);
        var albedo = new Texture2D(1, 1);
        // The albedo and lightmap are one-pixel textures, so each has a single colour; the
        // lightmap's green is 0.6 and its blue is 0.4.
        albedo.SetPixel(0, 0, new Color(0.5f, 1f, 0.5f));
        var lightmap = new Texture2D(1, 1);
        lightmap.SetPixel(0, 0, new Color(0.8f, 0.6f, 0.4f));
        var ground = new Material((Shader)null) { mainTexture = albedo };
        ground.SetTexture("_LightMap", lightmap);
        road.AddComponent<RoadCollider>().meshRenderer = road.AddComponent<MeshRenderer>();
        road.GetComponent<MeshRenderer>().sharedMaterial = ground;
        // The ambient cache is built after the road, roof and material are in place.
        Make<CarAmbientCache>("ambient").Build();

        var shadow = new GameObject("shadow");
        shadow.transform.position = new Vector3(0, 0, 10);
        // One triangle with its UVs; placed at (0, 0, 10), its vertex at Vector3.right sits at (1,
        // 0, 10) in world space.
        shadow.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.right, Vector3.forward }, uv = new[] { Vector2.zero, new Vector2(1, 0), new Vector2(0, 1) }, triangles = new[] { 0, 1, 2 } };
        shadow.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { mainTexture = new Texture2D(4, 4) };
        shadow.AddComponent<ProjectOnRoad>().Alpha = 0.57f;
        // One frame lets the shadow join the merged mesh.
        EngineLoop.Frame();

        var mesh = Object.FindObjectOfType<CarAOManager>().GetComponent<MeshFilter>().sharedMesh;
        Assert.False(shadow.GetComponent<Renderer>().enabled);
        // The merged mesh holds world positions, the shadow's own renderer is switched off, and
        // the triangle indices carry over unchanged.
        Assert.Equal(new Vector3(1, 0, 10), mesh.vertices[1]);
        // With an Alpha of 0.57, the test expects the second UV's x to floor to 57.
        Assert.Equal(57, Mathf.FloorToInt(mesh.uv[1].x));
        Assert.Equal(new[] { 0, 1, 2 }, mesh.triangles);

        var car = RaceTests.Car("player");
        car.gameObject.AddComponent<BoxCollider>();
        var paint = new Material((Shader)null);
        paint.SetColor("_BottomAmbient", Color.gray);
        car.gameObject.AddComponent<MeshRenderer>().sharedMaterial = paint;
        car.transform.position = new Vector3(0, 0, 20);
        // The car is placed on the lane found at its position before CarAmbient is added, so the
        // first sample is taken on the road at z = 20.
        var onTrack = TrackControl.Instance.GetTrack(car.transform.position, 0);
        car.SetTrackId(onTrack._1, onTrack._2, onTrack._3);
        car.gameObject.AddComponent<CarAmbient>();
        // 0.6 is the lightmap's green channel.
        Assert.True(Mathf.Abs(paint.GetColor("_BottomAmbient").g - 0.6f) < 0.01f);
        // At z = 80 the car is past the end of the road box, and after 30 frames the bottom
        // ambient blue is expected above 0.9.
        car.transform.position = new Vector3(0, 0, 80);
        onTrack = TrackControl.Instance.GetTrack(car.transform.position, 0);
        car.SetTrackId(onTrack._1, onTrack._2, onTrack._3);
        EngineLoop.Frames(30);
        Assert.True(paint.GetColor("_BottomAmbient").b > 0.9f);
        car.transform.position = new Vector3(0, 0, 49.5f);
        onTrack = TrackControl.Instance.GetTrack(car.transform.position, 0);
        car.SetTrackId(onTrack._1, onTrack._2, onTrack._3);
        EngineLoop.Frames(30);
        // Half a unit before the road box ends, blue is expected between 0.3 and 0.45, which
        // brackets the lightmap's 0.4.
        Assert.InRange(paint.GetColor("_BottomAmbient").b, 0.3f, 0.45f);
    }
}
