namespace JalmeNo {
    
    
    public partial class App : System.Windows.Application {
        /// <summary>
        /// Applies the language that WindowLogin.SwitchLanguage saved in the "culture" setting.
        /// </summary>
        protected override void OnStartup(System.Windows.StartupEventArgs e) {
            string culture = System.Configuration.ConfigurationManager.AppSettings["culture"];
            if (!string.IsNullOrEmpty(culture)) {
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(culture);
            }
            base.OnStartup(e);
        }
    }
}
