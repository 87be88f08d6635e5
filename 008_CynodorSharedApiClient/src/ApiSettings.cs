    /*
     * Configuration holding the API root Url and an optional timeout in seconds.
     */
    namespace Cynodor.Shared.Api.Client {
    public class ApiSettings {
        public string Url { get; set; }

        public double? Timeout { get; set; }
    }
}
