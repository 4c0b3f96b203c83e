namespace JalmeNo {
    
    
    public partial class App : System.Windows.Application {
    }
}
