using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// La vue des chapitres : le décor, les personnages, les bulles, et l'entrée du joueur qui fait avancer le dialogue.
public class VignetteView : UIView
{
    [Header("Scene")]
    public RectTransform sceneRootRT;
    public Image backgroundImage;
    public Image[] characters;

    [Header("Neil")]
    public Image neilBackgroundImage;
    public float neilScrollLimit = 1080f;

    [Header("Bubbles")]
    public GameObject bubblePrefab;
    // parent des groupes de bulles
    public RectTransform bubbleContainer;
    // de la tête du personnage à sa bulle
    public Vector3 bubbleOffset = new Vector3(0, 250, 0);
    // la bulle reste à cette distance des bords de la scène
    public Vector2 bubbleMargin = new Vector2(300, 150);

    [Header("Love bar")]
    public Image loveBar;
    public int maxLove = 10;

    [Header("Tuto")]
    public GameObject tutoAction;

    [Header("Screenshake")]
    public float shakeDuration = 0.4f;
    public float shakePixels = 80f;

    private List<BubbleGroup> bubbleGroups = new List<BubbleGroup>();
    private List<TextBubble> shownBubbles = new List<TextBubble>();
    // per character slot, the image shown before the last change
    private Dictionary<int, int> previousImages = new Dictionary<int, int>();
    private Coroutine shakeRoutine;
    private Vector3 sceneRootBasePosition;
    private List<TextBubble> checkedChoices;
    private int checkedConsumed;

    private InkManager inkManager
    {
        get { return GameManager.Instance.inkManager; }
    }

    public override void OnEnter()
    {
        // on revient aussi ici en quittant la pause
        GameManager.Instance.SetGamePaused(false);
    }

    public override void OnExit()
    {
        DisplayTutoAction(false);
    }

    #region Input
    public override void Update()
    {
        base.Update();

        if (!isTopView)
        {
            return;
        }

        if (Input.GetButtonDown("TogglePauseMenu"))
        {
            TryOpenPause();
            return;
        }

        if (!acceptInput || GameManager.Instance.lockInput || GameManager.Instance.gamePaused || GameManager.Instance.quitCalled || GameManager.Instance.UI.isFading)
        {
            return;
        }

        // Un clic à côté des choix les fait pulser. Le clic d'une bulle de choix passe par TextBubble.OnBubbleClicked
        // (au relâchement) : on regarde en fin de frame si un choix a été pris.
        if (Input.GetMouseButtonUp(0) && inkManager.isAwaitingChoice && !GameManager.Instance.lockPulse)
        {
            StartCoroutine(CheckMissClick());
        }

        if (!Input.GetMouseButtonDown(0) && !Input.GetButtonDown("Submit"))
        {
            return;
        }

        // tag ink "WaitForInput" : l'histoire attend une action du joueur
        if (inkManager.waitForInput)
        {
            inkManager.waitForInput = false;
            return;
        }

        // les choix se prennent en cliquant leur bulle
        if (inkManager.isAwaitingChoice || inkManager.autoPlay)
        {
            return;
        }

        if (CanAdvance())
        {
            inkManager.ToNext();
        }
    }

    // A dialog line is shown and can be passed (its bubble has finished appearing and is not consumed yet).
    private bool CanAdvance()
    {
        List<TextBubble> bubbles = inkManager.bubbleInstances;
        if (bubbles == null || bubbles.Count == 0)
        {
            return false;
        }
        TextBubble first = bubbles[0];
        return first.container != null && !first.choiceLocked && !first.consumed;
    }

    private IEnumerator CheckMissClick()
    {
        yield return new WaitForEndOfFrame();

        if (!inkManager.isAwaitingChoice || GameManager.Instance.lockPulse)
        {
            yield break;
        }
        // a choice taken by this click (a last resort one stays on screen, consumed)
        int consumed = 0;
        foreach (TextBubble bubble in inkManager.bubbleInstances)
        {
            if (bubble.consumed)
            {
                consumed++;
            }
        }
        int before = checkedChoices == inkManager.bubbleInstances ? checkedConsumed : 0;
        checkedChoices = inkManager.bubbleInstances;
        checkedConsumed = consumed;
        if (consumed > before)
        {
            yield break;
        }
        foreach (TextBubble bubble in inkManager.bubbleInstances)
        {
            if (bubble.isChoice)
            {
                bubble.MissClicPulse();
            }
        }
    }

    public override void CancelHandler()
    {
        TryOpenPause();
    }

    private void TryOpenPause()
    {
        if (GameManager.Instance.UI.isFading || GameManager.Instance.quitCalled || GameManager.Instance.gamePaused)
        {
            return;
        }
        GameManager.Instance.OpenPause();
    }
    #endregion

