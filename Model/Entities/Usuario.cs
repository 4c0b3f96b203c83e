/*
 * A user name and password pair that UsuarioController checks at login.
 */
namespace Model.Entities
{
    public class Usuario
    {
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
