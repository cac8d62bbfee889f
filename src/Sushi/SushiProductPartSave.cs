/*
 * Extends the product part save with the list of attached ingredient records. The list is copied
 * from the part on save and handed back to the part after the base load recreates it.
 */
using System.Collections.Generic;

namespace Sushi
{
    public class SushiProductPartSave : ProductPartSave
    {
        public List<SushiProductData> attachedProducts;
        
        public override MovableSave Set(IMovable movable)
        {
            base.Set(movable);
            
            var part = (SushiProductPart)movable;
            // The list is copied so that later additions on the part don't alter the save, but the
            // records inside are the same objects.
            attachedProducts = new List<SushiProductData>(part.AttachedProducts);
            
            return this;
        }

        public override IMovable AfterLoadMovable()
        {
            IMovable movable = base.AfterLoadMovable();
            if (movable == null)
                return null;

            // Each record's thermal goodness gets LoadArea(0) before the list is restored to the
            // part.
            attachedProducts.ForEach(x => x.ProductPartStats.thermalGoodness.LoadArea(0));
            
            var part = (SushiProductPart)movable;
            part.SetAttachedProducts(attachedProducts);
            
            return movable;
        }
    }
}
