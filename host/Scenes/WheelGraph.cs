using System.Linq;
using GalraLio.MyGym.Core.Strange.PlayMaker;
using GalraLio.MyGym.Logic.Facades;
using GalraLio.MyGym.View.UI;
using HutongGames.PlayMaker;
using UnityEngine;
using static MyGym.Host.Scenes.SceneKit;

namespace MyGym.Host.Scenes
{
    /// <summary>
    /// The wheel of the wheel of fortune window: its twelve sectors and its PlayMaker graph, whose
    /// asset is not in the source. The graph asks the window for the prizes (OnWheelSetUp), waits
    /// for "Spin", turns for a while and stops on the sector the wheel's logic draws by the prizes'
    /// weights (LogicWheelOfFortune.Spin), reports it (OnWheelStopped), and waits again after
    /// "Restart".
    /// </summary>
    public static class WheelGraph
    {
        private const int Sectors = 12;

        public static void Build(WheelOfFortuneView view)
        {
            var wheel = Ui(view.gameObject, "wheelObject").AddComponent<WheelOfFortuneWheel>();
            view.items = Enumerable.Range(1, Sectors).Select(i => Ui(wheel.gameObject, "Sector" + i)).ToList();
            var fsm = wheel.gameObject.AddComponent<PlayMakerFSM>().Fsm;
            fsm.Actions = new FsmStateAction[] { new WaitForSpin(), new Turn() };
            fsm.Loops = true;
            Set(view, "wheelObject", wheel);
        }

        /// <summary>Asks the window for the prizes and waits for the spin button's "Spin".</summary>
        private sealed class WaitForSpin : FsmStateAction
        {
            public override void OnEnter()
            {
                Owner.GetComponentInParent<WheelOfFortuneView>().OnWheelSetUp();
            }
        }

        /// <summary>Turns for two seconds and stops on the drawn sector; the window's "Restart" leads on.</summary>
        private sealed class Turn : InjectableFsmStateAction
        {
            private const float Length = 2f;

            private float turned;
            private int sector;

            [Inject] public LogicWheelOfFortune WheelOfFortune { get; set; }

            public override void OnEnter()
            {
                base.OnEnter();
                turned = 0f;
                sector = WheelOfFortune.Spin();
            }

            public override void OnUpdate()
            {
                turned += Time.deltaTime;
                if (turned >= Length)
                {
                    Owner.GetComponentInParent<WheelOfFortuneView>().OnWheelStopped(sector);
                }
            }
        }
    }
}
