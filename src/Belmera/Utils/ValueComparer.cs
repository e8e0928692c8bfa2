/*
 * Compares a float with the stored _value using the operator stored in _comparerType. Equality
 * uses a tolerance, but the order comparisons are exact.
 */
using System;
using UnityEngine;

namespace Belmera.Utils
{
    /// <summary>
    /// Inspector-set test of a value against a fixed one, for example "greater or equal 3".
    /// </summary>
    [Serializable]
    public class ValueComparer
    {
        [SerializeField]
        private ValueComparerType _comparerType;

        [SerializeField]
        private float _value;

        public bool IsValidValue(float value)
        {
            switch (_comparerType)
            {
                case ValueComparerType.Equal:
                    // Mathf.Approximately allows a tiny float difference, so 0.1f + 0.2f counts as
                    // equal to 0.3f.
                    return Mathf.Approximately(value, _value);
                case ValueComparerType.NotEqual:
                    return !Mathf.Approximately(value, _value);
                case ValueComparerType.Less:
                    return value < _value;
                case ValueComparerType.LessOrEqual:
                    return value <= _value;
                case ValueComparerType.Greater:
                    return value > _value;
                case ValueComparerType.GreaterOrEqual:
                    return value >= _value;
                default:
                    // Any _comparerType outside the six named members, such as a cast integer,
                    // throws.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
