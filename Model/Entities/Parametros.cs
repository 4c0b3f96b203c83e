/*
 * Parameter objects that carry the user's choices from the screens to the controllers: a search
 * range with an RFC, and the inputs of the accounts, trial balance and pólizas reports.
 */
using System;
using System.Collections.Generic;

namespace Model.Entities
{
    public class ParametrosBusqueda
    {
        public DateTime From { get; set; }
        public DateTime To { get; set; }
        public string Rfc { get; set; }
    }

    public class ParametrosReporteCuentas
    {
        public List<CuentaAgrupada> Cuentas { get; set; }
        public string PathFileName { get; set; }
        public string Month { get; set; }
        public string Year { get; set; }
    }

    public class ParametrosReporteBalanza
    {
        public List<RegistroBalanza> Balanza { get; set; }
        public DateTime From { get; set; }
        public DateTime To { get; set; }
        public bool MostrarCuentasEnCero { get; set; }
        public bool IsTipoReporteBalanza { get; set; }
        public string PathFileName { get; set; }
        public ItemEnvioBalanzaSat TipoEnvio { get; set; }
        public DateTime FechaModificacion { get; set; }
    }

    /// <summary>
    /// PolizaController reads the whole object. ClaveTipoSolicitudEnvio is written unchanged as
    /// TipoSolicitud, and PathFileName's extension picks Excel or PDF for the report.
    /// </summary>
    public class ParametrosReportePolizas
    {
        public List<RegistroPoliza> Polizas { get; set; }
        public TipoReportePoliza TipoReportePoliza { get; set; }
        public string PathFileName { get; set; }
        /// <summary>
        /// Month is text such as "03". printReportXml parses it for the period date, so it must be
        /// numeric, and also writes it unchanged as Mes.
        /// </summary>
        public string Month { get; set; }
        public int Year { get; set; }
        public TipoSolicitudEnvioPoliza TipoSolicitudEnvio { get; set; }
        public string ClaveTipoSolicitudEnvio { get; set; }
        /// <summary>
        /// May be null or empty, which leaves the order or procedure attribute out of the XML.
        /// </summary>
        public string Tramite { get; set; }
    }
}
