namespace GalraLio.MyGym.Logic.FacadesBase
{
    /// <summary>
    /// A logic component that has a presenter in the scene (a BasePresenter&lt;TPresenter, TLogic&gt;):
    /// the presenter prepares it and hands itself over, and is handed this component in turn (its
    /// Subscribe, Unsubscribe when it is destroyed); Subscribe and Unsubscribe here are where the
    /// component hooks to it and lets go of it.
    /// </summary>
    public abstract class LogicComponent<TPresenter, TLogic> : LogicComponent, ILogic<TLogic, TPresenter>
        where TPresenter : class
    {
        /// <summary>
        /// Null until the presenter prepares this component, and again once it is destroyed.
        /// </summary>
        protected TPresenter presenter { get; private set; }

        public void Prepare(TPresenter presenter)
        {
            this.presenter = presenter;
            if (presenter is IPresenter<TLogic, TPresenter> pair && this is TLogic logic)
            {
                pair.Subscribe(logic);
            }

            Subscribe(presenter);
            Prepare();
        }

        public void OnPresenterDestroyed(TPresenter presenter)
        {
            Unsubscribe(presenter);
            if (presenter is IPresenter<TLogic, TPresenter> pair && this is TLogic logic)
            {
                pair.Unsubscribe(logic);
            }

            this.presenter = null;
        }

        protected virtual void Subscribe(TPresenter presenter)
        {
        }

        protected virtual void Unsubscribe(TPresenter presenter)
        {
        }
    }
}
