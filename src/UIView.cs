using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class UIView : MonoBehaviour
{
    //Usage du curseur natif d'OS par cet écran.
    public bool usesNativeCursor = true;
    // Stack of the active views. Only the top view processes inputs.
    public static Stack<UIView> activeStack = new Stack<UIView>();
    //Getter for top view stack
    public static UIView topView
    {
        get
        {
            if (activeStack.Count == 0)
            {
                return null;
            }
            return activeStack.Peek();
        }
    }
    //Bool to check if the instance is the "headOfState" aka: the top view
    public bool isTopView
    {
        get
        {
            return this == topView;
        }
    }

    //Is the default Object for controller mode (to have gamepad/arrows navigation). The item should be selectable.
    public GameObject defaultSelection;

    //Component for UI Transitions
    private CanvasGroup _canvasGroup;
    private CanvasGroup canvasGroup
    {
        get
        {
            if (_canvasGroup == null)
            {
                _canvasGroup = GetComponent<CanvasGroup>();
            }

            return _canvasGroup;
        }
    }
    private GameObject prevSelectedGameObject;

    protected bool acceptInput;

    /*
    When entering view, view gameObject is set to active for being shown.
    The canvasGroup of the underlying view is made non-interactable.
    After that the view instance is pushed to the activeStack
    */
    public void EnterView()
    {
        gameObject.SetActive(true);
        canvasGroup.interactable = true;
        if (activeStack.Count > 0)
        {
            // Only the new top view stays interactable; the one below is disabled before this view
            // is pushed.
            topView.canvasGroup.interactable = false;
        }
        activeStack.Push(this);

        //Gamepad case
        if (GameManager.usingGamepad)
        {
            TryRestoreSelection();

        }

        // Restarting the coroutine resets the 0.2 s delay on re-entry, so input always opens 0.2 s
        // after the latest entry.
        acceptInput = false;
        StopCoroutine("AcceptInput");
        StartCoroutine("AcceptInput");

        OnEnter();
    }
    //Set/call in EnterView method
    public virtual void OnEnter()
    {
        // por defaut
    }
    //inputs are accepted after timeout
    //It does not rely on Time.timeScale (real time wait)
    private IEnumerator AcceptInput()
    {
        yield return new WaitForSecondsRealtime(0.2f);
        acceptInput = true;
    }

    /*The current view is popped from the stack, and the view below it is entered again (unless all the views are being closed)*/
    public void ExitView(bool enterViewBelow = true)
    {
        gameObject.SetActive(false);
        canvasGroup.interactable = false;
        prevSelectedGameObject = null;
        // This pops whatever is on top, so the view must be the top view when it exits.
        activeStack.Pop();
        if (enterViewBelow && activeStack.Count > 0)
        {
            // The view below is popped and pushed again by EnterView. That re-runs its OnEnter and
            // restores its interactability and selection, and OnExit of this view runs afterwards.
            activeStack.Pop().EnterView();
        }
        OnExit();
    }
    //Set/call in ExitView method
    public virtual void OnExit()
    {
        // por defaut
    }

    public static void CloseActiveViews()
    {
        while (activeStack.Count > 0)
        {
            // Each ExitView(false) pops one view without re-entering the one below, so the loop
            // ends when the stack is empty.
            activeStack.Peek().ExitView(false);
        }
    }
    //Same as for exit/enter view, when controlling through xbox or ps4
    public void SwitchControlScheme(bool usingGamepad)
    {
        if (usingGamepad)
        {
            TryRestoreSelection();
        }
        else
        {
            // Mouse and keyboard mode clears the selection.
            ForceSelection(null);
        }
        OnSwitchControlScheme(usingGamepad);
    }

    public virtual void OnSwitchControlScheme(bool usingGamepad)
    {
        // por defaut
    }

    private void UpdateCursorState()
    {
        if (GameManager.usingGamepad)
        {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
        else
        {
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = usesNativeCursor;
        }
    }

    public virtual void Update()
    {
        if (!isTopView)
        {
            return;
        }

        UpdateCursorState();

        // Cancel is ignored while the EventSystem isn't sending navigation events.
        if (isTopView && Input.GetButtonDown("Cancel") && EventSystem.current.sendNavigationEvents)
        {
            CancelHandler();
        }

        GameObject currentSelected = EventSystem.current.currentSelectedGameObject;

        if (isTopView && usesNativeCursor)
        {
            // On directional input with nothing active selected, the last or default object is
            // selected again. This lets arrow navigation resume after the mouse cleared the
            // selection.
            if (Input.GetAxis("Vertical") != 0 || Input.GetAxis("Horizontal") != 0)
            {
                if (currentSelected == null || !currentSelected.activeInHierarchy)
                {
                    TryRestoreSelection();
                }
            }
        }

        if (isTopView && prevSelectedGameObject != currentSelected)
        {
            prevSelectedGameObject = currentSelected;
        }
    }
    //Mandatory to connect UI objects with Gamepad support
    public void ForceSelection(GameObject target)
    {
        // SetSelectedGameObject does nothing when the target is already selected, so the select
        // event is sent directly to re-trigger its highlight.
        if (EventSystem.current.currentSelectedGameObject == target)
        {
            ExecuteEvents.Execute(target, new BaseEventData(EventSystem.current), ExecuteEvents.selectHandler);
        }
        else
        {
            EventSystem.current.SetSelectedGameObject(target);
        }

        // Recorded so TryRestoreSelection can return to it.
        prevSelectedGameObject = target;
    }

    /// <summary>
    /// Attempt to restore the previous selected GameObject.
    /// If successful, EventSystem's SetSelectedGameObject will be triggered,
    /// which then can be captured by an Input script.
    /// </summary>
    private void TryRestoreSelection()
    {
        if (prevSelectedGameObject != null && prevSelectedGameObject.activeInHierarchy)
        {
            ForceSelection(prevSelectedGameObject);
        }
        else
        {
            ForceSelection(defaultSelection);
        }
    }

    public virtual void CancelHandler()
    {
        // Default. Override
    }
}
