/*
 * A bar filled to the share of a value between a minimum and a maximum.
 */
using UnityEngine;

namespace CS.GUI
{
    public class ProgressBar : MonoBehaviour
    {
        public float FillAmount { get; private set; }

        public void Fill(float min, float max, float value)
        {
            FillAmount = Mathf.InverseLerp(min, max, value);
        }
    }
}
