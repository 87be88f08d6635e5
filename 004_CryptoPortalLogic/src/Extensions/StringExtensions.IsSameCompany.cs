/*
 * Compares alt codes by their first nine characters to decide whether they belong to the same
 * company. That test also drives the Photon personal-account access check.
 */
using CryptoPortal.Logic.Models;
using System;
using System.Linq;

namespace CryptoPortal.Logic.Extensions
{
    public static partial class StringExtensions
    {
        public static bool IsSameCompany(this string altCode1, string altCode2)
        {
            if (string.IsNullOrWhiteSpace(altCode1) || string.IsNullOrWhiteSpace(altCode2))
            {
                return false;
            }
            try
            {
                // Only altCode2 is cut to nine characters. A second code shorter than nine makes
                // Substring throw, which is caught and gives false. For example, "123456789001"
                // against "123456789000" gives true.
                return altCode1.StartsWith(GetCompanyPrefix(altCode2), StringComparison.InvariantCultureIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Unlike IsSameCompany, this throws for codes shorter than nine characters.
        /// </summary>
        public static string ToCompanyAltCode(this string altCode) => GetCompanyPrefix(altCode) + "000";

        public static bool CheckAccessUserToReportToLkPhoton(this string altCode)
        {
            // True if the code shares a company prefix with either the SpecDep or the consulting
            // alt code.
            return altCode.IsAnyOfCompany(SpecDepSettings.SpecDepAltCode, SpecDepSettings.ConsultingAltCode);
        }

        private static string GetCompanyPrefix(string altCode) => altCode.Substring(0, 9);

        private static bool IsAnyOfCompany(this string altCode, params string[] companyAltCodes)
        {
            return companyAltCodes.Any(altCode.IsSameCompany);
        }
    }
}
