// Stand-in for the document-exchange server ("Photon") that CryptoPortal talks to through Photon.Api.Client, for its
// token endpoint (PhotonAuthorizationService) and for the Roox sign-in server (RooxAuthorizationService): a small
// working replacement on 127.0.0.1 keeping its data in plain files.
//
// Start: mono PhotonServer.exe <port> <dataFolder> [tokenLifetimeSeconds=3600]
// It prints "PhotonServer listening on http://127.0.0.1:<port>/" once it accepts requests, and runs until killed.
//
// Data folder (created when missing; JSON is camelCase, enums as names, times UTC):
//   users.json    [{"id":"u1","login":"ivanov","password":"secret","altCode":"abcd12345678","fullName":"Иванов И.И."}]
//   clients.json  [{"id":"<guid>","code":"abcd12345000","fullName":"ООО Ромашка","shortName":"Ромашка","userIds":["u1"]}]
//   incoming/<sender client code>/<sender user id>/<name>.edt   incoming documents, dropped in by hand; registered
//                 in documents.json on the next documents call
//   documents.json   every document: id, fileName, senderClientCode, senderUserId, state (New|Delivered|Rejected),
//                 isLoadedInExternalSystem, reason, createdAt, path (its .edt, relative to the folder)
//   uploads/<job id>.edt        .edt files received by document jobs
//   received/<document id>.edt  documents made by completed document jobs (outgoing for their sender)
//   document-jobs.json, print-form-jobs.json   the jobs: id, userId, fileName, documentId, status, error, polls
//   printforms/<document id>.txt  print forms made from the stored document
//   declines.json [{"id":"<guid>","documentId":"<guid>","reason":"...","createdAt":"2026-01-01T00:00:00Z"}]: written
//                 when a document is rejected; may be edited by hand
//
// Sign-in (form posts, application/x-www-form-urlencoded; answers JSON):
//   POST /connect/token  (PhotonAuthorizationService)
//     grant_type=password&username=<login>&password=<password>   (client_id, client_secret, scope: ignored)
//     grant_type=refresh_token&refresh_token=<refresh token>
//     200 {"access_token","token_type":"Bearer","expires_in":<seconds>,"refresh_token","user_name":<alt code>}
//     400 {"error":"invalid_grant","error_description":...} on a wrong login, password or refresh token;
//     400 {"error":"unsupported_grant_type"} on another grant_type
//   POST /sso/oauth2/access_token?realm=customer  (RooxAuthorizationService)
//     without username: 200 {"execution":"<one-time value>"}
//     username, password, execution: 200 {"access_token","token_type","expires_in","refresh_token"}, or 400
//       {"error":"user-not-found"|"invalid_credentials"|"invalid_request"} (unknown login, wrong password, bad execution)
//     grant_type=refresh_token&refresh_token=...: as at /connect/token
//   POST (or GET) /sso/oauth2/tokeninfo?access_token=<token>: 200 {"user_name":<alt code>,"expires_in"}, 401 {"error":"invalid_token"}
// A refresh revokes the old pair. Tokens live in memory only: a restart signs everybody out.
//
// API: every /api call needs "Authorization: Bearer <access token>" (else 401). Errors answer {"message":...}.
// Lists answer {"data":[...]}; page counts from 1. "Incoming"/"Outgoing" are seen from the caller: outgoing are the
// documents sent by the caller or by a client the caller belongs to.
//   GET   /api/v2/clients?page&pageSize                      {"data":[{id,code,fullName,shortName}]}
//   GET   /api/v2/clients/{id}/users?page&pageSize           {"data":[{id,code (alt code),fullName}]}, 404 unknown client
//   GET   /api/v2/users/{id}                                 {id,code,fullName}, 404
//   GET   /api/v2/documents?direction=Incoming|Outgoing&isLoadedInExternalSystem=true|false
//                           &senderClientCodes=..(repeatable)&page&pageSize   {"data":[{id,fileName,senderClientCode,
//                           senderUserId,direction,state,isLoadedInExternalSystem,createdAt}]}, oldest first
//   GET   /api/v2/documents/{id}                             {id,fileName,...}, 404
//   GET   /api/v2/documents/{id}/edt                         the .edt bytes (Content-Disposition), 404
//   PATCH /api/v2/documents/{id}  {"isLoadedInExternalSystem":true,"documentState":"Delivered"|"Rejected","reason":".."}
//                           204; Rejected also records a decline
//   POST  /api/v2/document-jobs   multipart/form-data, field "file" with its file name   {id,documentId,status,error}
//   GET   /api/v2/document-jobs/{id}   status Pending on creation and on the first GET; before the second answer the
//                           .edt is checked: Completed with documentId when it is a zip holding an .edp (a zip)
//                           holding EDINF.XML, else Error with the fault in "error"
//   POST  /api/v2/print-form-jobs  {"documentId":"<guid>"}   {id,status:"InProgress",error}, 422 unknown document
//   GET   /api/v2/print-form-jobs/{id}   InProgress, then (second GET) Completed, or Error when the .edt is no zip
//   GET   /api/v2/documents/{id}/print-form                  the print form (text/plain, Content-Disposition), 404 none
//   GET   /api/v2/declines?from=<ISO time>&lastId=<guid>&include=None|Refusals&pageSize=100
//                           [{id,createdAt,documentId,reason,document:{fileName}}] after (from, lastId), oldest first,
//                           declines of documents the caller sent; "document" only with include=Refusals
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace PhotonServer
{
    public static class Program
    {
        private class Token
        {
            public string Access, Refresh, UserId;
            public DateTime ExpiresAt;
        }

        private class Reply
        {
            public int Status = 200;
            public byte[] Body;
            public string ContentType = "application/json; charset=utf-8";
            public string FileName;
        }

        private class ApiException : Exception
        {
            public readonly int Status;
            public ApiException(int status, string message) : base(message) { Status = status; }
        }

        private static Store _store;
        private static int _tokenLifetime = 3600;
        private static readonly Dictionary<string, Token> Tokens = new Dictionary<string, Token>();
        private static readonly HashSet<string> Executions = new HashSet<string>();

        public static int Main(string[] args)
        {
            if (args.Length < 2 || !int.TryParse(args[0], out var port) || (args.Length > 2 && !int.TryParse(args[2], out _tokenLifetime)))
            {
                Console.Error.WriteLine("Usage: mono PhotonServer.exe <port> <dataFolder> [tokenLifetimeSeconds]");
                return 2;
            }

            _store = new Store(args[1]);
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Console.WriteLine($"PhotonServer listening on http://127.0.0.1:{port}/");
            while (true)
            {
                var context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private static void Handle(HttpListenerContext context)
        {
            Reply reply;
            try
            {
                reply = Route(context.Request);
            }
            catch (ApiException ex)
            {
                reply = Json(new { message = ex.Message }, ex.Status);
            }
            catch (Exception ex)
            {
                reply = Json(new { message = ex.Message }, 500);
            }

            var response = context.Response;
            Console.WriteLine($"{context.Request.HttpMethod} {context.Request.Url.PathAndQuery} -> {reply.Status}");
            try
            {
                response.StatusCode = reply.Status;
                if (reply.Status == 401) response.AddHeader("WWW-Authenticate", "Bearer");
                if (reply.FileName != null)
                    response.AddHeader("Content-Disposition", $"attachment; filename=\"{Regex.Replace(reply.FileName, "[^ -~]|\"", "_")}\"; filename*=UTF-8''{Uri.EscapeDataString(reply.FileName)}");
                if (reply.Body != null)
                {
                    response.ContentType = reply.ContentType;
                    response.ContentLength64 = reply.Body.Length;
                    response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                }
                response.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine($"  reply failed: {ex.Message}");
            }
        }

        private static Reply Json(object value, int status = 200)
            => new Reply { Status = status, Body = Encoding.UTF8.GetBytes(Store.ToJson(value)) };

        private static Reply Route(HttpListenerRequest request)
        {
            var path = request.Url.AbsolutePath.TrimEnd('/');
            var method = request.HttpMethod;
            if (path == "/connect/token" && method == "POST")
                return TokenEndpoint(ReadForm(request), false);
            if (path == "/sso/oauth2/access_token" && method == "POST")
            {
                if (request.QueryString["realm"] != "customer") return Json(new { error = "invalid_request" }, 400);
                return TokenEndpoint(ReadForm(request), true);
            }
            if (path == "/sso/oauth2/tokeninfo")
            {
                var token = FindToken(request.QueryString["access_token"]);
                var user = token == null ? null : _store.Users().FirstOrDefault(u => u.Id == token.UserId);
                return user == null
                    ? Json(new { error = "invalid_token" }, 401)
                    : Json(new { user_name = user.AltCode, expires_in = (int)(token.ExpiresAt - DateTime.UtcNow).TotalSeconds });
            }
            if (path.StartsWith("/api/", StringComparison.Ordinal))
            {
                var token = FindToken(request.Headers["Authorization"]?.StartsWith("Bearer ") == true ? request.Headers["Authorization"].Substring(7).Trim() : null);
                lock (_store.Lock)
                {
                    var user = token == null ? null : _store.Users().FirstOrDefault(u => u.Id == token.UserId);
                    if (user == null) return Json(new { message = "Требуется действующий токен доступа" }, 401);
                    if (path.StartsWith("/api/v2/", StringComparison.Ordinal))
                        return Api(request, method, path.Substring(8).Split('/'), user);
                }
            }
            throw new ApiException(404, $"Нет ресурса {method} {path}");
        }

        #region sign-in

        private static Dictionary<string, string> ReadForm(HttpListenerRequest request)
        {
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            return body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(pair => pair.Split(new[] { '=' }, 2))
                .GroupBy(pair => Decode(pair[0]))
                .ToDictionary(g => g.Key, g => Decode(g.First().Length > 1 ? g.First()[1] : ""));
        }

        private static string Decode(string value) => Uri.UnescapeDataString(value.Replace('+', ' '));

        private static Token FindToken(string access)
        {
            lock (Tokens)
                return access != null && Tokens.TryGetValue(access, out var token) && token.ExpiresAt > DateTime.UtcNow ? token : null;
        }

        private static string NewSecret()
        {
            var bytes = new byte[24];
            using (var random = RandomNumberGenerator.Create())
                random.GetBytes(bytes);
            return Convert.ToBase64String(bytes).Replace('+', '-').Replace('/', '_');
        }

        private static Reply TokenEndpoint(Dictionary<string, string> form, bool roox)
        {
            form.TryGetValue("grant_type", out var grantType);
            form.TryGetValue("username", out var login);
            UserRecord user;
            if (grantType == "refresh_token")
            {
                form.TryGetValue("refresh_token", out var refresh);
                Token old;
                lock (Tokens)
                {
                    old = refresh == null ? null : Tokens.Values.FirstOrDefault(t => t.Refresh == refresh);
                    if (old != null) Tokens.Remove(old.Access);
                }
                user = old == null ? null : _store.Users().FirstOrDefault(u => u.Id == old.UserId);
                if (user == null) return Json(new { error = "invalid_grant", error_description = "Неизвестный refresh_token" }, 400);
            }
            else if (roox && login == null)
            {
                var execution = NewSecret();
                lock (Executions) Executions.Add(execution);
                return Json(new { execution });
            }
            else if (roox || grantType == "password")
            {
                if (roox)
                {
                    form.TryGetValue("execution", out var execution);
                    lock (Executions)
                        if (execution == null || !Executions.Remove(execution))
                            return Json(new { error = "invalid_request" }, 400);
                }
                form.TryGetValue("password", out var password);
                user = _store.Users().FirstOrDefault(u => string.Equals(u.Login, login, StringComparison.OrdinalIgnoreCase));
                var fault = user == null ? "user-not-found" : user.Password != password ? "invalid_credentials" : null;
                if (fault != null)
                    return roox ? Json(new { error = fault }, 400) : Json(new { error = "invalid_grant", error_description = fault }, 400);
            }
            else
            {
                return Json(new { error = "unsupported_grant_type" }, 400);
            }

            var token = new Token { Access = NewSecret(), Refresh = NewSecret(), UserId = user.Id, ExpiresAt = DateTime.UtcNow.AddSeconds(_tokenLifetime) };
            lock (Tokens) Tokens[token.Access] = token;
            return Json(new
            {
                access_token = token.Access, token_type = "Bearer", expires_in = _tokenLifetime,
                refresh_token = token.Refresh, user_name = user.AltCode
            });
        }

        #endregion

        #region API

        private static Reply Api(HttpListenerRequest request, string method, string[] route, UserRecord user)
        {
            var query = request.QueryString;
            var resource = method + " " + route[0] + (route.Length > 1 ? "/{id}" : "") + (route.Length > 2 ? "/" + route[2] : "");
            switch (resource)
            {
                case "GET clients":
                    return Page(_store.Clients().Select(c => new { c.Id, c.Code, c.FullName, c.ShortName }), query);
                case "GET clients/{id}/users":
                    var client = _store.Clients().FirstOrDefault(c => c.Id.ToString() == route[1].ToLowerInvariant())
                        ?? throw new ApiException(404, $"Клиент {route[1]} не найден");
                    return Page(_store.Users().Where(u => client.UserIds?.Contains(u.Id) == true).Select(UserDto), query);
                case "GET users/{id}":
                    return Json(UserDto(_store.Users().FirstOrDefault(u => u.Id == route[1]) ?? throw new ApiException(404, $"Пользователь {route[1]} не найден")));
                case "GET documents":
                    return Page(ListDocuments(query, user), query);
                case "GET documents/{id}":
                    return Json(DocumentDto(FindDocument(route[1]), user));
                case "GET documents/{id}/edt":
                    var document = FindDocument(route[1]);
                    return new Reply { Body = File.ReadAllBytes(_store.Full(document.Path)), ContentType = "application/octet-stream", FileName = document.FileName };
                case "PATCH documents/{id}":
                    UpdateDocument(FindDocument(route[1]).Id, JObject.Parse(ReadText(request)));
                    return new Reply { Status = 204 };
                case "GET documents/{id}/print-form":
                    var printed = FindDocument(route[1]);
                    var form = _store.Full($"printforms/{printed.Id}.txt");
                    if (!File.Exists(form)) throw new ApiException(404, $"Печатной формы документа {route[1]} нет");
                    return new Reply { Body = File.ReadAllBytes(form), ContentType = "text/plain; charset=utf-8", FileName = Path.GetFileNameWithoutExtension(printed.FileName) + ".txt" };
                case "POST document-jobs":
                    return CreateDocumentJob(request, user);
                case "GET document-jobs/{id}":
                    return PollJob("document-jobs.json", route[1], _store.RunDocumentJob);
                case "POST print-form-jobs":
                    return CreatePrintFormJob(JObject.Parse(ReadText(request)), user);
                case "GET print-form-jobs/{id}":
                    return PollJob("print-form-jobs.json", route[1], _store.RunPrintFormJob);
                case "GET declines":
                    return Json(ListDeclines(query, user));
            }
            throw new ApiException(404, $"Нет ресурса {method} /api/v2/{string.Join("/", route)}");
        }

        private static string ReadText(HttpListenerRequest request)
        {
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                return reader.ReadToEnd();
        }

        private static int Int(System.Collections.Specialized.NameValueCollection query, string name, int fallback)
        {
            var text = query[name];
            if (text == null) return fallback;
            if (!int.TryParse(text, out var value) || value < 1) throw new ApiException(400, $"Неверное значение {name}: {text}");
            return value;
        }

        private static Reply Page<T>(IEnumerable<T> items, System.Collections.Specialized.NameValueCollection query)
        {
            var page = Int(query, "page", 1);
            var pageSize = Int(query, "pageSize", 50);
            var skip = (int)Math.Min(int.MaxValue, (long)(page - 1) * pageSize);
            return Json(new { data = items.Skip(skip).Take(pageSize).ToArray() });
        }

        private static object UserDto(UserRecord user) => new { user.Id, Code = user.AltCode, user.FullName };

        private static object DocumentDto(DocumentRecord d, UserRecord user) => new
        {
            d.Id, d.FileName, d.SenderClientCode, d.SenderUserId, Direction = _store.IsSentBy(d, user) ? DocumentDirection.Outgoing : DocumentDirection.Incoming,
            d.State, d.IsLoadedInExternalSystem, d.CreatedAt
        };

        private static DocumentRecord FindDocument(string id)
            => _store.Documents().FirstOrDefault(d => Guid.TryParse(id, out var guid) && d.Id == guid)
               ?? throw new ApiException(404, $"Документ {id} не найден");

        private static IEnumerable<object> ListDocuments(System.Collections.Specialized.NameValueCollection query, UserRecord user)
        {
            IEnumerable<DocumentRecord> documents = _store.Documents().OrderBy(d => d.CreatedAt);
            var loaded = query["isLoadedInExternalSystem"];
            if (loaded != null)
            {
                if (!bool.TryParse(loaded, out var isLoaded)) throw new ApiException(400, $"Неверное значение isLoadedInExternalSystem: {loaded}");
                documents = documents.Where(d => d.IsLoadedInExternalSystem == isLoaded);
            }
            var codes = query.GetValues("senderClientCodes");
            if (codes != null)
                documents = documents.Where(d => codes.Contains(d.SenderClientCode, StringComparer.OrdinalIgnoreCase));
            var direction = query["direction"];
            if (direction != null)
            {
                if (!Enum.TryParse(direction, true, out DocumentDirection wanted) || !Enum.IsDefined(typeof(DocumentDirection), wanted))
                    throw new ApiException(400, $"Неверное значение direction: {direction}");
                documents = documents.Where(d => _store.IsSentBy(d, user) == (wanted == DocumentDirection.Outgoing));
            }
            return documents.Select(d => DocumentDto(d, user)).ToList();
        }

        /// <summary>A JSON field whatever the case of its name (the client library writes PascalCase).</summary>
        private static JToken Field(JObject body, string name) => body.GetValue(name, StringComparison.OrdinalIgnoreCase);

        private static void UpdateDocument(Guid id, JObject body)
        {
            var documents = _store.Documents();
            var document = documents.First(d => d.Id == id);
            if (Field(body, "isLoadedInExternalSystem")?.Type == JTokenType.Boolean)
                document.IsLoadedInExternalSystem = (bool)Field(body, "isLoadedInExternalSystem");
            var state = Field(body, "documentState");
            if (state != null && state.Type != JTokenType.Null)
            {
                if (!Enum.TryParse((string)state, true, out DocumentState newState) || !Enum.IsDefined(typeof(DocumentState), newState))
                    throw new ApiException(400, $"Неизвестное состояние документа: {state}");
                document.State = newState;
                document.Reason = (string)Field(body, "reason");
                if (newState == DocumentState.Rejected)
                {
                    var declines = _store.Load<DeclineRecord>("declines.json");
                    declines.Add(new DeclineRecord { Id = Guid.NewGuid(), DocumentId = id, Reason = document.Reason, CreatedAt = DateTime.UtcNow });
                    _store.Save("declines.json", declines);
                }
            }
            _store.Save("documents.json", documents);
        }

        private static object JobDto(JobRecord job) => new { job.Id, job.DocumentId, job.Status, job.Error };

        private static Reply CreateDocumentJob(HttpListenerRequest request, UserRecord user)
        {
            var (fileName, content) = ReadMultipartFile(request);
            var jobs = _store.Load<JobRecord>("document-jobs.json");
            var job = new JobRecord { Id = jobs.Select(j => j.Id).DefaultIfEmpty().Max() + 1, UserId = user.Id, FileName = fileName, Status = JobStatus.Pending };
            File.WriteAllBytes(_store.Full($"uploads/{job.Id}.edt"), content);
            jobs.Add(job);
            _store.Save("document-jobs.json", jobs);
            return Json(JobDto(job));
        }

        private static Reply CreatePrintFormJob(JObject body, UserRecord user)
        {
            var id = (string)Field(body, "documentId");
            if (!Guid.TryParse(id, out var documentId) || _store.Documents().All(d => d.Id != documentId))
                throw new ApiException(422, $"Документ {id} не найден");
            var jobs = _store.Load<JobRecord>("print-form-jobs.json");
            var job = new JobRecord { Id = jobs.Select(j => j.Id).DefaultIfEmpty().Max() + 1, UserId = user.Id, DocumentId = documentId, Status = JobStatus.InProgress };
            jobs.Add(job);
            _store.Save("print-form-jobs.json", jobs);
            return Json(JobDto(job));
        }

        private static Reply PollJob(string file, string id, Action<JobRecord> run)
        {
            var jobs = _store.Load<JobRecord>(file);
            var job = jobs.FirstOrDefault(j => j.Id.ToString() == id) ?? throw new ApiException(404, $"Задание {id} не найдено");
            if (job.Status == JobStatus.Pending || job.Status == JobStatus.InProgress)
            {
                if (job.Polls++ > 0) run(job);
                _store.Save(file, jobs);
            }
            return Json(JobDto(job));
        }

        private static object[] ListDeclines(System.Collections.Specialized.NameValueCollection query, UserRecord user)
        {
            var from = DateTime.MinValue;
            if (query["from"] != null && !DateTime.TryParse(query["from"], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out from))
                throw new ApiException(400, $"Неверное значение from: {query["from"]}");
            Guid? lastId = null;
            if (query["lastId"] != null)
                lastId = Guid.TryParse(query["lastId"], out var last) ? last : throw new ApiException(400, $"Неверное значение lastId: {query["lastId"]}");
            if (!Enum.TryParse(query["include"] ?? "None", true, out DeclineInclude include))
                throw new ApiException(400, $"Неверное значение include: {query["include"]}");
            var pageSize = Int(query, "pageSize", 100);

            var documents = _store.Documents().ToDictionary(d => d.Id);
            return _store.Load<DeclineRecord>("declines.json")
                .Where(d => d.CreatedAt > from || d.CreatedAt == from && lastId.HasValue && string.CompareOrdinal(d.Id.ToString(), lastId.ToString()) > 0)
                .Where(d => !documents.ContainsKey(d.DocumentId) || _store.IsSentBy(documents[d.DocumentId], user))
                .OrderBy(d => d.CreatedAt).ThenBy(d => d.Id.ToString(), StringComparer.Ordinal)
                .Take(pageSize)
                .Select(d => (object)new
                {
                    d.Id, d.CreatedAt, d.DocumentId, d.Reason,
                    Document = include.HasFlag(DeclineInclude.Refusals) && documents.ContainsKey(d.DocumentId) ? new { documents[d.DocumentId].FileName } : null
                })
                .ToArray();
        }

        /// <summary>The part named "file" of a multipart/form-data body: its file name and bytes.</summary>
        private static (string, byte[]) ReadMultipartFile(HttpListenerRequest request)
        {
            var boundary = Regex.Match(request.ContentType ?? "", "boundary=\"?([^\";]+)\"?").Groups[1].Value;
            if (boundary.Length == 0) throw new ApiException(400, "Ожидается multipart/form-data");
            byte[] body;
            using (var memory = new MemoryStream())
            {
                request.InputStream.CopyTo(memory);
                body = memory.ToArray();
            }

            var delimiter = Encoding.ASCII.GetBytes("--" + boundary);
            var start = IndexOf(body, delimiter, 0);
            while (start >= 0)
            {
                var next = IndexOf(body, delimiter, start + delimiter.Length);
                if (next < 0) break;
                var headersEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
                if (headersEnd > 0 && headersEnd < next)
                {
                    var headers = Encoding.UTF8.GetString(body, start, headersEnd - start);
                    if (Regex.IsMatch(headers, "(^|[;\\s])name=\"?file\"?(;|\\s|$)", RegexOptions.IgnoreCase))
                    {
                        var star = Regex.Match(headers, "filename\\*=UTF-8''([^;\\r\\n]+)", RegexOptions.IgnoreCase);
                        var fileName = star.Success
                            ? Uri.UnescapeDataString(star.Groups[1].Value.Trim())
                            : Regex.Match(headers, "filename=\"?([^\";\\r\\n]+)\"?").Groups[1].Value;
                        var contentStart = headersEnd + 4;
                        var content = new byte[next - 2 - contentStart]; // the part ends with CRLF before the delimiter
                        Array.Copy(body, contentStart, content, 0, content.Length);
                        if (fileName.Length == 0) throw new ApiException(400, "Нет имени файла");
                        return (Path.GetFileName(fileName), content);
                    }
                }
                start = next;
            }
            throw new ApiException(400, "Нет части \"file\"");
        }

        private static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (var i = from; i <= data.Length - pattern.Length; i++)
            {
                var j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j]) j++;
                if (j == pattern.Length) return i;
            }
            return -1;
        }

        #endregion
    }
}
