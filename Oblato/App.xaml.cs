using System;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Markup;
using Util;

namespace Oblato
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Culture of the whole program. de-CH writes '.' as decimal separator, so the project file,
        /// the text boxes and the OOFEM input (FEInputCreator uses string.Format) agree.
        /// </summary>
        private static readonly CultureInfo ProgramCulture = new CultureInfo("de-CH", false);

        /// <summary>
        /// Sets culture, working folder and the view singletons before the first visual is
        /// created, then opens the main window.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // FEConnector starts oofem_2.4\oofem.exe relative to the current directory.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;

            Thread.CurrentThread.CurrentCulture = ProgramCulture;
            Thread.CurrentThread.CurrentUICulture = ProgramCulture;
            // Worker threads (progress dialog: calculation, report) use the same culture.
            CultureInfo.DefaultThreadCurrentCulture = ProgramCulture;
            CultureInfo.DefaultThreadCurrentUICulture = ProgramCulture;
            Globals.CurrentCulture = ProgramCulture;
            // Bindings format and parse numbers with the language of the element.
            FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement),
                new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(ProgramCulture.IetfLanguageTag)));

            ViewManager viewManager = ViewManager.Instance;
            GlobalSettings globalSettings = GlobalSettings.Instance;

            // An empty project with the master load case and the master surface.
            ProjectFile.New();

            MainWindow window = new MainWindow();
            this.MainWindow = window;
            window.Show();
        }
    }
}
