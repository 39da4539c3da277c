/*
 * Data models of the game's state: local settings, the player, a car and a progress value, each
 * with a fixed ID and save key. The Refresh methods change the held archive and save it at once
 * through App.SaveArchive under SaveKey; none of them calls Notify, so panels observing these IDs
 * hear of a change only when the caller notifies.
 */
using UnityEngine;
using Base;

public class LocalData : Data
{
    /// <summary>
    /// The IDs must differ, since ModelManager keys models by ID and a duplicate replaces the
    /// earlier one.
    /// </summary>
    public static int ID = 1;
    /// <summary>
    /// Null until assigned; every Refresh method dereferences it.
    /// </summary>
    public LocalArchive Archive;

    public class ResolutionSetting
    {
        public int Width;
        public int Height;
        public float Ratio;
    }

    public static class Resolution
    {
        public static ResolutionSetting QualityDefault = new ResolutionSetting();
    }

    public LocalData()
        : base(ID, "LocalData")
    {
    }

    public void RefreshLanguage(LocalizationCfg.Key language)
    {
        Archive.Language = language;
        // Also sets the shared language, so LocalizationCfg.GetContent follows the choice at once.
        LocalizationCfg.CurrentLanguage = language;
        App.SaveArchive(SaveKey, Archive);
    }

    public void RefreshGraphics(int graphicsQuality, bool graphicsAuto)
    {
        Archive.GraphicsQuality = graphicsQuality;
        Archive.GraphicsAuto = graphicsAuto;
        Screen.SetResolution(Resolution.QualityDefault.Width, Resolution.QualityDefault.Height, true);
        App.SaveArchive(SaveKey, Archive);
    }

    public void RefreshAudioTotal(bool mute, float volume)
    {
        Archive.AudioTotalMute = mute;
        Archive.AudioTotalVolume = volume;
        App.SaveArchive(SaveKey, Archive);
    }

    public void RefreshAudioSFX(bool mute, float volume)
    {
        Archive.AudioSFXMute = mute;
        Archive.AudioSFXVolume = volume;
        App.SaveArchive(SaveKey, Archive);
    }

    public void RefreshAudioMusic(bool mute, float volume)
    {
        Archive.AudioMusicMute = mute;
        Archive.AudioMusicVolume = volume;
        App.SaveArchive(SaveKey, Archive);
    }
}

public class PlayerData : Data
{
    public static int ID = 2;
    public PlayerArchive Archive;

    public PlayerData()
        : base(ID, "PlayerData")
    {
    }

    /// <summary>
    /// True when the balance of currencyType covers count; else false with the shortfall.
    /// </summary>
    public bool CheckCurrency(int currencyType, int count, out int shortfall)
    {
        int balance;
        Archive.Currencies.TryGetValue(currencyType, out balance);
        // A currency never stored counts as balance 0; example: balance 300 and count 1000 give
        // shortfall 700 and false, while balance 1000 gives shortfall 0 and true.
        shortfall = balance >= count ? 0 : count - balance;
        return shortfall == 0;
    }

    /// <summary>
    /// The owned car with that asset ID, or null.
    /// </summary>
    public void GetCarArchive(int assetID, out CarArchive car)
    {
        car = Archive.Cars.Find(c => c.AssetID == assetID);
    }

    /// <summary>
    /// Stores the car, the first one becoming the current car, and saves.
    /// </summary>
    public void RefreshCar(CarArchive car)
    {
        // Removing cars with the same asset ID first keeps one entry per asset, with the new one
        // last.
        Archive.Cars.RemoveAll(c => c.AssetID == car.AssetID);
        Archive.Cars.Add(car);
        if (Archive.Cars.Count == 1)
        {
            Archive.CurrentCarAssetID = car.AssetID;
        }
        App.SaveArchive(SaveKey, Archive);
    }
}

public class CarData : Data
{
    public static int ID = 3;
    public CarArchive Archive;

    public CarData()
        : base(ID, "CarData")
    {
    }
}

public class ProgressData : Data
{
    public static int ID = 4;
    public float ProgressValue;

    public ProgressData()
        : base(ID, "ProgressData")
    {
    }
}
