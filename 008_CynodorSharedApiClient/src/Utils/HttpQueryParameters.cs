using System;
using System.Collections.Specialized;
using System.Linq;

    namespace Cynodor.Shared.Api.Client.Utils {
    /// <summary>
    /// Query string parameters; a name may be added several times.
    /// </summary>
    public class HttpQueryParameters : NameValueCollection {
        public string ToQueryString() {
            return string.Join("&", AllKeys.SelectMany(key => (GetValues(key) ?? new string[0])
                .Select(value => Uri.EscapeDataString(key ?? "") + "=" + Uri.EscapeDataString(value ?? ""))));
        }
    }
}
