/*
 * Settings buttons: one opens a fixed web page, the other opens this app's store page, found by
 * its identifier.
 */
using UnityEngine;

public class WindowSettings : GUIWindow {

    const string vkGroupUrl = "https://vk.com/VK_GROUP_ID";

    public void _OpenVkPage_()
    {
        Application.OpenURL(vkGroupUrl);
    }

    public void _Rate_()
    {
        Application.OpenURL("market://details?id=" + Application.identifier);
    }
}
