/*
 * WebClient subclass that applies its own request settings and caps how many responses are awaited
 * at once. GetWebRequest sets the timeout, keep-alive and fixed headers. GetWebResponse makes
 * non-privileged instances share six semaphore slots across the process. UploadFileEx writes a
 * multipart form by hand, and DownloadStringByPost retries a form post.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace PRIDALOR.PRIDALOR.Web
{
    public class WebClientExt : WebClient
    {
        private bool _previleged;

        /// <summary>
        /// The semaphore is static, so the limit of six counts every non-privileged instance
        /// together; a seventh caller blocks in WaitOne until a slot is released.
        /// </summary>
        private static readonly Semaphore _webClientSemaphore;


        static WebClientExt()
        {
            _webClientSemaphore = new Semaphore(6, 6);
        }

        /// <summary>
        /// Passed to HttpWebRequest.Timeout in milliseconds; the default of 100000 is 100 seconds.
        /// </summary>
        private int _timeout = 100000;

        public WebClientExt(int timeout)
        {
            _timeout = timeout;
        }

        /// <summary>
        /// Once set, this instance bypasses the semaphore, and nothing clears the flag.
        /// </summary>
        public void SetPrevileged()
        {
            _previleged = true;
        }

        public WebClientExt()
        {
        }

        /// <summary>
        /// Creates its request with WebRequest.Create rather than GetWebRequest, so the timeout and
        /// header settings below do not apply. Its response still goes through GetWebResponse and
        /// the semaphore. Each entry in values becomes a form part, then the file follows under the
        /// part name filename with path as its file name. The whole response body is returned as
        /// bytes.
        /// </summary>
        public byte[] UploadFileEx(string address, string path, string filename, NameValueCollection values)
        {
            var wr = WebRequest.Create(address);
            wr.Method = "POST";
            // The boundary is a run of dashes plus the current tick count in hex. The header uses
            // it bare, and each part delimiter adds two more leading dashes.
            var boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x", NumberFormatInfo.InvariantInfo);
            wr.ContentType = "multipart/form-data; boundary=" + boundary;
            boundary = "--" + boundary;
            using (var rs = wr.GetRequestStream())
            {

                foreach (string key in values.Keys)
                {
                    var formitem = boundary + Environment.NewLine;
                    // Delimiters and headers are encoded as ASCII, while each value is encoded as
                    // UTF-8.
                    byte[] formitembytes = Encoding.ASCII.GetBytes(formitem);
                    rs.Write(formitembytes, 0, formitembytes.Length);
                    string header = String.Format("Content-Disposition: form-data; name=\"{0}\"{1}{1}", key, Environment.NewLine);
                    formitembytes = Encoding.ASCII.GetBytes(header);
                    rs.Write(formitembytes, 0, formitembytes.Length);
                    formitembytes = Encoding.UTF8.GetBytes(values[key] + Environment.NewLine);
                    rs.Write(formitembytes, 0, formitembytes.Length);
                }

                var formitem2 = boundary + Environment.NewLine;
                var formitembytes2 = Encoding.ASCII.GetBytes(formitem2);
                rs.Write(formitembytes2, 0, formitembytes2.Length);
                var header2 = string.Format("Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"{2}", filename, path, Environment.NewLine);
                formitembytes2 = Encoding.UTF8.GetBytes(header2);
                rs.Write(formitembytes2, 0, formitembytes2.Length);
                var header3 = string.Format("Content-Type: {0}{1}{1}", "text/plain", Environment.NewLine);
                formitembytes2 = Encoding.ASCII.GetBytes(header3);
                rs.Write(formitembytes2, 0, formitembytes2.Length);

                // FileShare.ReadWrite lets the file be read even while another handle has it open
                // for writing.
                using (var fs = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    fs.CopyTo(rs);
                }
                var lineEnd2 = Encoding.ASCII.GetBytes(Environment.NewLine);
                rs.Write(lineEnd2, 0, lineEnd2.Length);
                // The boundary followed by "--" closes the multipart body.
                byte[] trailer = Encoding.ASCII.GetBytes(boundary + "--");
                rs.Write(trailer, 0, trailer.Length);
            }
            using (var wresp = GetWebResponse(wr))
            {
                using (var responseStream = wresp.GetResponseStream())
                {
                    using (var stream = new MemoryStream())
                    {
                        responseStream.CopyTo(stream);
                        return stream.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// For a non-privileged instance, a slot is taken before the base call and released in
        /// finally, whether the call succeeds or throws. The slot is held only until the response
        /// object is returned, not while its body is read.
        /// </summary>
        protected override WebResponse GetWebResponse(WebRequest request)
        {
            if (!_previleged)
            {
                try
                {
                    _webClientSemaphore.WaitOne();
                    return base.GetWebResponse(request);
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    _webClientSemaphore.Release();
                }
            }
            try
            {
                return base.GetWebResponse(request);
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Hides the base method instead of overriding it, so it runs only when called through a
        /// WebClientExt reference.
        /// </summary>
        public void DownloadFile(string url, string path)
        {

            try
            {
                base.DownloadFile(url, path);
            }
            catch (Exception)
            {
                throw ;
            }

        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            var request = base.GetWebRequest(address);
            var httpRequest = request as HttpWebRequest;
            if (httpRequest != null)
            {
                // Only HttpWebRequest gets these settings; Expect100Continue is turned off on the
                // shared service point for the host.
                httpRequest.ServicePoint.Expect100Continue = false;
                httpRequest.KeepAlive = false;
                httpRequest.Timeout = _timeout;
                httpRequest.Accept = "text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";
                httpRequest.UserAgent = "Mozilla/5.0 (compatible; MSIE 9.0; Windows NT 6.1; Trident/5.0)";
                // GZip and Deflate bodies are decompressed before the caller reads them.
                httpRequest.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            }

            return request;
        }

        /// <summary>
        /// Also hides the base method with new and returns its result unchanged.
        /// </summary>
        public new string DownloadString(string url)
        {
            string result = base.DownloadString(url);
            return result;
        }

        /// <summary>
        /// Posts the form with UploadValues and decodes the bytes with the client's Encoding. A
        /// failure is retried at once with no delay. The counter reaches 6 on the sixth failure,
        /// which is rethrown, so there are at most six attempts.
        /// </summary>
        public string DownloadStringByPost(string url, NameValueCollection data)
        {
            int attempt= 0;
            var rawText = "";
            try
            {
                while (true)
                {
                    try
                    {
                        attempt++;
                        var rawData = UploadValues(url, "POST", data);
                        rawText = Encoding.GetString(rawData);
                        break;
                    }
                    catch (Exception ex)
                    {
                        if (attempt > 5)
                        {
                            throw ex;
                        }
                        
                    }
                }

            }
            catch (Exception)
            {
                throw;
            }

            return rawText;
        }
    }
}
