/*
 * Links pólizas to the month's CFDIs by storing the póliza's TxnId with the CFDI's UUID, under the
 * selected company's RFC and a month key, and reads those links back per póliza. Callers share one
 * lazily created instance.
 */
using Controller;
using Model.Concrete;
using Model.Entities;
using Model.Helpers;
using System;
using System.Collections.Generic;

namespace Model.Services
{
    /// <summary>
    /// Which of the month's CFDIs back each póliza.
    /// </summary>
    public class RelacionPolizaCfdiServices
    {
        private static RelacionPolizaCfdiServices instance;
        private readonly SqlRelacionPolizaCfdiRepository repository = new SqlRelacionPolizaCfdiRepository(null);

        public static RelacionPolizaCfdiServices getInstance()
        {
            return instance ?? (instance = new RelacionPolizaCfdiServices());
        }

        public IEnumerable<RelacionPolizaCfdi> getCfdisRelacionadosBy(RegistroPoliza poliza, DateTime periodo)
        {
            // With no company selected this passes a null RFC, whereas CfdiServices passes an
            // empty string.
            return repository.getBy(Session.EmpresaSeleccionada?.Rfc, MyHelpers.periodo(periodo), poliza.TxnId);
        }

        public bool saveRelacion(RegistroPoliza poliza, Cfdi cfdi, DateTime periodo)
        {
            return repository.save(Session.EmpresaSeleccionada?.Rfc, MyHelpers.periodo(periodo), poliza.TxnId, cfdi.UUID);
        }
    }
}
