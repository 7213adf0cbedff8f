// Stand-in for the InControl input library: an action is pressed while all keys of one of its key bindings are held
// (UnityEngine.Input.GetKey), and was pressed on the frame one of those keys went down. Pad and mouse bindings are
// accepted and never pressed; no rebinding happens.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace InControl {
    public enum Key { Return, Space, Delete, Q, Escape, UpArrow, DownArrow, LeftArrow, RightArrow }

    public enum Mouse { LeftButton }

    public enum InputControlType {
        Action1, Action3, Back, LeftStickLeft, LeftStickRight, LeftStickUp, LeftStickDown, LeftTrigger, RightTrigger,
        DPadLeft, DPadRight, DPadUp, DPadDown
    }

    public enum BindingSourceRejectionType { }

    public abstract class BindingSource : IEquatable<BindingSource> {
        public abstract string Name { get; }
        public abstract string DeviceName { get; }
        public abstract bool Equals(BindingSource other);
        public override bool Equals(object other) { return Equals(other as BindingSource); }
        public override int GetHashCode() { return Name.GetHashCode(); }
        public static bool operator ==(BindingSource a, BindingSource b) { return a is null ? b is null : a.Equals(b); }
        public static bool operator !=(BindingSource a, BindingSource b) { return !(a == b); }
    }

    public class KeyBindingSource : BindingSource {
        readonly Key key;
        public KeyBindingSource(Key key) { this.key = key; }
        public override string Name { get { return key.ToString(); } }
        public override string DeviceName { get { return "Keyboard"; } }
        public override bool Equals(BindingSource other) { return other is KeyBindingSource k && k.key == key; }
    }

    public class BindingListenOptions {
        public bool IncludeUnknownControllers;
        public uint MaxAllowedBindings;
        public Func<PlayerAction, BindingSource, bool> OnBindingFound;
        public Action<PlayerAction, BindingSource> OnBindingAdded;
        public Action<PlayerAction, BindingSource, BindingSourceRejectionType> OnBindingRejected;
    }

    public class PlayerAction {
        readonly List<KeyCode[]> keyCombos = new List<KeyCode[]>();

        public bool IsPressed { get { return keyCombos.Exists(combo => Array.TrueForAll(combo, Input.GetKey)); } }
        public bool WasPressed { get { return keyCombos.Exists(combo => Array.TrueForAll(combo, Input.GetKey) && Array.Exists(combo, Input.GetKeyDown)); } }

        public void AddDefaultBinding(params Key[] keyCombo) {
            keyCombos.Add(Array.ConvertAll(keyCombo, k => (KeyCode)Enum.Parse(typeof(KeyCode), k.ToString())));
        }
        public void AddDefaultBinding(InputControlType control) { }
        public void AddDefaultBinding(Mouse control) { }
        public void StopListeningForBinding() { }
    }

    public class PlayerTwoAxisAction { }

    public abstract class PlayerActionSet {
        public BindingListenOptions ListenOptions = new BindingListenOptions();

        /// <summary>
        /// The name is ignored in this stub and the action joins no set, while InControl names the
        /// action and adds it to the set.
        /// </summary>
        protected PlayerAction CreatePlayerAction(string name) { return new PlayerAction(); }
        /// <summary>
        /// The four actions go unused here and the result has no value, while InControl combines
        /// them into one two-axis action.
        /// </summary>
        protected PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY) {
            return new PlayerTwoAxisAction();
        }
        public void Destroy() { }
    }
}
