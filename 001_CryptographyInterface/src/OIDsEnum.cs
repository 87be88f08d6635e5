/*
 * Maps certificate object identifiers to single-bit flags that can be combined and tested bitwise.
 */
namespace CryptographyInterface
{
    using System;

    /// <summary>
    /// Object identifiers of Russian CAs
    /// </summary>
    [Flags]
    public enum OIDsEnum
    {
        Pelsalio_OID_1_2_643_3_100_1_4_1 = 1,
        Pelsalio_OID_1_2_643_3_100_1_4_2 = 2,
        CryptoPro_OID_1_2_643_2_2_34_6 = 4,
        FSB_OID_1_2_643_100_111 = 8,
        FSB_OID_1_2_643_100_112 = 16,
        CryptoPro_OID_1_2_643_2_2_34_2 = 32,
        /// <summary>
        /// 28 is 4 + 8 + 16, combining the 34_6 flag with both FSB flags.
        /// </summary>
        QualifiedCertificate = 28,
        /// <summary>
        /// Shares value 4 with CryptoPro_OID_1_2_643_2_2_34_6, so these members compare equal.
        /// </summary>
        WorkSEDWithFSFR = 4,
        WorkSEDWithClient = 4,
        Customer = CryptoPro_OID_1_2_643_2_2_34_6,
        CommuniCrypt = FSB_OID_1_2_643_100_111,
        ViPNet = FSB_OID_1_2_643_100_112,
        FSTEK = CryptoPro_OID_1_2_643_2_2_34_2
    }
}
