/*
 * Shows the licence status, bound to a LicenceController. The window shows the version and an
 * invalid-licence label when needed. The one button either requests a trial, when licenca.tipo is
 * 99, or rechecks validity and updates that label.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Core.AppConfig;
using System.Threading;
using Main.OBJETOS;
using LicenceValidator;

namespace Main.VIEWS
{
    /// <summary>
    /// Interaction logic for LicenceView.xaml
    /// </summary>
    public partial class LicenceView : Window
    {
        LicenceController controller = new LicenceController();
        VersaoSoftware versao = new VersaoSoftware();

        public LicenceView()
        {
            InitializeComponent();
            this.DataContext = controller;
            if (!controller.licenca.isValida)
            {
                lblValida.Visibility = Visibility.Visible;
            }

            // A licence of tipo 99 turns the button into a trial request.
            if (controller.licenca.tipo == 99) {
                this.button1.Content = "Solicitar Trial";
            }

            lblVersao.Content = versao.versao;

            this.textBox3.ContentStringFormat = "dd/MM/yyyy";
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            if (controller.licenca.tipo == 99)
            {
                // In the returned array, element 0 equal to "1" marks success, and element 1 is
                // the message shown to the user in every case.
                String[] result = controller.SolicitaTrial();
                MessageBox.Show(result[1]);

                if (result[0] == "1")
                {
                    // Waits one second before rechecking, so the new trial has a moment to
                    // register before AtualizaValidade runs.
                    Thread.Sleep(1000);
                    controller.AtualizaValidade();
                    if (controller.licenca.isValida)
                    {
                        MessageBox.Show("Sua licença trial foi registrada com sucesso!");
                    } 
                }

                // The caption changes even when the request failed. The next click still follows
                // the tipo check above.
                this.button1.Content = "Validar";
            }
            else
            {
                controller.AtualizaValidade();

                if (controller.licenca.isValida)
                {
                    MessageBox.Show("Licença validada com sucesso!");
                }
                else
                {
                    MessageBox.Show("Sua licença está inválida. Entre em contato com a Braletec!");
                }

                if (!controller.licenca.isValida)
                {
                    lblValida.Visibility = Visibility.Visible;
                }
                else
                {
                    lblValida.Visibility = Visibility.Hidden;
                }
            }
        }

    }
}
