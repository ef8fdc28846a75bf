// Stand-in for the input library (Rewired): the input manager's base, the platform enums, players
// that read named actions from their pads with button edges, and a stand-in for the DualShock 4
// pads that records what the pad does. Only what src/ calls.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Rewired.ControllerExtensions;
using Rewired.Platforms;
using Rewired.Utils.Interfaces;

namespace Rewired {
    public abstract class InputManager_Base : MonoBehaviour {
        public EditorPlatform editorPlatform;
        public Platform platform;
        public WebplayerPlatform webplayerPlatform;
        public bool isEditor;

        protected abstract void DetectPlatform();
        protected abstract void CheckRecompile();
        protected abstract IExternalTools GetExternalTools();

        void Awake() {
            DetectPlatform();
            CheckRecompile();
            GetExternalTools();
            Debug.Log("Rewired: platform " + platform);
            ReInput.players = new ReInput.PlayerHelper();
        }
    }

    public interface IControllerTemplate {}
    public interface IControllerTemplateAxis {}

    public static class ReInput {
        // Host side: the pads in the order they were connected, one per player.
        public static readonly List<Joystick> joysticks = new List<Joystick>();
        public static PlayerHelper players;

        public class PlayerHelper {
            private readonly Player[] list = Enumerable.Range(0, 4).Select(id => new Player(joysticks.Skip(id).Take(1))).ToArray();
            public Player GetPlayer(int playerId) => list[playerId];
        }
    }

    public class Player {
        public readonly ControllerHelper controllers = new ControllerHelper();
        internal Player(IEnumerable<Joystick> pads) { controllers.Joysticks.AddRange(pads); }

        public float GetAxis(string actionName) => controllers.Joysticks.Sum(j => j.Read(actionName, false));
        public bool GetButton(string actionName) => GetAxis(actionName) != 0;
        public bool GetButtonDown(string actionName) => GetButton(actionName) && !Was(actionName);
        public bool GetButtonUp(string actionName) => !GetButton(actionName) && Was(actionName);
        private bool Was(string actionName) => controllers.Joysticks.Sum(j => j.Read(actionName, true)) != 0;

        public class ControllerHelper {
            public readonly List<Joystick> Joysticks = new List<Joystick>();
        }
    }

    /// <summary>
    /// A DualShock 4 pad: the host sets the actions it holds each frame.
    /// </summary>
    public class Joystick {
        private Dictionary<string, float> held = new Dictionary<string, float>(), last = new Dictionary<string, float>();
        private readonly DualShock4Extension extension = new DualShock4Extension();

        public void Hold(Dictionary<string, float> actions) { last = held; held = actions; }
        internal float Read(string actionName, bool lastFrame) => (lastFrame ? last : held).GetValueOrDefault(actionName);
        public T GetExtension<T>() where T : class => extension as T;
    }
}

namespace Rewired.ControllerExtensions {
    public class DualShock4Extension {
        public float leftVibration, rightVibration;
        public Color lightColor;

        public void SetVibration(float leftMotorValue, float rightMotorValue) { leftVibration = leftMotorValue; rightVibration = rightMotorValue; }
        public void StopVibration() => SetVibration(0, 0);
        public void SetLightColor(Color color) { lightColor = color; }
    }
}

namespace Rewired.Platforms {
    public enum EditorPlatform { None }
    public enum Platform { Unknown, Windows }
    public enum WebplayerPlatform { None }
}

namespace Rewired.Utils.Interfaces {
    public interface IExternalTools {}
}

namespace Rewired.Utils {
    public class ExternalTools : Interfaces.IExternalTools {}
}

namespace Rewired.Data {}
