// Stand-in for the document-exchange server's client library (Photon.Api.Shared.v2._0.Definitions): job states and list options.
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Photon.Api.Shared.v2._0.Definitions
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum DocumentJobStatus
    {
        Pending,
        Completed,
        Error
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum PrintFormJobStatus
    {
        InProgress,
        Completed,
        Error
    }

    /// <summary>Refusals: each decline carries its refused document (file name).</summary>
    [Flags]
    [JsonConverter(typeof(StringEnumConverter))]
    public enum DeclineListIncludeFields
    {
        Refusals = 1
    }
}
