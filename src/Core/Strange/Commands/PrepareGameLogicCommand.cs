/*
 * Runs the base preparation step and then prepares the in-app purchase processor, so purchases are
 * ready once game logic is prepared.
 */
using GalraLio.MyGym.Logic.Shop.Facade;

namespace GalraLio.MyGym.Core.Strange.Commands
{
    public class PrepareGameLogicCommand : PrepareBaseLogicCommand
    {
        [Inject] public InAppPurchasesProcessor InAppPurchasesProcessor { get; set; }
        
        public override void Execute()
        {
            base.Execute();
            
            InAppPurchasesProcessor.Prepare();
        }
    }
}
