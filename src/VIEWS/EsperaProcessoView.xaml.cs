/*
 * A wait window with a title label, a status label and a progress bar. A caller can show it around
 * synchronous work and update the status with Processando. Or ExecuteAndShow attaches the
 * executar, aoFinalizar and progress handlers to the BackgroundWorker and starts it, and each
 * progress report then updates the label and the bar.
 */
using System.Windows;
using System.Windows.Controls;
using Core.HELPERS;
using System.ComponentModel;

namespace Main.VIEWS
{
    /// <summary>
    /// Interaction logic for EsperaProcessoView.xaml
    /// </summary>
    public partial class EsperaProcessoView : Window
    {
        private DoWorkEventHandler executar;
        private RunWorkerCompletedEventHandler aoFinalizar;

        public double Unidade = 0.01;
        public BackgroundWorker background = new BackgroundWorker();

       
        /// <summary>
        /// Sets where the bar starts and its maximum; the step size is kept in Unidade.
        /// </summary>
        public EsperaProcessoView(double pValorAtual, double pValorUnidade, double pValorMaximo)
        {
            InitializeComponent();
            this.Unidade = pValorUnidade;

            BarraProcesso.Value = pValorAtual;
            BarraProcesso.Maximum = pValorMaximo;

        }

        public EsperaProcessoView(string pMensagem = null)
        {
            InitializeComponent();
            lblTitulo.Content = pMensagem;

        }

        
        public EsperaProcessoView()
        {
            InitializeComponent();
        }

        
        public void ExecuteAndShow()
        {
            // This must be true before the work calls ReportProgress, or BackgroundWorker throws
            // InvalidOperationException.
            background.WorkerReportsProgress = true;
            background.DoWork += executar;
            background.RunWorkerCompleted += aoFinalizar;
            background.ProgressChanged += statusProgresso;    
            
            background.RunWorkerAsync();
        }

        /// <summary>
        /// The percentage is used as the bar value as it is, measured against
        /// BarraProcesso.Maximum. e.UserState supplies the status text.
        /// </summary>
        public void statusProgresso(object sender, ProgressChangedEventArgs e)
        {
            
            lblProcesso.Content =  e.UserState.ToString();
            BarraProcesso.Value = e.ProgressPercentage;
        }
    

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// Sets the status text directly, so it must be called on the window's UI thread.
        /// </summary>
        internal void Processando( string pStatus)
        {
            lblProcesso.Content = pStatus;
        }

    }
}
