/*
 * Turns device tilt into two virtual input axes, so code reading CrossPlatformInputManager sees
 * the accelerometer like a joystick. Register creates and registers one axis per non-empty name
 * and UnRegister removes them. When RegisterOnEnable is set, OnEnable and OnDisable do this
 * automatically. Each frame Update maps acceleration x and y onto the axes, and Reset pushes zero.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// Converts any object into a virtual controller using accelerometer input
/// </summary>
public class InputGSensor : MonoBehaviour
{
    // Options for which axes to use
    public bool UseAxisValueX = true;
    public bool UseAxisValueY = true;


    public string HorizontalAxisName = "Horizontal";
    public string VerticalAxisName = "Vertical";

    private Vector2 _axisValue = Vector2.zero;
    public bool RegisterOnEnable;


    private CrossPlatformInputManager.VirtualAxis _horizontalVirtualAxis; // Reference to the joystick in the cross platform input
    private CrossPlatformInputManager.VirtualAxis _verticalVirtualAxis; // Reference to the joystick in the cross platform input

    //------------------------------------------------------------------------------------------------------------------------------------

    public void Register()
    {
        // Skips a blank name and any axis this component already holds, so repeated calls register
        // each axis at most once.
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
        // Removes whatever axis is registered under the name, then drops the reference so a later
        // Register creates a fresh one.
        if (CrossPlatformInputManager.AxisExists(HorizontalAxisName)) CrossPlatformInputManager.UnRegisterVirtualAxis(HorizontalAxisName);
        _horizontalVirtualAxis = null;

        if (CrossPlatformInputManager.AxisExists(VerticalAxisName)) CrossPlatformInputManager.UnRegisterVirtualAxis(VerticalAxisName);
        _verticalVirtualAxis = null;
    }

    //------------------------------------------------------------------------------------------------------------------------------------

    public void Reset()
    {
        _axisValue = Vector2.zero;
        UpdateVirtualAxes(_axisValue);
    }

    //------------------------------------------------------------------------------------------------------------------------------------

    private void OnEnable()
    {
        if (RegisterOnEnable)
        {
            Register();
        }
    }


    private void OnDisable()
    {
        if (RegisterOnEnable)
        {
            UnRegister();
        }
    }

    private void Start()
    {

    }

    private void Update()
    {
        // Acceleration between -0.2 and 0.2 maps linearly onto -1..1 and is clamped outside that
        // range. For example, 0.1 gives InverseLerp 0.75 and an axis value of 0.5, while 0.3 gives
        // 1. A disabled axis reports 0.
        _axisValue.x = UseAxisValueX ? Mathf.Lerp(-1, 1, Mathf.InverseLerp(-0.2f, 0.2f, Input.acceleration.x)) : 0;
        _axisValue.y = UseAxisValueY ? Mathf.Lerp(-1, 1, Mathf.InverseLerp(-0.2f, 0.2f, Input.acceleration.y)) : 0;
        UpdateVirtualAxes(_axisValue);
    }

    //------------------------------------------------------------------------------------------------------------------------------------

    private void UpdateVirtualAxes(Vector2 value)
    {
        // Axes that are not registered are skipped, so Update and Reset can run before Register.
        if (_horizontalVirtualAxis != null) _horizontalVirtualAxis.Update(value.x);
        if (_verticalVirtualAxis != null) _verticalVirtualAxis.Update(value.y);
    }
}
