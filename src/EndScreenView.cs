/*
 * End screen that reveals its continue button after 1 s; from then on any click, direction, Submit
 * or Cancel fades to the main menu. The button's active state is the gate: Exit does nothing while
 * it is hidden and hides it, so repeated input is ignored.
 */
using UnityEngine;

public class EndScreenView : UIView
{
    public GameObject continueButton;

    public override void OnEnter()
    {
        continueButton.SetActive(false);
        Invoke("AllowContinue", 1f);
    }

    private void AllowContinue()
    {
        continueButton.SetActive(true);
        if (GameManager.usingGamepad)
        {
            ForceSelection(continueButton);
        }
    }

    public override void Update()
    {
        base.Update();

        // Checked every frame regardless of top view; a Cancel press can reach Exit here and
        // through base.Update in the same frame, and the second call returns early.
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) ||
            Input.GetAxisRaw("Horizontal") != 0 || Input.GetAxisRaw("Vertical") != 0 ||
            Input.GetButtonDown("Submit") || Input.GetButtonDown("Cancel"))
        {
            Exit();
        }
    }

    public void Exit()
    {
        if (!continueButton.activeSelf)
        {
            return;
        }
        continueButton.SetActive(false);
        GameManager.Instance.UI.FadeToState("mainMenu");
        AudioManager.Instance.PlaySound(GameManager.Instance.UI.clicSFX);
    }

    public override void CancelHandler()
    {
        Exit();
    }
}
