/*
 * Returns a new list with the two balanza report choices. Each pairs a Spanish label with its
 * TipoReporteBalanza value, balanza de comprobación first and saldos second.
 */
using Model.Entities;
using System.Collections.Generic;

namespace JalmeNo.Model
{
    public class FactoryTiposReporteBalanza
    {
        public static List<ItemTipoReporteBalanza> getTipos ()
        {
            List<ItemTipoReporteBalanza> lst = new List<ItemTipoReporteBalanza>();
            lst.Add(new ItemTipoReporteBalanza("Balanza de comprobación", TipoReporteBalanza.BalanzaComprobacion));
            lst.Add(new ItemTipoReporteBalanza("Reporte de saldos", TipoReporteBalanza.ReporteSaldos));

            return lst;
        }
    }
}
