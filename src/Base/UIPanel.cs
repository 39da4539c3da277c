/*
 * Gives each UI panel a hidden prefab instance and show or hide switches, and lets UIPanelManager
 * keep panels by ID and forward data notifications. A panel comes to life through AddPanel, which
 * stores it and calls Add; Show and Hide need the PanelObj that Add creates. The manager
 * subscribes to Framework.DataNotified when constructed and, on each notification, calls
 * OnNotified on each panel whose ObserveDataIDs lists the ID.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    /// <summary>
    /// A panel of the UI: when added, PanelObj is a hidden instance of the prefab "UI/" + Name under
    /// the App's canvas.
    /// </summary>
    public class UIPanel
    {
        public int ID;
        public string Name;
        public Transform PanelObj { get; private set; }
        public bool IsShowing { get; private set; }

        public UIPanel(int id, string name)
        {
            ID = id;
            Name = name;
        }

        /// <summary>
        /// Called afresh on every notification; an empty list means the panel hears nothing.
        /// </summary>
        public virtual List<int> ObserveDataIDs()
        {
            return new List<int>();
        }

        public virtual void OnNotified(int dataID) { }
        protected virtual void OnAdd() { }
        protected virtual void OnShow() { }

        internal void Add()
        {
            GameObject obj = (GameObject)Object.Instantiate(Resources.Load("UI/" + Name));
            obj.name = Name;
            PanelObj = obj.transform;
            // Game.App.TfCanvas must already exist; the instance is deactivated after parenting,
            // and OnAdd runs only once it is hidden.
            PanelObj.parent = Game.App.TfCanvas;
            obj.SetActive(false);
            OnAdd();
        }

        internal void Show()
        {
            PanelObj.gameObject.SetActive(true);
            IsShowing = true;
            OnShow();
        }

        internal void Hide()
        {
            PanelObj.gameObject.SetActive(false);
            IsShowing = false;
        }
    }

    public class UIPanelManager
    {
        public Dictionary<int, UIPanel> Panels = new Dictionary<int, UIPanel>();

        /// <summary>
        /// Framework.Init clears DataNotified, so build the manager after Init or its subscription
        /// is lost.
        /// </summary>
        public UIPanelManager()
        {
            Framework.DataNotified += OnDataNotified;
        }

        void OnDataNotified(int dataID)
        {
            foreach (UIPanel panel in Panels.Values)
            {
                if (panel.ObserveDataIDs().Contains(dataID))
                {
                    panel.OnNotified(dataID);
                }
            }
        }

        public void AddPanel(UIPanel panel)
        {
            Panels[panel.ID] = panel;
            Debug.LogFormat("[UIPanelManager:AddPanel] {0}", panel.Name);
            panel.Add();
        }

        public UIPanel GetPanel(int id)
        {
            UIPanel panel;
            Panels.TryGetValue(id, out panel);
            return panel;
        }

        /// <summary>
        /// Unlike GetPanel, which returns null, an unknown ID throws KeyNotFoundException here.
        /// </summary>
        public void ShowPanel(int id)
        {
            Panels[id].Show();
            Debug.LogFormat("[UIPanelManager:ShowPanel] {0}", Panels[id].Name);
        }

        public void HidePanel(int id)
        {
            Panels[id].Hide();
            Debug.LogFormat("[UIPanelManager:HidePanel] {0}", Panels[id].Name);
        }

        public void HideAllPanel()
        {
            foreach (UIPanel panel in Panels.Values)
            {
                panel.Hide();
            }
        }
    }
}
