namespace Model.Entities
{
    /// <summary>
    /// A company of the program's own database; Id is its key, so the RFC can be edited.
    /// </summary>
    public class Empresa
    {
        public long Id { get; set; }
        public string Rfc { get; set; }
        public string Nombre { get; set; }
        public string Logo { get; set; }
        public string Banco { get; set; }
        public string Cuenta { get; set; }
    }
}
