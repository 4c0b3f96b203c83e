// Stand-in for QuickBooks Desktop's qbXML request processor (QBXMLRP2Lib.RequestProcessor2):
// QuickBooks is a host program and is not rebuilt. The "company" is an XML file of qbXML ...Ret
// elements (AccountRet, DepositRet, CheckRet, JournalEntryRet), named by the session's qbFile or,
// when that is empty (the company open in QuickBooks), by the variable QB_COMPANY_FILE. Each
// XQueryRq of a request is answered with the file's XRet elements that pass its TxnDateRangeFilter
// and, as QuickBooks does, its ActiveStatus (ActiveOnly when absent, InactiveOnly or All).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace QBXMLRP2Lib
{
    public enum QBXMLRPConnectionType
    {
        localQBD = 1
    }

    public enum QBFileMode
    {
        qbFileOpenDoNotCare = 2
    }

    public class RequestProcessor2
    {
        private readonly Dictionary<string, XElement> sessions = new Dictionary<string, XElement>();
        private bool connected;

        public void OpenConnection2(string appID, string appName, QBXMLRPConnectionType connType)
        {
            connected = true;
        }

        public string BeginSession(string qbFile, QBFileMode mode)
        {
            if (!connected)
                throw new InvalidOperationException("OpenConnection2 must be called before BeginSession.");

            string path = string.IsNullOrEmpty(qbFile) ? Environment.GetEnvironmentVariable("QB_COMPANY_FILE") : qbFile;
            if (string.IsNullOrEmpty(path))
                throw new InvalidOperationException("No QuickBooks company is open (set QB_COMPANY_FILE).");

            string ticket = Guid.NewGuid().ToString();
            sessions[ticket] = XElement.Load(path);
            return ticket;
        }

        public string ProcessRequest(string ticket, string inputRequest)
        {
            XElement company;
            if (!sessions.TryGetValue(ticket, out company))
                throw new InvalidOperationException("Invalid ticket.");

            var respuestas = new XElement("QBXMLMsgsRs");
            foreach (var rq in XDocument.Parse(inputRequest).Descendants("QBXMLMsgsRq").Elements())
            {
                string nombre = rq.Name.LocalName.Replace("QueryRq", "");
                var filtro = rq.Element("TxnDateRangeFilter");
                DateTime desde = fecha(filtro?.Element("FromTxnDate"), DateTime.MinValue);
                DateTime hasta = fecha(filtro?.Element("ToTxnDate"), DateTime.MaxValue);
                string estado = (string)rq.Element("ActiveStatus") ?? "ActiveOnly";

                // A list element (an account) has no TxnDate and passes the dates; a transaction
                // has no IsActive and counts as active.
                var rets = company.Elements(nombre + "Ret")
                    .Where(r => fecha(r.Element("TxnDate"), desde) >= desde && fecha(r.Element("TxnDate"), desde) <= hasta)
                    .Where(r => estado == "All" || ((bool?)r.Element("IsActive") ?? true) == (estado == "ActiveOnly"))
                    .ToList();

                respuestas.Add(new XElement(nombre + "QueryRs",
                    new XAttribute("requestID", (string)rq.Attribute("requestID") ?? "0"),
                    new XAttribute("statusCode", rets.Count > 0 ? "0" : "1"),
                    new XAttribute("statusSeverity", "Info"),
                    new XAttribute("statusMessage", rets.Count > 0 ? "Status OK" : "A query request did not find a matching object in QuickBooks"),
                    rets));
            }

            return new XDocument(new XElement("QBXML", respuestas)).ToString();
        }

        public void EndSession(string ticket)
        {
            sessions.Remove(ticket);
        }

        public void CloseConnection()
        {
            connected = false;
        }

        private static DateTime fecha(XElement elemento, DateTime valorPorDefecto)
        {
            return elemento == null ? valorPorDefecto : DateTime.Parse(elemento.Value, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
