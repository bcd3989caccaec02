/*
 * Runs queued work on Unity's main thread: Post adds an action under a lock, and Update runs
 * queued actions each frame until the queue is empty. It also delays actions by one frame through
 * a coroutine. Application pause and resume are turned into calls to the two actions Advertisement
 * gives it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Alvezo.Advertisements
{
    [AddComponentMenu("")]
    internal sealed class MonoExecutor : MonoBehaviour
    {
        private readonly Queue<Action<MonoExecutor>> queue = new Queue<Action<MonoExecutor>>();
        private Action onPause;
        private Action onResume;

        public void SetOnPauseAction(Action action)
        {
            this.onPause = action;
        }
        public void SetOnResumeAction(Action action)
        {
            this.onResume = action;
        }

        public void Post(Action<MonoExecutor> action)
        {
            lock (this.queue)
            {
                this.queue.Enqueue(action);
            }
        }

        private void Update()
        {
            lock (this.queue)
            {
                while (this.queue.Count > 0)
                {
                    // The lock is held while actions run; C# locks are re-entrant, so an action
                    // that Posts again on this thread enqueues, and that action runs in the same
                    // drain.
                    this.queue.Dequeue()(this);
                }
            }
        }

        public void DelayOneFramePost(Action action)
        {
            this.StartCoroutine(DelayOneFrame(action));
        }

        IEnumerator DelayOneFrame(Action action)
        {
            // Yielding null resumes the coroutine on the next frame.
            yield return null;
            action();
        }

        void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                this.onPause();
            }
            else
            {
                this.onResume();
            }
        }
    }
}
