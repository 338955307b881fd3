/*
 * Loads the park scene additively on entry and unloads it on exit, using a flag so each entry
 * loads it only once. It then shows the park HUD and cursor and unpauses the game. The pause menu
 * opens from cancel or the pause button, unless a fade, the loading view or an object placement is
 * in progress.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ParkView : UIView
{
    private bool sceneLoaded = false;

    private ParcUIManager _parcUI;
    private ParcUIManager parcUI
    {
        get
        {
            // Looked up on first use and cached, so later reads reuse the same component.
            if (_parcUI == null)
            {
                _parcUI = GetComponent<ParcUIManager>();
            }
            return _parcUI;
        }
    }

    public override void OnEnter()
    {
        if (!sceneLoaded)
        {
            SceneManager.LoadScene("ParcScene", LoadSceneMode.Additive);
            sceneLoaded = true;
        }

        GameManager.Instance.SetGamePaused(false);

        parcUI.HUD.gameObject.SetActive(true);
        parcUI.EnableHUDButton(true);
        parcUI.cursor.gameObject.SetActive(true);
        parcUI.grayLayer.gameObject.SetActive(false);
    }

    public override void OnExit()
    {
        if (sceneLoaded)
        {
            SceneManager.UnloadSceneAsync("ParcScene");
            sceneLoaded = false;
        }

        parcUI.StopBlinkButton();
    }

    public override void CancelHandler()
    {
        // While a park menu is open, cancel is left to that menu instead of opening pause.
        if (ParcManager.Instance.IsInMenu())
        {
            return;
        }

        TryOpenPause();
    }

    public override void OnSwitchControlScheme(bool usingGamepad)
    {
        GetComponent<ParcUIManager>().UpdateTutoActionIcon();
    }

    public override void Update()
    {
        base.Update();

        // Only the top view reacts to the pause button, which keeps the park from opening pause
        // again while another view covers it.
        if (!isTopView)
        {
            return;
        }
        
        if (Input.GetButtonDown("TogglePauseMenu"))
        {
            TryOpenPause();
        }
    }

    void TryOpenPause()
    {
        if (GameManager.Instance.UI.isFading || GameManager.Instance.UI.orcoParcLoadingView.gameObject.activeSelf || ParcManager.Instance.state == Parc_State.PLACEMENT || ParcManager.Instance.state == Parc_State.DECOPLACEMENT)
        {
            return;
        }

        GameManager.Instance.OpenPause();
    }
}
