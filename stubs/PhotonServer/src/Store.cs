// Stand-in for the document-exchange server ("Photon"): its data, kept in plain JSON files and folders of the data
// folder (layout at the top of Program.cs), and the work it does on them. Every call runs under one lock.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace PhotonServer
{
    public class UserRecord
    {
        public string Id { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        public string AltCode { get; set; }
        public string FullName { get; set; }
    }

    public class ClientRecord
    {
        public Guid Id { get; set; }
        public string Code { get; set; }
        public string FullName { get; set; }
        public string ShortName { get; set; }
        public string[] UserIds { get; set; }
    }

    public enum DocumentState { New, Delivered, Rejected }
    public enum DocumentDirection { Incoming, Outgoing }
    [Flags] public enum DeclineInclude { None = 0, Refusals = 1 }
    public enum JobStatus { Pending, InProgress, Completed, Error }

    public class DocumentRecord
    {
        public Guid Id { get; set; }
        public string FileName { get; set; }
        public string SenderClientCode { get; set; }
        public string SenderUserId { get; set; }
        public DocumentState State { get; set; }
        public bool IsLoadedInExternalSystem { get; set; }
        public string Reason { get; set; }
        public DateTime CreatedAt { get; set; }
        /// <summary>The .edt file, relative to the data folder.</summary>
        public string Path { get; set; }
    }

    public class JobRecord
    {
        public long Id { get; set; }
        public string UserId { get; set; }
        public string FileName { get; set; }
        public Guid? DocumentId { get; set; }
        public JobStatus Status { get; set; }
        public string Error { get; set; }
        /// <summary>Answers given while unfinished; the job is worked through before its second answer.</summary>
        public int Polls { get; set; }
    }

    public class DeclineRecord
    {
        public Guid Id { get; set; }
        public Guid DocumentId { get; set; }
        public string Reason { get; set; }
        public DateTime CreatedAt { get; set; }
    }

    public class Store
    {
        private static readonly JsonSerializerSettings Json = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            Converters = { new StringEnumConverter() },
            DateTimeZoneHandling = DateTimeZoneHandling.Utc,
            Formatting = Formatting.Indented
        };

        private readonly string _root;
        public readonly object Lock = new object();

        public Store(string root)
        {
            _root = System.IO.Path.GetFullPath(root);
            foreach (var dir in new[] { "incoming", "uploads", "received", "printforms" })
                Directory.CreateDirectory(Full(dir));
            foreach (var file in new[] { "users.json", "clients.json" })
                if (!File.Exists(Full(file))) File.WriteAllText(Full(file), "[]");
        }

        public static string ToJson(object value) => JsonConvert.SerializeObject(value, Json);

        public string Full(string relative) => System.IO.Path.Combine(_root, relative);

        public List<T> Load<T>(string file)
            => File.Exists(Full(file)) ? JsonConvert.DeserializeObject<List<T>>(File.ReadAllText(Full(file)), Json) ?? new List<T>() : new List<T>();

        public void Save<T>(string file, List<T> items) => File.WriteAllText(Full(file), ToJson(items));

        public List<UserRecord> Users() => Load<UserRecord>("users.json");
        public List<ClientRecord> Clients() => Load<ClientRecord>("clients.json");

        public string[] ClientCodesOf(UserRecord user)
            => Clients().Where(c => c.UserIds?.Contains(user.Id) == true).Select(c => c.Code).ToArray();

        /// <summary>Sent by the user or by a client the user belongs to.</summary>
        public bool IsSentBy(DocumentRecord document, UserRecord user)
            => document.SenderUserId == user.Id || ClientCodesOf(user).Contains(document.SenderClientCode);

        /// <summary>Registers the .edt files dropped into incoming/&lt;sender client code&gt;/&lt;sender user id&gt;/.</summary>
        public List<DocumentRecord> Documents()
        {
            var documents = Load<DocumentRecord>("documents.json");
            var known = new HashSet<string>(documents.Select(d => d.Path), StringComparer.OrdinalIgnoreCase);
            var added = false;
            foreach (var file in Directory.GetFiles(Full("incoming"), "*.edt", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                var relative = file.Substring(_root.Length + 1).Replace('\\', '/');
                var parts = relative.Split('/');
                if (parts.Length != 4 || known.Contains(relative)) continue;
                documents.Add(new DocumentRecord
                {
                    Id = Guid.NewGuid(), FileName = parts[3], SenderClientCode = parts[1], SenderUserId = parts[2],
                    CreatedAt = DateTime.UtcNow, Path = relative
                });
                added = true;
            }
            if (added) Save("documents.json", documents);
            return documents;
        }

        /// <summary>Checks an uploaded .edt: a zip holding an .edp (a zip) holding EDINF.XML. Returns the fault or null.</summary>
        public static string CheckEdt(byte[] edt)
        {
            var entries = Entries(edt);
            if (entries == null) return "Файл не является zip-архивом .edt";
            var edp = entries.Cast<KeyValuePair<string, byte[]>?>().FirstOrDefault(e => e.Value.Key.EndsWith(".edp", StringComparison.OrdinalIgnoreCase));
            if (edp == null) return "В архиве .edt нет пакета .edp";
            var inner = Entries(edp.Value.Value);
            if (inner == null) return $"Пакет {edp.Value.Key} не является zip-архивом";
            return inner.Any(e => e.Key.Equals("EDINF.XML", StringComparison.OrdinalIgnoreCase)) ? null : $"В пакете {edp.Value.Key} нет метафайла EDINF.XML";
        }

        /// <summary>The entries of a zip by file name, or null when the bytes are no zip.</summary>
        public static List<KeyValuePair<string, byte[]>> Entries(byte[] zip)
        {
            try
            {
                using (var archive = new ZipArchive(new MemoryStream(zip), ZipArchiveMode.Read))
                    return archive.Entries.Where(e => e.Name.Length > 0).Select(e =>
                    {
                        using (var stream = e.Open())
                        using (var memory = new MemoryStream())
                        {
                            stream.CopyTo(memory);
                            return new KeyValuePair<string, byte[]>(e.Name, memory.ToArray());
                        }
                    }).ToList();
            }
            catch (InvalidDataException)
            {
                return null;
            }
        }

        /// <summary>Works a pending document job through: a valid .edt becomes an outgoing document of the job's user.</summary>
        public void RunDocumentJob(JobRecord job)
        {
            var upload = Full($"uploads/{job.Id}.edt");
            var error = CheckEdt(File.ReadAllBytes(upload));
            if (error != null)
            {
                job.Status = JobStatus.Error;
                job.Error = error;
                return;
            }

            var user = Users().FirstOrDefault(u => u.Id == job.UserId);
            var document = new DocumentRecord
            {
                Id = Guid.NewGuid(), FileName = job.FileName, SenderUserId = job.UserId, CreatedAt = DateTime.UtcNow,
                SenderClientCode = user == null ? null : ClientCodesOf(user).FirstOrDefault()
            };
            document.Path = $"received/{document.Id}.edt";
            File.Copy(upload, Full(document.Path));
            var documents = Documents();
            documents.Add(document);
            Save("documents.json", documents);
            job.DocumentId = document.Id;
            job.Status = JobStatus.Completed;
        }

        /// <summary>Makes the print form (a text page listing the document and its packages) or fails the job.</summary>
        public void RunPrintFormJob(JobRecord job)
        {
            var document = Documents().FirstOrDefault(d => d.Id == job.DocumentId);
            var entries = document == null ? null : Entries(File.ReadAllBytes(Full(document.Path)));
            if (entries == null)
            {
                job.Status = JobStatus.Error;
                job.Error = document == null ? $"Документ {job.DocumentId} не найден" : $"Документ {document.FileName} не является архивом .edt";
                return;
            }

            var text = new StringBuilder()
                .AppendLine("Печатная форма документа")
                .AppendLine($"Файл: {document.FileName}")
                .AppendLine($"Идентификатор: {document.Id}")
                .AppendLine($"Отправитель: {document.SenderClientCode} / {document.SenderUserId}")
                .AppendLine($"Дата: {document.CreatedAt:dd.MM.yyyy HH:mm:ss} UTC")
                .AppendLine($"Статус: {document.State}")
                .AppendLine("Состав:");
            foreach (var entry in entries)
            {
                text.AppendLine($"  {entry.Key} ({entry.Value.Length} байт)");
                foreach (var inner in Entries(entry.Value) ?? new List<KeyValuePair<string, byte[]>>())
                    text.AppendLine($"    {inner.Key} ({inner.Value.Length} байт)");
            }
            File.WriteAllText(Full($"printforms/{document.Id}.txt"), text.ToString(), new UTF8Encoding(false));
            job.Status = JobStatus.Completed;
        }
    }
}
