/*
 * Posts the help-provide call for the friend's equipment, placing the current client id, friendId
 * and equipId in the URI path; only a GenericResponseStatus comes back.
 */
using BestHTTP;

namespace GalraLio.MyGym.Core.Network.Requests
{
    public class HelpFixEquipmentRequest : ApiRequest<GenericResponseStatus>
    {
        private readonly string friendId;
        private readonly int equipId;

        public HelpFixEquipmentRequest(string friendId, int equipId)
        {
            this.friendId = friendId;
            this.equipId = equipId;
        }

        public override string Uri => $"api/help/{CurrentClientId}/{friendId}/provide/equip/{equipId}";
        public override HTTPMethods Method => HTTPMethods.Post;
    }
}
