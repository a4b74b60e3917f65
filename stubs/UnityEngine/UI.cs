// Stand-in for Unity's UI components: the state that src/ reads and writes, nothing drawn.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
        public Color color = Color.black;
        public FontStyle fontStyle;
        public bool resizeTextForBestFit;
    }

    public class Image : Component
    {
        public Color color = Color.white;
        public Sprite sprite;
        float fill = 1f;

        public float fillAmount
        {
            get { return fill; }
            set { fill = System.Math.Max(0f, System.Math.Min(1f, value)); }
        }
    }

    public struct ColorBlock
    {
        public Color normalColor;
    }

    public class Button : Component
    {
        public bool interactable = true;
        public ColorBlock colors = new ColorBlock { normalColor = Color.white };
    }

    public class InputField : Component
    {
        public string text = "";
    }

    public class Dropdown : Component
    {
        public class OptionData
        {
            public string text;
        }

        public List<OptionData> options = new List<OptionData>();
        /// <summary>
        /// Setting value in this stub fires no onValueChanged, unlike Unity's Dropdown.
        /// </summary>
        public int value;

        public void ClearOptions()
        {
            options.Clear();
            value = 0;
        }

        public void AddOptions(List<string> texts)
        {
            foreach (string t in texts) options.Add(new OptionData { text = t });
        }
    }
}
