/*
 * Holds states in a table by ID and keeps one current state; ChangeState moves between them, and
 * the refresh calls reach only the current state. The machine's own Update, FixedUpdate,
 * OnDrawGizmos and OnGUI are empty hooks for subclasses to fill.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    /// <summary>
    /// One state of a StateMachine, known by its ID.
    /// </summary>
    public class State
    {
        public int ID;

        public State(int id)
        {
            ID = id;
        }

        public virtual void Enter() { }
        public virtual void Exit() { }
        public virtual void Update() { }
        public virtual void FixedUpdate() { }
        public virtual void OnRefreshAudio() { }
        public virtual void OnRefreshGraphic() { }
    }

    /// <summary>
    /// Holds states by ID; ChangeState exits the current state and enters the next.
    /// </summary>
    public class StateMachine
    {
        Dictionary<int, State> _states = new Dictionary<int, State>();

        public State CurState { get; private set; }

        public void RegisterState(State state)
        {
            // Registering a second state with the same ID replaces the first.
            _states[state.ID] = state;
            Debug.LogFormat("[StateMachine:RegisterState] {0}", state.GetType().Name);
        }

        public State GetState(int id)
        {
            State state;
            _states.TryGetValue(id, out state);
            return state;
        }

        public void ChangeState(int id)
        {
            // The first change has no state to exit; changing to the current ID exits and
            // re-enters it.
            if (CurState != null)
            {
                CurState.Exit();
            }
            // The lookup comes after Exit, so an unregistered ID throws KeyNotFoundException once
            // the current state has already exited.
            CurState = _states[id];
            Debug.LogFormat("[StateMachine:ChangeState] {0}", CurState.GetType().Name);
            CurState.Enter();
        }

        public virtual void Update() { }
        public virtual void FixedUpdate() { }
        public virtual void OnDrawGizmos() { }
        public virtual void OnGUI() { }

        public void OnRefreshGraphic()
        {
            // Before the first ChangeState these calls do nothing.
            if (CurState != null)
            {
                CurState.OnRefreshGraphic();
            }
        }

        public void OnRefreshAudio()
        {
            if (CurState != null)
            {
                CurState.OnRefreshAudio();
            }
        }
    }
}
