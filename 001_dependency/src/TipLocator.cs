/*
 * Coroutine that waits until the map's current pin has this component's game mode, then anchors
 * its UIWidget to that pin's locator.
 */
using UnityEngine;
using System.Collections;

public class TipLocator : MonoBehaviour
{
    public MapPin.GameMode gameMode;

    IEnumerator Start()
    {
        var w01 = new WaitForSeconds(0.1f);
        var mapScreen = ScreenController.instance.GetScreen<MapScreen>(true);
        // The map is read once, so the loop keeps polling this map's currentPin every 0.1 s for as
        // long as the object lives.
        var currentMap = mapScreen.mapSelector.currentMap;
        while (currentMap.currentPin.gameMode != gameMode)
            yield return w01;
        var pin = currentMap.currentPin;
        var widget = GetComponent<UIWidget>();
        widget.SetAnchor(pin.locator);
        widget.leftAnchor.SetHorizontal(pin.locator, 0f);
        widget.leftAnchor.SetVertical(pin.locator, 0f);
        widget.bottomAnchor.SetHorizontal(pin.locator, 0f);
        widget.bottomAnchor.SetVertical(pin.locator, 0f);
        // Left and bottom sit on the locator; right and top are offset by half the pin icon's
        // width. For example, a 64-wide icon gives an offset of 32.
        var displacement = (float)ObjectExtensions.GetFirstChildByName(pin.transform, "icon", false).GetComponent<UISprite>().width / 2;
        widget.rightAnchor.SetHorizontal(pin.locator, displacement);
        widget.rightAnchor.SetVertical(pin.locator, displacement);
        widget.topAnchor.SetHorizontal(pin.locator, displacement);
        widget.topAnchor.SetVertical(pin.locator, displacement);
    }
}
