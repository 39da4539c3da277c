using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace Base
{
    /// <summary>
    /// A task's progress, from 0 to 1, and whether it is done; AsyncState is what a CallbackTask
    /// hands back to its callback.
    /// </summary>
    public class AsyncRequest : IAsyncResult
    {
        public float Progress { get; set; }
        public bool IsDone { get; set; }
        public object AsyncState { get; set; }
        public bool IsCompleted { get { return IsDone; } }
        public WaitHandle AsyncWaitHandle { get { return null; } }
        public bool CompletedSynchronously { get { return false; } }
    }

    /// <summary>
    /// One step of a TaskManager's queue: Start once, then Update each frame until Request.IsDone.
    /// </summary>
    public class Task
    {
        public AsyncRequest Request = new AsyncRequest();
        protected bool _start;

        public virtual void Start()
        {
            _start = true;
        }

        public virtual void Update()
        {
        }

        protected void Done()
        {
            Request.Progress = 1.0f;
            Request.IsDone = true;
        }
    }

    /// <summary>
    /// Calls back once when it starts, with the state given, and is done.
    /// </summary>
    public class CallbackTask : Task
    {
        AsyncCallback _callback;

        public CallbackTask(AsyncCallback callback, object state)
        {
            _callback = callback;
            Request.AsyncState = state;
        }

        public override void Start()
        {
            base.Start();
            Done();
            _callback(Request);
        }
    }

    /// <summary>
    /// Runs its tasks one after another, one step a frame; a task added later, even after the queue
    /// ran dry, runs in turn.
    /// </summary>
    public class TaskManager
    {
        List<Task> _tasks = new List<Task>();
        int _current;
        bool _currentStarted;
        bool _running;

        public void AddTask(Task task)
        {
            _tasks.Add(task);
        }

        public void Start()
        {
            _running = true;
        }

        public void Stop()
        {
            _tasks.Clear();
            _current = 0;
            _currentStarted = false;
            _running = false;
        }

        public bool IsDone()
        {
            return _current >= _tasks.Count;
        }

        public void Update()
        {
            if (!_running || IsDone())
            {
                return;
            }
            Task task = _tasks[_current];
            if (!_currentStarted)
            {
                _currentStarted = true;
                task.Start();
            }
            task.Update();
            if (task.Request.IsDone)
            {
                Debug.LogFormat("[TaskManager:Update] {0} done", task.GetType().Name);
                _current++;
                _currentStarted = false;
            }
        }

        /// <summary>
        /// The queue's progress from 0 to 1: the tasks done plus the current task's share.
        /// </summary>
        public float GetCurTaskProgress()
        {
            if (IsDone())
            {
                return 1.0f;
            }
            return (_current + _tasks[_current].Request.Progress) / _tasks.Count;
        }
    }
}
