/*
 * The standard cut: a knife on a fish cutting board cuts the clicked part lying on the board. The part
 * becomes slices along its cut lines, spawned from the configured slice prefab, each with its
 * share of the quantity; a careful standard cut makes valid slices.
 */
using System.Linq;
using UnityEngine;

namespace Sushi
{
    public class SushiCutStrategy : ContextStrategy
    {
        public override bool Fits(ContextObjectData attacker, ContextObjectData target) =>
            attacker.TryGetComponent(out KnifeBetter _) && target.TryGetComponent(out FishCuttingBoard _);

        public override void Execute(ContextObjectData attacker, ContextObjectData target)
        {
            var board = target.GetComponent<FishCuttingBoard>();
            var part = Game.KitchenServices.KitchenInput.CurrentHovered as SushiKnifeCuttableProductPart;
            if (part != null && part.Owner == board)
                Cut(part, true);
        }

        /// <summary>
        /// Each cut line gives CutCount slices, spread evenly between its begin and end points.
        /// </summary>
        protected static void Cut(SushiKnifeCuttableProductPart part, bool valid)
        {
            Game.Configurations.Sushi.SushiCutProducts.TryFind(part.ID, out var data);
            var lines = part.CutLineDataCollection;
            float ratio = 1f / lines.Sum(x => x.CutCount);

            foreach (var line in lines)
            {
                for (int i = 0; i < line.CutCount; i++)
                {
                    Vector3 position = Vector3.Lerp(line.CutBeginPoint.position, line.CutEndPoint.position, (i + 0.5f) / line.CutCount);
                    GameObject slice = Game.KitchenServices.ObjectsFactory.Spawn(data.SlicePrefabId, position, part.transform.rotation);
                    slice.GetComponent<ProductPart>().stats = part.stats.Clone(ratio);
                    slice.GetComponent<SushiSlicedProductState>().SetIsValid(valid);
                }
            }

            Object.Destroy(part.gameObject);
        }
    }
}
