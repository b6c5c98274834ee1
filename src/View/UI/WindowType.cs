namespace GalraLio.MyGym.View.UI
{
    /// <summary>
    /// Names a kind of window. Every kind is a class under WindowTypes; two instances of the same
    /// class are equal, so a new instance can be used as a key or compared with the current one.
    /// </summary>
    public abstract class WindowType
    {
        public bool IsNot<T>() where T : WindowType
        {
            return !(this is T);
        }

        public override bool Equals(object obj)
        {
            return obj != null && obj.GetType() == GetType();
        }

        public override int GetHashCode()
        {
            return GetType().GetHashCode();
        }

        public override string ToString()
        {
            return GetType().Name;
        }
    }
}
