namespace TorveFen.Properties
{
    /// <summary>
    /// Texts of the library (in place of the generated resources class).
    /// </summary>
    internal static class Resources
    {
        internal static string DefaultExceptionMessageForUser => "Произошла ошибка. Обратитесь к администратору.";
    }
}
