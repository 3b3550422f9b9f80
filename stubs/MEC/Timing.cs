// Stand-in for More Effective Coroutines (MEC): Timing runs IEnumerator<float> coroutines on the engine's frames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MovementEffects
{
    // Like MEC, one hidden object carries the running coroutines; it survives scene loads.
    public class Timing : MonoBehaviour
    {
        private static Timing instance;

        private readonly List<IEnumerator<float>> running = new List<IEnumerator<float>>();
        private readonly List<float> resumeAt = new List<float>();
        private float localTime;

        // Seconds of scaled time this runner has counted; a yielded value is the LocalTime to resume at.
        public static float LocalTime
        {
            get { return Instance.localTime; }
        }

        private static Timing Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject("Movement Effects");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<Timing>();
                }
                return instance;
            }
        }

        // Runs the coroutine at once up to its first yield, then on later frames.
        public static IEnumerator<float> RunCoroutine(IEnumerator<float> coroutine)
        {
            Timing timing = Instance;
            if (timing.Step(coroutine))
            {
                timing.running.Add(coroutine);
                timing.resumeAt.Add(coroutine.Current);
            }
            return coroutine;
        }

        public static float WaitForSeconds(float waitTime)
        {
            return LocalTime + waitTime;
        }

        private bool Step(IEnumerator<float> coroutine)
        {
            try
            {
                return coroutine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
        }

        void Update()
        {
            localTime += Time.deltaTime;
            // Coroutines started during this pass wait for the next frame.
            int count = running.Count;
            for (int i = 0; i < count && i < running.Count; i++)
            {
                if (resumeAt[i] > localTime)
                {
                    continue;
                }
                IEnumerator<float> coroutine = running[i];
                if (Step(coroutine) && i < running.Count && running[i] == coroutine)
                {
                    resumeAt[i] = coroutine.Current;
                }
                else if (i < running.Count && running[i] == coroutine)
                {
                    running.RemoveAt(i);
                    resumeAt.RemoveAt(i);
                    i--;
                    count--;
                }
            }
        }
    }
}
