/*
 * Reply shape for GetSocialStatusRequest: linked flag, account id and raw save text.
 */
namespace GalraLio.MyGym.Core.Network.Requests.Social
{
    public class GetSocialStatusResponseData
    {
        public bool IsLinked { get; set; }
        public string Id { get; set; }
        public string RawSave { get; set; }
    }
}
