using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Aldevel.DynamicsPlugins.Configuration;
using Aldevel.DynamicsPlugins.Serialization;
using Aldevel.DynamicsPlugins.Utilities;
using Aldevel.DynamicsPlugins.Utilities.Serialization;
using Microsoft.Xrm.Sdk;

namespace Aldevel.DynamicsPlugins.Communication
{
  /// <summary>
  /// Requests a search token from the cloud service for one user, identified by e-mail.
  /// </summary>
  public class WebSearchTokenRetriever : ISearchTokenRetriever
  {
    private readonly IWebRequestBuilder m_WebRequestBuilder;
    private readonly ISerializer m_Serializer;

    /// <summary>
    /// The default constructor uses the real HTTP builder and JSON serializer; the other
    /// constructor lets tests substitute them.
    /// </summary>
    public WebSearchTokenRetriever()
      : this(new WebRequestBuilder(), new NewtonsoftJsonSerializer())
    { }

    /// <summary>
    /// The builder is kept for the life of this instance and reused by every call, each call
    /// starting a fresh request.
    /// </summary>
    public WebSearchTokenRetriever(IWebRequestBuilder p_WebRequestBuilder, ISerializer p_Serializer)
    {
      Precondition.NotNull(p_WebRequestBuilder, () => () => p_WebRequestBuilder);
      Precondition.NotNull(p_Serializer, () => () => p_Serializer);

      m_WebRequestBuilder = p_WebRequestBuilder;
      m_Serializer = p_Serializer;
    }

    /// <summary>
    /// Performs the http request to Aldevel Cloud in order to create a search token restricted to the <code>p_User</code>
    /// </summary>
    /// <param name="p_User">The <code>SystemUser</code> who will be restricted into the search token</param>
    /// <param name="p_Configuration">The API key needed in order to execute the request</param>
    /// <returns>The created search token</returns>
    public string RetrieveSearchToken(Entity p_User, IEntityConfiguration p_Configuration)
    {
      Precondition.NotNull(p_User, () => () => p_User);
      Precondition.NotNull(p_Configuration, () => () => p_Configuration);

      // Sends a POST authorized with the API key and returns the token from the JSON reply.
      var serializedResponse = ExecuteRequest(p_Configuration.ApiKey, p_Configuration.CloudPlatformUri, p_Configuration.OrganizationId,
        GetRequestData(p_User));
      return GetSearchTokenFromResponse(serializedResponse);
    }

    /// <summary>
    /// Executes the request and returns the serialized response as string
    /// </summary>
    /// <param name="p_ApiKey">The API key</param>
    /// <param name="p_OrganizationId">The organization Id</param>
    /// <param name="p_PostData">The Json content</param>
    /// <returns>The serialized as string response</returns>
    private string ExecuteRequest(string p_ApiKey, string p_PlatformUrl, string p_OrganizationId, string p_PostData)
    {
      // The steps run in this order because AddJsonData opens the request stream, after which
      // method and headers can no longer change.
      var request = m_WebRequestBuilder.Initialize(GetSearchTokenEndpoint(p_PlatformUrl, p_OrganizationId)).SetMethod("POST")
                                       .AddHeader(HttpRequestHeader.Authorization.ToString(), "Bearer " + p_ApiKey)
                                       .AddJsonData(p_PostData).Build();

      // The response, stream and reader are all disposed even when reading fails.
      using (var response = request.GetResponse())
      using (var stream = response.GetResponseStream())
      using (var streamReader = new StreamReader(stream))
      {
        return streamReader.ReadToEnd();
      }
    }

    /// <summary>
    /// Returns the search token endpoint
    /// </summary>
    /// <param name="p_OrganizationId">The organization Id</param>
    /// <returns></returns>
    private string GetSearchTokenEndpoint(string p_PlatformUrl, string p_OrganizationId)
    {
      // e.g. a platform address with organization "myorg" gives
      // ".../rest/search/token?organizationId=myorg".
      var builder = new Utilities.Uri.AldevelUriBuilder(p_PlatformUrl);
      builder.AppendToPath(PluginConstants.SEARCH_TOKEN_ENDPOINT);
      builder.AddQueryParameter(PluginConstants.SEARCH_TOKEN_ORGANIZATION_ID_QUERY_PARAMETER, p_OrganizationId);

      return builder.Uri;
    }

    /// <summary>
    /// Returns the Json request data
    /// </summary>
    /// <param name="p_User">The Aldevel search token user</param>
    /// <returns>JSON request data</returns>
    private string GetRequestData(Entity p_User)
    {
      var email = p_User.GetAttributeValue<string>("internalemailaddress");
      // The token is restricted to the user's e-mail address, so a user without one gets none.
      if (string.IsNullOrEmpty(email))
      {
        throw new InvalidOperationException(string.Format("The user {0} has no internal e-mail address to request a search token for.", p_User.Id));
      }

      var data = new SearchTokenRequestContent()
      {
        UserIdentities = new List<SearchTokenUserId>
        {
          new SearchTokenUserId
          {
            // The address is lower-cased so the same user always maps to one identity whatever the
            // casing stored in the system.
            Name = email.ToLower(),
            Provider = "Email Security Provider"
          }
        },
        UserType = "DynamicsInternalUser"
      };

      // Serializes to {"userIds":[{"name":...,"provider":...}],"usertype":"DynamicsInternalUser"}.
      return m_Serializer.SerializeToString(data);
    }

    /// <summary>
    /// Retrieves the token property value of the returned json string
    /// </summary>
    /// <param name="p_ResponseString">serialized string of the use token generation request</param>
    /// <returns>The Aldevel Token</returns>
    private string GetSearchTokenFromResponse(string p_ResponseString)
    {
      // Throws when the reply has no token field.
      return m_Serializer.DeserializeObjectFromString<SearchTokenResponse>(p_ResponseString).Token;
    }
  }
}
