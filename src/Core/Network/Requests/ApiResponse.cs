/*
 * Layers response views: the base judges only the transport-level GenericStatus, the TStatus level
 * also requires Status to equal GenericResponseStatus.Ok, and the top level adds the parsed
 * result.
 */
namespace GalraLio.MyGym.Core.Network.Requests
{
    public class ApiResponse
    {
        public GenericNetworkStatus GenericStatus { get; set; }
        public virtual bool IsOk => GenericStatus == GenericNetworkStatus.OK;
        public virtual int ErrorCode => (int) GenericStatus;
        public bool HasGenericErrors => GenericStatus != GenericNetworkStatus.OK;
    }

    public class ApiResponse<TStatus> : ApiResponse where TStatus : struct
    {
        public TStatus Status { get; set; }

        public override bool IsOk => base.IsOk && (GenericResponseStatus) (object) Status == GenericResponseStatus.Ok;

        public override int ErrorCode
        {
            get
            {
                if (IsOk)
                    Debug.LogError("Response valid, no error code");

                // A transport failure takes precedence: Status's numeric value is reported only
                // when GenericStatus is OK.
                return GenericStatus != GenericNetworkStatus.OK ? (int) GenericStatus : (int) (object) Status;
            }
        }
    }

    public class ApiResponse<TStatus, TResult> : ApiResponse<TStatus> where TStatus : struct
    {
        public TResult Result { get; set; }
    }
}
