/*
 * Stores document-sending jobs in a SQLite table and processes them one at a time:
 * FindAndProcessDocumentJob picks the earliest due row, hands it to DocumentJobProcessor and then
 * either moves its next poll time forward or deletes it. Every database step goes through
 * ExecuteAsync, which opens a fresh connection, makes sure the table exists and runs under
 * _dbLock. Poll times are stored as UTC DateTime ticks in an INTEGER column so they compare
 * directly with DateTime.UtcNow.Ticks.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using CryptoPortal.Extensions;
using CryptoPortal.Logic;
using CryptoPortal.Logic.Constants;
using CryptoPortal.Logic.DocumentJobsProcessing;
using CryptoPortal.Logic.Enums;
using CryptoPortal.Logic.Models;

namespace CryptoPortal.Services
{
    /// <summary>
    /// Задания на отправку документов в файле SQLite (Global.DataDirectory): каждое опрашивается, пока Фотон
    /// не ответит окончательным статусом.
    /// </summary>
    public sealed class DocumentJobsService : IDocumentJobsService
    {
        private const string CreateTableSql = "CREATE TABLE IF NOT EXISTS DocumentJobs (Id INTEGER PRIMARY KEY AUTOINCREMENT, " +
            "DocumentJobId INTEGER NOT NULL, SentFileFullName TEXT, SendingFileFullName TEXT, Client TEXT, Users TEXT, " +
            "NextJobStatusRequestDateTime INTEGER NOT NULL)";

        private readonly DocumentJobProcessor _documentJobProcessor;
        /// <summary>
        /// Allows one database operation at a time within this instance; job processing itself runs
        /// outside it.
        /// </summary>
        private readonly SemaphoreSlim _dbLock = new SemaphoreSlim(1, 1);

        public DocumentJobsService(DocumentJobProcessor documentJobProcessor)
        {
            _documentJobProcessor = documentJobProcessor ?? throw new ArgumentNullException(nameof(documentJobProcessor));
        }

        public static string DbFilePath => Path.Combine(Global.DataDirectory, "DocumentJobs.sqlite");

        public async Task AddJobToDbAsync(DocumentJobInfo documentJobInfo)
        {
            await ExecuteAsync(command =>
            {
                AddParameters(command, documentJobInfo);
                command.ExecuteNonQuery("INSERT INTO DocumentJobs (DocumentJobId, SentFileFullName, SendingFileFullName, Client, Users, " +
                    "NextJobStatusRequestDateTime) VALUES (@DocumentJobId, @SentFileFullName, @SendingFileFullName, @Client, @Users, @Next)");
                // last_insert_rowid on the same connection returns the Id just assigned, which is
                // written back so the caller's object can later be rescheduled or deleted by Id.
                documentJobInfo.Id = Convert.ToInt64(command.ExecuteScalar("SELECT last_insert_rowid()"));
                return 0;
            });
        }

        /// <summary>
        /// Берёт одно задание, время опроса которого наступило. Ответ "в работе" или ошибка опроса - задание
        /// откладывается на documentJobDelaySeconds, иначе удаляется.
        /// </summary>
        public async Task<FindAndProcessJobStatus> FindAndProcessDocumentJob(IProcessingJournal processingJournal, int documentJobDelaySeconds)
        {
            var job = await ExecuteAsync(command =>
            {
                // Due means the stored ticks are at or before now; ties on time fall back to the
                // lower Id, so jobs added earlier go first.
                command.Parameters.AddWithValue("@Now", DateTime.UtcNow.Ticks);
                command.CommandText = "SELECT Id, DocumentJobId, SentFileFullName, SendingFileFullName, Client, Users, NextJobStatusRequestDateTime " +
                    "FROM DocumentJobs WHERE NextJobStatusRequestDateTime <= @Now ORDER BY NextJobStatusRequestDateTime, Id LIMIT 1";
                using (var reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                        return null;

                    return new DocumentJobInfo
                    {
                        Id = reader.GetInt64(0),
                        DocumentJobId = reader.GetInt64(1),
                        SentFileFullName = reader.IsDBNull(2) ? null : reader.GetString(2),
                        SendingFileFullName = reader.IsDBNull(3) ? null : reader.GetString(3),
                        Client = reader.IsDBNull(4) ? null : reader.GetString(4),
                        Users = reader.IsDBNull(5) ? null : reader.GetString(5),
                        NextJobStatusRequestDateTime = new DateTime(reader.GetInt64(6), DateTimeKind.Utc)
                    };
                }
            });

            if (job == null)
                return FindAndProcessJobStatus.NoJobs;

            // The row stays in the table while the processor runs, and the database lock is
            // already released, so other database calls are not blocked by network work.
            try
            {
                var result = await _documentJobProcessor.ProcessAsync(processingJournal, job);
                if (result.IsReprocessingRequired)
                {
                    // Example: with a delay of 60 seconds the job becomes due again 60 seconds
                    // from now.
                    await RescheduleAsync(job, documentJobDelaySeconds);
                    return FindAndProcessJobStatus.Rescheduled;
                }
            }
            catch (Exception ex)
            {
                processingJournal.AddJournalRow(LogTypes.Error, DirectionTypes.OUTCOME, null, job.DocumentJobId.ToString(), job.Client, job.Users,
                    Path.GetFileName(job.SentFileFullName), ex.GetFullMessage());
                // A failure is logged with the job's fields and handled like a still-in-progress
                // answer: the job is kept and retried after the delay; if rescheduling itself
                // fails, that exception goes to the caller.
                await RescheduleAsync(job, documentJobDelaySeconds);
                return FindAndProcessJobStatus.Error;
            }

            // Reached only when processing succeeded without asking for reprocessing, so the
            // finished job is removed.
            await ExecuteAsync(command =>
            {
                command.Parameters.AddWithValue("@Id", job.Id);
                return command.ExecuteNonQuery("DELETE FROM DocumentJobs WHERE Id = @Id");
            });
            return FindAndProcessJobStatus.Processed;
        }

        private Task RescheduleAsync(DocumentJobInfo job, int documentJobDelaySeconds)
        {
            job.NextJobStatusRequestDateTime = DateTime.UtcNow.AddSeconds(documentJobDelaySeconds);
            return ExecuteAsync(command =>
            {
                command.Parameters.AddWithValue("@Id", job.Id);
                command.Parameters.AddWithValue("@Next", job.NextJobStatusRequestDateTime.Ticks);
                return command.ExecuteNonQuery("UPDATE DocumentJobs SET NextJobStatusRequestDateTime = @Next WHERE Id = @Id");
            });
        }

        private static void AddParameters(SQLiteCommand command, DocumentJobInfo job)
        {
            command.Parameters.AddWithValue("@DocumentJobId", job.DocumentJobId);
            command.Parameters.AddWithValue("@SentFileFullName", job.SentFileFullName);
            command.Parameters.AddWithValue("@SendingFileFullName", job.SendingFileFullName);
            command.Parameters.AddWithValue("@Client", job.Client);
            command.Parameters.AddWithValue("@Users", job.Users);
            // ToUniversalTime converts Local and Unspecified values to UTC and leaves Utc ones as
            // they are; for example 15:00 local at UTC+3 is stored as 12:00 UTC ticks.
            command.Parameters.AddWithValue("@Next", job.NextJobStatusRequestDateTime.ToUniversalTime().Ticks);
        }

        private async Task<T> ExecuteAsync<T>(Func<SQLiteCommand, T> action)
        {
            await _dbLock.WaitAsync();
            try
            {
                using (var connection = new SQLiteConnection("Data Source=" + DbFilePath))
                {
                    connection.Open();
                    using (var command = connection.CreateCommand())
                    {
                        // Run before every action, so the table exists even in a newly created
                        // database file.
                        command.ExecuteNonQuery(CreateTableSql);
                        return action(command);
                    }
                }
            }
            finally
            {
                _dbLock.Release();
            }
        }
    }
}
