using System.Windows;
using System.Windows.Controls;

namespace Main.VIEWS.V_SobreSoftware
{
    /// <summary>
    /// Interaction logic for SobreSoftwareView.xaml
    /// </summary>
    public partial class SobreSoftwareView : Window
    {
        public SobreSoftwareView()
        {
            InitializeComponent();
        }

       /// <summary>
       /// Opens a new modal instance of this window rather than reusing the current one, and blocks
       /// until it is closed.
       /// </summary>
       public void ContextMenu_SobreEmpresa_Click(object sender, RoutedEventArgs e)
        {
            SobreSoftwareView ss = new SobreSoftwareView();
          
            ss.ShowDialog();
        }

       /// <summary>
       /// Direciona para site da empresa
       /// </summary>
       /// <param name="sender"></param>
       /// <param name="e"></param>
       public void ContextMenu_VisitarSite_Click(object sender, RoutedEventArgs e)
       {
           // Hands the address to the shell, which opens it in the default browser.
           System.Diagnostics.Process.Start("http://www.softwarehouse.example");
       }
    }
}
