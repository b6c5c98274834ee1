/*
 * A closed set of MIME type values: the private constructor means only these three static
 * instances exist, so instances can be compared by reference.
 */
namespace GalraLio.MyGym.Core.Network.Requests
{
    public class ContentType
    {
        private ContentType(string value)
            => Value = value;

        public static readonly ContentType ApplicationJson = new ContentType("application/json");
        public static readonly ContentType TextPlain = new ContentType("text/plain");
        public static readonly ContentType OctetStream = new ContentType("application/octet-stream");

        public string Value { get; }
    }
}
