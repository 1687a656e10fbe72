// Stand-in for the ProgressBar asset's ProgressBarBehaviour: it keeps the value it is given.
using UnityEngine;

namespace ProgressBar
{
    public class ProgressBarBehaviour : MonoBehaviour
    {
        public float Value;

        public void SetCurrentValue(float value)
        {
            Value = value;
        }
    }
}
