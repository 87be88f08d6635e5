/*
 * These checks tell whether a client's configured exchange directories exist and whether files can
 * be created, written and deleted in them. Each check stops at the first directory that fails. It
 * passes that exception to an optional callback and returns false instead of throwing. Which
 * directories are tested depends on flags and the organization code. A separate method classifies
 * a directory name as one of the two verify directories. Otherwise it falls back to the client's
 * Bank of Russia or SED2 type.
 */
using CryptoPortal.Logic.Enums;
using CryptoPortal.Logic.Models.Sed2;
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace CryptoPortal.Logic.Extensions.Sed2
{
    /// <summary>
    /// Функциональность по ISed2ClientWorkInfo
    /// </summary>
    public static class Sed2ClientWorkInfoExtensions
    {
        /// <summary>
        /// Получить список имен пользователей
        /// </summary>
        /// <param name="clientInteractionEntity">ISed2ClientWorkInfo</param>
        /// <returns>Список имен пользователей / Организация</returns>
        public static string GetRecipientsNames(this ISed2ClientWorkInfo clientInteractionEntity)
        {
            return clientInteractionEntity.UserNameForLog;
        }
        /// <summary>
        /// Проверяет можно ли работать с исходящими директориями
        /// </summary>
        /// <param name="clientInteractionEntity"></param>
        /// <param name="failedCheckProcessor">Дейсвтие по обработке ошибок проверки</param>
        public static bool CanWorkWithOutcomeFolders(this ISed2ClientWorkInfo clientInteractionEntity, Action<Exception> failedCheckProcessor)
        {
            try
            {
                // These three outgoing directories are tested unconditionally, in this order, and
                // the first failure ends the check.
                TestFileIOAccess(clientInteractionEntity.DirSend);
                TestFileIOAccess(clientInteractionEntity.DirSent);
                TestFileIOAccess(clientInteractionEntity.DirSentSign);

                // The verify directories are tested only when the organization code shares a
                // company prefix with one of the SpecDepSettings codes. Even then, each is tested
                // only when it is configured.
                var isMyLkAvailable = clientInteractionEntity.OrganizationInfo.Code.CheckAccessUserToReportToLkPhoton();
                if (isMyLkAvailable)
                {
                    if (!string.IsNullOrEmpty(clientInteractionEntity.DirSendToEverydayVerify))
                        TestFileIOAccess(clientInteractionEntity.DirSendToEverydayVerify);

                    if (!string.IsNullOrEmpty(clientInteractionEntity.DirSendForVerify))
                        TestFileIOAccess(clientInteractionEntity.DirSendForVerify);
                }

                return true;
            }
            catch (Exception ex)
            {
                // The callback may be null; the failure is still reported through the false
                // result.
                failedCheckProcessor?.Invoke(ex);
                return false;
            }
        }

        /// <summary>
        /// Проверяет можно ли работать с внешними директориями
        /// </summary>
        /// <param name="clientInteractionEntity"></param>
        /// <param name="errorAction">Действие, с полученными ошибками</param>
        /// <returns>Можно или нельзя работать с внешними директориями</returns>
        public static bool CanWorkWthIncomeFolders(this ISed2ClientWorkInfo clientInteractionEntity, Action<Exception> errorAction)
        {
            try
            {
                // The receive, signature and error directories are always tested. The print and
                // EDP directories are tested only when their flags are on.
                TestFileIOAccess(clientInteractionEntity.DirReceive);
                TestFileIOAccess(clientInteractionEntity.DirReceiveSign);
                TestFileIOAccess(clientInteractionEntity.DirReceiveErr);

                if (clientInteractionEntity.IsGetReceivePrint)
                {
                    TestFileIOAccess(clientInteractionEntity.DirReceivePrint);
                }
                if (clientInteractionEntity.ShouldSaveIncomeEdpWithM4d)
                {
                    TestFileIOAccess(clientInteractionEntity.DirReceiveEdp);
                }
                return true;
            }

            catch (Exception ex)
            {
                errorAction?.Invoke(ex);
                return false;
            }
        }

        /// <summary>
        /// Проверяет, что есть доступ до директории на запись и удаление
        /// </summary>
        /// <param name="dirName">Проверяемая директория</param>
        private static void TestFileIOAccess(string dirName)
        {
            // A null or empty name skips this existence check. The test below then fails for null
            // in Path.Combine and is reported as no access.
            if (!string.IsNullOrEmpty(dirName) && !new DirectoryInfo(dirName).Exists)
                throw new Exception($"Не найдена директория {dirName}.");
            // The probe runs in a new GUID-named subdirectory, so it cannot collide with or
            // overwrite an existing file.
            try
            {
                const string testingAccessFileName = "testingAccess.txt";
                var newNameDir = Path.Combine(dirName, Guid.NewGuid().ToString());
                var newDir = new DirectoryInfo(newNameDir);
                newDir.Create();
                var f = Path.Combine(newNameDir, testingAccessFileName);
                // A small fixed byte payload is enough to prove write access. The file and folder
                // are then deleted to prove delete access.
                File.WriteAllBytes(f, new byte[] { 23, 43, 12, 12, 32, 32, 53, 43 });
                File.Delete(f);
                newDir.Delete();
            }
            catch (Exception)
            {
                // Any error in the probe becomes this generic message. The "not found" exception
                // above sits outside the try, so it keeps its own text.
                throw new Exception($"Нет доступа к директории {dirName}.");
            }
        }

        /// <summary>
        /// Only the configured name is trimmed before the case-insensitive compare, and a null
        /// configured name never matches.
        /// </summary>
        private static bool CompareDirectoryNames(string directoryName, string comparable) => 
            directoryName != null && string.Equals(directoryName.Trim(), comparable, StringComparison.InvariantCultureIgnoreCase);

        /// <summary>
        /// Расчитывает какое взаимодействие с внешним ресурсом использует полученная структура
        /// </summary>
        /// <param name="clientInteraction"></param>
        /// <param name="directoryName"></param>
        /// <returns>Тип взаимодействия</returns>
        public static ClientInteractionType CalculateClientInteractionType(this ISed2ClientWorkInfo clientInteraction, string directoryName)
        {
            // A null client gives Unknown rather than throwing.
            if (clientInteraction == null) return ClientInteractionType.Unknown;

            var isDailyVerify = clientInteraction.DirSendForVerify;
            var isSprVerify = clientInteraction.DirSendToEverydayVerify;
            

            // DirSendForVerify is checked first, so if both verify directories equal the given
            // name, ReadyToRevise wins.
            if (CompareDirectoryNames(isDailyVerify, directoryName))
                return ClientInteractionType.ReadyToRevise;
            
            if (CompareDirectoryNames(isSprVerify, directoryName))
                return ClientInteractionType.ReadyToDailyRevise;

            // A name matching neither verify directory is classified by the IsBankOfRussia flag
            // alone.
            var type = clientInteraction.IsBankOfRussia? 
                ClientInteractionType.BankOfRussia : ClientInteractionType.SED2;
            return type;
        }
    }
}
