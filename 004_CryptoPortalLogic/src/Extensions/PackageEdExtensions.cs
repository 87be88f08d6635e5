/*
 * Adjusts an electronic-document package in place before sending. The two revise variants set the
 * same document type and differ only in type_compare, "1" for revise and "0" for daily revise.
 * Both replace any existing add_properties object.
 */
using CryptoPortal.Logic.Models.PackageEd.MetaFile;

namespace CryptoPortal.Logic.Extensions;

public static class PackageEdExtensions
{
    public static void PrepareToRevise(this PACKAGE_ED package)
    {
        package.properties_ed.document_type.id = "CP02";
        package.properties_ed.document_type.name = "Отчетность (сверка)";
        package.properties_ed.add_properties = new PACKAGE_EDProperties_edAdd_properties {type_compare = "1"};
    }

    public static void PrepareToDailyRevise(this PACKAGE_ED package)
    {
        package.properties_ed.document_type.id = "CP02";
        package.properties_ed.document_type.name = "Отчетность (сверка)";
        package.properties_ed.add_properties = new PACKAGE_EDProperties_edAdd_properties {type_compare = "0"};
    }

    /// <summary>
    /// Only the first recipient is changed, so at least one must exist. Its user code is copied to
    /// the party code before being cleared, and this order keeps the value.
    /// </summary>
    public static void PrepareToRussiaBank(this PACKAGE_ED package)
    {
        package.properties_ed.document_type.id = "B001";
        package.parties_info.recipients[0].party_edo.party_code = package.parties_info.recipients[0].user_edo.user_code;
        package.parties_info.recipients[0].user_edo.user_code = string.Empty;
    }
}