    #region Scene
    public void ClearSceneElements()
    {
        DeleteBubbles();
        DisplayTutoAction(false);

        loveBar.gameObject.SetActive(false);
        StopShake();

        previousImages.Clear();
        for (int i = 0; i < characters.Length; i++)
        {
            LeanTween.cancel(characters[i].gameObject);
            characters[i].sprite = null;
            characters[i].color = Color.white;
        }

        LeanTween.cancel(neilBackgroundImage.gameObject);
        if (inkManager.neilBasePosition != Vector3.zero)
        {
            neilBackgroundImage.rectTransform.position = inkManager.neilBasePosition;
        }
        neilBackgroundImage.gameObject.SetActive(false);

        // le tag "novoice" ne vaut que pour un chapitre
        AudioManager.Instance.muteVoice = false;
    }

    public void ChangeCharacterImage(string characterName, int id, bool fade, float time)
    {
        int slot = GameManager.Instance.GetCurrentCharacterSlotID(characterName);
        CharacterData data = GameManager.Instance.currentSceneData.characters[slot];
        Image image = characters[slot];
        bool changed = image.sprite != data.charaLayers[id];
        previousImages[slot] = GameManager.Instance.characters_state[slot];
        GameManager.Instance.characters_state[slot] = id;
        image.sprite = data.charaLayers[id];

        LeanTween.cancel(image.gameObject);
        if (fade && time > 0)
        {
            float from = changed ? 0f : image.color.a;
            SetAlpha(image, from);
            LeanTween.value(image.gameObject, (float a) => SetAlpha(image, a), from, 1f, time);
        }
        else
        {
            SetAlpha(image, 1f);
        }
    }

    // Undoes the last change of the character's image (a choice's preview, shown while the choice is hovered):
    // the image shown before fades back in.
    public void FadeOutCharacterImage(string characterName, float time)
    {
        int slot = GameManager.Instance.GetCurrentCharacterSlotID(characterName);
        int previous;
        if (previousImages.TryGetValue(slot, out previous))
        {
            ChangeCharacterImage(characterName, previous, true, time);
            previousImages.Remove(slot);
        }
    }

    private static void SetAlpha(Image image, float alpha)
    {
        Color c = image.color;
        c.a = alpha;
        image.color = c;
    }

    public void Screenshake(float strength)
    {
        StopShake();
        // "Hide visual effects" (option HIDEVISUAL)
        if (OptionMenu.Instance.gameData.hideVisual)
        {
            return;
        }
        sceneRootBasePosition = sceneRootRT.localPosition;
        shakeRoutine = StartCoroutine(ShakeRoutine(strength));
    }

    private IEnumerator ShakeRoutine(float strength)
    {
        float time = 0f;
        while (time < shakeDuration)
        {
            float amount = strength * shakePixels * (1f - time / shakeDuration);
            sceneRootRT.localPosition = sceneRootBasePosition + new Vector3(Random.Range(-amount, amount), Random.Range(-amount, amount), 0);
            yield return null;
            time += Time.deltaTime;
        }
        sceneRootRT.localPosition = sceneRootBasePosition;
        shakeRoutine = null;
    }

    private void StopShake()
    {
        if (shakeRoutine != null)
        {
            StopCoroutine(shakeRoutine);
            shakeRoutine = null;
            sceneRootRT.localPosition = sceneRootBasePosition;
        }
    }

    public void UpdateLoveBar(int love)
    {
        loveBar.gameObject.SetActive(true);
        loveBar.fillAmount = Mathf.Clamp01(love / (float)maxLove);
    }

    public void DisplayTutoAction(bool show)
    {
        tutoAction.SetActive(show);
    }
    #endregion

    #region Positions
    // Where the speaker's head is, in sceneRootRT's space (the bubble's tail points there).
    public Vector3 GetSpeakerPosition(string characterName)
    {
        int slot = GameManager.Instance.GetCurrentCharacterSlotID(characterName);
        RectTransform character = characters[slot].rectTransform;
        Vector3 position = sceneRootRT.InverseTransformPoint(character.position);
        position.y += character.rect.height / 4f;
        position.z = 0;
        return position;
    }

    // Where the speaker's bubbles go, in sceneRootRT's space: above the head, kept inside the scene.
    public Vector3 GetBubblePosition(string characterName)
    {
        Vector3 position = GetSpeakerPosition(characterName) + bubbleOffset;
        Rect area = sceneRootRT.rect;
        position.x = Mathf.Clamp(position.x, area.xMin + bubbleMargin.x, area.xMax - bubbleMargin.x);
        position.y = Mathf.Clamp(position.y, area.yMin + bubbleMargin.y, area.yMax - bubbleMargin.y);
        return position;
    }
    #endregion

