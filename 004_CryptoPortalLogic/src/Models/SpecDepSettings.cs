/*
 * Holds the identity details of the specialized depository the program works for, chosen once from
 * application settings. The static constructor reads the type and fills every other property from
 * one of two preset sets, and all properties stay read-only afterwards.
 */
using CryptoPortal.Logic.Enums;
using CryptoPortal.Logic.Helpers;

namespace CryptoPortal.Logic.Models
{
    public static class SpecDepSettings
    {
        public static SpecDepType SpecDepType { get; }

        /// <summary>
        /// Альтернативный код СД.
        /// </summary>
        public static string SpecDepAltCode { get; }

        /// <summary>
        /// Краткое наименование СД.
        /// </summary>
        public static string SpecDepShortName { get; }

        /// <summary>
        /// Полное наименование СД.
        /// </summary>
        public static string SpecDepFullName { get; }

        /// <summary>
        /// Краткое наименование СД на английском языке.
        /// </summary>
        public static string SpecDepEngShortName { get; }

        /// <summary>
        /// Телефон поддержки СД.
        /// </summary>
        public static string SpecDepSupportPhoneNumber { get; }

        /// <summary>
        /// Альтернативный код консультанта СД.
        /// </summary>
        public static string ConsultingAltCode { get; }

        /// <summary>
        /// Runs once, before the first access to any member; if reading the type throws, every
        /// later access to this class fails with TypeInitializationException.
        /// </summary>
        static SpecDepSettings()
        {
            SpecDepType = AppSettingsHelper.GetSpecDepType();

            // A type that matches neither case leaves all string properties null.
            switch (SpecDepType)
            {
                case SpecDepType.Pelsalio: 
                    SpecDepAltCode = "ININ00001000";
                    ConsultingAltCode = "INUL00392000";
                    SpecDepFullName = "ОАО «Специализированный депозитарий «ОРБИТА»";
                    SpecDepShortName = "ОРБИТА";
                    SpecDepEngShortName = "PELSALIO";
                    SpecDepSupportPhoneNumber = "+7 000 0000000 доб. 000";
                    break;

                // This preset shares the consultant code of the first one and sets the support
                // phone to empty rather than null.
                case SpecDepType.Next: 
                    SpecDepAltCode = "NEXT01173000";
                    ConsultingAltCode = "INUL00392000";
                    SpecDepFullName = "ООО «ВЕКТОР»";
                    SpecDepShortName = "ВЕКТОР";
                    SpecDepEngShortName = "VECTOR";
                    SpecDepSupportPhoneNumber = "";
                    break;
            }
        }
    }
}
