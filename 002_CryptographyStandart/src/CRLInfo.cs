/*
 * Turns native CRL data into managed values. CRLInfo holds the list's update times and its revoked
 * entries, and each CRLCertificateInfo holds a serial number and a revocation date. Both classes
 * convert Windows FILETIME values, which count 100-nanosecond ticks since 1601-01-01 and so match
 * DateTime ticks one to one.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;

namespace CryptographyStandart
{
    public class CRLInfo
    {

        public List<CRLCertificateInfo> CRLCertificates;
        public DateTime ThisUpdate;
        public DateTime NextUpdate;

        public static DateTime convertToDate(CRLContext.FILETIME fileTime)
        {
            long hFT2;
            DateTime t1970 = new DateTime(1601, 1, 1, 0, 0, 0);
            // The two 32-bit halves are joined into one 64-bit tick count; for example, high 0 and
            // low 10,000,000 give one second, so the result is 1601-01-01 00:00:01.
            hFT2 = (((long)fileTime.dwHighDateTime) << 32) + fileTime.dwLowDateTime;
            return t1970.Add(new TimeSpan(hFT2));
        }

        public CRLInfo(List<CRLCertificateInfo> crlCertificates, CRLContext.FILETIME thisUpdate, CRLContext.FILETIME nextUpdate)
        {
            CRLCertificates = crlCertificates;
            ThisUpdate = convertToDate(thisUpdate);
            NextUpdate = convertToDate(nextUpdate);
        }
        

        [UsedImplicitly]
        private CRLInfo()
        {
        }
    }



    public class CRLCertificateInfo
    {
        
        public string SerialNumber;
        public DateTime RevocationDate;


        public CRLCertificateInfo(string serialNumbers, CRLContext.FILETIME revocationDate, TimeSpan timeSpan)
        {
            SerialNumber = serialNumbers;
            RevocationDate = convertToDate(revocationDate, timeSpan);
        }

        public static DateTime convertToDate(CRLContext.FILETIME fileTime, TimeSpan timeSpan)
        {
            long hFT2;
            DateTime t1970 = new DateTime(1601, 1, 1, 0, 0, 0);
            hFT2 = (((long)fileTime.dwHighDateTime) << 32) + fileTime.dwLowDateTime;
            // The caller's offset is added after conversion, so a revocation date can be shifted
            // by any amount while CRLInfo's ThisUpdate and NextUpdate are never shifted.
            return t1970.Add(new TimeSpan(hFT2)).Add(timeSpan);
        }


        [UsedImplicitly]
        private CRLCertificateInfo()
        {
        }
    }
}
