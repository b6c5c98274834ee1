/*
 * Admin request that POSTs a profile id and a key to api/admin/getcid, with a response type that
 * holds a cid. It may run without login and in read-only mode, but only after the boot request.
 * The body comes from GetRequestData.
 */
using BestHTTP;

namespace GalraLio.MyGym.Core.Network.Requests.Admin
{
    public class GetClientIdRequest : ApiRequest<GenericResponseStatus, GetClientIdResponseData>
    {
        private readonly string pid;
        private readonly string key;

        public GetClientIdRequest(string pid, string key)
        {
            this.pid = pid;
            this.key = key;
        }

        #region ApiRequest<Status> implementation
        public override string Uri
        {
            get { return "api/admin/getcid"; }
        }

        public override HTTPMethods Method
        {
            get { return HTTPMethods.Post; }
        }

        public override bool NeedBootRequest
        {
            get { return true; }
        }

        public override bool NeedLogin
        {
            get { return false; }
        }

        public override bool IsAllowedInReadOnly
        {
            get { return true; }
        }

        /// <summary>
        /// Builds a new body object on each call from the pid and key captured by the constructor.
        /// </summary>
        protected override object GetRequestData()
        {
            var requestData = new GetClientIdRequestData();
            requestData.key = key;
            requestData.pid = pid;
            return requestData;
        }
        #endregion
    }

    public class GetClientIdResponseData
    {
        public string cid;
    }

    public class GetClientIdRequestData
    {
        public string pid;
        public string key;
    }
}
