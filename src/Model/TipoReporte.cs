namespace JalmeNo.Model
{
    /// <summary>
    /// The file format a report is written in.
    /// </summary>
    public enum TipoReporte
    {
        Pdf,
        Excel
    }
}
