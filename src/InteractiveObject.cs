/*
 * Runs one piece of park debris. InitDebris applies a DebrisData's sprite, colour, animator,
 * hitbox and speed. A click then acts by debris type: removing trash, claiming a treasure bonus,
 * or showing a bottle message. Removal goes through DeleteDebris, which updates ParcManager's
 * saved list for non-event debris, optionally plays a disappear animation and then calls
 * DeleteDelayed to spawn the effect, notify listeners and destroy the object. Movement, off-map
 * removal and the auto-destroy timer halt while the park's animation pause flag is set. The
 * Animator follows ParcManager's pause and resume events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InteractiveObject : MonoBehaviour
{
    public DebrisData data;

    public SpriteRenderer _sRenderer;
    public Animator _debrisAnimator;

    [HideInInspector]
    public bool lockClick;
    /// <summary>
    /// Frame number of the last accepted click, or -1 if there has been none; Update uses it so a
    /// bottle message is not closed in the frame that opened it.
    /// </summary>
    int lastClicked = -1;
    [HideInInspector]
    public Vector3Int tilePosition;

    public BoxCollider2D hitbox;

    [HideInInspector]
    public bool isEvent;
    [HideInInspector]
    public bool isMeteoEvent;

    [HideInInspector]
    public Vector3 direction;

    /// <summary>
    /// Once set, later DeleteDelayed calls return at once, so the effect and notifications happen
    /// only once.
    /// </summary>
    [HideInInspector]
    public bool shouldDeleteAfterAnim;

    float speed;

    /// <summary>
    /// Subscribing needs ParcManager.Instance to exist whenever this object is enabled.
    /// </summary>
    public void OnEnable()
    {
        ParcManager.Instance.OnPaused += Pause;
        ParcManager.Instance.OnResume += Resume;
    }

    public void OnDisable()
    {
        ParcManager.Instance.OnPaused -= Pause;
        ParcManager.Instance.OnResume -= Resume;
    }

    public void Pause()
    {
        if (data.animator != null)
        {
            _debrisAnimator.enabled = false;
        }
    }

    public void Resume()
    {
        if (data.animator != null)
        {
            _debrisAnimator.enabled = true;
        }
    }

    public void InitDebris(DebrisData d)
    {
        data = d;
        // For example, three variants give Random.Range(0, 3), which picks index 0, 1 or 2.
        if (data.variousAppearances != null && data.variousAppearances.Length > 0)
        {
            _sRenderer.sprite = data.variousAppearances[Random.Range(0,data.variousAppearances.Length)];
        }
        else
        {
            _sRenderer.sprite = data.image;
        }
        
        _sRenderer.color = data.customColor;
        if (data.animator != null)
        {
            _debrisAnimator.enabled = true;
            _debrisAnimator.runtimeAnimatorController = data.animator;

            // Debris spawned while the park is paused starts with its animation frozen.
            if(ParcManager.Instance.parcAnimationPaused)
            {
                _debrisAnimator.enabled = false;
            }
        }

        // A zero size keeps the prefab's hitbox.
        if (data.customColiderSize != Vector2.zero)
        {
            hitbox.size = data.customColiderSize;
        }

        // Debris without interaction cannot be hit, and OnClic also ignores it.
        if (!data.hasInteraction)
        {
            hitbox.enabled = false;
        }

        if(data.autoDestroyTime > 0)
        {
            StartCoroutine(DeleteRoutine());
        }
        speed = data.speed;
    }

    public void OnClic()
    {
        // lockClick makes each debris respond to only one accepted click.
        if (data != null && !lockClick && data.hasInteraction)
        {
            // An animated deletable debris plays its Interact animation, and StopAllCoroutines
            // cancels the auto-destroy timer so it is not removed mid-interaction.
            if (data.animator != null && data.deleteOnInteract)
            {
                _debrisAnimator.enabled = true;
                _debrisAnimator.SetBool("Interact", true);
                StopAllCoroutines();
            }
            else if (data.afterClicImage != null)
            {
                _sRenderer.sprite = data.afterClicImage;
            }
            PlayDebrisSound();
            Debug.Log("Clic on: " + Wednesday.Localization.Localization_Manager.Get_Text(data.NameKey));
            switch (data.type)
            {
                case DebrisType.DECHET:
                    GetDebris();
                    break;
                case DebrisType.TRESOR:
                    GetTreasure();
                    break;
                case DebrisType.BOUTEILLE:
                    GetBottle();
                    break;
            }
            lockClick = true;
            lastClicked = Time.frameCount;
        }
    }

    public void GetBottle()
    {
        string text = data.messageKeys[Random.Range(0, data.messageKeys.Length)];
        // The key is picked again until it differs from parcUI.lastBottleText.
        while(text == ParcManager.Instance.parcUI.lastBottleText)
        {
            text = data.messageKeys[Random.Range(0, data.messageKeys.Length)];
        }
        ParcManager.Instance.parcUI.DisplayBottleMessage(Wednesday.Localization.Localization_Manager.Get_Text(text), this.gameObject);
    }

    public void GetDebris()
    {
        DeleteDebris();
    }

    public void GetTreasure()
    {
        // The bonus is credited before any removal logic runs.
        ParcManager.Instance.CatchTreasure(data.bonusValue);
        if(data.leaveScreenBeforeDelete)
        {
            if(data.deleteFX != null)
            {
                Instantiate(data.deleteFX, transform.position, Quaternion.identity);
            }
            // For example, speed 2 becomes 8, so moving treasure reaches the map edge faster and
            // Update removes it there.
            speed *= 4;
        }

        // Treasures that are not deleted on interaction stay in the park.
        if (!data.deleteOnInteract)
            return;

        if(data.interactTime > 0)
        {

            Invoke("DelayDeleteCall", data.interactTime);
        }
        else
        {
            DeleteDebris();
        }
    }

    public void DelayDeleteCall()
    {
        DeleteDebris();
    }

    public void AutoDelete()
    {
        // Blocks clicks on debris whose timer has expired while it disappears.
        lockClick = true;
        DeleteDebris();
    }

    public void DeleteDebris(bool instantDelete=false)
    {
        // Event debris is not kept in debrisInstances, so the list and the save are only touched
        // for regular debris.
        if (!isEvent)
        {
            ParcManager.Instance.debrisInstances.Remove(this);
            ParcManager.Instance.SaveDebris();
        }

        // The trash malus is recomputed after the instance list is updated above.
        if (data.type == DebrisType.DECHET)
            ParcManager.Instance.UpdateDebrisMalusValue();

        if (!instantDelete)
        {

            if (data.animator != null)
            {
                _debrisAnimator.enabled = true;
                _debrisAnimator.SetBool("Disapear", true);
            }

            // DeleteDelayed is invoked by name after delayedDestroyTime, which leaves time for the
            // disappear animation.
            Invoke("DeleteDelayed", data.delayedDestroyTime);
        }
        else
        {
            DeleteDelayed();
        }
    }

    public void PlayDebrisSound()
    {
        if (data.soundEffects != null)
        {
            AudioManager.Instance.PlaySound(AudioManager.Instance.PickRandomSound(data.soundEffects));
        }
    }

    public void DeleteDelayed()
    {
        if (shouldDeleteAfterAnim)
            return;

        StopAllCoroutines();
        if(data.deleteFX != null)
        {
            Instantiate(data.deleteFX, transform.position, Quaternion.identity);
        }

        if (isEvent)
        {
            ParcManager.Instance.OnEventEnd();
        }
        else
        {
            // Removing regular debris releases GameManager's input lock.
            GameManager.Instance.lockInput = false;
        }

        if (isMeteoEvent)
        {
            ParcManager.Instance.meteoEventInstances.Remove(this);
        }

        // When the data waits for the animation to end, the object is only flagged here rather
        // than destroyed.
        if (!data.waitForEndOfAnimBeforeDelete)
        {
            Destroy(gameObject);
        }
        else
        {
            shouldDeleteAfterAnim = true;
        }

    }

    public void Update()
    {
        if (data == null || ParcManager.Instance.parcAnimationPaused)
            return;

        if(data.moveType != MoveType.IMMOBILE)
        {
            // Movement is along direction times speed per second in local space.
            transform.Translate(direction * Time.deltaTime * speed);
            // Off-map checks only apply to exact cardinal directions, against ±mapBoundaries. For
            // example, mapBoundaries.y 10 removes upward debris once y passes 10.
            if (direction == Vector3.up)
            {
                if(transform.position.y > ParcManager.Instance.tileManager.mapBoundaries.y)
                {
                    DeleteDelayed();
                }
            }

            if (direction == Vector3.down)
            {
                if (transform.position.y < -ParcManager.Instance.tileManager.mapBoundaries.y)
                {
                    DeleteDelayed();
                }
            }
            if (direction == Vector3.right)
            {
                if (transform.position.x > ParcManager.Instance.tileManager.mapBoundaries.x)
                {
                    DeleteDelayed();
                }
            }
            if (direction == Vector3.left)
            {
                if (transform.position.x < -ParcManager.Instance.tileManager.mapBoundaries.x)
                {
                    DeleteDelayed();
                }
            }

        }

        if(data.type == DebrisType.BOUTEILLE)
        {
            // The frame check ignores the input that produced the click itself.
            if(lastClicked > -1 && lastClicked != Time.frameCount)
            {
                if(Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetButtonDown("Submit") || Input.GetButtonDown("Cancel"))
                {
                    ParcManager.Instance.parcUI.CloseVisitorBubble(this.gameObject);
                }
            }
        }

    }

    public IEnumerator DeleteRoutine()
    {
        // Frames spent paused do not count down. For example, autoDestroyTime 5 needs about 5
        // unpaused seconds.
        float timer = data.autoDestroyTime;
        while(timer > 0)
        {

            if (ParcManager.Instance.parcAnimationPaused)
            {

                yield return new WaitForSeconds(Time.deltaTime);
            }
            else
            {
                timer -= Time.deltaTime;

                yield return new WaitForSeconds(Time.deltaTime);
            }
        }

        //after timer : destroy

        AutoDelete();
    }
}
