/*
 * Settings screen split into categories, each a container of option slots. ShowCategory shows one
 * container, collects its active slots into availableOptions and links their buttons for vertical
 * navigation. With a gamepad, focus moves between the category buttons and the slots of the open
 * category, which isCategoryOpen tracks. The command window takes focus and blocks category
 * changes and entering a category until it closes. Cancel backs out one level at a time: first the
 * command window, then the category, then the whole screen.
 */
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class SettingsView : UIView
{
    public RectTransform[] categoryContainers;
    public Button[] categoryButtons;
    public GameObject coloredLayer;

    public Sprite checkboxCheck;
    public Sprite checkboxUnchecked;

    [HideInInspector]
    public int currentCategory = 0;
    [HideInInspector]
    private bool isCategoryOpen = false;

    public ScrollRect scrollRect;
    public OptionMenuSlot[] optionSlots;
    public OptionMenuSlot[] slotsToHideInTestMode;
    public OptionMenuSlot[] cheatSlots;

    [HideInInspector]
    public List<OptionMenuSlot> availableOptions;
    [HideInInspector]
    public int currentSlot = 0;

    public GameObject commandWindow;
    public Button commandValidateButton;

    public AutoSpeedPreview autoSpeedPreview;

    public void ShowCategory(int categoryID)
    {
        if (commandWindow.activeSelf)
        {
            return;
        }

        currentCategory = categoryID;

        foreach (RectTransform rect in categoryContainers)
        {
            rect.gameObject.SetActive(false);
        }
        categoryContainers[currentCategory].gameObject.SetActive(true);

        // The list is rebuilt on each call. Only active children that carry an OptionMenuSlot go
        // into it, and each is linked to the one before it. With children A (active), B
        // (inactive), C (active), the list is A, C, and down from A leads to C.
        availableOptions = new List<OptionMenuSlot>();

        OptionMenuSlot lastSlot = null;
        for (int i = 0; i < categoryContainers[currentCategory].childCount; i++)
        {
            Component slot = categoryContainers[currentCategory].GetChild(i);
            OptionMenuSlot optionMenuSlot = slot.GetComponent<OptionMenuSlot>();


            if (slot.gameObject.activeSelf && optionMenuSlot != null)
            {
                optionMenuSlot.UpdateValuePreview();
                availableOptions.Add(optionMenuSlot);

                if (lastSlot != null)
                {
                    SetVerticalNavigation(lastSlot.SlotButton, optionMenuSlot.SlotButton);
                }

                lastSlot = optionMenuSlot;
            }
        }

        // The scroll view now scrolls the container just shown; a normalized position of 1 puts it
        // at the top.
        scrollRect.content = categoryContainers[categoryID].GetComponent<RectTransform>();
        scrollRect.verticalNormalizedPosition = 1.0f;
    }

    void SetVerticalNavigation(Button a, Button b)
    {
        // Navigation is a struct, so each copy is changed and then assigned back; only the down
        // link of a and the up link of b change.
        Navigation navA = a.navigation;
        Navigation navB = b.navigation;

        navA.selectOnDown = b;
        navB.selectOnUp = a;

        a.navigation = navA;
        b.navigation = navB;
    }

    public void RefreshOptions()
    {
        foreach (OptionMenuSlot obj in availableOptions)
        {
            obj.UpdateValuePreview();
        }
    }

    public void EnableCategoryButtons(bool enable)
    {
        for (int i = 0; i < categoryButtons.Length; i++)
        {
            categoryButtons[i].interactable = enable;
        }
    }

    public void EnterCategory()
    {
        if (!acceptInput)
        {
            return;
        }

        if (!GameManager.usingGamepad)
        {
            return;
        }

        isCategoryOpen = true;

        // Needs at least one available option in the current category.
        ForceSelection(availableOptions[0].SlotButton.gameObject);
        EnableCategoryButtons(false);
        AudioManager.Instance.PlaySound(GameManager.Instance.UI.clicSFX);
    }

    public void ExitCategory()
    {
        if (!GameManager.usingGamepad)
        {
            return;
        }

        isCategoryOpen = false;

        EnableCategoryButtons(true);
        ForceSelection(categoryButtons[currentCategory].gameObject);
    }

    public void Open()
    {
        currentCategory = 0;
        isCategoryOpen = false;
        currentSlot = 0;

        defaultSelection = categoryButtons[0].gameObject;

        autoSpeedPreview.Hide();

        // Cheat and test-mode slots are hidden before ShowCategory(0), so they stay out of
        // availableOptions and its navigation chain.
        if (OptionMenu.Instance.baseSettings.hideCheatOption)
        {
            foreach (OptionMenuSlot obj in cheatSlots)
            {
                obj.gameObject.SetActive(false);
            }
        }

        if(OptionMenu.Instance.baseSettings.festimode)
        {
            foreach (OptionMenuSlot obj in slotsToHideInTestMode)
            {
                obj.gameObject.SetActive(false);
            }
        }

        ShowCategory(0);

        EnterView();
    }

    public void Close()
    {
        GameManager.Instance.LockInput();

        AudioManager.Instance.PlaySound(GameManager.Instance.UI.clicSFX);

        ExitView();
    }

    public override void CancelHandler()
    {
        if (commandWindow.gameObject.activeSelf)
        {
            CloseCommandWindow();
            return;
        }

        if (isCategoryOpen)
        {
            ExitCategory();
        }
        else
        {
            Close();
        }
    }

    public override void OnSwitchControlScheme(bool usingGamepad)
    {
        // With a gamepad, focus goes back where the current level expects it; with a mouse, only
        // the category buttons are enabled again, unless the command window is open.
        if (usingGamepad)
        {
            if (commandWindow.activeSelf)
            {
                ForceSelection(commandValidateButton.gameObject);
            }
            else if (isCategoryOpen)
            {
                EnableCategoryButtons(false);
                ForceSelection(availableOptions[0].SlotButton.gameObject);
            }
            else
            {
                EnableCategoryButtons(true);
                ForceSelection(categoryButtons[currentCategory].gameObject);
            }
        }
        else
        {
            if (!commandWindow.activeSelf)
            {
                EnableCategoryButtons(true);
            }
        }
    }

    public void OpenCommandWindow()
    {
        commandWindow.gameObject.SetActive(true);
        ForceSelection(commandValidateButton.gameObject);
        // Turning acceptInput off stops EnterCategory while the window is open, and
        // defaultSelection points at the validate button; CloseCommandWindow restores both.
        acceptInput = false;
        defaultSelection = commandValidateButton.gameObject;
    }

    public void CloseCommandWindow()
    {
        commandWindow.gameObject.SetActive(false);
        // Selection returns to the slot at currentSlot, which must be a valid index into
        // availableOptions.
        ForceSelection(availableOptions[currentSlot].SlotButton.gameObject);
        acceptInput = true;

        GameManager.Instance.LockInput();
        defaultSelection = categoryButtons[0].gameObject;
    }
}
