/*
 * Base classes for REST calls made with BestHTTP. The untyped ApiRequest holds shared settings,
 * boot data and the generic outcome; ApiRequest<TStatus> builds the HTTPRequest, sends it, and
 * maps the HTTP status code to a request-specific status through a table filled in
 * AddStatusHandlings. Subclasses supply Uri and Method, optionally a body via GetRequestData or
 * form fields via GetParameters, and read results in HandleResponse, which runs only when the
 * outcome is OK. BootData and Settings must be assigned before Execute, since the address,
 * timeouts and retry flag are read from them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BestHTTP;
using Newtonsoft.Json;
using GalraLio.MyGym.Core.Network.Core;

namespace GalraLio.MyGym.Core.Network.Requests
{
    public abstract class ApiRequest
    {
        /// <summary>
        /// Set by Execute or taken over by CopyFrom; ProcessResponse reads its state and response.
        /// </summary>
        protected HTTPRequest Request;

        public abstract string Uri { get; }

        public virtual bool NeedBootRequest { get { return true; } }

        public virtual bool NeedLogin { get { return true; } }

        public abstract Task Execute(CancellationToken token);

        /// <summary>
        /// Process data from HTTPRequest response
        /// </summary>
        public abstract GenericNetworkStatus ProcessResponse(HTTPRequest request);

        /// <summary>
        /// FullUri joins this and Uri with a slash: server address A and Uri api/admin/getcid give
        /// A/api/admin/getcid.
        /// </summary>
        protected virtual string ServerAddress { get { return BootData.ServerAddress; } }

        /// <summary>
        /// ServerAddress + Uri
        /// </summary>
        public string FullUri { get { return $"{ServerAddress}/{Uri}"; } }

        public virtual CachingOptions Caching { get { return CachingOptions.NoCaching; } }

        /// <summary>
        /// Allow only one Request of a given Type to execute at a time.
        /// </summary>
        public virtual bool OnlyOneAtTime { get { return false; } }

        public virtual bool IsAllowedInReadOnly { get { return false; } }

        /// <summary>
        /// Timeout to connect to the remote server. Negative values leave the default.
        /// </summary>
        public virtual float ConnectionTimeout { get { return Settings.timeout; } }

        /// <summary>
        /// Timeout to send a request and receive the response. Negative values leave the default.
        /// </summary>
        public virtual float Timeout { get { return Settings.timeout; } }

        public string CurrentClientId { get; set; }

        public BootData BootData { get; set; }

        public JsonSerializerSettings JsonSerializer { get; set; }

        public NetworkCoreSettings Settings { get; set; }

        public GenericNetworkStatus GenericStatus { get; set; }

        /// <summary>
        /// Each read builds a new object holding only the generic outcome; the typed subclass hides
        /// it with one that also carries Status.
        /// </summary>
        public ApiResponse Response
        {
            get
            {
                var response = new ApiResponse();
                response.GenericStatus = GenericStatus;
                return response;
            }
        }

        /// <summary>
        /// Takes over another request's finished HTTPRequest and evaluates it as if this instance
        /// had sent it, so its result is read without sending again.
        /// </summary>
        public virtual void CopyFrom(ApiRequest request)
        {
            Request = request.Request;
            GenericStatus = ProcessResponse(Request);
            if (GenericStatus == GenericNetworkStatus.OK)
            {
                HandleResponse();
            }
        }

        protected virtual void HandleResponse()
        {
        }
    }

    public abstract class ApiRequest<TStatus> : ApiRequest where TStatus : struct
    {
        public virtual ContentType ContentType { get; } = ContentType.ApplicationJson;

        public abstract HTTPMethods Method { get; }

        /// <summary>
        /// Stays Error until ProcessResponse finds the response code in the status table; a failed
        /// connection or an unmapped code leaves it unchanged.
        /// </summary>
        public virtual TStatus Status { get; protected set; } = (TStatus)(object)GenericResponseStatus.Error;

        /// <summary>
        /// Contains HTTP status handling data   
        /// </summary>
        private readonly IDictionary<HttpStatusCode, TStatus> statusHandling = new Dictionary<HttpStatusCode, TStatus>();

        protected ApiRequest()
        {
        }

        protected virtual object GetRequestData()
        {
            return null;
        }

        /// <summary>
        /// Hides the base Response so callers holding the typed request also get Status.
        /// </summary>
        public new ApiResponse<TStatus> Response
        {
            get
            {
                var response = new ApiResponse<TStatus>();
                response.Status = Status;
                response.GenericStatus = GenericStatus;
                return response;
            }
        }

        /// <summary>
        /// Steps run in order: the status table is filled first so ProcessResponse can map codes,
        /// body and fields are attached before sending, and GenericStatus is set only after
        /// SendAsync completes.
        /// </summary>
        public override async Task Execute(CancellationToken token)
        {
            AddStatusHandlings(statusHandling);

            Request = new HTTPRequest( new Uri( FullUri ), Method );

            var data = EncodeContentData();
            // With no body, no Content-Type header is set.
            if ( data != null )
            {
                Request.SetHeader( "Content-Type", ContentType.Value );
                Request.RawData = data;
            }

            var requestParams = GetParameters();
            if ( requestParams != null )
            {
                foreach ( var item in requestParams )
                {
                    Request.AddField( item.Key, item.Value );
                }
            }

            Log( $"{Method} {Uri}" );

            if ( Method == HTTPMethods.Post )
            {
                // Empty POST requests need an explicit Content-Length header.
                // Does not work without it. Don't mess with it.
                if ( data == null || !data.Any() )
                   Request.SetHeader( "Content-Length", "0" );
            }

            // A negative timeout keeps the BestHTTP default; zero is passed through as a zero
            // TimeSpan.
            if ( ConnectionTimeout >= 0 )
                Request.ConnectTimeout = TimeSpan.FromSeconds(ConnectionTimeout);

            if ( Timeout >= 0 )
                Request.Timeout = TimeSpan.FromSeconds( Timeout );

            Request.DisableRetry = Settings.disableRetry;

            // Once this completes, the request's State tells how it ended, which ProcessResponse
            // inspects.
            await Request.SendAsync( token );

            GenericStatus = ProcessResponse( Request );
            if (GenericStatus == GenericNetworkStatus.OK)
                HandleResponse();
        }

        protected void Log(string s)
        {
            Debug.Log($"<color=orange>xNet:ApiRequests:</color> {s}");
        }

        /// <summary>
        /// The table must be filled before the base evaluates the copied response, or the 200 code
        /// would count as unexpected.
        /// </summary>
        public override void CopyFrom(ApiRequest request)
        {
            AddStatusHandlings(statusHandling);
            base.CopyFrom(request);
        }

        /// <summary>
        /// The base maps only 200 to the Ok status; overrides can add codes, and any code not in
        /// the table yields InvalidResponse.
        /// </summary>
        protected virtual void AddStatusHandlings(IDictionary<HttpStatusCode, TStatus> statusHandlings)
        {
            statusHandling[HttpStatusCode.OK] = (TStatus)(object)GenericResponseStatus.Ok; // On success - OK
        }

        /// <summary>
        /// Pairs returned here become form fields; null adds none.
        /// </summary>
        protected virtual IDictionary<string, string> GetParameters() { return null; }

        /// <summary>
        /// Strings and primitives are sent as their UTF-8 ToString text, byte arrays unchanged,
        /// other objects as UTF-8 JSON; without JsonSerializer settings those other objects give no
        /// body. Example: an int 42 becomes the two bytes of "42".
        /// </summary>
        private byte[] EncodeContentData()
        {
            var requestData = GetRequestData();
            if (requestData == null || ContentType == null)
            {
                return null;
            }

            Type type = requestData.GetType();
            if (type == typeof (string) || type.IsPrimitive)
            {
                return Encoding.UTF8.GetBytes(requestData.ToString());
            }
            if (type == typeof (byte[]))
            {
                return (byte[]) requestData;
            }
            if (JsonSerializer != null)
            {
                var requestJson = JsonConvert.SerializeObject(requestData, JsonSerializer);
                return Encoding.UTF8.GetBytes(requestJson);
            }
            return null;
        }

        /// <summary>
        /// Checks run in a fixed order: unfinished states give NotInitialized, transport failures
        /// ConnectionFailed, HTTP 400 InvalidRequest, codes missing from the table InvalidResponse,
        /// and otherwise OK with Status taken from the table.
        /// </summary>
        public override GenericNetworkStatus ProcessResponse(HTTPRequest request)
        {
            if (request.State == HTTPRequestStates.Initial || request.State == HTTPRequestStates.Queued || request.State == HTTPRequestStates.Processing)
            {
                Debug.LogError($"REST request: {request}. Trying to process request that is not complete yet! Current state: {request.State}.");
                return GenericNetworkStatus.NotInitialized;
            }
            if (request.State == HTTPRequestStates.Error
                || request.State == HTTPRequestStates.Aborted
                || request.State == HTTPRequestStates.TimedOut
                || request.State == HTTPRequestStates.ConnectionTimedOut)
            {
                // Logging is wrapped so an exception while building the warning cannot replace the
                // ConnectionFailed result.
                try
                {
                    Debug.LogWarning(
                        $"Failed to perform REST request {Uri}. State: '{request.State}', Response code: {request.Response?.StatusCode ?? -1}," +
                        $"Error message: '{request.Response?.Message ?? "<none>"}', Exception:\n " +
                        $"{request.Exception?.ToString() ?? "<null>"}.");
                }
                catch (Exception)
                {
                    Debug.Log("some error suppressed");
                }
                return GenericNetworkStatus.ConnectionFailed;
            }

            // Checked before the table, so 400 gives InvalidRequest even if a subclass maps it.
            if (request.Response.StatusCode == 400)
            {
                Debug.LogError($"REST request {Uri}. Server refused our request. Response code: {request.Response.StatusCode}, Error message: '{request.Response.Message}'.");
                Debug.LogError($"{request.Response.DataAsText}");
                return GenericNetworkStatus.InvalidRequest;
            }

            // Example: a 404 with only 200 in the table returns InvalidResponse and leaves Status
            // at its previous value.
            if (!statusHandling.ContainsKey((HttpStatusCode)request.Response.StatusCode))
            {
                Debug.LogError($"REST request {Uri}. Unexpected response from server. Response code: {request.Response.StatusCode}, Error message: '{request.Response.Message}'.");
                return GenericNetworkStatus.InvalidResponse;
            }
            Status = statusHandling[(HttpStatusCode)request.Response.StatusCode];
            return GenericNetworkStatus.OK;

        }
    }
}
