// Stand-in for the Unity engine's UI: texts, images and toggles, with only the members that src/ and
// the host example call.
using System;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class RawImage : Behaviour
    {
    }

    public class Toggle : Behaviour
    {
        bool value = true;

        // Called when the value changes, as the inspector's event is.
        public event Action<bool> onValueChanged;

        public bool isOn
        {
            get { return value; }
            set
            {
                if (this.value != value)
                {
                    this.value = value;
                    onValueChanged?.Invoke(value);
                }
            }
        }
    }
}
