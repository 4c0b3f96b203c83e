namespace JalmeNo.Model
{
    /// <summary>
    /// The screen that asks for a report, which names its file.
    /// </summary>
    public enum SubsistemaAplicacion
    {
        Cuentas,
        Balanza
    }
}
