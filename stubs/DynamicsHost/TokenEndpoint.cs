// Stand-in for the cloud search platform's token endpoint, served on a loopback URL prefix.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace Aldevel.DynamicsPlugins.Host
{
    /// <summary>
    /// Answers POST {prefix}rest/search/token?organizationId=ORG authorized with the API key it was
    /// started with, with a token computed from ORG and the first user's name.
    /// </summary>
    public class TokenEndpoint : IDisposable
    {
        private readonly HttpListener m_Listener = new HttpListener();
        private readonly string m_ApiKey;

        public TokenEndpoint(string p_Prefix, string p_ApiKey)
        {
            m_ApiKey = p_ApiKey;
            m_Listener.Prefixes.Add(p_Prefix);
            m_Listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>
        /// The token that this endpoint gives to a user of an organization.
        /// </summary>
        public static string ComputeToken(string p_OrganizationId, string p_UserName)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(p_OrganizationId + ":" + p_UserName));
        }

        public void Dispose()
        {
            m_Listener.Close();
        }

        private void Serve()
        {
            while (m_Listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = m_Listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                using (var response = context.Response)
                {
                    try
                    {
                        Answer(context.Request, response);
                    }
                    catch (Exception)
                    {
                        // A body that is not the expected JSON.
                        response.StatusCode = 400;
                    }
                }
            }
        }

        private void Answer(HttpListenerRequest p_Request, HttpListenerResponse p_Response)
        {
            if (p_Request.HttpMethod != "POST" || !p_Request.Url.AbsolutePath.EndsWith("/rest/search/token"))
            {
                p_Response.StatusCode = 404;
                return;
            }

            if (p_Request.Headers["Authorization"] != "Bearer " + m_ApiKey)
            {
                p_Response.StatusCode = 401;
                return;
            }

            string body;
            using (var reader = new StreamReader(p_Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }

            var userName = (string) JObject.Parse(body)["userIds"][0]["name"];
            var token = ComputeToken(p_Request.QueryString["organizationId"], userName);
            var data = Encoding.UTF8.GetBytes(new JObject { { "token", token } }.ToString());
            p_Response.ContentType = "application/json";
            p_Response.OutputStream.Write(data, 0, data.Length);
        }
    }
}
