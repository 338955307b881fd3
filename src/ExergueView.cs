/*
 * Epigraph screen that accepts input after 3 s, then fades to "computerIntro" on a click, Submit
 * or Cancel, or after a further 10 s.
 */
using UnityEngine;

public class ExergueView : UIView
{
    private bool canContinue;

    public override void OnEnter()
    {
        canContinue = false;
        Invoke("AllowContinue", 3f);
    }

    public void AllowContinue()
    {
        canContinue = true;
        // Timeout that continues automatically if the player gives no input.
        Invoke("OnContinue", 10f);
    }

    public void Update()
    {
        base.Update();
        if (canContinue)
        {
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) ||
                Input.GetButtonDown("Submit") || Input.GetButtonDown("Cancel"))
            {
                canContinue = false;
                OnContinue();
            }
        }
    }

    public void OnContinue()
    {
        // Cancelling the pending timeout keeps a manual continue from triggering a second fade.
        CancelInvoke("OnContinue");
        canContinue = false;
        GameManager.Instance.UI.FadeToState("computerIntro");
    }
}
