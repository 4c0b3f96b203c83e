/*
 * Builds qbXML requests, sends each batch as one message to the QuickBooks company that is
 * currently open, and turns the returned account and transaction elements into CuentaAgrupada and
 * RegistroPoliza objects. getCuentas and getPolizas both go through query, which opens and closes
 * its own connection and session on every call, so nothing is kept between calls. getPolizas asks
 * for the transactions and the account list in the same message. A transaction's lines name their
 * account only by ListID and full name, so the account number has to be looked up in that list.
 */
using Model.Entities;
using QBXMLRP2Lib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Model.Concrete
{
    /// <summary>
    /// Reads the company open in QuickBooks through qbXML requests to its request processor.
    /// </summary>
    public class QuickBooksRepository
    {
        /// <summary>
        /// Account types of debit nature: an account of one of these types gets Naturaleza "D", and
        /// any other type gets "A".
        /// </summary>
        private static readonly string[] tiposDeudores =
        {
            "AccountsReceivable", "Bank", "CostOfGoodsSold", "Expense", "FixedAsset", "OtherAsset", "OtherCurrentAsset", "OtherExpense"
        };

        /// <summary>
        /// Tipo de póliza ("1" ingreso, "2" egreso, "3" diario) and the qbXML transaction that gives it.
        /// </summary>
        private static readonly Dictionary<string, string> transacciones = new Dictionary<string, string>()
        {
            { "1", "Deposit" }, { "2", "Check" }, { "3", "JournalEntry" }
        };

        /// <summary>
        /// Every account of the company, the inactive ones too, with no SAT code.
        /// </summary>
        public List<CuentaAgrupada> getCuentas()
        {
            // Sublevel counts from 0 for top-level accounts, so Level is one more, as text:
            // Sublevel 2 gives "3". An account with no parent gets Padre "0". Missing optional
            // elements fall back to "", true or DateTime.MinValue.
            return query(new XElement("AccountQueryRq", new XElement("ActiveStatus", "All"))).Select(a => new CuentaAgrupada()
            {
                ListId = (string)a.Element("ListID"),
                AccountNumber = (string)a.Element("AccountNumber") ?? "",
                FullName = (string)a.Element("FullName"),
                Descripcion = (string)a.Element("Desc") ?? "",
                Tipo = (string)a.Element("AccountType"),
                Level = (((int?)a.Element("Sublevel") ?? 0) + 1).ToString(),
                Padre = (string)a.Element("ParentRef")?.Element("ListID") ?? "0",
                Activo = (bool?)a.Element("IsActive") ?? true,
                Fecha = (DateTime?)a.Element("TimeCreated") ?? DateTime.MinValue,
                Naturaleza = tiposDeudores.Contains((string)a.Element("AccountType")) ? "D" : "A"
            }).ToList();
        }

        /// <summary>
        /// The transactions dated from..to (from null: since the beginning) as pólizas with their
        /// lines; tipoPoliza null gives every type.
        /// </summary>
        public List<RegistroPoliza> getPolizas(DateTime? from, DateTime to, string tipoPoliza)
        {
            // LINQ to XML skips null content, so the From element is left out when from is null
            // and the range is open at the start. Dates are sent as yyyy-MM-dd.
            var filtro = new XElement("TxnDateRangeFilter",
                from.HasValue ? new XElement("FromTxnDate", from.Value.ToString("yyyy-MM-dd")) : null,
                new XElement("ToTxnDate", to.ToString("yyyy-MM-dd")));
            // One query request per póliza type asked for: "2" gives only CheckQueryRq, null gives
            // all three, and a key that is not in transacciones gives none.
            var requests = transacciones
                .Where(t => tipoPoliza == null || t.Key == tipoPoliza)
                .Select(t => new XElement(t.Value + "QueryRq", filtro, new XElement("IncludeLineItems", "true")))
                .ToList();
            // The account list goes in the same message, so one session answers both the
            // transactions and the ListID-to-number lookup.
            requests.Add(new XElement("AccountQueryRq", new XElement("ActiveStatus", "All")));

            var rets = query(requests.ToArray());
            var cuentas = rets.Where(r => r.Name.LocalName == "AccountRet")
                .ToDictionary(a => (string)a.Element("ListID"), a => (string)a.Element("AccountNumber") ?? "");

            // Each transaction element is matched back to its type by its name, so "DepositRet"
            // gives "1". The pólizas are then sorted by date.
            return rets.Where(r => r.Name.LocalName != "AccountRet")
                .Select(t => toPoliza(t, transacciones.First(kv => kv.Value + "Ret" == t.Name.LocalName).Key, cuentas))
                .OrderBy(p => p.TxnDate)
                .ToList();
        }

        private RegistroPoliza toPoliza(XElement t, string tipo, Dictionary<string, string> cuentas)
        {
            // Collects the line elements of every transaction kind: deposit, expense and item
            // lines end in LineRet, and a journal entry's lines start with Journal.
            var detalle = t.Elements().Where(e => e.Name.LocalName.EndsWith("LineRet") || e.Name.LocalName.StartsWith("Journal")).ToList();
            // The customer or vendor comes from the check's payee, or else from the first line
            // that names an entity.
            var entidad = t.Element("PayeeEntityRef") ?? detalle.Select(l => l.Element("EntityRef")).FirstOrDefault(e => e != null);
            // The TxnID serves as both TxnId and ListId. Referencia is the reference number, or
            // else the memo.
            var poliza = new RegistroPoliza()
            {
                TxnId = (string)t.Element("TxnID"),
                ListId = (string)t.Element("TxnID"),
                TxnDate = (DateTime)t.Element("TxnDate"),
                Tipo = tipo,
                TipoDocumento = tipo == "1" ? "Depósito" : tipo == "2" ? "Cheque" : "Póliza de diario",
                Referencia = (string)t.Element("RefNumber") ?? (string)t.Element("Memo") ?? "",
                Cliente = (string)entidad?.Element("FullName") ?? "",
                CustomerRefId = (string)entidad?.Element("ListID") ?? "",
                Proyecto = (string)(t.Element("ClassRef") ?? detalle.Select(l => l.Element("ClassRef")).FirstOrDefault(e => e != null))?.Element("FullName") ?? "",
                CurrencyRef = (string)t.Element("CurrencyRef")?.Element("FullName") ?? "",
                ExchangeRate = (float?)t.Element("ExchangeRate")
            };

            // A deposit debits the deposit-to account and credits each line's account; a check
            // credits the bank account and debits each expense line's account; a journal entry has
            // its own debit and credit lines.
            if (tipo == "1")
                poliza.Lineas.Add(linea(t.Element("DepositToAccountRef"), (double)t.Element("DepositTotal"), (string)t.Element("Memo"), true, cuentas));
            if (tipo == "2")
                poliza.Lineas.Add(linea(t.Element("AccountRef"), (double)t.Element("Amount"), (string)t.Element("Memo"), false, cuentas));
            foreach (var l in detalle)
            {
                // Only deposit lines and journal credit lines are credits; every other line, such
                // as an expense line or a journal debit line, is a debit.
                bool debe = l.Name.LocalName != "DepositLineRet" && l.Name.LocalName != "JournalCreditLine";
                // A line with no Amount counts as 0.
                poliza.Lineas.Add(linea(l.Element("AccountRef"), (double?)l.Element("Amount") ?? 0, (string)l.Element("Memo"), debe, cuentas));
            }

            // TotalAmount is the sum of the debits. For example, a 500 check with expense lines of
            // 300 and 200 has a 500 credit on the bank and 500 of debits, so its total is 500.
            poliza.TotalAmount = poliza.Lineas.Sum(l => l.Debe);
            return poliza;
        }

        /// <summary>
        /// Builds one debit or credit line: monto goes to Debe when debe is true, otherwise to
        /// Haber, and the other side is 0. The account number comes from the ListID map built by
        /// getPolizas, and is "" when the ListID is not in it.
        /// </summary>
        private LineaPoliza linea(XElement cuenta, double monto, string memo, bool debe, Dictionary<string, string> cuentas)
        {
            string listId = (string)cuenta?.Element("ListID") ?? "";
            string numero;
            return new LineaPoliza()
            {
                AccountListId = listId,
                AccountNumber = cuentas.TryGetValue(listId, out numero) ? numero : "",
                AccountName = (string)cuenta?.Element("FullName") ?? "",
                Memo = memo ?? "",
                Debe = debe ? monto : 0,
                Haber = debe ? 0 : monto
            };
        }

        /// <summary>
        /// Sends the requests in one qbXML message to the company open in QuickBooks and returns
        /// the ...Ret elements of the answer.
        /// </summary>
        private List<XElement> query(params XElement[] requests)
        {
            // A new processor is made on every call; the connection and session are closed in
            // finally.
            var processor = new RequestProcessor2();
            processor.OpenConnection2("", "JalmeNo", QBXMLRPConnectionType.localQBD);
            // An empty file name asks for the company file that is open in QuickBooks.
            string ticket = processor.BeginSession("", QBFileMode.qbFileOpenDoNotCare);
            try
            {
                // The message uses qbXML 13.0 with onError set to continueOnError, so one failing
                // request does not stop the others in the message.
                var request = new XDocument(
                    new XProcessingInstruction("qbxml", "version=\"13.0\""),
                    new XElement("QBXML", new XElement("QBXMLMsgsRq", new XAttribute("onError", "continueOnError"), requests)));
                // XDocument.ToString leaves out the XML declaration, so it is put in front here.
                string response = processor.ProcessRequest(ticket, "<?xml version=\"1.0\"?>" + request.ToString());
                // QBXMLMsgsRs holds one ...Rs element per request, and each of those holds the
                // ...Ret elements. A response that carries an error and no Ret adds nothing.
                return XDocument.Parse(response).Descendants("QBXMLMsgsRs").Elements().Elements().ToList();
            }
            finally
            {
                // This runs even when the request throws, and it ends the session before the
                // connection is closed.
                processor.EndSession(ticket);
                processor.CloseConnection();
            }
        }
    }
}
