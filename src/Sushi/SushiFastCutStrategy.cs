/*
 * The fast cut: a knife cuts the part its owner's SushiCutContextSetupHolder names, without a
 * cutting board. The slices are valid only when the part lies with its FastCuttingUpAxis
 * pointing up; otherwise they come out jagged.
 */
using UnityEngine;

namespace Sushi
{
    public class SushiFastCutStrategy : SushiCutStrategy
    {
        public static bool CanExecute(IMovable heldMovable, SushiKnifeCuttableProductPart part) =>
            heldMovable is KnifeBetter && part.Owner != null && part.Owner.TryGetComponent(out SushiCutContextSetupHolder _);

        public override bool Fits(ContextObjectData attacker, ContextObjectData target) => false;

        public override void Execute(ContextObjectData attacker, ContextObjectData target)
        {
            var part = target.GetComponent<SushiCutContextSetupHolder>().ProductToCut;
            Vector3 up = part.transform.TransformDirection(part.FastCuttingUpAxis);
            Cut(part, Vector3.Dot(up.normalized, Vector3.up) > 0.7f);
        }
    }
}
