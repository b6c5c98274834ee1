using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalraLio.MyGym.Core.Network.Requests;

namespace GalraLio.MyGym.Core.Network.Core
{
    /// <summary>
    /// Sends the network core's requests. A request whose Caching allows it is answered from an
    /// earlier run of the same request (same type and address) until that result expires; a
    /// request marked OnlyOneAtTime joins the run of its type already in flight instead of sending
    /// again. An answered request takes over the earlier run's HTTP response (CopyFrom).
    /// </summary>
    public class RequestCache
    {
        private class CachedRequest
        {
            public ApiRequest Request;
            public DateTime ExpiresUtc;
        }

        private readonly Dictionary<string, CachedRequest> cached = new Dictionary<string, CachedRequest>();
        private readonly Dictionary<Type, Task<ApiRequest>> running = new Dictionary<Type, Task<ApiRequest>>();

        public void ResetCache()
        {
            cached.Clear();
        }

        public async Task GetOrExecuteRequest(ApiRequest request, CancellationToken token)
        {
            var caching = request.Caching;
            var key = $"{request.GetType().FullName} {request.FullUri}";

            if (caching.Enabled && cached.TryGetValue(key, out var entry))
            {
                if (entry.ExpiresUtc > DateTime.UtcNow)
                {
                    request.CopyFrom(entry.Request);
                    return;
                }

                cached.Remove(key);
            }

            var type = request.GetType();
            if (request.OnlyOneAtTime && running.TryGetValue(type, out var inFlight))
            {
                request.CopyFrom(await inFlight);
                return;
            }

            var run = ExecuteAsync(request, token);
            if (request.OnlyOneAtTime)
            {
                running[type] = run;
            }

            try
            {
                await run;
            }
            finally
            {
                if (running.TryGetValue(type, out var current) && current == run)
                {
                    running.Remove(type);
                }
            }

            if (caching.Enabled && (caching.CanBeCached == null || caching.CanBeCached()))
            {
                cached[key] = new CachedRequest
                {
                    Request = request,
                    ExpiresUtc = DateTime.UtcNow + TimeSpan.FromSeconds(caching.ExpirationSeconds)
                };
            }
        }

        private static async Task<ApiRequest> ExecuteAsync(ApiRequest request, CancellationToken token)
        {
            await request.Execute(token);
            return request;
        }
    }
}
