// Stand-in for the Unity engine: the frame loop that the host (example/) drives. Not Unity API.
using System;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>Raised once a frame, after Update and the coroutines.</summary>
        internal static event Action Tick;
        /// <summary>Raised by Reset, so stand-ins drop their state.</summary>
        internal static event Action Resetting;

        private static bool started;

        /// <summary>Set by Application.Quit: the host ends its loop.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>
        /// One frame of the given step: pending Starts, OnApplicationFocus(true) on the first frame,
        /// Update, coroutines, tweens and ads, the layout pass, then the frame's Destroy requests.
        /// </summary>
        public static void Frame(float step)
        {
            Time.deltaTime = step;
            Time.time += step;
            Input.BeginFrame();
            var snapshot = Scene.components.ToArray();
            foreach (var c in snapshot)
            {
                if (c is MonoBehaviour b && !b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Scene.Send(b, "Start");
                }
            }
            if (!started)
            {
                started = true;
                Broadcast("OnApplicationFocus", true);
            }
            foreach (var c in snapshot)
            {
                if (c is MonoBehaviour b && b.started && b.isActiveAndEnabled)
                {
                    Scene.Send(b, "Update");
                }
            }
            Scene.RunCoroutines();
            if (Tick != null)
            {
                Tick();
            }
            foreach (var c in Scene.components.ToArray())
            {
                if (c is LayoutGroup layout && layout.isActiveAndEnabled)
                {
                    layout.CalculateLayoutInputHorizontal();
                }
            }
            Scene.ProcessDestroys();
            Input.EndFrame();
        }

        /// <summary>Presses a key: Input.GetKeyUp sees it during the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            Input.Press(key);
        }

        /// <summary>The game loses focus and PlayerPrefs are saved, as when the app quits.</summary>
        public static void Shutdown()
        {
            Broadcast("OnApplicationFocus", false);
            PlayerPrefs.Save();
        }

        /// <summary>An empty scene, no prefabs, time zero, PlayerPrefs read again (for tests).</summary>
        public static void Reset()
        {
            Scene.Clear();
            Resources.Clear();
            PlayerPrefs.Reload();
            Time.time = 0f;
            Time.deltaTime = 0f;
            Input.EndFrame();
            started = false;
            QuitRequested = false;
            if (Resetting != null)
            {
                Resetting();
            }
        }

        private static void Broadcast(string message, params object[] args)
        {
            foreach (var c in Scene.components.ToArray())
            {
                if (c is MonoBehaviour b && b.isActiveAndEnabled)
                {
                    Scene.Send(b, message, args);
                }
            }
        }
    }
}
