using System.ComponentModel;

namespace Model.Entities
{
    /// <summary>
    /// A company of the program's own database; Id is its key, so the RFC can be edited. The logo
    /// raises a change notice, because the company dialog sets it while it is shown.
    /// </summary>
    public class Empresa : INotifyPropertyChanged
    {
        private string logo;

        public long Id { get; set; }
        public string Rfc { get; set; }
        public string Nombre { get; set; }
        public string Logo
        {
            get { return logo; }
            set
            {
                logo = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Logo"));
            }
        }
        public string Banco { get; set; }
        public string Cuenta { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
