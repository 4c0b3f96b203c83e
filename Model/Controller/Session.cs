using Model.Entities;

namespace Controller
{
    /// <summary>
    /// Who signed in and which company is open.
    /// </summary>
    public static class Session
    {
        public static Usuario Usuario { get; set; }
        public static Empresa EmpresaSeleccionada { get; set; }
    }
}
