using BridgeBinder;

namespace GalraLio.MyGym.Logic.FacadesBase
{
    /// <summary>
    /// The logic side of a presenter/logic pair (see BasePresenter&lt;TPresenter, TLogic&gt;).
    /// </summary>
    public interface ILogic<TLogic, TPresenter>
    {
        void Prepare(TPresenter presenter);

        void OnPresenterDestroyed(TPresenter presenter);
    }

    /// <summary>
    /// The presenter side of a presenter/logic pair.
    /// </summary>
    public interface IPresenter<TLogic, TPresenter>
    {
        void Subscribe(TLogic logic);

        void Unsubscribe(TLogic logic);
    }

    /// <summary>
    /// Binds the [BindBridgeEvent] methods of one side of a pair to the events of the other side.
    /// </summary>
    public static class PresenterLogicBinding
    {
        public static void BindEvents<TLogic, TPresenter>(this IPresenter<TLogic, TPresenter> presenter, TLogic logic)
        {
            BindHelper.BindEvents(presenter, logic);
        }

        public static void BindEvents<TLogic, TPresenter>(this ILogic<TLogic, TPresenter> logic, IPresenter<TLogic, TPresenter> presenter)
        {
            BindHelper.BindEvents(logic, presenter);
        }

        public static void UnbindEvents<TLogic, TPresenter>(this IPresenter<TLogic, TPresenter> presenter, TLogic logic)
        {
            BindHelper.UnbindEvents(presenter, logic);
        }

        public static void UnbindEvents<TLogic, TPresenter>(this ILogic<TLogic, TPresenter> logic, IPresenter<TLogic, TPresenter> presenter)
        {
            BindHelper.UnbindEvents(logic, presenter);
        }
    }
}
