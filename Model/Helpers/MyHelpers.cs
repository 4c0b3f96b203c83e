using System;
using System.Globalization;

namespace Model.Helpers
{
    public static class MyHelpers
    {
        public static DateTime startMonth(DateTime fecha)
        {
            return new DateTime(fecha.Year, fecha.Month, 1);
        }

        public static DateTime endMonth(DateTime fecha)
        {
            return startMonth(fecha).AddMonths(1).AddDays(-1);
        }

        /// <summary>
        /// The key under which a month's data is stored, e.g. "2024-03".
        /// </summary>
        public static string periodo(DateTime fecha)
        {
            return fecha.ToString("yyyy-MM", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// An amount as the SAT files and the database keep it, e.g. "1234.50"; adding 0.0 turns a
        /// negative zero into "0.00".
        /// </summary>
        public static string monto(double valor)
        {
            return (Math.Round(valor, 2) + 0.0).ToString("0.00", CultureInfo.InvariantCulture);
        }
    }
}
