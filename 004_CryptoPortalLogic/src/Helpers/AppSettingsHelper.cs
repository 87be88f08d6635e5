/*
 * Reads typed values from the application's appSettings and writes back the position of the last
 * received decline. Each public getter passes a key to GetTypedAppSetting, which reads the raw
 * string through GetStringAppSetting and converts it. A missing key or an unconvertible value
 * therefore surfaces as an Exception naming the key. UpdateDeclineInfo is the only writer, and the
 * two decline getters read what it stores.
 */
using System;
using System.Configuration;
using CryptoPortal.Logic.Enums;
using Photon.Api.Shared.v2._0.Dtos.Declines;

namespace CryptoPortal.Logic.Helpers;

public static class AppSettingsHelper
{
    public static SpecDepType GetSpecDepType()
    {
        // The integer must be a defined SpecDepType member. A number with no matching member
        // throws rather than producing an undefined enum value.
        var sedVal = GetIntAppSetting("Sed");
        return Enum.IsDefined(typeof(SpecDepType), sedVal)
            ? (SpecDepType) sedVal
            : throw new Exception($"Неверное значение параметра 'Sed' в файле конфигурации");
    }

    /// <summary>
    ///     Размер страницы непрочитанных документов в пачке (интервал забора документов)
    /// </summary>
    public static int GetUnreadDocumentsPageSize()
    {
        return GetIntAppSetting("GetUnreadDocumentsPageSize");
    }

    /// <summary>
    ///     Интервал между опросом последовательных заданий
    /// </summary>
    public static int GetPrintFormJobDelaySeconds()
    {
        return GetIntAppSetting("GettingPrintFormJobDelaySeconds");
    }

    /// <summary>
    ///     Интервал между опросом получения документов и их обработки
    /// </summary>
    public static int GetDocumentJobDelaySeconds()
    {
        return GetIntAppSetting("GettingDocumentJobDelaySeconds");
    }

    /// <summary>
    ///     Максимальный размер загружаемых документов в Мб
    /// </summary>
    public static int GetMaxDocumentFileSizeMb()
    {
        return GetIntAppSetting("MaxDocumentFileSizeMb");
    }

    public static DateTime GetLastReceivedDeclineDateTime()
    {
        return GetDateTimeAppSetting("LastReceivedDeclineDateTime");
    }

    public static Guid GetLastReceivedDeclineId()
    {
        return GetGuidAppSetting("LastReceivedDeclineId");
    }
        
    public static int GetDeclinesRequestsIntervalMinutes()
    {
        return GetIntAppSetting("DeclinesRequestsIntervalMinutes");
    }
        
    public static int GetMaxInProgressSequentialJobsResponsesCount()
    {
        return GetIntAppSetting("MaxInProgressSequentialJobsResponsesCount");
    }
        
    public static int GetUnreadDocumentsPagesPerBatch()
    {
        return GetIntAppSetting("UnreadDocumentsPagesPerBatch");
    }

    /// <summary>
    ///     Разрешена ли работа с предварительными документами
    /// </summary>
    public static bool GetPreliminaryDocumentsEnabled()
    {
        // bool.Parse accepts only true or false, ignoring case. Anything else is wrapped by
        // GetTypedAppSetting.
        return GetTypedAppSetting(key: "PreliminaryDocumentsEnabled", convertFunc: bool.Parse);
    }

    public static void UpdateDeclineInfo(DeclineDto decline)
    {
        // Opens the executable's own config file. Both keys must already exist there, because the
        // indexer would return null for a missing key and the Value assignment would throw.
        var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
        // The round-trip "o" format matches the RoundtripKind parsing in GetDateTimeAppSetting, so
        // the stored value keeps its DateTimeKind.
        config.AppSettings.Settings["LastReceivedDeclineDateTime"].Value = decline.CreatedAt.ToString("o");
        config.AppSettings.Settings["LastReceivedDeclineId"].Value = decline.Id.ToString();
        config.Save(ConfigurationSaveMode.Modified);
        // Without the refresh, ConfigurationManager.AppSettings would keep returning the cached
        // values read before the save.
        ConfigurationManager.RefreshSection("appSettings");
    }

    private static DateTime GetDateTimeAppSetting(string key)
    {
        return GetTypedAppSetting(key: key, convertFunc: value => DateTime.Parse(value, null, System.Globalization.DateTimeStyles.RoundtripKind));
    }

    private static Guid GetGuidAppSetting(string key)
    {
        return GetTypedAppSetting(key: key, convertFunc: value => new Guid(value));
    }

    private static int GetIntAppSetting(string key)
    {
        return GetTypedAppSetting(key: key, convertFunc: int.Parse);
    }

    private static T GetTypedAppSetting<T>(string key, Func<string, T> convertFunc)
    {
        var value = GetStringAppSetting(key);

        try
        {
            // Conversion errors are rethrown with the raw value, the key and the target type,
            // keeping the original as the inner exception.
            return convertFunc(value);
        }
        catch (Exception ex)
        {
            throw new Exception($"Cannot convert App setting value '{value}' with key '{key}' to type '{typeof(T)}'", ex);
        }
    }

    private static string GetStringAppSetting(string key)
    {
        string value;

        try
        {
            value = ConfigurationManager.AppSettings[key];
        }
        catch (Exception ex)
        {
            throw new Exception($"Error reading App setting with key '{key}'", ex);
        }

        // A missing key gives null and is reported separately from a read failure, so converters
        // never receive null.
        if (value == null)
        {
            throw new Exception($"App setting with key '{key}' not found.");
        }

        return value;
    }
}
