/*
 * Defines an enum with two report kinds, fixed at values 0 and 1.
 */
namespace JalmeNo.Model
{
    public enum TipoReporteBalanza
    {
        BalanzaComprobacion = 0,
        ReporteSaldos = 1,
    }
}
