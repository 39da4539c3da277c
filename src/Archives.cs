/*
 * Plain field classes that hold the saved settings, the player's wallet and garage, and each car's
 * choices; Utility serializes their public fields to JSON, so a fresh instance supplies the
 * defaults shown.
 */
using System.Collections.Generic;

public class LocalArchive
{
    public LocalizationCfg.Key Language;
    public int GraphicsQuality = 3;
    public bool GraphicsAuto = true;
    public bool AudioTotalMute;
    public float AudioTotalVolume = 1;
    public bool AudioSFXMute;
    public float AudioSFXVolume = 1;
    public bool AudioMusicMute;
    public float AudioMusicVolume = 1;
}

public class PlayerArchive
{
    public string Nickname;
    public int CurrentCarAssetID;
    public bool HasAds = true;
    public Dictionary<int, int> Currencies = new Dictionary<int, int>();
    public List<CarArchive> Cars = new List<CarArchive>();
}

public class CarArchive
{
    public int AssetID;
    public List<int> PaintColorHads = new List<int>();
    public int PaintColorIndex;
    /// <summary>
    /// CountIndex and TopSpeedIndex pick entries by position from CarCfg's count and top-speed
    /// lists; for asset 1001, TopSpeedIndex 2 gives a top speed of 10.
    /// </summary>
    public int CountIndex;
    public int TopSpeedIndex;
}

/// <summary>
/// A garage car: its archive's choices and the UID of its character once created (0 before).
/// </summary>
public class CarArchiveObject
{
    public int AssetID;
    public string AssetName;
    public int PaintColorIndex;
    public int CountIndex;
    public int TopSpeedIndex;
    public int UID;
}
