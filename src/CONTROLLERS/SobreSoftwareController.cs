using System.Windows;

using Main;
using Main.MODELS;
using Main.OBJETOS;
using Main.VIEWS;
using Main.VIEWS.V_SobreSoftware;
using Core.MVC;
using Core.HELPERS;
using System.Diagnostics;

namespace Main.CONTROLLERS
{
    public class SobreSoftwareController
    {

        /// <summary>
        /// Mostra uma View que se sobrepõe aos demais. Espera que seja fechada para liberar recursos.
        /// </summary>
        public void ContextMenu_SobreEmpresa_Click(object sender, RoutedEventArgs e)
        {

            // ShowDialog blocks until the about box closes.
            SobreSoftwareView vSobreEmpresaView = new SobreSoftwareView();
            vSobreEmpresaView.ShowDialog();

        }


        /// <summary>
        /// Abre a página oficial da empresa.
        /// </summary>
        public void ContextMenu_VisitarSite_Click(object sender, RoutedEventArgs e)
        {
            // Opens the vendor site through the shell's default handler for the URL.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("http://www.softhouse.example") { UseShellExecute = true });
        }


        
    }
}
