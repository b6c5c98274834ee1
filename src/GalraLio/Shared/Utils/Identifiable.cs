/*
 * Pairs a value with an integer id; the one-argument constructor uses -1 as the id.
 */
namespace GalraLio.Shared.Utils
{
    public struct Identifiable<T>
    {
        public int Id;
        public T Thing;

        public Identifiable(int id, T thing)
        {
            Id = id;
            Thing = thing;
        }

        public Identifiable(T thing) : this(-1, thing) { }
    }
}
