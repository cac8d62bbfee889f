/*
 * A GUI window; AnyWindowActive is true while any window is open.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CS.GUI
{
    public class GUIGenericWindow : MonoBehaviour
    {
        /// <summary>
        /// A static list shared by every window, so AnyWindowActive reflects all open windows.
        /// </summary>
        private static readonly List<GUIGenericWindow> openWindows = new List<GUIGenericWindow>();

        public static bool AnyWindowActive => openWindows.Count > 0;

        public bool IsOpen => openWindows.Contains(this);

        public void OpenWindow()
        {
            // The guard keeps a window listed only once, so a single Remove closes it.
            if (!IsOpen)
                openWindows.Add(this);
        }

        public void CloseWindow()
        {
            openWindows.Remove(this);
        }

        /// <summary>
        /// Without this, a window destroyed while open would keep AnyWindowActive true.
        /// </summary>
        private void OnDestroy()
        {
            CloseWindow();
        }
    }
}
