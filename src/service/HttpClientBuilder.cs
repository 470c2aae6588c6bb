/*
 * Creates a WebClient that carries the session's bearer token, plus the CSRF token both as a
 * cookie and as a header. The caller owns the returned client and must dispose it.
 */
using System.Net;

namespace SyreRia.service
{
    public class HttpClientBuilder
    {
        public static WebClient AuthenticatedClient(Authentication auth)
        {
            var webclient = new WebClient();
            webclient.Headers = new WebHeaderCollection()
            {
                {"Accept", "*/*"}, {"cookie", "CSRF-TOKEN=" + auth.CsrfToken + ";"},
                {"authorization", "Bearer " + auth.Token}, {"x-csrf-token", auth.CsrfToken},
            };
            return webclient;
        }
    }
}
