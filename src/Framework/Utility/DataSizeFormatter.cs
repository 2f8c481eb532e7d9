/*
 * Turns a byte count into a short readable string using binary units, where each unit is 1024
 * times the one before.
 */
using System;

namespace LanleVan.Framework.Utility
{
    public static class DataSizeFormatter
    {
        public const Int32 Gigabyte = 1073741824;
        public const Int32 Megabyte = 1048576;
        public const Int16 Kilobyte = 1024;

        public static String FormatBytes(Int64 bytes)
        {
            String returnValue;

            // Bytes
            if (bytes < Kilobyte)
            {
                // Counts below 1024, including zero and negative values, print as whole numbers,
                // for example 500 becomes "500 bytes".
                returnValue = String.Format("{0} bytes", bytes);
            }
            else
            {
                Double converted;
                // kilobyte
                if ((bytes >= Kilobyte) && (bytes < Megabyte))
                {
                    converted = bytes/((Double) Kilobyte);
                    // The 0.0# format keeps one or two decimals: 1536 becomes "1.5 KB" and 1100
                    // becomes "1.07 KB".
                    returnValue = String.Format("{0:0.0#} KB", converted);
                }
                // Megabyte
                else if ((bytes >= Megabyte) && (bytes < Gigabyte))
                {
                    converted = bytes / ((Double)Megabyte);
                    returnValue = String.Format("{0:0.0#} MB", converted);
                }
                // Gigabyte
                else
                {
                    // Any count from 1073741824 up lands here, even beyond Int32 range; for
                    // example, 3221225472 becomes "3.0 GB".
                    converted = bytes / ((Double)Gigabyte);
                    returnValue = String.Format("{0:0.0#} GB", converted);
                }
            }

            return returnValue;
        }
    }
}
