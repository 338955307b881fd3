/*
 * Represents one park grid slot that is either empty or holds an attraction, and keeps its
 * sprites, animator and click state in step with that. In placement mode, a click on an empty slot
 * locks every other slot and shows a preview of the chosen attraction. It also moves the camera
 * and registers OpenValidationUI by name as the camera callback. BuildAttraction charges the
 * price, starts the construction animation and clears debris; FinishBuilding later swaps in the
 * finished attraction through SetAttraction and InitSlot. ParcManager pause and resume events
 * toggle the attraction animator, and Update swaps the tile between its regular and hover sprites.
 */
using UnityEngine;
using UnityEngine.Events;

public class ParcSlot : MonoBehaviour
{
    /// <summary>
    /// A null value means the slot is empty; InitSlot, OnClic, Update, Pause and Resume all branch
    /// on this.
    /// </summary>
    public AttractionData currentAttraction;
    public SpriteRenderer _sRenderer;
    public SpriteRenderer _previewRenderer;
    public SpriteRenderer _attractionRenderer;
    public Animator _attractionAnimator;

    public RuntimeAnimatorController constructionAnim;

    /// <summary>
    /// Slot 0 never opens the focus UI when its attraction is clicked (see OnClic).
    /// </summary>
    [HideInInspector] public int slotID;

    /// <summary>
    /// Stays false from BuildAttraction until SetAttraction runs, which FinishBuilding calls.
    /// </summary>
    [HideInInspector] public bool attractionReady = true;

    /// <summary>
    /// Neighbouring slots; GetSlotPosition sorts them into the six directional fields below by
    /// comparing world positions.
    /// </summary>
    public ParcSlot[] unlockSlots;

    public BoxCollider2D hitbox;

    public Transform[] entrancePoints;

    public ParcSlot leftSlot;
    public ParcSlot rightSlot;
    public ParcSlot rightUpCornerSlot;
    public ParcSlot rightDownCornerSlot;
    public ParcSlot leftUpCornerSlot;
    public ParcSlot leftDownCornerSlot;

    [HideInInspector] public bool generated;
    /// <summary>
    /// True while this slot waits for validation after a placement click; OpenValidationUI clears
    /// it. While set, OnClic ignores clicks and Update keeps the hover sprite.
    /// </summary>
    [HideInInspector] public bool lockClick;
    /// <summary>
    /// Blocks replaying the attraction sound until the clip has finished plus 0.1 s; UnlockSound
    /// clears it.
    /// </summary>
    [HideInInspector] public bool soundLocked;

    public Sprite regularSprite;
    public Sprite hoverSprite;

    /// <summary>
    /// Requires ParcManager.Instance to exist by the time Start runs.
    /// </summary>
    public void Start()
    {
        ParcManager.Instance.OnPaused += Pause;
        ParcManager.Instance.OnResume += Resume;
    }

    /// <summary>
    /// Only slots holding an attraction freeze their animator; empty slots are left alone.
    /// </summary>
    public void Pause()
    {
        if(currentAttraction != null)
        {
            _attractionAnimator.enabled = false;
        }
    }

    public void Resume()
    {
        if (currentAttraction != null)
        {
            _attractionAnimator.enabled = true;
        }
    }

