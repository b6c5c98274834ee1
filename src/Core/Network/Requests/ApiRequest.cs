/*
 * Adds a typed result to the status-only request base. ProcessResponse first lets the base map the
 * reply to a GenericNetworkStatus. It then checks the HTTP code against AcceptableCodes, rejects
 * an empty body and hands off to ParseResponseData. ParseResponseData fills Result in one of three
 * ways: Base64-decoded bytes, a primitive converted from text, or an object deserialized with
 * JsonSerializer. Any failure is logged and reported as InvalidResponse, and Result keeps whatever
 * value it held before. Callers read the outcome through Response, which copies the current state
 * into a new ApiResponse.
 */
using System;
using System.Linq;
using System.Net;
using BestHTTP;
using Newtonsoft.Json;

namespace GalraLio.MyGym.Core.Network.Requests
{
    public abstract class ApiRequest<TStatus, TResponse> : ApiRequest<TStatus> where TStatus : struct
    {
        protected TResponse Result;

        /// <summary>
        /// Only replies with these codes have their body parsed; overriders add codes such as 201.
        /// A new array is created on each read.
        /// </summary>
        protected virtual HttpStatusCode[] AcceptableCodes => new[] {HttpStatusCode.OK};

        /// <summary>
        /// Builds a fresh ApiResponse on every read from the current Status, GenericStatus and
        /// Result, so a copy taken earlier does not see later reassignments.
        /// </summary>
        public ApiResponse<TStatus, TResponse> Response
            => new ApiResponse<TStatus, TResponse>
            {
                Status = Status, GenericStatus = GenericStatus, Result = Result
            };

        public override GenericNetworkStatus ProcessResponse(HTTPRequest request)
        {
            var status = base.ProcessResponse(request);

            // A non-OK generic status, or a code outside AcceptableCodes, returns the base status
            // without parsing; in that case Result keeps its default.
            if (status != GenericNetworkStatus.OK ||
                !AcceptableCodes.Contains((HttpStatusCode) request.Response.StatusCode))
                return status;

            // An accepted code with no body is an error for typed requests, because there is
            // nothing to fill Result from.
            if (request.Response.Data == null || request.Response.Data.Length == 0)
            {
                Debug.LogErrorFormat(
                    $"REST request {request}. Invalid response from server: empty content when it expected." +
                    $"Response code: {request.Response.StatusCode}, Error message: '{request.Response.Message}'."
                );

                return GenericNetworkStatus.InvalidResponse;
            }

            var resultType = typeof(TResponse);

            // byte[] and primitive types are parsed from text; every other type, including string,
            // which is not primitive, needs a JsonSerializer, so a missing serializer is rejected
            // before parsing starts.
            if (resultType != typeof(byte[]) && !resultType.IsPrimitive && JsonSerializer == null)
            {
                Debug.LogErrorFormat(
                    "REST request {0}. Unsupported response data type {1}. Response code: {2}.",
                    request, resultType, request.Response.StatusCode
                );

                return GenericNetworkStatus.InvalidResponse;
            }

            return ParseResponseData(request);
        }

        private GenericNetworkStatus ParseResponseData(HTTPRequest request)
        {
            var resultType = typeof(TResponse);

            if (resultType == typeof(byte[]))
            {
                try
                {
                    // The body is read as Base64 text, not as raw bytes; for example, a body of
                    // "AQI=" yields the bytes {1, 2}.
                    Result = (TResponse) (object) Convert.FromBase64String(request.Response.DataAsText);
                    return GenericNetworkStatus.OK;
                }
                catch (Exception ex)
                {
                    Debug.LogErrorFormat(
                        "REST request {0}. Failed to decode Base64 server's response data. " +
                        "Response code: {1}, Error message: '{2}', Exception:\n{3}.",
                        request, request.Response.StatusCode, request.Response.Message, ex.Message
                    );

                    return GenericNetworkStatus.InvalidResponse;
                }
            }

            if (resultType.IsPrimitive)
            {
                try
                {
                    // The whole body text is converted to the primitive type; for example, "42"
                    // with TResponse int gives 42, and text that doesn't parse ends in the catch
                    // below.
                    Result = (TResponse) Convert.ChangeType(request.Response.DataAsText, resultType);
                    return GenericNetworkStatus.OK;
                }
                catch (Exception ex)
                {
                    Debug.LogErrorFormat(
                        "REST request {0}. Failed to convert response data to type {1}. " +
                        "Response code: {2}, Error message: '{3}', Exception:\n{4}.",
                        request, resultType, request.Response.StatusCode, request.Response.Message, ex.Message
                    );

                    return GenericNetworkStatus.InvalidResponse;
                }
            }

            if (JsonSerializer != null)
            {
                try
                {
                    // Deserializes into the runtime TResponse type using the request's serializer
                    // settings.
                    Result = (TResponse) JsonConvert.DeserializeObject(request.Response.DataAsText, resultType,
                        JsonSerializer);

                    return GenericNetworkStatus.OK;
                }
                catch (Exception ex)
                {
                    Debug.LogErrorFormat(
                        "REST request {0}. Failed to parse JSON response data to type {1}. " +
                        "Response code: {2}, Error message: '{3}', Exception:\n{4}.",
                        request, resultType, request.Response.StatusCode, request.Response.Message, ex.Message
                    );

                    return GenericNetworkStatus.InvalidResponse;
                }
            }

            return GenericNetworkStatus.InvalidResponse;
        }
    }
}
