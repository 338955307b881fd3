/*
 * Runs one spot in the park where a decoration can be built, and shows the decoration's sprite and
 * animation once the spot is filled. Clicking an empty spot in decoration placement shows a
 * preview of the currently chosen decoration and locks the other slots through ParcManager. It
 * also points the camera at the slot, and the camera later calls OpenValidationUI by name.
 * BuildDecoration stores the data, charges its price, refreshes the visuals and clears debris.
 * While the spot is empty, Update switches between the regular and hover sprites.
 */
using UnityEngine;

public class DecoSlot : MonoBehaviour
{
    public SpriteRenderer _sRenderer;
    public SpriteRenderer _previewRenderer;
    public SpriteRenderer _decoRenderer;
    public Transform[] cornerPositions;

    public DecoData currentDeco;
    public Animator _decoAnimator;

    [HideInInspector]
    public int slotID;

    public BoxCollider2D hitbox;

    bool lockClick;

    public Sprite regularSprite;
    public Sprite hoverSprite;

    public void InitSlot()
    {
        // The slot's own frame renderer is hidden whether or not a decoration is set.
        _sRenderer.enabled = false;

        if (currentDeco != null)
        {
            _decoRenderer.gameObject.SetActive(true);

            _decoRenderer.sprite = currentDeco.image;
            // Without a controller the Animator is disabled, so a controller left from earlier is
            // not applied to a static decoration.
            if (currentDeco.animator != null)
            {

                _decoAnimator.enabled = true;
                _decoAnimator.runtimeAnimatorController = currentDeco.animator;
            }
            else
            {
                _decoAnimator.enabled = false;
            }
        }
        else
        {
            _decoRenderer.gameObject.SetActive(false);
        }
    }

    public void DisplaySlot(bool enable)
    {
        // The slot only appears when the tile manager reports it on ground, and showing it also
        // clears any debris lying on it.
        if (enable && ParcManager.Instance.tileManager.CheckIfDecoSlotOnGround(this))
        {
            gameObject.SetActive(true);
            DestroyUnderDebris();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void OnClic()
    {
        if (currentDeco == null)
        {
            AudioManager.Instance.PlaySound(AudioManager.Instance.PickRandomSound(ParcManager.Instance.clicUISounds));

            // Only one slot can hold the placement preview at a time: lockOtherSlotClic is the
            // shared lock, and lockClick keeps this slot's hover sprite until the validation UI
            // opens.
            if (ParcManager.Instance.state == Parc_State.DECOPLACEMENT && !ParcManager.Instance.lockOtherSlotClic)
            {
                lockClick = true;
                _previewRenderer.gameObject.SetActive(true);
                _sRenderer.sprite = hoverSprite;
                _previewRenderer.sprite = ParcManager.Instance.decorationDatasAvailable[ParcManager.Instance.currentDecoChoice].image;
                ParcManager.Instance.lockOtherSlotClic = true;
                ParcCameraManager.LookTarget(this.transform);
                // The callback is passed as a method name string, so it must match the private
                // OpenValidationUI below.
                ParcCameraManager.SetCallBack("OpenValidationUI", this.gameObject);
            }
        }
        else
        {
            Debug.Log("Clic on: " + this.gameObject.name);

            switch (ParcManager.Instance.state)
            {
                case Parc_State.EXPLORATION:
                    break;
            }

        }
    }

    void OpenValidationUI()
    {
        // Releases only this slot's hover hold; the shared lockOtherSlotClic is left as it is
        // here.
        lockClick = false;
        ParcManager.Instance.parcUI.OpenValidationUIDeco(this);
    }

    public void BuildDecoration(DecoData newDeco)
    {
        currentDeco = newDeco;
        // The price is charged before the visuals are rebuilt, and OnDecoBuilt receives this
        // slot's slotID.
        ParcManager.Instance.Purchase(currentDeco.price);

        GameObject fx = Instantiate(ParcManager.Instance.decoBuiltFX, _decoRenderer.transform.position + Vector3.up,
            Quaternion.identity);

        InitSlot();
        ParcManager.Instance.OnDecoBuilt(this.slotID);
        if (currentDeco.sounds != null)
        {
            AudioManager.Instance.PlaySound(AudioManager.Instance.PickRandomSound(currentDeco.sounds));
        }
        DestroyUnderDebris();
    }

    public void DestroyUnderDebris()
    {
        // The box is half the hitbox size and is centred on the transform, not on the hitbox
        // offset. For example, a 2x2 hitbox checks a 1x1 box.
        Collider2D[] debrisHit = Physics2D.OverlapBoxAll(transform.position,
            new Vector2(hitbox.size.x/2, hitbox.size.y/2), 0f);
        foreach (Collider2D c in debrisHit)
        {
            if (c.gameObject.TryGetComponent(out InteractiveObject io))
            {
                Debug.Log("debris name");
                // Passing true skips the disappear animation and removes the debris at once.
                io.DeleteDebris(true);
            }
        }
    }

    public void Update()
    {
        // Hover feedback only runs for empty slots; a filled slot keeps whatever frame sprite it
        // has.
        if (this.gameObject.activeSelf && currentDeco == null)
        {
            // The hover sprite stays while the mouse is over the slot, while the preview is
            // visible, or while the click lock is held.
            if (hitbox.OverlapPoint(ParcManager.Instance.mousePos) || _previewRenderer.gameObject.activeSelf ||lockClick)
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
