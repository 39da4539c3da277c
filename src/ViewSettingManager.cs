using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The camera views: where the rig's pivot and camera go for each.
/// </summary>
public class ViewSettingManager
{
    public List<ViewSetting> Settings = new List<ViewSetting>();
}

public class ViewSetting
{
    public Vector3 PivotPos;
    public Vector3 PivotRot;
    public Vector3 MainCameraPos;
    public Vector3 MainCameraRot;
}
