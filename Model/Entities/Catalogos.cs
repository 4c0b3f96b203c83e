/*
 * Small enums and item classes behind the program's choices: dialog mode, SAT request type, report
 * kind and a póliza's CFDI status, plus items for months, years and catalog codes.
 */
namespace Model.Entities
{
    public enum TipoDialog
    {
        Save,
        Update
    }

    /// <summary>
    /// PolizaController writes Tramite as NumOrden for AF and FC, and as NumTramite for DE and CO.
    /// </summary>
    public enum TipoSolicitudEnvioPoliza
    {
        AF,
        FC,
        DE,
        CO
    }

    /// <summary>
    /// buildReport tests only Cfdi and PolizaIndividual, so Poliza gets the default lines layout.
    /// </summary>
    public enum TipoReportePoliza
    {
        Cfdi,
        Poliza,
        PolizaIndividual
    }

    public enum EstatusRelacionPoliza
    {
        SinCfdi,
        Incompleto,
        Completo
    }

    public class PeriodoMonth
    {
        public string Valor { get; set; }
        public string NumberMes { get; set; }
    }

    public class PeriodoYear
    {
        public string Valor { get; set; }
    }

    public class ItemEnvioBalanzaSat
    {
        public string Codigo { get; set; }
    }

    public class ItemTipoSolicitudEnvioPoliza
    {
        public TipoSolicitudEnvioPoliza Tipo { get; set; }
        public string Clave { get; set; }
    }

    public class ItemTipoPoliza
    {
        public string TipoPoliza { get; set; }
        public string Descripcion { get; set; }
    }

    public class ItemTipoComprobante
    {
        public string Clave { get; set; }
        public string Descripcion { get; set; }
    }
}
