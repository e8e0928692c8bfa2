// Stand-in for the Unity engine: Animator (parameter list and float values only, no animation).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    [Serializable]
    public class AnimatorControllerParameter
    {
        [SerializeField]
        private string _name;

        [SerializeField]
        private AnimatorControllerParameterType _type = AnimatorControllerParameterType.Float;

        public string name
        {
            get => _name;
            set => _name = value;
        }

        public AnimatorControllerParameterType type
        {
            get => _type;
            set => _type = value;
        }
    }

    public class Animator : Behaviour
    {
        // Set by tests through EngineStandIn.SetField, as the controller asset would provide it.
        [SerializeField]
        private AnimatorControllerParameter[] _parameters = null;

        private readonly Dictionary<int, float> _floats = new Dictionary<int, float>();

        public AnimatorControllerParameter[] parameters =>
            _parameters == null ? new AnimatorControllerParameter[0] : (AnimatorControllerParameter[])_parameters.Clone();

        public void SetFloat(int id, float value)
        {
            // The stub stores a value for any id, whether or not it is listed in parameters, while
            // Unity ignores a parameter the controller lacks and logs a warning.
            _floats[id] = value;
        }

        public void SetFloat(string name, float value)
        {
            SetFloat(StringToHash(name), value);
        }

        public float GetFloat(int id)
        {
            return _floats.TryGetValue(id, out var value) ? value : 0f;
        }

        public float GetFloat(string name)
        {
            return GetFloat(StringToHash(name));
        }

        // 32-bit FNV-1a over the UTF-8 bytes: the same in every process.
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint hash = 2166136261;
                foreach (byte b in Encoding.UTF8.GetBytes(name ?? string.Empty))
                {
                    hash = (hash ^ b) * 16777619;
                }
                return (int)hash;
            }
        }
    }
}
