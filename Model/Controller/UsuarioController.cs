/*
 * Checks a login by asking the user repository whether the user name and password exist. A null
 * user is rejected without a lookup. The one shared instance comes from getInstance.
 */
using Model.Concrete;
using Model.Entities;

namespace Controller
{
    public class UsuarioController
    {
        private static UsuarioController instance;
        private readonly SqlUsuarioRepository repository = new SqlUsuarioRepository(null);

        public static UsuarioController getInstance()
        {
            return instance ?? (instance = new UsuarioController());
        }

        public bool isValid(Usuario usuario)
        {
            return usuario != null && repository.exist(usuario.UserName, usuario.Password);
        }
    }
}
