/*
 * Saves and loads archives as JSON files under the persistent data path, and holds small helpers:
 * the system language, a shared ads manager, a frame-rate meter and a component that forwards
 * pointer-down events.
 */
using System;
using System.IO;
using System.Text.Json;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Base
{
    public static class Utility
    {
        /// <summary>
        /// IncludeFields is needed because the archives keep their data in public fields, which
        /// System.Text.Json skips by default.
        /// </summary>
        static JsonSerializerOptions _options = new JsonSerializerOptions { IncludeFields = true };

        public static byte[] Serialize<T>(T instance)
        {
            return JsonSerializer.SerializeToUtf8Bytes(instance, _options);
        }

        public static T UnSerialize<T>(byte[] bytes)
        {
            return JsonSerializer.Deserialize<T>(bytes, _options);
        }

        /// <summary>
        /// Keeps the archive under its key in Application.persistentDataPath.
        /// </summary>
        public static void SaveData<T>(string key, T instance)
        {
            // Creating a folder that exists does nothing, so each save can call it; the file is
            // then overwritten whole.
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, key), Serialize(instance));
        }

        /// <summary>
        /// The archive saved under key, or default(T) when nothing is saved.
        /// </summary>
        public static T LoadData<T>(string key)
        {
            string path = Path.Combine(Application.persistentDataPath, key);
            Debug.LogFormat("[Utility:LoadData] {0}: {1}", key, File.Exists(path) ? "saved" : "none");
            // For the class archives default(T) is null, so callers get null and must build a
            // fresh archive themselves.
            return File.Exists(path) ? UnSerialize<T>(File.ReadAllBytes(path)) : default(T);
        }
    }

    public static class Tools
    {
        public static SystemLanguage GetSystemLanguage()
        {
            return Application.systemLanguage;
        }
    }

    public static class Core
    {
        public static ADSManager ADSMgr = new ADSManager();
    }

    /// <summary>
    /// Frames per second, measured from each frame's Time.deltaTime.
    /// </summary>
    public class Stats : MonoBehaviour
    {
        public float FPS;

        void Update()
        {
            // At a deltaTime of 1/60 FPS reads 60; a zero delta is skipped, so FPS keeps its last
            // value.
            if (Time.deltaTime > 0)
            {
                FPS = 1.0f / Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// Passes a touch on its object on as PointerDownEvent(transform, data).
    /// </summary>
    public class ObjectEventListener : MonoBehaviour, IPointerDownHandler
    {
        public event Action<Transform, PointerEventData> PointerDownEvent;

        public static ObjectEventListener Get(GameObject go)
        {
            ObjectEventListener listener = go.GetComponent<ObjectEventListener>();
            // Reuses an existing listener so repeated Get calls on one object never add a second
            // component.
            if (listener == null)
            {
                listener = go.AddComponent<ObjectEventListener>();
            }
            return listener;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // With no subscriber a touch is ignored.
            if (PointerDownEvent != null)
            {
                PointerDownEvent(transform, eventData);
            }
        }
    }
}
