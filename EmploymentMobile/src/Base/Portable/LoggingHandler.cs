/*
 * Wraps an inner HTTP handler and writes verbose logs of each request's method, URI and body, then
 * of the response and its body, before returning the response. Cancellations are logged at verbose
 * level and other failures at error level, each with any inner exception, and both are rethrown so
 * callers see the same exception.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

using Newtonsoft.Json;
using Serilog;

namespace Employment.Mobile.Base.Portable
{
    public class LoggingHandler : DelegatingHandler
    {
        public LoggingHandler( HttpMessageHandler innerHandler ) : base( innerHandler )
        {
        }

        private const string AnnonymousIdString = "XXXX";

        protected override async Task<HttpResponseMessage> SendAsync( HttpRequestMessage request,
            CancellationToken cancellationToken )
        {
            Log.Verbose($"LoggingHandler.SendAsync, Request:{Environment.NewLine}{request.Method} {request.RequestUri}");

            if( request.Content != null )
            {
                var data = $"{Environment.NewLine}{await request.Content.ReadAsStringAsync()}";
                Log.Verbose($"LoggingHandler.SendAsync, Content:{data}");
            }

            try
            {
                var response = await base.SendAsync( request, cancellationToken );
                Log.Verbose($"LoggingHandler.SendAsync, RequestUri: {request.RequestUri.AbsoluteUri}{Environment.NewLine}Response: {response}");

                if( response.Content != null )
                {
                    var data = await response.Content.ReadAsStringAsync();
                    Log.Verbose( $"LoggingHandler.SendAsync, Content: {data}" );
                }

                return response;
            }
            catch( TaskCanceledException taskCancelledException )
            {
                Log.Verbose(
                    taskCancelledException,
                    $"LoggingHandler.SendAsync,  uri: {request.RequestUri},  TaskCanceledException" );

                if( taskCancelledException.InnerException != null )
                {
                    Log.Verbose(
                        taskCancelledException.InnerException,
                        $"LoggingHandler.SendAsync,  uri: {request.RequestUri},  Inner Exception" );
                }

                // A bare throw rethrows the original exception with its stack trace intact.
                throw;
            }
            catch( Exception ex )
            {
                Log.Error( ex, $"LoggingHandler.SendAsync,  uri: {request.RequestUri},  Exception" );

                if( ex.InnerException != null )
                {
                    Log.Error(
                        ex.InnerException,
                        $"LoggingHandler.SendAsync,  uri: {request.RequestUri},  Inner Exception" );
                }

                throw;
            }
        }

        private static string GetLabel( Uri uri, bool deidentify = false )
        {
            // Builds a label from the URI path segments. For ".../svc/api/jobs/12345" with
            // deidentify set, the segments "jobs/" and "12345" give "jobs/XXXX". A segment with a
            // trailing slash, such as "12345/", does not parse as a number and is kept.
            var pathAndQuery = uri?.Segments;

            if( uri == null || pathAndQuery == null )
            {
                return null;
            }

            var result = string.Empty;

            foreach( var s in pathAndQuery )
            {
                if( deidentify && long.TryParse( s, out _ ) )
                {
                    result += AnnonymousIdString;
                }
                else
                {
                    result += s;

                    // Reaching "api/" discards everything collected so far, so only the part after
                    // the last "api/" segment remains.
                    if( s == "api/" )
                    {
                        result = string.Empty;
                    }
                }
            }

            // Strips slashes, backslashes and spaces from both ends.
            return result?.Trim( '/', '\\', ' ' );
        }
    }
}
