/*
 * Tells the fast cut which product it cuts.
 */
using UnityEngine;

namespace Sushi
{
    public class SushiCutContextSetupHolder : MonoBehaviour
    {
        public SushiKnifeCuttableProductPart ProductToCut { get; set; }
    }
}
