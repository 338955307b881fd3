/*
 * Moves a park visitor between attraction entrances picked through ParcManager, and has it say a
 * localized line when it is clicked. Update works as a small state machine. While talkTimer is
 * positive, the visitor only counts down, and it closes the bubble on timeout or on any later
 * click. Otherwise, unless it is stopped by its own pause, the park animation, the memory menu or
 * the game pause, it either waits out waitTimer or walks toward target. The speech bubble lives in
 * ParcManager's parcUI and is closed through StopTalking, which also runs when the component is
 * disabled.
 */
using UnityEngine;
using Wednesday.Localization;

// Un visiteur du parc : il va d'une attraction à l'autre et répond quand on le clique.
public class Visitor : MonoBehaviour
{
    public SpriteRenderer _sRenderer;
    public Sprite[] appearances;

    [Header("Walk")]
    public float speed = 1.5f;
    // temps passé devant une attraction (min, max)
    public Vector2 visitTime = new Vector2(2f, 6f);

    [Header("Talk")]
    public string[] lineKeys;
    public AudioClip[] talkSounds;
    public float talkTime = 3f;

    private Vector3 target;
    private bool walking = false;
    private float waitTimer = 0f;
    private bool paused = false;
    private float talkTimer = 0f;
    private int lastLine = -1;
    private int clickFrame = -1;

    public bool isTalking
    {
        get { return talkTimer > 0f; }
    }

    public void Init()
    {
        _sRenderer.sprite = appearances[Random.Range(0, appearances.Length)];

        // commence devant une attraction, puis part vers une autre
        if (HasAttractionToVisit())
        {
            transform.position = PickDestination();
            // The first wait is drawn from [0, visitTime.y] rather than [x, y], so visitors placed
            // at the same time leave at scattered moments, and some leave at once.
            waitTimer = Random.Range(0f, visitTime.y);
        }
    }

    private bool HasAttractionToVisit()
    {
        foreach (ParcSlot slot in ParcManager.Instance.slots)
        {
            if (slot.currentAttraction != null)
            {
                return true;
            }
        }
        return false;
    }

    private Vector3 PickDestination()
    {
        ParcSlot slot = ParcManager.Instance.GetRandomSlot();
        Transform entrance = ParcManager.Instance.GetRandomSlotEntrance(slot);
        Vector3 position = entrance.position;
        position.z = transform.position.z;
        return position;
    }

    public void Pause(bool pause)
    {
        paused = pause;
    }

    private bool IsStopped()
    {
        ParcManager parc = ParcManager.Instance;
        return paused || parc.parcAnimationPaused || parc.memoryMenuOpen || GameManager.Instance.gamePaused;
    }

    public void Update()
    {
        if (isTalking)
        {
            talkTimer -= Time.deltaTime;
            // The click that started the talk in OnClic carries the same frameCount, so it is not
            // counted here. Any mouse button or Submit/Cancel press on a later frame closes the
            // bubble early.
            bool clickedElsewhere = clickFrame != Time.frameCount && (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetButtonDown("Submit") || Input.GetButtonDown("Cancel"));
            if (talkTimer <= 0f || clickedElsewhere)
            {
                StopTalking();
            }
            return;
        }

        if (IsStopped())
        {
            return;
        }

        if (!walking)
        {
            waitTimer -= Time.deltaTime;
            // waitTimer keeps falling below zero while no slot holds an attraction, so the visitor
            // sets off on the first frame that one appears.
            if (waitTimer <= 0f && HasAttractionToVisit())
            {
                target = PickDestination();
                walking = true;
            }
            return;
        }

        Vector3 position = transform.position;
        // Facing changes only when x differs, so a purely vertical walk keeps the last facing.
        if (target.x != position.x)
        {
            _sRenderer.flipX = target.x < position.x;
        }
        transform.position = Vector3.MoveTowards(position, target, speed * Time.deltaTime);

        // Once within 0.01 of the entrance, the visitor stays there for a fresh wait drawn from
        // [visitTime.x, visitTime.y].
        if (Vector3.Distance(transform.position, target) < 0.01f)
        {
            walking = false;
            waitTimer = Random.Range(visitTime.x, visitTime.y);
        }
    }

    // Le visiteur s'arrête et dit une petite phrase, dans la bulle des visiteurs du parc.
    public void OnClic()
    {
        if (isTalking)
        {
            return;
        }

        int line = Random.Range(0, lineKeys.Length);
        // A repeat of the last line is bumped to the next key, wrapping around. With 3 keys and
        // lastLine 2, a roll of 2 becomes 0. With a single key, the same line repeats.
        if (line == lastLine && lineKeys.Length > 1)
        {
            line = (line + 1) % lineKeys.Length;
        }
        lastLine = line;

        ParcManager.Instance.parcUI.OpenVisitorBubble(Localization_Manager.Get_Text(lineKeys[line]), gameObject);
        AudioManager.Instance.PlaySound(AudioManager.Instance.PickRandomSound(talkSounds));

        talkTimer = talkTime;
        clickFrame = Time.frameCount;
    }

    private void StopTalking()
    {
        talkTimer = 0f;
        if (ParcManager.Instance != null)
        {
            ParcManager.Instance.parcUI.CloseVisitorBubble(gameObject);
        }
    }

    private void OnDisable()
    {
        if (isTalking)
        {
            StopTalking();
        }
    }
}
