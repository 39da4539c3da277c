/*
 * Turns a two-finger pinch into a virtual scroll-wheel axis that is registered whenever the
 * component is enabled. Update starts a pinch when the touch count changes to two. It reports the
 * change in finger distance each frame while more than one finger is down, and zeroes the axis
 * when fewer remain.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class InputTouchPinch : MonoBehaviour
{
    private CrossPlatformInputManager.VirtualAxis _pinchVirtualAxis;
    public string PinchAxisName = "Mouse ScrollWheel";
    private float _axisValue = 0;
    private float _pinchCurrent = 0;

    private float TouchRangeOfScreen = 0.01f;

    private int _lastFrameTouchCount = 0;
    private bool _pinching;

    public void Register()
    {
        Debug.Log("[InputTouchPinch.Register]");
        if (!string.IsNullOrEmpty(PinchAxisName) && _pinchVirtualAxis == null)
        {
            _pinchVirtualAxis = new CrossPlatformInputManager.VirtualAxis(PinchAxisName);
            CrossPlatformInputManager.RegisterVirtualAxis(_pinchVirtualAxis);
        }
    }

    public void UnRegister()
    {
        if (CrossPlatformInputManager.AxisExists(PinchAxisName)) CrossPlatformInputManager.UnRegisterVirtualAxis(PinchAxisName);
        _pinchVirtualAxis = null;
    }

    private void OnEnable()
    {
        Register();
    }

    private void OnDisable()
    {
        UnRegister();
    }

    private void Start()
    {

    }

    private void Update()
    {
        if (Input.touchCount == 2 && _lastFrameTouchCount != Input.touchCount)
        {
            _pinching = true;
            _pinchCurrent = Vector3.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
            OnPinchStart();
        }

        if (_pinching)
        {
            if (Input.touchCount > 1)
            {
                OnPinchUpdate(Vector3.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position));
            }
            else
            {
                _pinching = false;
                OnPinchEnd();
            }
        }

        _lastFrameTouchCount = Input.touchCount;
    }

    void OnPinchStart()
    {
    }

    void OnPinchUpdate(float current)
    {
        float screenMax = Screen.height * TouchRangeOfScreen;
        // The distance change is mapped across ±1% of screen height onto -1..1 and clamped. At
        // height 1000 the range is ±10 px, so spreading the fingers 5 px gives 0.5.
        float value = Mathf.InverseLerp(-screenMax, screenMax, (current - _pinchCurrent));
        _axisValue = Mathf.Lerp(-1, 1, value);

        UpdateVirtualAxes(_axisValue);
        // The reference distance moves 10% toward the current one each frame, so a pinch held
        // still fades back to zero.
        _pinchCurrent = Mathf.Lerp(_pinchCurrent, current, 0.1f);
    }

    void OnPinchEnd()
    {
        _axisValue = 0;
        UpdateVirtualAxes(_axisValue);
    }

    private void UpdateVirtualAxes(float value)
    {
        // Assumes Register created the axis, which it does not do when PinchAxisName is empty.
        _pinchVirtualAxis.Update(value);
    }
}
