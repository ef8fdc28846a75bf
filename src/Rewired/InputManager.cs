/*
 * Rewired's concrete input manager for this build: DetectPlatform reports no editor and no web
 * player and fixes the platform to Windows, recompile checks do nothing, and external tools come
 * from Rewired.Utils.ExternalTools.
 */
using UnityEngine;
using System.ComponentModel;
using Rewired.Data;
using Rewired.Utils;
using Rewired.Utils.Interfaces;
using Rewired.Platforms;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

namespace Rewired {
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class InputManager : InputManager_Base {

        public InputManager() : base() {}

        protected override void DetectPlatform() {

            // Editor
            editorPlatform = EditorPlatform.None;

            // Player
            platform = Platform.Unknown;
            webplayerPlatform = WebplayerPlatform.None;
            isEditor = false;

            // Platform is first reset to Unknown and then set to Windows unconditionally, so any
            // host is reported as Windows.
            platform = Platform.Windows;
        }

        protected override void CheckRecompile() {}

        protected override IExternalTools GetExternalTools() {
            return new Rewired.Utils.ExternalTools();
        }

        /// <summary>
        /// Returns true if the pattern matches either the device name or the model, ignoring case;
        /// it is a regular expression, so characters such as '.' or '(' carry regex meaning.
        /// </summary>
        private bool CheckDeviceName(string searchPattern, string deviceName, string deviceModel) {
            return System.Text.RegularExpressions.Regex.IsMatch(deviceName, searchPattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase) ||
                System.Text.RegularExpressions.Regex.IsMatch(deviceModel, searchPattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        }
    }
}
