/*
 * Holds per-panel splash screen settings: display time, input and skip rules, and when the panel
 * is shown.
 */
using UnityEngine;

public class SplashScreenPanel : MonoBehaviour
{
    public bool waitForInput;
    public float panelTime = 1;
    public bool onlyShowOnFirstLaunch;
    public bool onlyShowUntoggled;
    public bool isArtePanel;
    public bool fullscreenOnly;
    public bool canSkip;
}
