// Unity stand-in: UnityEngine.Material (keeps the values set on it; nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        internal Material()
        {
        }

        public void SetTexture(string name, Texture value)
        {
            _values[name] = value;
        }

        public void SetColor(string name, Color value)
        {
            _values[name] = value;
        }

        public void SetVector(string name, Vector4 value)
        {
            _values[name] = value;
        }

        public void SetFloat(string name, float value)
        {
            _values[name] = value;
        }

        public Color GetColor(string name)
        {
            object value;
            // A name set by SetVector makes this cast throw here, unlike Unity, where colour and
            // vector properties share one value.
            return _values.TryGetValue(name, out value) ? (Color)value : default(Color);
        }

        public Vector4 GetVector(string name)
        {
            object value;
            return _values.TryGetValue(name, out value) ? (Vector4)value : default(Vector4);
        }
    }
}
