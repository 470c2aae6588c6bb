/*
 * Logs in by posting the username and password as JSON to the API's authenticate endpoint. It then
 * builds an Authentication from the token in the JSON reply and the CSRF token in the response's
 * set-cookie header.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace SyreRia.service
{
    public class AuthService
    {
        public Authentication authenticate(String username, String password)
        {
            
            WebClient client = new WebClient();
            client.Headers.Add("Accept", "*/*");
            client.Headers.Add("Content-type", "application/json");
           
            var data = new {username, password};
            string encoded = JsonConvert.SerializeObject(data);
            // UploadString throws a WebException when the server returns an error status, so a
            // failed login surfaces as an exception.
            string result = client.UploadString(ConfigProps.API_URL + "/authenticate", "POST", encoded);
            
            var resultMap = JsonConvert.DeserializeObject<Dictionary<String, String>>(result);
            
            var authentication = new Authentication();
            // The reply must be a flat JSON object of string values that includes token; otherwise
            // the indexer throws KeyNotFoundException.
            authentication.Token = resultMap["token"];

            // The pattern captures the cookie value up to the next semicolon: a header containing
            // CSRF-TOKEN=abc123; Path=/ gives abc123.
            Regex regex = new Regex("CSRF-TOKEN=([^;]*);");
            Match match = regex.Match(client.ResponseHeaders["set-cookie"]);
            if (match.Success)
                authentication.CsrfToken = match.Groups[1].Value;
            else
                throw new Exception("Failed to find CSRF token");

            client.Dispose();
            return authentication;
        }
        
    }
}
