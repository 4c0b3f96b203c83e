/*
 * Pairs a display label with a TipoReportePoliza value. The factory returns a new list of the
 * three póliza report choices, in the order CFDI, Pólizas and Póliza individual.
 */
using Model.Entities;
using System.Collections.Generic;

namespace JalmeNo.Model
{
    public class ItemTipoReportePoliza
    {
        public ItemTipoReportePoliza (string label, TipoReportePoliza tipoReporte)
        {
            Label = label;
            TipoReporte = tipoReporte;
        }

        public string Label { get; set; }
        public TipoReportePoliza TipoReporte { get; set; }
    }

    public class FactoryTiposReportePoliza
    {
        /// <summary>
        /// Each call builds a separate list, so a caller can change its copy without affecting the
        /// others.
        /// </summary>
        public static List<ItemTipoReportePoliza> getTipos()
        {
            List<ItemTipoReportePoliza> lst = new List<ItemTipoReportePoliza>();
            lst.Add(new ItemTipoReportePoliza("CFDI", TipoReportePoliza.Cfdi));
            lst.Add(new ItemTipoReportePoliza("Pólizas", TipoReportePoliza.Poliza));
            lst.Add(new ItemTipoReportePoliza("Póliza individual", TipoReportePoliza.PolizaIndividual));

            return lst;
        }
    }
}
