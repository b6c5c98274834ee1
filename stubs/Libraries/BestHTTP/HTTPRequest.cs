// Stands in for BestHTTP's request (BestHTTP.HTTPRequest, HTTPMethods, HTTPRequestStates). A request
// is really sent, through System.Net.Http.HttpClient on a worker thread. Its result (State, Response
// or Exception) is set, and its callback called, back on the thread that sent it, through the
// SynchronizationContext captured at Send (the engine's main thread). ConnectTimeout and Timeout are
// honoured (states ConnectionTimedOut and TimedOut); a failed connection is retried once unless
// DisableRetry. SendAsync completes when the request has finished, and cancelling it aborts the
// request and throws OperationCanceledException.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace BestHTTP
{
    public enum HTTPMethods
    {
        /// <summary>
        /// Only Get and Post exist in this stub, whereas BestHTTP's HTTPMethods also has Head, Put,
        /// Delete, Patch and others, so code using those will not compile against it.
        /// </summary>
        Get,
        Post
    }

    public enum HTTPRequestStates
    {
        Initial,
        Queued,
        Processing,
        Finished,
        Error,
        Aborted,
        ConnectionTimedOut,
        TimedOut
    }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public class HTTPRequest
    {
        private static readonly HttpRequestOptionsKey<TimeSpan> ConnectTimeoutKey =
            new HttpRequestOptionsKey<TimeSpan>("BestHTTP.ConnectTimeout");

        private static readonly HttpClient Client = new HttpClient(new SocketsHttpHandler
        {
            ConnectCallback = ConnectAsync,
            UseProxy = false
        })
        {
            Timeout = System.Threading.Timeout.InfiniteTimeSpan
        };

        private readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        private TaskCompletionSource<HTTPResponse> completion;

        public HTTPRequest(Uri uri, HTTPMethods methodType)
        {
            Uri = uri;
            MethodType = methodType;
        }

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = HTTPMethods.Get;
            Callback = callback;
        }

        public Uri Uri { get; private set; }

        public HTTPMethods MethodType { get; private set; }

        public OnRequestFinishedDelegate Callback { get; set; }

        public byte[] RawData { get; set; }

        public TimeSpan ConnectTimeout { get; set; } = TimeSpan.FromSeconds(20);

        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(60);

        public bool DisableRetry { get; set; }

        public HTTPRequestStates State { get; private set; } = HTTPRequestStates.Initial;

        public HTTPResponse Response { get; private set; }

        public Exception Exception { get; private set; }

        public void SetHeader(string name, string value)
        {
            headers.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
            headers.Add(new KeyValuePair<string, string>(name, value));
        }

        /// <summary>A form field; the fields are sent url-encoded when there is no RawData.</summary>
        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public HTTPRequest Send()
        {
            Start(CancellationToken.None);
            return this;
        }

        /// <summary>Sends the request; the task ends when it has finished, whatever its state.</summary>
        public Task<HTTPResponse> SendAsync(CancellationToken token = default(CancellationToken))
        {
            Start(token);
            return completion.Task;
        }

        public override string ToString()
        {
            return MethodType.ToString().ToUpperInvariant() + " " + Uri;
        }

        private void Start(CancellationToken token)
        {
            if (State != HTTPRequestStates.Initial)
            {
                throw new InvalidOperationException("The request was already sent: " + this);
            }

            State = HTTPRequestStates.Processing;
            completion = new TaskCompletionSource<HTTPResponse>();
            SynchronizationContext context = SynchronizationContext.Current;
            Task.Run(async () =>
            {
                Outcome outcome = await RunAsync(token);
                if (context != null)
                {
                    context.Post(_ => Finish(outcome), null);
                }
                else
                {
                    // With no SynchronizationContext at Send, this stub sets the result and runs
                    // the callback on a thread-pool thread. BestHTTP instead dispatches finished
                    // requests from its manager's update on the main thread.
                    Finish(outcome);
                }
            });
        }

        private sealed class Outcome
        {
            public HTTPRequestStates state;
            public HTTPResponse response;
            public Exception exception;
            public bool cancelled;
        }

        private async Task<Outcome> RunAsync(CancellationToken token)
        {
            int attempts = DisableRetry ? 1 : 2;
            Outcome outcome = null;
            for (int attempt = 0; attempt < attempts; attempt++)
            {
                outcome = await TryOnceAsync(token);
                bool connectionFailed = outcome.state == HTTPRequestStates.Error
                    && outcome.exception is HttpRequestException;
                if (!connectionFailed)
                {
                    break;
                }
            }

            return outcome;
        }

        private async Task<Outcome> TryOnceAsync(CancellationToken token)
        {
            using (var timeout = new CancellationTokenSource())
            using (var linked = CancellationTokenSource.CreateLinkedTokenSource(token, timeout.Token))
            {
                if (Timeout > TimeSpan.Zero)
                {
                    timeout.CancelAfter(Timeout);
                }

                try
                {
                    using (HttpRequestMessage message = BuildMessage())
                    using (HttpResponseMessage reply = await Client.SendAsync(message, linked.Token))
                    {
                        byte[] data = await reply.Content.ReadAsByteArrayAsync(linked.Token);
                        var response = new HTTPResponse((int)reply.StatusCode, reply.ReasonPhrase ?? string.Empty, data);
                        return new Outcome { state = HTTPRequestStates.Finished, response = response };
                    }
                }
                catch (Exception e) when (token.IsCancellationRequested)
                {
                    return new Outcome { state = HTTPRequestStates.Aborted, exception = e, cancelled = true };
                }
                catch (Exception e) when (IsConnectTimeout(e))
                {
                    return new Outcome { state = HTTPRequestStates.ConnectionTimedOut, exception = e };
                }
                catch (Exception e) when (timeout.IsCancellationRequested)
                {
                    return new Outcome { state = HTTPRequestStates.TimedOut, exception = e };
                }
                catch (Exception e)
                {
                    return new Outcome { state = HTTPRequestStates.Error, exception = e };
                }
            }
        }

        private HttpRequestMessage BuildMessage()
        {
            var message = new HttpRequestMessage(MethodType == HTTPMethods.Post ? HttpMethod.Post : HttpMethod.Get, Uri);
            message.Options.Set(ConnectTimeoutKey, ConnectTimeout);

            if (RawData != null)
            {
                message.Content = new ByteArrayContent(RawData);
            }
            else if (fields.Count > 0)
            {
                message.Content = new FormUrlEncodedContent(fields);
            }

            foreach (KeyValuePair<string, string> header in headers)
            {
                if (header.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                {
                    if (message.Content == null)
                    {
                        message.Content = new ByteArrayContent(new byte[0]);
                    }

                    message.Content.Headers.Remove(header.Key);
                    message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
                else
                {
                    message.Headers.Remove(header.Key);
                    message.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }

            return message;
        }

        /// <summary>Runs on the sending thread: sets the result, calls back and ends SendAsync.</summary>
        private void Finish(Outcome outcome)
        {
            State = outcome.state;
            Response = outcome.response;
            Exception = outcome.exception;

            try
            {
                Callback?.Invoke(this, Response);
            }
            finally
            {
                if (outcome.cancelled)
                {
                    completion.TrySetCanceled();
                }
                else
                {
                    completion.TrySetResult(Response);
                }
            }
        }

        private static bool IsConnectTimeout(Exception e)
        {
            for (Exception inner = e; inner != null; inner = inner.InnerException)
            {
                if (inner is ConnectTimeoutException)
                {
                    return true;
                }
            }

            return false;
        }

        private static async ValueTask<System.IO.Stream> ConnectAsync(SocketsHttpConnectionContext context,
            CancellationToken token)
        {
            TimeSpan limit;
            if (!context.InitialRequestMessage.Options.TryGetValue(ConnectTimeoutKey, out limit))
            {
                limit = TimeSpan.FromSeconds(20);
            }

            var socket = new Socket(SocketType.Stream, ProtocolType.Tcp) { NoDelay = true };
            using (var timeout = new CancellationTokenSource())
            using (var linked = CancellationTokenSource.CreateLinkedTokenSource(token, timeout.Token))
            {
                if (limit > TimeSpan.Zero)
                {
                    timeout.CancelAfter(limit);
                }

                try
                {
                    await socket.ConnectAsync(context.DnsEndPoint, linked.Token);
                    return new NetworkStream(socket, true);
                }
                catch (OperationCanceledException) when (timeout.IsCancellationRequested && !token.IsCancellationRequested)
                {
                    socket.Dispose();
                    throw new ConnectTimeoutException();
                }
                catch
                {
                    socket.Dispose();
                    throw;
                }
            }
        }

        private sealed class ConnectTimeoutException : Exception
        {
            public ConnectTimeoutException() : base("Connection timed out")
            {
            }
        }
    }
}
