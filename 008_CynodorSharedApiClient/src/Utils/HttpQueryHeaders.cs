using System.Collections.Generic;

    namespace Cynodor.Shared.Api.Client.Utils {
    /// <summary>
    /// Request headers added to a single request.
    /// </summary>
    public class HttpQueryHeaders : Dictionary<string, string> {
    }
}
