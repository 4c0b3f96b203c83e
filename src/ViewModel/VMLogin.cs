/*
 * Holds the user bound to the login form, starting as an empty Usuario, and asks the
 * UsuarioController singleton whether that user is valid.
 */
using Controller;
using Model.Entities;

namespace JalmeNo.ViewModel
{
    public class VMLogin
    {
        #region Propiedades instancias de objetos.
        private readonly UsuarioController controller;

        #endregion

        #region Constructor e Inicializadores de listas e instanacia de objetos.
        public VMLogin()
        {
            controller = UsuarioController.getInstance();
            CurrentUser = new Usuario();
        }
        #endregion

        public bool isUserValid()
        {
            return controller.isValid(CurrentUser);
        }
        #region Listas Binding, properties with getters/setters.
        public Usuario CurrentUser { get; set; }
        #endregion
    }
}
