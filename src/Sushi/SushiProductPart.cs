/*
 * A product part for assembled sushi that carries a list of SushiProductData for the ingredients
 * placed on it and saves that list through SushiProductPartSave. Its possible destinations are
 * fixed to products and sushi products, and clicks are ignored while it sits in a
 * SushiPlateContainer marked as in checkout.
 */
using System.Collections.Generic;

namespace Sushi
{
    public class SushiProductPart : ProductPart
    {
        public override List<MovableDestination> PossibleDestinations => MovableDestinations;

        public IReadOnlyList<SushiProductData> AttachedProducts => attachedProducts;

        public override ISavePack SaveYourself()
        {
            return new SushiProductPartSave().Set(this);
        }

        public override void OnLeftClick()
        {
            // This property pattern is true only when the owner is a SushiPlateContainer whose
            // containerInCheckout is true. Returning early skips the default click handling in
            // base.OnLeftClick.
            if (Owner is SushiPlateContainer {containerInCheckout: true})
            {
                return;
            }
            
            base.OnLeftClick();
        }
        
        public void AddAttachedProduct(SushiProductData data)
        {
            attachedProducts.Add(data);
        }

        public void SetAttachedProducts(IReadOnlyList<SushiProductData> sushiProductDataCollection)
        {
            // This replaces the whole list; the caller's collection is copied into it, not kept.
            attachedProducts.Clear();
            attachedProducts.AddRange(sushiProductDataCollection);
        }

        readonly List<SushiProductData> attachedProducts = new List<SushiProductData>();
        
        /// <summary>
        /// The list is static and returned directly, so every instance shares it and a change to it
        /// would affect all sushi parts.
        /// </summary>
        static readonly List<MovableDestination> MovableDestinations = new List<MovableDestination>{MovableDestination.Products, MovableDestination.SushiProduct}; 
    }
}
