/*
 * Downloads media over http and https with one HttpClient per instance and returns the response
 * body as a stream, which the caller disposes.
 */
using System;
using System.IO;
using System.Net.Http;

namespace Prinerio.Storefront.Connector.Catalog
{
    /// <summary>
    /// Fetches http and https addresses.
    /// </summary>
    public class HttpMediaDownloader : IMediaDownloader
    {
        private readonly HttpClient _httpClient = new HttpClient();

        public bool CanDownload(string url)
        {
            // Only absolute addresses qualify, so a relative path or an ftp address is refused.
            return Uri.TryCreate(url, UriKind.Absolute, out var uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        public Stream Download(string url)
        {
            var response = _httpClient.Send(new HttpRequestMessage(HttpMethod.Get, url));
            // A status code outside 2xx throws HttpRequestException instead of returning the error
            // body.
            return response.EnsureSuccessStatusCode().Content.ReadAsStream();
        }
    }
}
