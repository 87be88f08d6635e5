/*
 * Maps the JSON token response; the Photon service extends it with user_name. ExpiresIn is 0 when
 * the field is absent, and the other properties are then null.
 */
using Newtonsoft.Json;

namespace CryptoPortal.Photon
{
    public class RooxTokenResponse
    {
        [JsonProperty("error")]
        public string Error { get; set; }

        [JsonProperty("execution")]
        public string Execution { get; set; }

        [JsonProperty("form")]
        public RooxForm Form { get; set; }

        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        [JsonProperty("expires_in")]
        public long ExpiresIn { get; set; }
    }
}
