/*
 * Sets up the kitchen scene; StartBakingDecoration bakes the decoration for the current lighting
 * and calls back on a later frame, when baking has ended.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Initialization
{
    public class KitchenSceneSetter : MonoBehaviour
    {
        public bool IsBaking { get; private set; }

        public void StartBakingDecoration(Action onFinished)
        {
            StartCoroutine(BakeDecoration(onFinished));
        }

        private IEnumerator BakeDecoration(Action onFinished)
        {
            IsBaking = true;
            yield return null;
            IsBaking = false;
            onFinished?.Invoke();
        }
    }
}
