namespace Model.Entities
{
    /// <summary>
    /// One account's row of a month's trial balance; amounts are invariant "0.00" strings.
    /// </summary>
    public class RegistroBalanza
    {
        public string AccountNumber { get; set; }
        public string Nombre { get; set; }
        public string Level { get; set; }
        public string Naturaleza { get; set; }
        public string Inicial { get; set; }
        public string Debito { get; set; }
        public string Credito { get; set; }
        public string Final { get; set; }
    }
}
