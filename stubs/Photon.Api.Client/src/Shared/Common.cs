// Stand-in for the document-exchange server's client library (Photon.Api.Shared.Common): shared enums and paging types.
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Photon.Api.Shared.Common
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum DocumentState
    {
        Delivered,
        Rejected
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum DocumentFlowDirection
    {
        Incoming
    }

    /// <summary>Page is counted from 1.</summary>
    public class PagingQuery
    {
        public int Page { get; set; } = 1;
        public int PageSize { get; set; } = 50;
    }

    public class PagedListDto<T>
    {
        public T[] Data { get; set; }
    }
}
