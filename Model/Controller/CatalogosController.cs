/*
 * Produces the fixed choice lists the SAT dialogs show: months, years, balanza send types and
 * póliza request types. All of them are built in memory without touching the database.
 */
using Model.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Controller
{
    /// <summary>
    /// The fixed lists of the SAT dialogs.
    /// </summary>
    public class CatalogosController
    {
        private static CatalogosController instance;
        private static readonly string[] meses =
        {
            "Enero", "Febrero", "Marzo", "Abril", "Mayo", "Junio", "Julio", "Agosto", "Septiembre", "Octubre", "Noviembre", "Diciembre"
        };

        public static CatalogosController getInstance()
        {
            // The instance is created on the first call and reused afterwards.
            return instance ?? (instance = new CatalogosController());
        }

        /// <summary>
        /// A first "Periodo" entry, which the dialogs refuse, then Enero..Diciembre as "01".."12".
        /// </summary>
        public IEnumerable<PeriodoMonth> getMonths()
        {
            var periodos = new List<PeriodoMonth>() { new PeriodoMonth() { Valor = "Periodo", NumberMes = "00" } };
            // The index i is zero-based, so Enero gets "01" and Diciembre gets "12".
            periodos.AddRange(meses.Select((m, i) => new PeriodoMonth() { Valor = m, NumberMes = (i + 1).ToString("00") }));
            return periodos;
        }

        public IEnumerable<PeriodoYear> getYears()
        {
            // Covers 2015 through the current year. For example, in 2024 the count is 2024 - 2014
            // = 10, giving 2015 to 2024.
            return Enumerable.Range(2015, DateTime.Today.Year - 2014).Select(y => new PeriodoYear() { Valor = y.ToString() });
        }

        /// <summary>
        /// N: normal, C: complementaria.
        /// </summary>
        public IEnumerable<ItemEnvioBalanzaSat> getTiposEnvioBalanza()
        {
            return new[] { new ItemEnvioBalanzaSat() { Codigo = "N" }, new ItemEnvioBalanzaSat() { Codigo = "C" } };
        }

        public IEnumerable<ItemTipoSolicitudEnvioPoliza> getTiposEnvioPoliza()
        {
            // Gives one item per member of TipoSolicitudEnvioPoliza, in the enum's value order,
            // with the member name as Clave.
            return Enum.GetValues(typeof(TipoSolicitudEnvioPoliza)).Cast<TipoSolicitudEnvioPoliza>()
                .Select(t => new ItemTipoSolicitudEnvioPoliza() { Tipo = t, Clave = t.ToString() });
        }
    }
}