    /// <summary>
    /// Makes the visuals match currentAttraction. An attraction hides the base tile and shows its
    /// sprite, with its own animator controller or with the animator off if it has none. An empty
    /// slot shows the base tile and hides the attraction object.
    /// </summary>
    public void InitSlot()
    {
        if (currentAttraction != null)
        {
            _sRenderer.enabled = false;
            _attractionRenderer.gameObject.SetActive(true);
            _attractionRenderer.sprite = currentAttraction.image;
            if (currentAttraction.animator != null)
            {
                _attractionAnimator.enabled = true;
                _attractionAnimator.runtimeAnimatorController = currentAttraction.animator;
            }
            else
            {
                _attractionAnimator.enabled = false;
            }
        }
        else
        {
            _sRenderer.enabled = true;
            _attractionRenderer.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// currentAttraction is assigned before Purchase because the price is read from it. The
    /// construction controller replaces any attraction animation, and the slot stays not ready
    /// until FinishBuilding is called separately.
    /// </summary>
    public void BuildAttraction(AttractionData newAttraction)
    {
        currentAttraction = newAttraction;
        attractionReady = false;
        _sRenderer.enabled = false;
        _attractionRenderer.gameObject.SetActive(true);
        _attractionAnimator.enabled = true;
        _attractionAnimator.runtimeAnimatorController = constructionAnim;
        ParcManager.Instance.Purchase(currentAttraction.price);
        ParcManager.Instance.OnAttractionBuilt(slotID);
        // Removes debris lying under the slot's footprint at build time.
        DestroyUnderDebris();
    }

    /// <summary>
    /// Spawns the built effect at the attraction sprite, then reapplies the same attraction so
    /// InitSlot replaces the construction controller with the attraction's own and marks the slot
    /// ready.
    /// </summary>
    public void FinishBuilding()
    {
        Instantiate(ParcManager.Instance.attractionBuiltFX , _attractionRenderer.transform.position, Quaternion.identity);
        SetAttraction(currentAttraction);
    }

    public void SetAttraction(AttractionData newAttraction)
    {
        currentAttraction = newAttraction;
        InitSlot();
        attractionReady = true;
    }

    /// <summary>
    /// Runs through Invoke by name; CancelInvoke drops any pending duplicate call.
    /// </summary>
    private void UnlockSound()
    {
        CancelInvoke("UnlockSound");
        soundLocked = false;
    }

    /// <summary>
    /// On an occupied slot outside both placement states, plays a random attraction sound and opens
    /// the focus UI (except for slot 0); lockClick and the manager's lockDebris block both. On an
    /// empty slot, plays a UI click and, in PLACEMENT state with no other slot locked, starts the
    /// placement preview.
    /// </summary>
    public void OnClic()
    {
        if (currentAttraction != null)
        {
            Debug.Log("Clic on: " + Wednesday.Localization.Localization_Manager.Get_Text(currentAttraction.nameKey));
            if (ParcManager.Instance.state != Parc_State.PLACEMENT && ParcManager.Instance.state != Parc_State.DECOPLACEMENT)
            {
                if(!soundLocked && !lockClick && !ParcManager.Instance.lockDebris)
                {
                    AudioClip sound = AudioManager.Instance.PickRandomSound(currentAttraction.sounds);
                    AudioManager.Instance.PlaySound(sound);
                    // The unlock delay is the clip length plus 0.1 s, so a 2.0 s clip unlocks
                    // after 2.1 s.
                    Invoke("UnlockSound", sound.length + 0.1f);
                    soundLocked = true;
                }

                if (slotID != 0 && !lockClick && !ParcManager.Instance.lockDebris)
                {
                    ParcManager.Instance.parcUI.OpenFocusUI(currentAttraction);
                }
            }
        }
        else
        {
            if (!lockClick)
            {
                AudioManager.Instance.PlaySound(AudioManager.Instance.PickRandomSound(ParcManager.Instance.clicUISounds));

                if (ParcManager.Instance.state == Parc_State.PLACEMENT && !ParcManager.Instance.lockOtherSlotClic)
                {
                    // Setting both locks stops other slots from starting a second preview. Update
                    // also skips every slot while lockOtherSlotClic is set, so the hover sprite
                    // stays.
                    lockClick = true;
                    ParcManager.Instance.lockOtherSlotClic = true;
                    _previewRenderer.gameObject.SetActive(true);
                    _sRenderer.sprite = hoverSprite;
                    // The preview shows the attraction at index currentChoice in the manager's
                    // available list.
                    _previewRenderer.sprite = ParcManager.Instance.attractionsAvailable[ParcManager.Instance.currentChoice].image;
                    ParcCameraManager.LookTarget(this.transform);
                    // The string must match the private method name OpenValidationUI.
                    ParcCameraManager.SetCallBack("OpenValidationUI", this.gameObject);
                }
                else
                {
                    Debug.Log("Clic on: "+ this.gameObject.name);
                }
            }
        }
    }

    /// <summary>
    /// Clears only this slot's lockClick; lockOtherSlotClic is not reset here.
    /// </summary>
    private void OpenValidationUI()
    {
        lockClick = false;
        ParcManager.Instance.parcUI.OpenValidationUI(this);
    }

    /// <summary>
    /// Returns true only for a non-null slot that holds an attraction; null counts as not occupied.
    /// </summary>
    private bool GetSlotOccupied(ParcSlot slot)
    {
        if (slot == null)
        {
            return false;
        }
        if(slot.currentAttraction != null)
        {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Same exact y goes to left/right, higher y to an up corner and lower y to a down corner.
    /// Equal x in any row is ignored, and a later entry overwrites an earlier one in the same
    /// direction. Example: for a slot at (0,0), a neighbour at (1,0) becomes rightSlot and one at
    /// (-1,2) becomes leftUpCornerSlot.
    /// </summary>
    public void GetSlotPosition()
    {
        for (int i = 0; i < unlockSlots.Length; i++)
        {
            if (unlockSlots[i].transform.position.y == transform.position.y)
            {
                if (unlockSlots[i].transform.position.x > transform.position.x)
                {
                    rightSlot = unlockSlots[i];
                }
                if (unlockSlots[i].transform.position.x < transform.position.x)
                {
                    leftSlot = unlockSlots[i];
                }
            }
            else if (unlockSlots[i].transform.position.y > transform.position.y)
            {
                if (unlockSlots[i].transform.position.x > transform.position.x)
                {
                    rightUpCornerSlot = unlockSlots[i];
                }
                if (unlockSlots[i].transform.position.x < transform.position.x)
                {
                    leftUpCornerSlot = unlockSlots[i];
                }
            }
            else if (unlockSlots[i].transform.position.y < transform.position.y)
            {
                if (unlockSlots[i].transform.position.x > transform.position.x)
                {
                    rightDownCornerSlot = unlockSlots[i];
                }
                if (unlockSlots[i].transform.position.x < transform.position.x)
                {
                    leftDownCornerSlot = unlockSlots[i];
                }
            }
        }
    }
    

    /// <summary>
    /// Checks an unrotated box centred on the slot, using the hitbox's size values as given. Every
    /// collider found with an InteractiveObject has DeleteDebris(true) called on it.
    /// </summary>
    public void DestroyUnderDebris()
    {        
        Collider2D[] underSlot = Physics2D.OverlapBoxAll(transform.position, new Vector2(hitbox.size.x, hitbox.size.y), 0);
        foreach (var Item in underSlot)
        {
            if(Item.gameObject.TryGetComponent<InteractiveObject>(out InteractiveObject iObject))
            {
                Debug.Log("debris name");
                iObject.DeleteDebris(true);
            }
        }
    }
    /// <summary>
    /// Applies only to empty slots while no slot holds the placement lock. The hover sprite shows
    /// when the mouse is over the hitbox, a preview is visible, or lockClick is set.
    /// </summary>
    public void Update()
    {
        if(gameObject.activeSelf && currentAttraction==null && !ParcManager.Instance.lockOtherSlotClic)
        {
            if (hitbox.OverlapPoint(ParcManager.Instance.mousePos) || _previewRenderer.gameObject.activeSelf || lockClick)
            {
                _sRenderer.sprite = hoverSprite;
            }
            else
            {
                _sRenderer.sprite = regularSprite;
            }
        }
    }
}
