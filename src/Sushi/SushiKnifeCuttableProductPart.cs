/*
 * Lets a product part be cut with a knife by left-clicking it, in either a standard or a fast
 * mode. A mode is offered only when the product's ID is listed for that mode in the sushi
 * cut-product configuration and the held tool and the part's owner fit that mode. A click passes
 * the context data of the held tool and of the owner to ContextStrategyController, which runs the
 * cut. For a fast cut, the owner's SushiCutContextSetupHolder is first told which product to cut.
 * While the part is hovered, Update shows the click hint for each mode that is available.
 */
using WIUtils;

namespace Sushi
{
    public class SushiKnifeCuttableProductPart : ProductPart
    {
        /// <summary>
        /// A non-empty override list set in the inspector replaces the base destinations; a null or
        /// empty list falls back to the base.
        /// </summary>
        public override System.Collections.Generic.List<MovableDestination> PossibleDestinations
        {
            get
            {
                if (movableDestinationsOverride != null && movableDestinationsOverride.Count > 0)
                {
                    return movableDestinationsOverride;
                }
                return base.PossibleDestinations;
            }
        }
        
        public System.Collections.Generic.List<CutLineData> CutLineDataCollection => cutLineDataCollection;

        public UnityEngine.Vector3 FastCuttingUpAxis => fastCuttingUpAxis;
		
        public bool CanCut()
        {
            return CanExecuteStandardCut() || CanExecuteFastCut();
        }

        bool CanExecuteStandardCut()
        {
            // A standard cut needs a configured entry, a KnifeBetter held by the local player, and
            // the part lying on a FishCuttingBoard.
            return IsStandardCuttable() && Player.Me.ActiveMovable is KnifeBetter && Owner is FishCuttingBoard;
        }

        bool IsStandardCuttable()
        {
            return Game.Configurations.Sushi.SushiCutProducts.TryFind(ID, out _);
        }

        bool CanExecuteFastCut()
        {
            // The tool and owner checks for a fast cut are done in
            // SushiFastCutStrategy.CanExecute, which is given the held movable and this part.
            return IsFastCuttable() && SushiFastCutStrategy.CanExecute(Player.Me.ActiveMovable, this);
        }

        bool IsFastCuttable()
        {
            return Game.Configurations.Sushi.SushiCutProducts.TryFindFastCutData(ID, out _);
        }
		
        public override void OnLeftClick()
        {
            base.OnLeftClick();
            if (CanCut())
            {
                ContextObjectData attackContextObject = Player.Me.ActiveMovable.gameObject.GetComponent<ContextObjectData>();
                // The standard cut is tried first, so when both modes are possible a click always
                // performs the standard cut.
                if (CanExecuteStandardCut())
                {
                    ContextObjectData ownerContextObject = Owner.GetComponent<ContextObjectData>();
                    ContextStrategyController.Me.Execute(attackContextObject, ownerContextObject);
                }
                else if (CanExecuteFastCut())
                {
                    ContextObjectData ownerContextObject = Owner.GetComponent<ContextObjectData>();
                    // Without a SushiCutContextSetupHolder on the owner, the fast cut is skipped
                    // silently. The holder must receive this part before Execute runs with the
                    // configured FastCutContext.
                    if (Owner.TryGetComponent(out SushiCutContextSetupHolder setupHolder))
                    {
                        setupHolder.ProductToCut = this;
                        ContextStrategyController.Me.Execute(attackContextObject, ownerContextObject, Game.Configurations.Sushi.SushiCutProducts.FastCutContext);
                    }
                }
            }
        }

        public override void Update()
        {
            base.Update();
            if (IsHovered && CanExecuteStandardCut())
            {
                Game.Input.LeftClick.ShowUIHint(STANDARD_CUT_LOC_ID);
            }

            // The two checks are independent, so when both modes apply, both hints are requested
            // in the same frame.
            if (IsHovered && CanExecuteFastCut())
            {
                Game.Input.LeftClick.ShowUIHint(FAST_CUT_LOC_ID);
            }
        }

        const string STANDARD_CUT_LOC_ID = "DLC_Sushi_cut";
        const string FAST_CUT_LOC_ID = "DLC_Sushi_fastCut";

        [UnityEngine.SerializeField] System.Collections.Generic.List<CutLineData> cutLineDataCollection;
        [UnityEngine.SerializeField] UnityEngine.Vector3 fastCuttingUpAxis;
        [UnityEngine.SerializeField]
        System.Collections.Generic.List<MovableDestination> movableDestinationsOverride;

        [System.Serializable]
        public class CutLineData
        {
            [UnityEngine.SerializeField] int cutCount;
            [UnityEngine.SerializeField] UnityEngine.Transform cutBeginPoint;
            [UnityEngine.SerializeField] UnityEngine.Transform cutEndPoint;

            public int CutCount => cutCount;
            public UnityEngine.Transform CutBeginPoint => cutBeginPoint;
            public UnityEngine.Transform CutEndPoint => cutEndPoint;
            /// <summary>
            /// This is the unit vector from the begin point to the end point: points at (0,0,0) and
            /// (2,0,0) give (1,0,0). Both transforms must be assigned.
            /// </summary>
            public UnityEngine.Vector3 CutLineWorldDirection => (cutEndPoint.position - cutBeginPoint.position).normalized;
        }
    }
}
