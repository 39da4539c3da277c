/*
 * Manages the player's follow-camera rig. Init reuses or loads the rig under App.DP_Player, points
 * it at a target character, and caches its pivot, main camera and image-effect components.
 * SwitchView copies a preset pose from a ViewSettingManager, and RefreshGraphic toggles the
 * effects for a quality level. UnInit clears the cached references without destroying the object.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

[System.Serializable]
public class CPlayerCamera
{
	public string AssetName = "PlayerCamera";

	public GameObject Obj = null;
	public FixedFollowCamera Cp = null;

	public Transform TfPivot = null;
	public Transform TfMainCamera = null;
	public Camera CpMainCamera = null;

	public ColorCorrectionCurves CpColorCorrectionCurves = null;
	public ScreenSpaceAmbientOcclusion CpScreenSpaceAmbientOcclusion = null;
	public Antialiasing CpAntialiasing = null;
	public BloomOptimized CpBloom = null;
	public Grayscale CpGrayscale = null;

	public int CurrentCameraSettingIndex = 0;

	/// <summary>
	/// Reuses an existing child named AssetName under DP_Player and reactivates it. Otherwise it
	/// instantiates the prefab from Resources at Camera/AssetName.
	/// </summary>
	public void Init(Character target)
	{
		Transform tfCamera = Game.App.DP_Player.Find(AssetName);
		if (tfCamera == null) {
			//view
			Object obj = Resources.Load("Camera/" + AssetName);
			if (obj != null) {
				this.Obj = (GameObject)MonoBehaviour.Instantiate(obj);
				// Stripping the suffix lets a later Init find this instance by AssetName instead
				// of loading another copy.
				this.Obj.name = this.Obj.name.Replace("(Clone)", string.Empty);
			}
		} else {
			this.Obj = tfCamera.gameObject;
			this.Obj.SetActive(true);
		}

		// Parents the rig to DP_Player with a zero local position and rotation, so it starts at
		// DP_Player's origin.
		this.Obj.transform.parent = Game.App.DP_Player;
		this.Obj.transform.localPosition = Vector3.zero;
		
		this.Obj.transform.localEulerAngles = Vector3.zero;

		Cp = this.Obj.GetComponent<FixedFollowCamera> ();
		Cp.SetTarget (target);

		// The prefab must have a Pivot child with a MainCamera child beneath it, because both are
		// used without null checks.
		TfPivot = Obj.transform.Find("Pivot");
		TfMainCamera = Obj.transform.Find("Pivot/MainCamera");

		CpMainCamera = TfMainCamera.GetComponent<Camera> ();

		CpColorCorrectionCurves = TfMainCamera.GetComponent<ColorCorrectionCurves> ();
		CpScreenSpaceAmbientOcclusion = TfMainCamera.GetComponent<ScreenSpaceAmbientOcclusion> ();
		CpAntialiasing = TfMainCamera.GetComponent<Antialiasing> ();
		CpBloom = TfMainCamera.GetComponent<BloomOptimized> ();
		CpGrayscale = TfMainCamera.GetComponent<Grayscale> ();
		// Grayscale is switched off on every Init.
		CpGrayscale.enabled = false;
	}

	public void UnInit()
	{
		this.Obj = null;
		this.Cp = null;
		
		this.TfPivot = null;
		this.TfMainCamera = null;
		this.CpMainCamera = null;

		this.CpColorCorrectionCurves = null;
		this.CpScreenSpaceAmbientOcclusion = null;
		this.CpAntialiasing = null;
		this.CpBloom = null;
	}

	/// <summary>
	/// viewIndex must be a valid index into Settings. Both poses are local, so the camera pose is
	/// relative to the pivot.
	/// </summary>
	public void SwitchView(ViewSettingManager viewSettingMgr , int viewIndex)
	{
		TfPivot.localPosition = viewSettingMgr.Settings [viewIndex].PivotPos;
		TfPivot.localEulerAngles =  viewSettingMgr.Settings[viewIndex].PivotRot;
		TfMainCamera.localPosition = viewSettingMgr.Settings [viewIndex].MainCameraPos;
		TfMainCamera.localEulerAngles =  viewSettingMgr.Settings[viewIndex].MainCameraRot;
	}

	public void RefreshGraphic(int graphicsQuality)
	{
		// Level 0 turns off all four effects, 1 and 2 turn on only color correction, 3 turns on
		// all four, and any other value leaves them as they are.
		if (graphicsQuality == 0)
		{
			// The null checks let a rig that lacks one of these effect components still change
			// quality.
			if (CpColorCorrectionCurves != null)
			{
				CpColorCorrectionCurves.enabled = false;
			}
			if (CpScreenSpaceAmbientOcclusion != null)
			{
				CpScreenSpaceAmbientOcclusion.enabled  = false;
			}
			if (CpAntialiasing != null)
			{
				CpAntialiasing.enabled = false;
			}
			if (CpBloom != null)
			{
				CpBloom.enabled = false;
			}

		}
		else if (graphicsQuality == 1)
		{
			if (CpColorCorrectionCurves != null)
			{
				CpColorCorrectionCurves.enabled = true;
			}
			if (CpScreenSpaceAmbientOcclusion != null)
			{
				CpScreenSpaceAmbientOcclusion.enabled  = false;
			}
			if (CpAntialiasing != null)
			{
				CpAntialiasing.enabled = false;
			}
			if (CpBloom != null)
			{
				CpBloom.enabled = false;
			}
		}
		else if (graphicsQuality == 2)
		{
			if (CpColorCorrectionCurves != null)
			{
				CpColorCorrectionCurves.enabled = true;
			}
			if (CpScreenSpaceAmbientOcclusion != null)
			{
				CpScreenSpaceAmbientOcclusion.enabled  = false;
			}
			if (CpAntialiasing != null)
			{
				CpAntialiasing.enabled = false;
			}
			if (CpBloom != null)
			{
				CpBloom.enabled = false;
			}
		}
		else if (graphicsQuality == 3)
		{
			if (CpColorCorrectionCurves != null)
			{
				CpColorCorrectionCurves.enabled = true;
			}
			if (CpScreenSpaceAmbientOcclusion != null)
			{
				CpScreenSpaceAmbientOcclusion.enabled  = true;
			}
			if (CpAntialiasing != null)
			{
				CpAntialiasing.enabled = true;
			}
			if (CpBloom != null)
			{
				CpBloom.enabled = true;
			}
		}
	}

	

}
