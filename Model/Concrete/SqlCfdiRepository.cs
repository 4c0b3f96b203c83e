/*
 * Stores CFDI header data per RFC and month in the Cfdi table and reads it back ordered by date.
 * leer turns a row into a Cfdi and is shared with the relation query, which selects the same
 * columns.
 */
using Microsoft.Data.Sqlite;
using Model.Abstract;
using Model.Entities;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Model.Concrete
{
    /// <summary>
    /// The CFDIs loaded for a month (Periodo "yyyy-MM") of a company (RFC).
    /// </summary>
    public class SqlCfdiRepository
    {
        private readonly ISqlConnectionDB db;

        public SqlCfdiRepository(ISqlConnectionDB db)
        {
            this.db = db ?? new SqlConnectionDB();
        }

        public List<Cfdi> getBy(string rfc, string periodo)
        {
            return db.query("SELECT * FROM Cfdi WHERE Rfc = @p0 AND Periodo = @p1 ORDER BY Fecha", leer, rfc ?? "", periodo);
        }

        public bool save(string rfc, string periodo, Cfdi cfdi)
        {
            // The date is stored in the sortable "s" format (yyyy-MM-ddTHH:mm:ss), so ORDER BY
            // Fecha sorts it in time order. INSERT OR REPLACE overwrites any row that clashes with
            // a unique key of the table.
            return db.execute("INSERT OR REPLACE INTO Cfdi (Rfc, Periodo, UUID, Folio, Fecha, RfcEmisor, RfcReceptor, Total, Moneda, TipoCambio) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9)",
                rfc ?? "", periodo, cfdi.UUID, cfdi.Folio, cfdi.Fecha.ToString("s"), cfdi.RfcEmisor, cfdi.RfcReceptor, cfdi.Total, cfdi.Moneda, cfdi.TipoCambio) > 0;
        }

        /// <summary>
        /// Deletes the CFDI and its relations with the month's pólizas.
        /// </summary>
        public bool delete(string rfc, string periodo, string uuid)
        {
            // The relations are deleted first, matched by the same RFC, month and UUID. Only the
            // deletion of the Cfdi row decides the result.
            db.execute("DELETE FROM RelacionPolizaCfdi WHERE Rfc = @p0 AND Periodo = @p1 AND UUID = @p2", rfc ?? "", periodo, uuid);
            return db.execute("DELETE FROM Cfdi WHERE Rfc = @p0 AND Periodo = @p1 AND UUID = @p2", rfc ?? "", periodo, uuid) > 0;
        }

        /// <summary>
        /// Reads the columns by name, so any query that selects them can use this method. A NULL
        /// TipoCambio gives null, and Fecha is parsed back with the invariant culture.
        /// </summary>
        internal static Cfdi leer(SqliteDataReader r)
        {
            return new Cfdi()
            {
                UUID = r.text("UUID"),
                Folio = r.text("Folio"),
                Fecha = DateTime.Parse(r.text("Fecha"), CultureInfo.InvariantCulture),
                RfcEmisor = r.text("RfcEmisor"),
                RfcReceptor = r.text("RfcReceptor"),
                Total = Convert.ToDouble(r["Total"]),
                Moneda = r.text("Moneda"),
                TipoCambio = r["TipoCambio"] is DBNull ? (double?)null : Convert.ToDouble(r["TipoCambio"])
            };
        }
    }
}
