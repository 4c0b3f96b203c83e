/*
 * Pairs a display label with a TipoReporteBalanza value. Both are set in the constructor and stay
 * settable afterwards.
 */
using Model.Entities;

namespace JalmeNo.Model
{
    public class ItemTipoReporteBalanza
    {
        public ItemTipoReporteBalanza(string label, TipoReporteBalanza tipoReporte)
        {
            Label = label;
            TipoReporte = tipoReporte;
        }

        public string Label { get; set; }
        public TipoReporteBalanza TipoReporte { get; set; }
    }
}
