/*
 * Turns a one-finger touch drag into two virtual axes named after the mouse axes, so code reading
 * those axes from CrossPlatformInputManager also responds to touch. Update starts a drag when the
 * touch count changes to one. Each frame it feeds the finger's offset from a slowly trailing
 * anchor into the axes, and it zeroes them when the count leaves one. Registration follows
 * OnEnable and OnDisable only when AutoRegister is set.
 */
using UnityEngine;

using UnityStandardAssets.CrossPlatformInput;

public class InputTouchDrag : MonoBehaviour
{
    public bool AutoRegister;

    private CrossPlatformInputManager.VirtualAxis _horizontalVirtualAxis;
    private CrossPlatformInputManager.VirtualAxis _verticalVirtualAxis;

    public string HorizontalAxisName = "Mouse X";
    public string VerticalAxisName = "Mouse Y";

    int _lastFrameTouchCount = 0;
    bool _mouseButtonDown0 = false;
    bool _dragging = false; [SerializeField] private Vector2 _axisValue = Vector2.zero;

    /// <summary>
    /// Multiplier on screen size that On_InputController_DragUpdate uses for its drag range.
    /// </summary>
    private float TouchRangeOfScreen = 50f;  //屏幕最大值倍数
    /// <summary>
    /// Multiplied by Time.deltaTime to give the per-frame fraction by which the anchor moves toward
    /// the finger, about 0.0008 at 60 fps.
    /// </summary>
    private float delay = 0.05f;
    Vector2 _dragPosStart = Vector2.zero;


    public void Register()
    {
        if (!string.IsNullOrEmpty(HorizontalAxisName) && _horizontalVirtualAxis == null)
        {
            _horizontalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(HorizontalAxisName);
            CrossPlatformInputManager.RegisterVirtualAxis(_horizontalVirtualAxis);
        }
        if (!string.IsNullOrEmpty(VerticalAxisName) && _verticalVirtualAxis == null)
        {
            _verticalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(VerticalAxisName);
            CrossPlatformInputManager.RegisterVirtualAxis(_verticalVirtualAxis);
        }
    }

    public void UnRegister()
    {
        if (CrossPlatformInputManager.AxisExists(HorizontalAxisName)) CrossPlatformInputManager.UnRegisterVirtualAxis(HorizontalAxisName);
        _horizontalVirtualAxis = null;

        if (CrossPlatformInputManager.AxisExists(VerticalAxisName)) CrossPlatformInputManager.UnRegisterVirtualAxis(VerticalAxisName);
        _verticalVirtualAxis = null;
    }

    //------------------------------------------------------------------------------------------------------------------------------------

    public void Reset()
    {
        _axisValue = Vector2.zero;
        _dragPosStart = Vector2.zero;
    }

    //------------------------------------------------------------------------------------------------------------------------------------

    private void OnEnable()
    {
        if (AutoRegister)
        {
            Register();
        }
    }

    private void OnDisable()
    {
        if (AutoRegister)
        {
            UnRegister();
        }
    }

    private void Start()
    {

    }

    private void Update()
    {
        // Any change of count to one starts a drag, including going from two fingers to one, so
        // the remaining finger becomes the new anchor.
        if (Input.touchCount == 1 && _lastFrameTouchCount != Input.touchCount)
        {
            _dragging = true;
            _dragPosStart = Input.GetTouch(0).position;
            OnDragStart();
        }


        if (_dragging)
        {
            if (Input.touchCount == 1)
            {
                OnDragUpdate(Input.GetTouch(0).position);
            }
            else
            {
                _dragging = false;
                OnDragEnd();
            }
        }

        _lastFrameTouchCount = Input.touchCount;
    }

    //------------------------------------------------------------------------------------------------------------------------------------

    void OnDragStart()
    {
    }

    void OnDragUpdate(Vector2 current)
    {
        // The axes get the raw pixel offset, not a -1..1 value: a finger 30 px right of the anchor
        // gives 30.
        _axisValue.x = (current.x - _dragPosStart.x);
        _axisValue.y = (current.y - _dragPosStart.y);
        UpdateVirtualAxes(_axisValue);
         // The anchor moves only after the axes are set, so a held, still finger sees its value
         // decay slowly toward zero.
         _dragPosStart = Vector2.Lerp(_dragPosStart, current, delay * Time.deltaTime);
    }

    void OnDragEnd()
    {
        // Reset zeroes the stored value, and the push that follows sends that zero to the axes.
        Reset();
        UpdateVirtualAxes(_axisValue);
    }

    private void UpdateVirtualAxes(Vector2 value)
    {
        if (_horizontalVirtualAxis != null) _horizontalVirtualAxis.Update(value.x);
        if (_verticalVirtualAxis != null) _verticalVirtualAxis.Update(value.y);
    }

    private void On_InputController_DragStart(Vector3 clickPosition, bool isLongTap)
    {

    }

    private void On_InputController_DragUpdate(Vector3 dragPosStart, Vector3 dragPosCurrent, Vector3 correctionOffset)
    {
        float screenMaxX = Screen.width * TouchRangeOfScreen;
        float screenMaxY = Screen.height * TouchRangeOfScreen;
        // Maps the offset across ±(screen size × 50) onto -1..1. On a 1000-px-wide screen, 5000 px
        // right gives 0.55 and so 0.1. The result is stored here but not sent to the virtual axes.
        _axisValue.x = Mathf.Lerp(-1, 1, Mathf.InverseLerp(-screenMaxX, screenMaxX, (dragPosCurrent.x - dragPosStart.x)));
        _axisValue.y = Mathf.Lerp(-1, 1, Mathf.InverseLerp(-screenMaxY, screenMaxY, (dragPosCurrent.y - dragPosStart.y)));
    }

    void On_InputController_DragStop(Vector3 dragStopPos, Vector3 dragFinalMomentum)
    {
        Reset();
    }
}
