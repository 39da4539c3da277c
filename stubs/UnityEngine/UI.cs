// Stand-in for Unity's UI (UnityEngine.UI, .Events, .EventSystems) and navigation (UnityEngine.AI):
// texts keep their text, buttons call their listeners when invoked, a touch on an object reaches its
// IPointerDownHandler, and a NavMeshAgent drives straight to its destination (there is no navmesh).
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            _listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in _listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text { get; set; }
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        /// <summary>Listeners added at run time are not copied, as in Unity.</summary>
        internal override Component Copy()
        {
            Button copy = (Button)base.Copy();
            copy.onClick = new ButtonClickedEvent();
            return copy;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        Vector3 _destination;
        bool _hasDestination;
        public float speed { get; set; } = 3.5f;
        public float acceleration { get; set; } = 8;
        public bool isStopped { get; set; }

        public Vector3 destination
        {
            get { return _hasDestination ? _destination : transform.position; }
            set { _destination = value; _hasDestination = true; }
        }

        void Update()
        {
            if (!_hasDestination || isStopped) return;
            Vector3 to = _destination - transform.position;
            if (to.magnitude > 1e-3f) transform.rotation = Quaternion.LookRotation(to);
            transform.position = Vector3.MoveTowards(transform.position, _destination, speed * Time.deltaTime);
        }
    }
}