    #region Bubbles
    // Range les nouvelles bulles dans des groupes (un par position) puis les fait apparaître l'une après l'autre.
    public IEnumerator PlaceBubbles(List<TextBubble> bubbles)
    {
        List<TextBubble> list = new List<TextBubble>(bubbles);
        List<TextBubble> newBubbles = new List<TextBubble>();
        Dictionary<Vector3, BubbleGroup> groupsByPosition = new Dictionary<Vector3, BubbleGroup>();

        for (int i = 0; i < list.Count; i++)
        {
            TextBubble bubble = list[i];
            if (bubble.container != null)
            {
                continue;
            }

            if (inkManager.bubbleFlip && inkManager.lastChoiceSelected == i && i < shownBubbles.Count && shownBubbles[i].container != null)
            {
                // bubble flip : la nouvelle bulle prend la place de celle qui a été cliquée
                TextBubble replaced = shownBubbles[i];
                BubbleGroup group = replaced.container;
                int index = group.bubbles.IndexOf(replaced);
                group.Remove(replaced);
                group.Add(bubble, index);
            }
            else
            {
                Vector3 position = bubble.GetPosition();
                BubbleGroup group;
                if (!groupsByPosition.TryGetValue(position, out group))
                {
                    group = CreateGroup(position);
                    groupsByPosition.Add(position, group);
                }
                group.Add(bubble);
            }
            newBubbles.Add(bubble);
        }

        // les bulles qui ne sont plus à l'écran (déjà parties, gardées pendant un bubble flip)
        foreach (TextBubble old in shownBubbles)
        {
            if (old != null && !list.Contains(old))
            {
                if (old.container != null)
                {
                    old.container.Remove(old);
                }
                Destroy(old.gameObject);
            }
        }
        for (int i = bubbleGroups.Count - 1; i >= 0; i--)
        {
            if (bubbleGroups[i].bubbles.Count == 0)
            {
                Destroy(bubbleGroups[i].gameObject);
                bubbleGroups.RemoveAt(i);
            }
        }

        shownBubbles = list;

        // une frame pour que les bulles prennent leur taille
        yield return null;

        foreach (TextBubble bubble in newBubbles)
        {
            if (bubble == null)
            {
                continue;
            }
            bubble.PlayAnim();
            yield return new WaitForSeconds(bubble.appearAnimTime);
        }

        RefreshExplicitNavigation();
    }

    private BubbleGroup CreateGroup(Vector3 position)
    {
        GameObject groupObject = new GameObject("BubbleGroup", typeof(RectTransform));
        groupObject.transform.SetParent(bubbleContainer, false);
        groupObject.transform.position = sceneRootRT.TransformPoint(position);
        BubbleGroup group = groupObject.AddComponent<BubbleGroup>();
        bubbleGroups.Add(group);
        return group;
    }

    public void DeleteBubbles()
    {
        foreach (BubbleGroup group in bubbleGroups)
        {
            Destroy(group.gameObject);
        }
        bubbleGroups.Clear();
        shownBubbles.Clear();
    }

    // The choices that can still be taken, in the order they are shown.
    private List<TextBubble> AvailableChoices()
    {
        List<TextBubble> available = new List<TextBubble>();
        foreach (TextBubble bubble in shownBubbles)
        {
            if (bubble.container != null && !bubble.consumed && bubble.button.interactable)
            {
                available.Add(bubble);
            }
        }
        return available;
    }

    // Navigation à la manette : haut/bas entre les choix encore disponibles.
    public void RefreshExplicitNavigation()
    {
        List<TextBubble> available = AvailableChoices();
        for (int i = 0; i < available.Count; i++)
        {
            Navigation navigation = new Navigation();
            navigation.mode = Navigation.Mode.Explicit;
            navigation.selectOnUp = i > 0 ? available[i - 1].button : null;
            navigation.selectOnDown = i < available.Count - 1 ? available[i + 1].button : null;
            available[i].button.navigation = navigation;
        }

        if (available.Count > 0)
        {
            defaultSelection = available[0].button.gameObject;
        }

        if (GameManager.usingGamepad)
        {
            SelectFirstAvailableBubble();
        }
    }

    public void SelectFirstAvailableBubble()
    {
        List<TextBubble> available = AvailableChoices();
        if (available.Count > 0)
        {
            ForceSelection(available[0].button.gameObject);
        }
    }
    #endregion
}
