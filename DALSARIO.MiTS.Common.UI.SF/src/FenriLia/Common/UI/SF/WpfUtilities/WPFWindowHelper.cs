/*
 * Reports whether a window of a given type is currently open by scanning
 * Application.Current.Windows, optionally also matching the window's Name.
 */
using System;
using System.Linq;
using System.Windows;

namespace DALSARIO.MiTS.Common.UI.SF.WpfUtilities
{
    public static class WPFWindowHelper
    {
        /// <summary>
        /// ćŖ¢ę„ę˜Æå¦å·²ę‰“é–‹ę­¤é”žåˆ„ä¹‹čŗ«åˆ†é©—č­‰äŗŒå€‹ Windows,ē±¤å±¤å‚³åƒ ć€‚ 
        /// </summary>
        /// <typeparam name="T"></typeparam> ē‰©ä»¶åÆ¦é«”
        /// <param name="name"></param> å­—ęŖ¢ę„ä»»ęēŖ—ä½ć€‚å¦‚ę²’ęœ‰å¡ŖęŖ¢ę„å·²ęé–‹ä»»ęēŖ—ä½ 
        /// <returns>true:å·²é–‹;false:沒開</returns>
        public static bool IsWindowOpen<T>( string name= "") where T : Window
        {
            // OfType also matches subclasses of T; a null or empty name skips the name test,
            // otherwise Name must equal it exactly, case included.
            return string.IsNullOrEmpty(name)
                   ? Application.Current.Windows.OfType<T>().Any()
                   : Application.Current.Windows.OfType<T>().Any(w => w.Name.Equals(name));
        }

        /// <summary>
        /// ęŖ¢ę„Windowé”žåˆ„
        /// </summary>
        public static bool IsWindowOpen(Type windowType)
        {
            foreach (var window in Application.Current.Windows)
            {
                // Exact type comparison, so unlike the generic overload, a subclass of windowType
                // does not count.
                if (window.GetType() == windowType)
                    return true;
            }
            return false;
        }
    }
}
