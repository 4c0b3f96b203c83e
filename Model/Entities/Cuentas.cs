/*
 * Account data for matching QuickBooks accounts to SAT codes. CuentaAgrupada keeps a full account
 * row per RFC, while the two smaller classes pair a QuickBooks or SAT account code with its name.
 */
using System;

namespace Model.Entities
{
    /// <summary>
    /// A QuickBooks account with the SAT code given to it (AccountSat) for the company's RFC.
    /// </summary>
    public class CuentaAgrupada
    {
        public string ListId { get; set; }
        public string AccountNumber { get; set; }
        public string AccountSat { get; set; }
        public string FullName { get; set; }
        public string Descripcion { get; set; }
        public string Tipo { get; set; }
        public string Level { get; set; }
        public string Padre { get; set; }
        public string Naturaleza { get; set; }
        public bool Activo { get; set; }
        public DateTime Fecha { get; set; }
        public string Rfc { get; set; }
    }

    /// <summary>
    /// QBAccount keeps the QuickBooks ListId next to the account code, so an account can be found
    /// by either.
    /// </summary>
    public class QBAccount
    {
        public string ListId { get; set; }
        public string AccountQB { get; set; }
        public string Nombre { get; set; }
    }

    public class SATAccount
    {
        public string AccountSat { get; set; }
        public string Nombre { get; set; }
    }
}
