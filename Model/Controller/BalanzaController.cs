using Model.Concrete;
using Model.Entities;
using Model.Helpers;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Controller
{
    /// <summary>
    /// The month's trial balance, computed from the QuickBooks transactions and kept per RFC.
    /// </summary>
    public class BalanzaController
    {
        private static BalanzaController instance;
        private readonly QuickBooksRepository quickBooks = new QuickBooksRepository();
        private readonly SqlBalanzaRepository repository = new SqlBalanzaRepository(null);

        public static BalanzaController getInstance()
        {
            return instance ?? (instance = new BalanzaController());
        }

        public bool existBalanza(ParametrosBusqueda parametros)
        {
            return repository.getBy(parametros.Rfc, MyHelpers.periodo(parametros.From)).Count > 0;
        }

        /// <summary>
        /// The stored rows, unless there are none or update is true: then the month is computed
        /// again and stored in place of the old rows.
        /// </summary>
        public List<RegistroBalanza> loadBalanza(ParametrosBusqueda parametros, bool update)
        {
            string periodo = MyHelpers.periodo(parametros.From);
            var balanza = repository.getBy(parametros.Rfc, periodo);
            if (balanza.Count == 0 || update)
            {
                balanza = calcular(parametros);
                repository.replace(parametros.Rfc, periodo, balanza);
            }
            return balanza;
        }

        /// <summary>
        /// Per account, with its sub-accounts: Inicial is the net of the lines before the month,
        /// Debito and Credito the month's sums, Final = Inicial + Debito - Credito for "D" accounts
        /// and Inicial + Credito - Debito for "A" accounts.
        /// </summary>
        private List<RegistroBalanza> calcular(ParametrosBusqueda parametros)
        {
            var cuentas = quickBooks.getCuentas();
            var movimientos = quickBooks.getPolizas(null, parametros.To, null)
                .SelectMany(p => p.Lineas.Select(l => new { p.TxnDate, Linea = l }))
                .ToList();

            return cuentas.OrderBy(c => c.AccountNumber).Select(cuenta =>
            {
                var ids = new HashSet<string>(CuentasController.descendientes(cuentas, cuenta.ListId).Select(c => c.ListId)) { cuenta.ListId };
                var propios = movimientos.Where(m => ids.Contains(m.Linea.AccountListId)).ToList();
                var delMes = propios.Where(m => m.TxnDate >= parametros.From).ToList();
                double signo = cuenta.Naturaleza == "D" ? 1 : -1;
                double inicial = signo * propios.Where(m => m.TxnDate < parametros.From).Sum(m => m.Linea.Debe - m.Linea.Haber);
                double debito = delMes.Sum(m => m.Linea.Debe);
                double credito = delMes.Sum(m => m.Linea.Haber);

                return new RegistroBalanza()
                {
                    AccountNumber = cuenta.AccountNumber,
                    Nombre = cuenta.FullName,
                    Level = cuenta.Level,
                    Naturaleza = cuenta.Naturaleza,
                    Inicial = MyHelpers.monto(inicial),
                    Debito = MyHelpers.monto(debito),
                    Credito = MyHelpers.monto(credito),
                    Final = MyHelpers.monto(inicial + signo * (debito - credito))
                };
            }).ToList();
        }

        private static bool esCero(RegistroBalanza b)
        {
            return new[] { b.Inicial, b.Debito, b.Credito, b.Final }.All(m => double.Parse(m, CultureInfo.InvariantCulture) == 0);
        }

        /// <summary>
        /// The Balanza de comprobación (initial, debit, credit, final) or the Reporte de saldos
        /// (final balance), as .xlsx or .pdf by the path's extension.
        /// </summary>
        public bool buildReport(ParametrosReporteBalanza parametros)
        {
            var filas = parametros.Balanza.Where(b => parametros.MostrarCuentasEnCero || !esCero(b));
            var seccion = new SeccionReporte()
            {
                Titulo = string.Format("Del {0:dd/MM/yyyy} al {1:dd/MM/yyyy}", parametros.From, parametros.To),
                Encabezados = parametros.IsTipoReporteBalanza
                    ? new[] { "Cuenta", "Nombre", "Nivel", "Saldo inicial", "Debe", "Haber", "Saldo final" }
                    : new[] { "Cuenta", "Nombre", "Nivel", "Saldo final" },
                Filas = filas.Select(b => parametros.IsTipoReporteBalanza
                    ? new[] { b.AccountNumber, b.Nombre, b.Level, b.Inicial, b.Debito, b.Credito, b.Final }
                    : new[] { b.AccountNumber, b.Nombre, b.Level, b.Final }).ToList()
            };
            string titulo = string.Format("{0} - {1}", Session.EmpresaSeleccionada?.Nombre,
                parametros.IsTipoReporteBalanza ? "Balanza de comprobación" : "Reporte de saldos");
            return ReportWriter.write(parametros.PathFileName, titulo, new List<SeccionReporte>() { seccion });
        }

        /// <summary>
        /// The SAT balanza de comprobación (Anexo 24, 1.3) of the rows given, for the month of From.
        /// </summary>
        public bool printReportXml(ParametrosReporteBalanza parametros)
        {
            XNamespace ns = "http://www.sat.gob.mx/esquemas/ContabilidadE/1_3/BalanzaComprobacion";
            string tipoEnvio = parametros.TipoEnvio?.Codigo ?? "N";

            var balanza = new XElement(ns + "Balanza",
                new XAttribute(XNamespace.Xmlns + "BCE", ns),
                new XAttribute("Version", "1.3"),
                new XAttribute("RFC", Session.EmpresaSeleccionada?.Rfc ?? ""),
                new XAttribute("Mes", parametros.From.ToString("MM")),
                new XAttribute("Anio", parametros.From.Year),
                new XAttribute("TipoEnvio", tipoEnvio),
                tipoEnvio == "C" ? new XAttribute("FechaModBal", parametros.FechaModificacion.ToString("yyyy-MM-dd")) : null,
                parametros.Balanza.Select(b => new XElement(ns + "Ctas",
                    new XAttribute("NumCta", b.AccountNumber),
                    new XAttribute("SaldoIni", b.Inicial),
                    new XAttribute("Debe", b.Debito),
                    new XAttribute("Haber", b.Credito),
                    new XAttribute("SaldoFin", b.Final))));

            return ReportWriter.writeXml(parametros.PathFileName, balanza);
        }
    }
}
