/*
 * Yes/no prompt. Open stores both callbacks, localizes the prompt key and pushes the view. Confirm
 * and Cancel pop it, lock input and call the matching callback if one was given. Cancel, also
 * reached from the cancel button, ignores presses until the base view's short entry delay has set
 * acceptInput.
 */
using System;

public class ConfirmPromptView : UIView
{
    public Action OnConfirmCallback;
    public Action OnCancelCallback;

    public AutoLocalizeLabel label;

    public void Open(string promptKey, Action onConfirm, Action onCancel)
    {
        OnConfirmCallback = onConfirm;
        OnCancelCallback = onCancel;
        label.textKey = promptKey;
        label.UpdateLang();
        EnterView();
    }

    public void Confirm()
    {
        // ExitView first re-enters the view below, so any view the callback opens is pushed above
        // it rather than under this prompt.
        ExitView();
        GameManager.Instance.LockInput();
        if (OnConfirmCallback != null)
        {
            OnConfirmCallback();
        }
        AudioManager.Instance.PlaySound(GameManager.Instance.UI.clicSFX);
    }

    public void Cancel()
    {
        if (!acceptInput)
        {
            return;
        }

        GameManager.Instance.LockInput();
        ExitView();
        if (OnCancelCallback != null)
        {
            OnCancelCallback();
        }
        AudioManager.Instance.PlaySound(GameManager.Instance.UI.clicSFX);
    }

    public override void CancelHandler()
    {
        Cancel();
    }
}
