// Stand-in for the Unity engine's MonoBehaviour (the base of the game's scripts: coroutines and
// Invoke, run by the frame loop in Engine/Player) and WaitForSeconds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        private List<Routine> routines = new List<Routine>();
        private List<Call> calls = new List<Call>();

        /// <summary>
        /// Runs the routine to its first yield; the frame loop goes on with it from there.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            var running = new Routine { body = routine };
            routines.Add(running);
            Advance(running);
        }

        /// <summary>
        /// Calls the parameterless method of that name once Time.time has grown by delay.
        /// </summary>
        public void Invoke(string methodName, float delay)
        {
            MethodInfo method = Engine.FindMethod(GetType(), methodName, Type.EmptyTypes)
                ?? throw new MissingMethodException(GetType().Name, methodName);
            calls.Add(new Call { method = method, due = Time.time + delay });
        }

        public void CancelInvoke()
        {
            calls.Clear();
        }

        internal void ClearTimers()
        {
            routines = new List<Routine>();
            calls = new List<Call>();
        }

        /// <summary>
        /// Makes the calls and routine steps whose time has come; routines wait while the object
        /// is inactive.
        /// </summary>
        internal void RunTimers()
        {
            foreach (Call call in calls.ToArray())
            {
                if (calls.Contains(call) && Time.time >= call.due)
                {
                    calls.Remove(call);
                    Engine.Send(this, call.method);
                }
            }

            if (!gameObject.activeInHierarchy)
                return;
            foreach (Routine routine in routines.ToArray())
            {
                if (routines.Contains(routine) && Engine.frame >= routine.frame && Time.time >= routine.due)
                    Advance(routine);
            }
        }

        private void Advance(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            routine.frame = Engine.frame + 1;
            var wait = routine.body.Current as WaitForSeconds;
            routine.due = wait == null ? 0 : Time.time + wait.seconds;
        }

        private class Routine
        {
            public IEnumerator body;
            public int frame;
            public float due;
        }

        private class Call
        {
            public MethodInfo method;
            public float due;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
