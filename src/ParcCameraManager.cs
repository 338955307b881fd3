/*
 * Moves the park camera each frame in one of several modes and clamps it to a rectangle with z
 * fixed at -10. In follow-cursor mode, a gamepad stick takes priority, then mouse drag panning,
 * then edge scrolling toward the cursor; menus and HUD hover suspend all of it. LookTarget
 * switches to a mode that glides to a stored point and, on arrival, switches to FIXED and fires a
 * one-shot SendMessage callback registered with SetCallBack. canClick is cleared while a drag
 * actually moves the view and restored later, for click handling elsewhere to read.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UIElements;

public class ParcCameraManager : MonoBehaviour
{

    public Camera cameraComponent;

    [Header("Common settings")]
    public CameraType type;

    public Vector2 minPosition;
    public Vector2 maxPosition;

    [Header("Follow Cursor")]
    public float ScrollSpeed = 0.25f;
    public float gamepadScrollSpeed = 0.25f;
    public Vector2 camDistance;

    [HideInInspector]
    public bool canClick=true;

    [Header("Look Target")]
    private float curveTime;
    public float lookTargetSpeed = 12f;
    public AnimationCurve tween;
    public Transform target;

    /// <summary>
    /// These statics are shared; SetCallBack arms them and TargetReached fires and clears them, so
    /// a callback waits until the next arrival.
    /// </summary>
    [Header("Callback")]
    [HideInInspector]
    public static bool LookAtCallBack = false;
    [HideInInspector]
    public static string callBackMethod = "";
    [HideInInspector]
    public static Vector3 targetPosition;
    [HideInInspector]
    public static GameObject callBackTarget;

    [Header("Controls")]
    public InputActionAsset actions;


    private static ParcCameraManager instance = null;
    public static ParcCameraManager Instance
    {
        get
        {
            return instance;
        }

    }

    private Vector3 origin;
    private Vector3 difference;
    private InputAction moveAction;

    [HideInInspector]
    public bool isDragging = false;

    private void Awake()
    {
        // A second manager destroys its own GameObject, keeping the first as Instance; the action
        // asset must contain a "Player" map with a "Move" action.
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        
        instance = this;

        moveAction=actions.FindActionMap("Player").FindAction("Move");

    }

    private void Start()
    {
        moveAction.Enable();
        // The start position is skipped while the tutorial drives the camera.
        if (!ParcManager.Instance.inTutoCam)
        { 
            ResetPosition();
        }       
    }

    public void OnDrag(InputAction.CallbackContext ctx)
    {
        // Drag input is ignored entirely when the drag-and-drop option is off, so isDragging keeps
        // its last value.
        if (!OptionMenu.Instance.gameData.allowDragDrop)
        {
            return;
        }

        if (ctx.started)
        {
            origin = GetMousePosition();
        }

        // isDragging is true in the started and performed phases and false on canceled, when the
        // button is released.
        isDragging = ctx.started || ctx.performed;


        if(ctx.performed)
        {
            // Schedules ResetClic 0.01 seconds later to restore canClick.
            Invoke("ResetClic",0.01f);
        }
    }

    void LateUpdate()
    {
        Vector3 tmpPosition = this.transform.position;


        if (type == CameraType.FOLLOW_CURSOR && !ParcManager.Instance.IsInMenu() && !ParcManager.Instance.parcUI.IsHovering() && !ParcManager.Instance.parcUI.hoverHUD)
        {
            // Stick input wins over the mouse: while it is non-zero, drag and edge scrolling are
            // skipped for the frame.
            Vector2 inputValue = moveAction.ReadValue<Vector2>();

            if (inputValue != Vector2.zero)
            {
                Debug.Log(inputValue);
                tmpPosition += (Vector3)inputValue * gamepadScrollSpeed * Time.deltaTime;
            }
            else
            {
                float distanceFromMouseX = this.transform.position.x - ParcManager.Instance.mousePos.x;
                float distanceFromMouseY = this.transform.position.y - ParcManager.Instance.mousePos.y;


                if (isDragging)
                {
                    // Keeps the world point grabbed at drag start under the cursor: difference is
                    // the cursor's offset from the camera, so the camera sits at origin minus that
                    // offset.
                    difference = GetMousePosition() - this.transform.position;
                    Vector3 dragPosition = origin - difference;

                    //prevent small player clic to produce acidental map drag
                    if (Vector3.Distance(tmpPosition, dragPosition) > 0.1f)
                    {
                        tmpPosition = dragPosition;
                        canClick = false;
                    }
                }
                else
                {
                    // With camDistance.x of 5 and the cursor 6 units left of the camera, the X
                    // distance is 6, so the camera moves left by ScrollSpeed times the frame time.
                    if (distanceFromMouseX > camDistance.x)
                    {
                        tmpPosition = tmpPosition + (Vector3.left * ScrollSpeed * Time.deltaTime);
                    }
                    if (distanceFromMouseX < (camDistance.x * -1))
                    {
                        tmpPosition = tmpPosition + (Vector3.right * ScrollSpeed * Time.deltaTime);
                    }

                    if (distanceFromMouseY < camDistance.y)
                    {
                        tmpPosition = tmpPosition + (Vector3.up * ScrollSpeed * Time.deltaTime);

                    }
                    if (distanceFromMouseY > (camDistance.y * -1))
                    {
                        tmpPosition = tmpPosition + (Vector3.down * ScrollSpeed * Time.deltaTime);

                    }

                    // Without a drag, canClick is restored every frame.
                    ResetClic();

                }

            }

        }

        if (type == CameraType.LOOK_TARGET)
        {
            if(target != null)
            {

                // Only the X step is shaped by the tween curve over curveTime; Y moves at the flat
                // lookTargetSpeed.
                tmpPosition.x = Mathf.MoveTowards(tmpPosition.x, targetPosition.x, lookTargetSpeed*tween.Evaluate(curveTime) * Time.deltaTime);
                tmpPosition.y = Mathf.MoveTowards(tmpPosition.y, targetPosition.y, lookTargetSpeed * Time.deltaTime);
                curveTime += Time.deltaTime;

                // Arrival is tested on the position from before this frame's step, within 0.1
                // units.
                if(Vector2.Distance(this.transform.position,targetPosition)<0.1f)
                {
                    TargetReached();
                }


            }
        }
        // Clamping every frame keeps all modes, including drag and gamepad, inside minPosition and
        // maxPosition.
        tmpPosition = ClampPositionInBound(tmpPosition);




        this.transform.position = tmpPosition;


    }


    public Vector3 GetMousePosition()
    {
        return cameraComponent.ScreenToWorldPoint(Mouse.current.position.ReadValue());
    }


    public void ResetPosition()
    {
        // Places the camera at a fixed starting point; it is not clamped here, but LateUpdate
        // clamps it on the next frame.
        Vector3 tmpPosition = instance.transform.position;

        tmpPosition.x = 0f;
        tmpPosition.y = -18.5f;
        tmpPosition.z = -10;

        instance.transform.position = tmpPosition;
    }

    public void ResetClic()
    {
        CancelInvoke("ResetClic");
        canClick = true;
    }

    /// <summary>
    /// The destination is captured once and clamped to the bounds, so later movement of t is not
    /// followed; resetting curveTime restarts the tween.
    /// </summary>
    public static void LookTarget(Transform t)
    {
        instance.target = t;

        targetPosition = ClampPositionInBound(instance.target.transform.position);
        instance.type = CameraType.LOOK_TARGET;

        instance.curveTime = 0;
    }

    public static void SetCallBack(string name, GameObject o)
    {
        LookAtCallBack = true;
        callBackTarget = o;
        callBackMethod = name;
    }

   public static Vector3 ClampPositionInBound(Vector3 position)
    {
        // Static, but reads the bounds of the current instance, so it needs an active manager.
        position.x = Mathf.Clamp(position.x, instance.minPosition.x, instance.maxPosition.x);
        position.y = Mathf.Clamp(position.y, instance.minPosition.y, instance.maxPosition.y);
        position.z = -10;
        return position;
    }

    public static void TargetReached()
    {
        // Switching to FIXED stops further movement, and the callback fields are cleared whether
        // or not a callback was set.
        instance.type = CameraType.FIXED;
        
        if (LookAtCallBack)
        {
            callBackTarget.SendMessage(callBackMethod, SendMessageOptions.DontRequireReceiver);
        }

        LookAtCallBack = false;
        callBackTarget = null;
        callBackMethod = "";
    }

}
