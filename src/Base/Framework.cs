/*
 * Keeps data models in a table by ID and offers one static hook through which a model's Notify
 * reaches subscribers such as UIPanelManager; Framework.Init must run before anything subscribes,
 * because it replaces the model table and clears the hook.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    /// <summary>
    /// One data model, known by its ID; Notify tells the panels that observe that ID.
    /// </summary>
    public class Data
    {
        public int ID;
        public string SaveKey { get; protected set; }

        public Data(int id, string saveKey)
        {
            ID = id;
            SaveKey = saveKey;
        }

        public void Notify()
        {
            // With no subscriber, Notify does nothing.
            if (Framework.DataNotified != null)
            {
                Framework.DataNotified(ID);
            }
        }
    }

    public class ModelManager
    {
        Dictionary<int, Data> _datas = new Dictionary<int, Data>();

        public void RegisterData(Data data)
        {
            // A second model with the same ID replaces the first.
            _datas[data.ID] = data;
            Debug.LogFormat("[ModelManager:RegisterData] {0}", data.GetType().Name);
        }

        public Data GetData(int id)
        {
            Data data;
            // An unknown ID leaves data null, which is what the caller gets back.
            _datas.TryGetValue(id, out data);
            return data;
        }
    }

    public static class Framework
    {
        public static ModelManager Model;
        public static Action<int> DataNotified;

        public static void Init()
        {
            Model = new ModelManager();
            DataNotified = null;
        }
    }
}
